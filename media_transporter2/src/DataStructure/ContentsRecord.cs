/*
 * Defines the record status, rotation, encode state and resize mode enums, all numbered in
 * declaration order from 0.
 */
namespace media_transporter2.DataStructure {
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using System.Xml.Serialization;
    using media_transporter2.Converter.V100_Converter;
    using media_transporter2.SourceMedia;

    public enum ContentRecordStatus {
        Unknown,
        NotComplete,
        HasError,
        WaitTranscode,
        Ready,
    }

    public enum Direction {
        None,
        Normal,
        Right,
        Left,
    }

    /// <summary>
    /// Inside this namespace, this EncodeState takes precedence over the one imported from the
    /// converter namespace, and the numbering differs: Failed is 5 here but 4 there, so a numeric
    /// cast from converter Failed lands on Encoded.
    /// </summary>
    public enum EncodeState {
        None,
        SourceUpdated,
        Canceled,
        Encoding,
        Encoded,
        Failed,
        VideoNotSupport,
        VideoFpsOver,
        AudioNsSampleRate,
        AudioNsSampleBits,
        AudioNsChannels,
        DRMError,
        Timeout,
        FileSizeOver,
        SourceFileLost,
        NetworkConnectError,
        DiskFull,
        AccessError,
        NotSupport,
        WebCaptureFail,
    }

    public enum ResizeMode {
        None,
        FitToScreen,
        KeepAspect,
    }
}
