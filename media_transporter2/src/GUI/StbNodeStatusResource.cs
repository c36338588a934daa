/*
 * Turns a set-top node's status and its transfer state into the localized text shown for that
 * node, read from the application's resource strings. The state takes precedence: only when it is
 * Idle does the status pick the text, and any other state picks it alone while the status is
 * ignored. Values with no mapping throw instead of returning a fallback.
 */
using System;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Holds no state; its only member is static, so it is called directly on the class without an
    /// instance.
    /// </summary>
    public class StbNodeStatusResource
    {
        /// <summary>
        /// Returns one resource string per call. For example, status Complete with state
        /// TransferInProgress gives the in-progress text, while Complete with Idle gives the
        /// complete text, so a node that is busy never shows its stored status.
        /// </summary>
        public static String GetString(StbNodeStatus status, StbTransferState state)
        {
            // Only the Idle state lets the status choose the text; this check must stay first so
            // the status switch is never reached for an active state.
            if (state == DataStructure.StbTransferState.Idle)
            {
                switch (status)
                {
                    case DataStructure.StbNodeStatus.Unknown:
                        return Resources.StbNodeStatus_Unknown;
                    case DataStructure.StbNodeStatus.NeedToTransfer:
                        return Resources.StbNodeStatus_NeedToTransfer;
                    case DataStructure.StbNodeStatus.OtherPackage:
                        return Resources.StbNodeStatus_OtherPackage;
                    case DataStructure.StbNodeStatus.NoContents:
                        return Resources.StbNodeStatus_NoContents;
                    case DataStructure.StbNodeStatus.Complete:
                        return Resources.StbNodeStatus_Complete;
                    case DataStructure.StbNodeStatus.ErrStorageNotReady:
                        return Resources.StbNodeStatus_ErrStorageNotReady;
                    case DataStructure.StbNodeStatus.ErrStorageIoError:
                        return Resources.StbNodeStatus_ErrStorageIoError;
                    case DataStructure.StbNodeStatus.ErrRejectByUser:
                        return Resources.StbNodeStatus_ErrRejectByUser;
                    case DataStructure.StbNodeStatus.ErrCommunication:
                        return Resources.StbNodeStatus_ErrCommunication;
                    case DataStructure.StbNodeStatus.ErrStorageFull:
                        return Resources.StbNodeStatus_ErrStorageFull;
                    case DataStructure.StbNodeStatus.ErrOldFirmware:
                        return Resources.StbNodeStatus_ErrOldFirmware;
                    case DataStructure.StbNodeStatus.ErrUnsupportDevice:
                        return Resources.StbNodeStatus_ErrUnsupportDevice;
                    case DataStructure.StbNodeStatus.ErrVerifyFailure:
                        return Resources.StbNodeStatus_ErrVerifyFailure;
                    case DataStructure.StbNodeStatus.SyncReady:
                        return Resources.StbNodeStatus_SyncReady;
                    case DataStructure.StbNodeStatus.SyncComplete:
                        return Resources.StbNodeStatus_SyncComplete;
                    // Any status value without a case, including one added to the enumeration
                    // later, throws NotImplementedException, so a new value needs a matching case
                    // and resource string here.
                    default:
                        throw new NotImplementedException("Resource string not mapped.");
                }
            }
            else
            {
                // Idle never reaches this switch, so it has no case here.
                switch (state)
                {
                    case DataStructure.StbTransferState.Canceled:
                        return Resources.StbNodeStatus_Canceled;
                    case DataStructure.StbTransferState.WaitForTransfer:
                        return Resources.StbNodeStatus_WaitForTransfer;
                    // Both checking states share one string, so the display cannot tell a plain
                    // status check from one made before a transfer.
                    case DataStructure.StbTransferState.CheckStatus:
                    case DataStructure.StbTransferState.CheckStatusForTransfer:
                        return Resources.StbNodeStatus_CheckStatus;
                    case DataStructure.StbTransferState.PrepareFiles:
                        return Resources.StbNodeStatus_PrepareFiles;
                    case DataStructure.StbTransferState.WaitForEncode:
                        return Resources.StbNodeStatus_WaitForEncode;
                    case DataStructure.StbTransferState.TransferInProgress:
                        return Resources.StbNodeStatus_TransferInProgress;
                    case DataStructure.StbTransferState.RetryQueued:
                        return Resources.StbNodeStatus_RetryQueued;
                    case DataStructure.StbTransferState.ErrAuthFail:
                        return Resources.StbNodeStatus_ErrAuthFail;
                    // This state reads the resource named ErrIncompletePackage, so the two names
                    // differ when searching for either.
                    case DataStructure.StbTransferState.ErrLocalPackage:
                        return Resources.StbNodeStatus_ErrIncompletePackage;
                    case DataStructure.StbTransferState.ErrExportPackage:
                        return Resources.StbNodeStatus_ErrExportPackage;
                    case DataStructure.StbTransferState.SyncTime:
                        return Resources.StbNodeStatus_SyncTime;
                    case DataStructure.StbTransferState.WaitForSync:
                        return Resources.StbNodeStatus_WaitForSync;
                    case DataStructure.StbTransferState.ControlMonitor:
                        return Resources.StbNodeStatus_ControlMonitor;
                    case DataStructure.StbTransferState.ErrMonitorUnconnected:
                        return Resources.StbNodeStatus_ErrMonitorUnconnected;
                    // As with the status switch, an unmapped state throws rather than falling back
                    // to a generic string.
                    default:
                        throw new NotImplementedException("Resource string not mapped.");
                }
            }
        }
    }
}
