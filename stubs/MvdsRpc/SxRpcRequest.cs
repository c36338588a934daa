// Stand-in for the request base and result codes of the players' RPC library (MvdsRpc).
// A request is carried out on the player's folder (Player.cs); no network is used. Names that the
// program spells two ways for one outcome are one value: Ok/OK/SUCCESS/Succeeded,
// Cancelled/CancelJob, Unauthorized/StbUnauthorized.
using System;
using MvdsRpc.Scheduler;

namespace MvdsRpc
{
    public enum SxRpcResultCode
    {
        Ok = 0,
        OK = Ok,
        SUCCESS = Ok,
        Succeeded = Ok,
        /// <summary>No result yet.</summary>
        Unknown,
        Failed,
        Cancelled,
        CancelJob = Cancelled,
        /// <summary>A job was interrupted: cancelled, or paused when IsPausePending is set.</summary>
        TP_INTERRUPT,
        /// <summary>No player answers at the address; the request is tried again.</summary>
        TIME_OUT,
        DNS_RESOLVING_FAILED_WAN_DISCONNECTED,
        PACKAGE_NOT_FOUND,
        PACKAGE_IS_BROKEN,
        /// <summary>The storage is not mounted (no mnt/usb or mnt/mmc folder).</summary>
        Contention,
        /// <summary>The folder or file asked for is not there (listing, reading, writing).</summary>
        IoError,
        DeviceIoError,
        FileNotFound,
        AlreadyExists,
        /// <summary>The file does not fit into the free storage.</summary>
        QuotaExceeded,
        RejectByUser,
        /// <summary>The player speaks another SxRpc major version.</summary>
        NotSupportVersion,
        /// <summary>The player's firmware lacks the request or the feature.</summary>
        UnsupportedFeature,
        /// <summary>The path is outside the player's storage.</summary>
        BadRequest,
        Forbidden,
        NotFound,
        /// <summary>The player has a password and it was not given.</summary>
        Unauthorized,
        StbUnauthorized = Unauthorized,
        /// <summary>Something answers at the address, but it is not a player (no identity file).</summary>
        StbDeviceNotSupported,
    }

    public enum SxRpcCommand
    {
        GetNodeList,
        BasicAuthorization,
        GetNodeStatus,
        GetLatestNodeStatus,
        GetStorageInfo,
        GetFileList,
        GetFileHash,
        ReadAllFile,
        WriteAllFile,
        DeleteFile,
        CreateDirectory,
        SetSystemTime,
        SetTimeInfoPacket,
        StbControl,
        CECControl,
        BeginTransferContents,
        EndTransferContents,
    }

    public class SxRpcDataTransferProgressEventArgs : EventArgs
    {
        /// <summary>Bytes of the file sent so far.</summary>
        public long ProceedBytes { get; private set; }

        internal SxRpcDataTransferProgressEventArgs(long proceedBytes)
        {
            ProceedBytes = proceedBytes;
        }
    }

    public abstract class SxRpcRequest
    {
        private static int defaultTimeout = 60;

        /// <summary>Seconds to wait for a host name to resolve.</summary>
        private int timeout = defaultTimeout;

        public NodeInfo Node { get; private set; }
        public SxRpcCommand CommandId { get; private set; }
        public SxRpcResultCode ResultCode { get; private set; }

        protected SxRpcRequest(NodeInfo node, SxRpcCommand command)
        {
            Node = node;
            CommandId = command;
            ResultCode = SxRpcResultCode.Unknown;
        }

        /// <summary>Seconds to wait for a player; there is no wire here, only the host name lookup waits.</summary>
        public static void SetDefaultTimeout(int connectTimeout, int answerTimeout)
        {
            defaultTimeout = Math.Max(connectTimeout, 1);
        }

        /// <summary>Takes the default timeout as it is now.</summary>
        public void SetTimeout()
        {
            timeout = defaultTimeout;
        }

        /// <summary>False for the requests a player answers without login.</summary>
        internal virtual bool NeedsLogin
        {
            get { return true; }
        }

        /// <summary>The SxRpc version a player needs for the request; null for any.</summary>
        internal virtual SxRpcVersionInfo MinimumVersion
        {
            get { return new SxRpcVersionInfo(2, 0); }
        }

        internal SxRpcResultCode Execute(SxsJob job)
        {
            SxRpcResultCode code;
            Player player = Player.Find(Node, timeout, out code);
            if (player != null)
            {
                SxRpcVersionInfo minimum = MinimumVersion;
                if (minimum != null && player.Version.GetMajorVersion() != minimum.GetMajorVersion())
                {
                    code = SxRpcResultCode.NotSupportVersion;
                }
                else if (minimum != null && player.Version.CompareTo(minimum) < 0)
                {
                    code = SxRpcResultCode.UnsupportedFeature;
                }
                else if (NeedsLogin && !player.Accepts(Node.AuthPassword))
                {
                    code = SxRpcResultCode.Unauthorized;
                }
                else
                {
                    try
                    {
                        code = Execute(player, job);
                    }
                    catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
                    {
                        code = SxRpcResultCode.DeviceIoError;
                    }
                }
            }
            ResultCode = code;
            return code;
        }

        internal abstract SxRpcResultCode Execute(Player player, SxsJob job);

        /// <summary>For the requests that only work on an SxRpc 2.1 player.</summary>
        internal static bool IsSupport(NodeInfo node, SxRpcVersionInfo minimum)
        {
            return node.SxRpcVersion.GetMajorVersion() == minimum.GetMajorVersion() && node.SxRpcVersion.CompareTo(minimum) >= 0;
        }
    }
}
