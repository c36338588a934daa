/*
 * Lists node statuses with explicit numbers from 0 to 14, so reordering members in the source
 * leaves every value unchanged.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum StbNodeStatus {
        Unknown = 0,
        Complete = 1,
        NeedToTransfer = 2,
        NoContents = 3,
        OtherPackage = 4,
        /// <summary>
        /// The Err-prefixed members form the contiguous range 5 to 12.
        /// </summary>
        ErrStorageNotReady = 5,
        ErrStorageIoError = 6,
        ErrStorageFull = 7,
        ErrUnsupportDevice = 8,
        ErrOldFirmware = 9,
        ErrCommunication = 10,
        ErrRejectByUser = 11,
        ErrVerifyFailure = 12,
        SyncReady = 13,
        SyncComplete = 14
    }
}
