/*
 * Declares the converter's encode states, media file kinds and schedule repeat kinds as plain
 * enums that carry only their values.
 */
namespace media_transporter2.Converter.V100_Converter {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel;
    using System.Xml.Serialization;

    public enum EncodeState {
        PreEncoded,
        Standby,
        Processing,
        Complete,
        Failed,
        VideoNotSupport,
        VideoFpsOver,
        AudioNsSampleRate,
        AudioNsSampleBits,
        AudioNsChannels,
        FileSizeOver,
        WaitforEncode,
        FileLost,
        SourceFileLost,
        DiskFull,
        Cancel,
    }

    public enum MediaFileType {
        Unknown,
        Picture,
        Audio,
        Video,
        VideoNoAudio,
    }

    public enum ScheduleEntryType {
        OneTime,
        Yearly,
        Monthly,
        Weekly,
        /// <summary>
        /// Daily is pinned to 255 while the others count up from OneTime at 0, so Weekly is 3 and
        /// no member has a value from 4 to 254.
        /// </summary>
        Daily = 255,
    }
}
