// Stand-in for the requests of the players' RPC library (MvdsRpc.SxRpc), written from the
// program's callers. Each one acts on the player's folder (Player.cs): paths on the player such as
// /mnt/usb/contents/a.x5c are files under <players>/<address>/mnt/usb/contents/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MvdsRpc.Scheduler;
using MvdsRpc.Utilities;

namespace MvdsRpc.SxRpc
{
    /// <summary>
    /// The concrete request classes do their work in Execute(Player, SxsJob), which acts on the
    /// Player object rather than on a connection. Requests that take a path first pass it through
    /// player.MapPath, which yields a local path and a mount, and they return any code other than
    /// Ok unchanged. The playback, transfer, clock and monitor-power requests only write named
    /// state strings with SetState, such as "Playback", "Transfer", "TimeSet" and "MonitorPower",
    /// which GetLatestNodeStatus later reads back with GetState and its defaults. WriteAllFile
    /// counts the blocks of a file it will replace as free room when checking quota, writes 64 KiB
    /// blocks into a ".part" file paced by the bandwidth limit, and stops with Cancelled once the
    /// job asks to cancel.
    /// </summary>
    public class UpdateNodeInformationEventArgs : EventArgs
    {
        public NodeInfo[] NodeInfoArr { get; private set; }
        /// <summary>The fields of NodeInfoArr that the player reported.</summary>
        public NodeInfoRecordFlags RecordFlags { get; private set; }

        internal UpdateNodeInformationEventArgs(NodeInfo[] nodes, NodeInfoRecordFlags flags)
        {
            NodeInfoArr = nodes;
            RecordFlags = flags;
        }
    }

    /// <summary>Asks the host who it is; answers without login.</summary>
    public class GetNodeList : SxRpcRequest
    {
        public event EventHandler<UpdateNodeInformationEventArgs> UpdateNodeInformationEvent;

        public GetNodeList(NodeInfo target)
            : base(target, SxRpcCommand.GetNodeList)
        {
        }

        internal override bool NeedsLogin
        {
            get { return false; }
        }

