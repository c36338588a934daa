/*
 * Lists transfer states with explicit numbers from 0 to 15, fixed apart from declaration order.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum StbTransferState {
        Idle = 0,
        WaitForTransfer = 1,
        CheckStatus = 2,
        CheckStatusForTransfer = 3,
        PrepareFiles = 4,
        WaitForEncode = 5,
        TransferInProgress = 6,
        RetryQueued = 7,
        Canceled = 8,
        /// <summary>
        /// The error members are not contiguous: ErrAuthFail through ErrExportPackage are 9 to 11,
        /// and ErrMonitorUnconnected is 15.
        /// </summary>
        ErrAuthFail = 9,
        ErrLocalPackage = 10,
        ErrExportPackage = 11,
        SyncTime =12,
        WaitForSync = 13,
        ControlMonitor = 14, 
        ErrMonitorUnconnected = 15
    }
}
