// Stand-in for the players, the devices that show the packages: a plain folder per player.
// The players folder is $MVDSRPC_PLAYERS, or "players" beside the program. A player's folder is
// named by its IPv4 address (e.g. 127.0.0.2, which answers on Linux without any setup) and holds
// player.ini, its identity, and its storage as mnt/usb/... or mnt/mmc/.... Its play state, monitor
// power and clock setting are kept in state.ini beside them. A host with no folder does not answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MvdsRpc.Settings;

namespace MvdsRpc
{
    internal class Player
    {
        internal const string IdentityFileName = "player.ini";
        private const string StateFileName = "state.ini";
        private const string Section = "Player";
        internal const long BlockSize = 4096;
        private static readonly object stateLock = new object();

        internal readonly string Folder;
        internal readonly IPAddress Address;
        internal readonly MacAddress Mac;
        internal readonly string Model;
        internal readonly NodeType Type;
        internal readonly string Firmware;
        internal readonly SxRpcVersionInfo Version;
        internal readonly uint Feature;
        internal readonly long Capacity;
        internal readonly bool MonitorConnected;
        internal readonly bool Cec;
        private readonly string password;

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("MVDSRPC_PLAYERS");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "players") : root;
            }
        }

        private Player(string folder, IPAddress address, MacAddress mac, IniReader ini)
        {
            Folder = folder;
            Address = address;
            Mac = mac;
            Model = (ini.GetString(Section, "Model") ?? "MV-500R").Trim();
            NodeType type;
            Type = Enum.TryParse(ini.GetString(Section, "Type"), true, out type) ? type : NodeType.Stb;
            Firmware = ini.GetString(Section, "Firmware") ?? "1.0.0";
            Version = SxRpcVersionInfo.Parse(ini.GetString(Section, "SxRpc") ?? "2.1");
            Feature = (ini.GetInt(Section, "MultiLayer", 0) != 0 ? StbFeatureFlag.MultiLayer : 0)
                | (ini.GetInt(Section, "SDSlot", 0) != 0 ? StbFeature.SDInsertionSlot : 0)
                | (uint)ini.GetInt(Section, "FormatLevel", 1) << StbFeatureInfo.FormatLevelShift;
            password = ini.GetString(Section, "Password") ?? string.Empty;
            Capacity = ParseSize(ini.GetString(Section, "Capacity") ?? "1G");
            MonitorConnected = !string.Equals(ini.GetString(Section, "Monitor"), "Disconnected", StringComparison.OrdinalIgnoreCase);
            Cec = ini.GetInt(Section, "CEC", 1) != 0;
        }

        /// <summary>Bytes, or with a K, M or G suffix.</summary>
        private static long ParseSize(string text)
        {
            text = text.Trim().ToUpperInvariant();
            int shift = text.EndsWith("K") ? 10 : text.EndsWith("M") ? 20 : text.EndsWith("G") ? 30 : 0;
            return long.Parse(shift == 0 ? text : text.Substring(0, text.Length - 1)) << shift;
        }

        /// <summary>Null when the folder is not a player's (no address name, no identity with a MAC).</summary>
        private static Player Load(string folder)
        {
            IPAddress address;
            string identity = Path.Combine(folder, IdentityFileName);
            if (!IPAddress.TryParse(Path.GetFileName(folder), out address) || !File.Exists(identity))
            {
                return null;
            }
            var ini = new IniReader();
            ini.LoadFile(identity, false);
            MacAddress mac;
            if (!MacAddress.TryParse(ini.GetString(Section, "MAC"), out mac))
            {
                return null;
            }
            return new Player(folder, address, mac, ini);
        }

        internal static IEnumerable<Player> All()
        {
            if (!Directory.Exists(Root))
            {
                return new Player[0];
            }
            return Directory.GetDirectories(Root).OrderBy(folder => folder, StringComparer.Ordinal)
                .Select(Load).Where(player => player != null).ToArray();
        }

        /// <summary>
        /// The player at the node's address, else at its host name, else (a node known only by its
        /// MAC) the one with its MAC. Null when none answers: TIME_OUT, or StbDeviceNotSupported for
        /// a folder that is not a player's.
        /// </summary>
        internal static Player Find(NodeInfo node, int timeoutSeconds, out SxRpcResultCode code)
        {
            code = SxRpcResultCode.TIME_OUT;
            string address;
            if (node.IpAddress != null && node.IpAddress.Address != 0)
            {
                address = node.IpAddress.ToString();
            }
            else if (!string.IsNullOrWhiteSpace(node.HostName))
            {
                address = Resolve(node.HostName, timeoutSeconds);
            }
            else
            {
                return All().FirstOrDefault(player => player.Mac.Equals(node.MacAddr));
            }

            string folder = address == null ? null : Path.Combine(Root, address);
            if (folder == null || !Directory.Exists(folder))
            {
                return null;
            }
            Player found = Load(folder);
            if (found == null)
            {
                code = SxRpcResultCode.StbDeviceNotSupported;
            }
            return found;
        }

        private static string Resolve(string host, int timeoutSeconds)
        {
            IPAddress ip;
            if (IPAddress.TryParse(host, out ip))
            {
                return ip.ToString();
            }
            try
            {
                IAsyncResult lookup = Dns.BeginGetHostAddresses(host, null, null);
                if (!lookup.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeoutSeconds)))
                {
                    return null;
                }
                ip = Dns.EndGetHostAddresses(lookup).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return ip == null ? null : ip.ToString();
            }
            catch (SocketException)
            {
                return null;
            }
        }

        internal bool Accepts(string givenPassword)
        {
            return password.Length == 0 || givenPassword == password;
        }

        /// <summary>What the player tells of itself in information packets and GetNodeList answers.</summary>
        internal NodeInfo Describe()
        {
            var node = new NodeInfo();
            node.MacAddr = new MacAddress { i64 = Mac.i64 };
            node.IpAddress = new IPAddressV4(Address);
            node.Model = Model;
            node.Type = Type;
            node.FirmwareVersion = Firmware;
            node.SxRpcVersion = Version;
            node.StbFeature = Feature;
            node.AuthStatus = password.Length == 0 ? AuthStatus.Unchanged : AuthStatus.Unknown;
            switch (GetState("Playback", "Playing"))
            {
                case "Playing":
                    node.AvStatus = AvStatusId.MediaRecord;
                    break;
                case "Paused":
                    node.AvStatus = AvStatusId.UploadRecord;
                    break;
                default:
                    node.AvStatus = AvStatusId.Stopped;
                    break;
            }
            return node;
        }

        /// <summary>
        /// The local path of a path on the player, e.g. /mnt/usb/contents/a.x5c. Ok, BadRequest for
        /// a path outside /mnt/&lt;storage&gt;/, or Contention when that storage is not there.
        /// </summary>
        internal SxRpcResultCode MapPath(string remotePath, out string localPath, out string mount)
        {
            localPath = null;
            mount = null;
            string[] parts = (remotePath ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[0] != "mnt" || parts.Contains("..") || parts.Contains("."))
            {
                return SxRpcResultCode.BadRequest;
            }
            mount = Path.Combine(Folder, "mnt", parts[1]);
            localPath = Path.Combine(new[] { Folder }.Concat(parts).ToArray());
            return Directory.Exists(mount) ? SxRpcResultCode.Ok : SxRpcResultCode.Contention;
        }

        internal static long Blocks(long bytes)
        {
            return (bytes + BlockSize - 1) / BlockSize;
        }

        /// <summary>Blocks taken by the files of the storage.</summary>
        internal long UsedBlocks(string mount)
        {
            return Directory.EnumerateFiles(mount, "*", SearchOption.AllDirectories).Sum(file => Blocks(new FileInfo(file).Length));
        }

        internal long FreeBlocks(string mount)
        {
            return Math.Max(0, Capacity / BlockSize - UsedBlocks(mount));
        }

        private Dictionary<string, string> ReadState()
        {
            var state = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string path = Path.Combine(Folder, StateFileName);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        state[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
            }
            return state;
        }

        internal string GetState(string key, string defaultValue)
        {
            lock (stateLock)
            {
                string value;
                return ReadState().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        internal void SetState(string key, string value)
        {
            lock (stateLock)
            {
                Dictionary<string, string> state = ReadState();
                state[key] = value;
                File.WriteAllLines(Path.Combine(Folder, StateFileName), state.Select(pair => pair.Key + "=" + pair.Value));
            }
        }
    }
}