        internal override SxRpcVersionInfo MinimumVersion
        {
            get { return null; }
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            NodeInfo node = player.Describe();
            node.HostName = Node.HostName;
            node.Routing.SetStaticEntry();
            var handler = UpdateNodeInformationEvent;
            if (handler != null)
            {
                handler(this, new UpdateNodeInformationEventArgs(new[] { node },
                    NodeInfoRecordFlags.Type | NodeInfoRecordFlags.MacAddt | NodeInfoRecordFlags.Model | NodeInfoRecordFlags.Address
                    | NodeInfoRecordFlags.AuthStatus | NodeInfoRecordFlags.Firmware));
            }
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Logs in with Node.AuthPassword; on success Node.AuthStatus becomes Authenticated.</summary>
    public class BasicAuthorization : SxRpcRequest
    {
        public BasicAuthorization(NodeInfo node)
            : base(node, SxRpcCommand.BasicAuthorization)
        {
        }

        internal override bool NeedsLogin
        {
            get { return false; }
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            if (!player.Accepts(Node.AuthPassword))
            {
                return SxRpcResultCode.StbUnauthorized;
            }
            Node.AuthStatus = AuthStatus.Authenticated;
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Asks whether the player is up; the answer carries nothing the program reads.</summary>
    public class GetNodeStatus : SxRpcRequest
    {
        public GetNodeStatus(NodeInfo node)
            : base(node, SxRpcCommand.GetNodeStatus)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            return SxRpcResultCode.Ok;
        }
    }

    public class NodeStatusInfo
    {
        /// <summary>Sections of key/value pairs, e.g. ["Monitor Status"]["Link Status"] = "Connected".</summary>
        public Dictionary<string, Dictionary<string, string>> Sections { get; private set; }

        internal NodeStatusInfo(Dictionary<string, Dictionary<string, string>> sections)
        {
            Sections = sections;
        }
    }

    public class GetLatestNodeStatus : SxRpcRequest
    {
        public NodeStatusInfo NodeStatus { get; private set; }

        public GetLatestNodeStatus(NodeInfo node)
            : base(node, SxRpcCommand.GetLatestNodeStatus)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>();
            sections["Monitor Status"] = new Dictionary<string, string>
            {
                { "Link Status", player.MonitorConnected ? "Connected" : "Disconnected" },
                { "Power", player.GetState("MonitorPower", "On") },
            };
            sections["Playback Status"] = new Dictionary<string, string>
            {
                { "State", player.GetState("Playback", "Playing") },
                { "Contents Transfer", player.GetState("Transfer", "Idle") },
            };
            sections["System"] = new Dictionary<string, string>
            {
                { "Model", player.Model },
                { "Firmware Version", player.Firmware },
                { "Time", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") },
                { "Time Set", player.GetState("TimeSet", "") },
            };
            NodeStatus = new NodeStatusInfo(sections);
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>A request that only players with SxRpc 2.1 answer.</summary>
    public abstract class SxRpc21Request : SxRpcRequest
    {
        private static readonly SxRpcVersionInfo Needed = new SxRpcVersionInfo(2, 1);

        protected SxRpc21Request(NodeInfo node, SxRpcCommand command)
            : base(node, command)
        {
        }

        public static bool IsSupport(NodeInfo node)
        {
            return IsSupport(node, Needed);
        }

        internal override SxRpcVersionInfo MinimumVersion
        {
            get { return Needed; }
        }
    }

    /// <summary>Sets the player's clock to this computer's (players with SxRpc 2.1).</summary>
    public class SetSystemTime : SxRpc21Request
    {
        public SetSystemTime(NodeInfo node)
            : base(node, SxRpcCommand.SetSystemTime)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            player.SetState("TimeSet", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + " by SetSystemTime");
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Sets the player's clock the older way, for players without SetSystemTime.</summary>
    public class SetTimeInfoPacket : SxRpcRequest
    {
        public SetTimeInfoPacket(NodeInfo node)
            : base(node, SxRpcCommand.SetTimeInfoPacket)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            player.SetState("TimeSet", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + " by SetTimeInfoPacket");
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Size and free room of the storage at the target path, in blocks.</summary>
    public class GetStorageInfo : SxRpcRequest
    {
        private string targetPath;

        public ulong BlockSize { get; private set; }
        public ulong FileSystemBlocks { get; private set; }
        public ulong AvailableBlocks { get; private set; }

        public GetStorageInfo(NodeInfo node)
            : base(node, SxRpcCommand.GetStorageInfo)
        {
        }

        public void SetTargetPath(string devicePath)
        {
            targetPath = devicePath;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            string local, mount;
            SxRpcResultCode code = player.MapPath(targetPath, out local, out mount);
            if (code != SxRpcResultCode.Ok)
            {
                return code;
            }
            BlockSize = (ulong)Player.BlockSize;
            FileSystemBlocks = (ulong)(player.Capacity / Player.BlockSize);
            AvailableBlocks = (ulong)player.FreeBlocks(mount);
            return SxRpcResultCode.Ok;
        }
    }

    public class GetFileList : SxRpcRequest
    {
        private string pathName;

        /// <summary>The folder's entries; empty when the folder is not there (IoError).</summary>
        public SxFileInfo[] Files { get; private set; }

        public GetFileList(NodeInfo node)
            : base(node, SxRpcCommand.GetFileList)
        {
            Files = new SxFileInfo[0];
        }

        public void SetPathName(string directory)
        {
            pathName = directory;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            Files = new SxFileInfo[0];
            string local, mount;
            SxRpcResultCode code = player.MapPath(pathName, out local, out mount);
            if (code != SxRpcResultCode.Ok)
            {
                return code;
            }
            if (!Directory.Exists(local))
            {
                return SxRpcResultCode.IoError;
            }
            Files = new DirectoryInfo(local).GetFileSystemInfos().OrderBy(entry => entry.Name, StringComparer.Ordinal)
                .Select(entry => new SxFileInfo(entry)).ToArray();
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Stops (StopMonitor) or starts (StartMonitor) the player's playback.</summary>
    public class StbControl : SxRpcRequest
    {
        public enum Commands
        {
            StopMonitor,
            StartMonitor,
        }

        private readonly Commands command;

        public StbControl(NodeInfo node, Commands command)
            : base(node, SxRpcCommand.StbControl)
        {
            this.command = command;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            player.SetState("Playback", command == Commands.StartMonitor ? "Playing" : "Stopped");
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Tells the player a transfer begins (players with SxRpc 2.1).</summary>
    public class BeginTransferContents : SxRpc21Request
    {
        public BeginTransferContents(NodeInfo node)
            : base(node, SxRpcCommand.BeginTransferContents)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            player.SetState("Transfer", "Receiving");
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Tells the player the transfer has ended (players with SxRpc 2.1).</summary>
    public class EndTransferContents : SxRpc21Request
    {
        public EndTransferContents(NodeInfo node)
            : base(node, SxRpcCommand.EndTransferContents)
        {
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            player.SetState("Transfer", "Idle");
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>The hash of a file on the player (players with SxRpc 2.1), made as SxFileInfo.CalcHash makes it.</summary>
    public class GetFileHash : SxRpc21Request
    {
        /// <summary>The path given.</summary>
        public string Filename { get; private set; }
        public string HashString { get; private set; }

        public GetFileHash(NodeInfo node, string remotePath)
            : base(node, SxRpcCommand.GetFileHash)
        {
            Filename = remotePath;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            string local, mount;
            SxRpcResultCode code = player.MapPath(Filename, out local, out mount);
            if (code != SxRpcResultCode.Ok)
            {
                return code;
            }
            if (!File.Exists(local))
            {
                return SxRpcResultCode.FileNotFound;
            }
            HashString = SxFileInfo.ComputeHash(local);
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Makes the folders, with their parents; a folder that is there already is fine.</summary>
    public class CreateDirectory : SxRpcRequest
    {
        public List<string> Directories { get; private set; }

        public CreateDirectory(NodeInfo node)
            : base(node, SxRpcCommand.CreateDirectory)
        {
            Directories = new List<string>();
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            foreach (string directory in Directories)
            {
                string local, mount;
                SxRpcResultCode code = player.MapPath(directory, out local, out mount);
                if (code != SxRpcResultCode.Ok)
                {
                    return code;
                }
                if (File.Exists(local))
                {
                    return SxRpcResultCode.AlreadyExists;
                }
                Directory.CreateDirectory(local);
            }
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Deletes the files; FileNotFound when one of them was not there.</summary>
    public class DeleteFile : SxRpcRequest
    {
        public List<string> Files { get; private set; }

        public DeleteFile(NodeInfo node)
            : base(node, SxRpcCommand.DeleteFile)
        {
            Files = new List<string>();
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            SxRpcResultCode result = SxRpcResultCode.Ok;
            foreach (string file in Files)
            {
                string local, mount;
                SxRpcResultCode code = player.MapPath(file, out local, out mount);
                if (code != SxRpcResultCode.Ok)
                {
                    return code;
                }
                if (!File.Exists(local))
                {
                    result = SxRpcResultCode.FileNotFound;
                    continue;
                }
                File.Delete(local);
            }
            return result;
        }
    }

    /// <summary>
    /// Sends a local file to the player in blocks, raising OnTransferProgressUpdate after each;
    /// QuotaExceeded when it does not fit into the free storage. The file lands under its name only
    /// when complete.
    /// </summary>
    public class WriteAllFile : SxRpcRequest
    {
        private const int ChunkSize = 64 * 1024;
        private readonly string localPath;
        private readonly string remotePath;

        /// <summary>0 for no limit.</summary>
        public uint BandWidthLimitBytesPerSecond { get; set; }

        public event EventHandler<SxRpcDataTransferProgressEventArgs> OnTransferProgressUpdate;

        public WriteAllFile(NodeInfo node, string localPath, string remotePath)
            : base(node, SxRpcCommand.WriteAllFile)
        {
            this.localPath = localPath;
            this.remotePath = remotePath;
        }

        public string GetLocalFilename()
        {
            return localPath;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            string local, mount;
            SxRpcResultCode code = player.MapPath(remotePath, out local, out mount);
            if (code != SxRpcResultCode.Ok)
            {
                return code;
            }
            string source = SxFileInfo.LocalPath(localPath);
            if (!File.Exists(source))
            {
                return SxRpcResultCode.FileNotFound;
            }
            if (!Directory.Exists(Path.GetDirectoryName(local)))
            {
                return SxRpcResultCode.IoError;
            }
            long size = new FileInfo(source).Length;
            long replaced = File.Exists(local) ? Player.Blocks(new FileInfo(local).Length) : 0;
            if (Player.Blocks(size) > player.FreeBlocks(mount) + replaced)
            {
                return SxRpcResultCode.QuotaExceeded;
            }

            string part = local + ".part";
            try
            {
                var clock = Stopwatch.StartNew();
                var buffer = new byte[ChunkSize];
                long sent = 0;
                using (var input = File.OpenRead(source))
                using (var output = File.Create(part))
                {
                    int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        sent += count;
                        // Under a bandwidth limit the block is due when the limit allows it.
                        long due = BandWidthLimitBytesPerSecond > 0 ? sent * 1000 / BandWidthLimitBytesPerSecond : 0;
                        while (!job.IsCancelPending && clock.ElapsedMilliseconds < due)
                        {
                            Thread.Sleep((int)Math.Min(50, due - clock.ElapsedMilliseconds));
                        }
                        if (job.IsCancelPending)
                        {
                            return SxRpcResultCode.Cancelled;
                        }
                        var handler = OnTransferProgressUpdate;
                        if (handler != null)
                        {
                            handler(this, new SxRpcDataTransferProgressEventArgs(sent));
                        }
                    }
                }
                File.Delete(local);
                File.Move(part, local);
            }
            finally
            {
                File.Delete(part);
            }
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Fetches a file of the player into a local file; IoError when it is not there.</summary>
    public class ReadAllFile : SxRpcRequest
    {
        private readonly string localPath;
        private readonly string remotePath;

        public ReadAllFile(NodeInfo node, string localPath, string remotePath)
            : base(node, SxRpcCommand.ReadAllFile)
        {
            this.localPath = localPath;
            this.remotePath = remotePath;
        }

        public string GetLocalFilename()
        {
            return localPath;
        }

        public string GetRemoteFilename()
        {
            return remotePath;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            string local, mount;
            SxRpcResultCode code = player.MapPath(remotePath, out local, out mount);
            if (code != SxRpcResultCode.Ok)
            {
                return code;
            }
            if (!File.Exists(local))
            {
                return SxRpcResultCode.IoError;
            }
            File.Copy(local, SxFileInfo.LocalPath(localPath), true);
            return SxRpcResultCode.Ok;
        }
    }

    /// <summary>Switches the monitor on (ViewOn) or to standby over HDMI-CEC.</summary>
    public class CECControl : SxRpcRequest
    {
        public enum Subcommand
        {
            ViewOn,
            Standby,
        }

        private readonly Subcommand command;

        public CECControl(NodeInfo node, Subcommand command)
            : base(node, SxRpcCommand.CECControl)
        {
            this.command = command;
        }

        internal override SxRpcResultCode Execute(Player player, SxsJob job)
        {
            if (!player.Cec)
            {
                return SxRpcResultCode.UnsupportedFeature;
            }
            if (!player.MonitorConnected)
            {
                return SxRpcResultCode.DeviceIoError;
            }
            player.SetState("MonitorPower", command == Subcommand.ViewOn ? "On" : "Standby");
            return SxRpcResultCode.Ok;
        }
    }
}
