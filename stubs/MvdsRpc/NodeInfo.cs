// Stand-in for the node description of the players' RPC library (MvdsRpc): what the library knows
// of one player (address, model, type, firmware, feature bits, login state, play state).
// Written from the program's callers; the values come from the players of the players folder
// (see Player.cs), through information packets and GetNodeList answers.
using System;

namespace MvdsRpc
{
    /// <summary>Saved by name in the project file. Stb, STB and StbMori are one player type.</summary>
    public enum NodeType
    {
        UnknownNode = 0,
        Stb = 1,
        STB = Stb,
        StbMori = Stb,
        Proxy = 2,
        DistributionServer = 3,
    }

    /// <summary>Unchanged: the player has no login password; Authenticated: logged in with the right one.</summary>
    public enum AuthStatus
    {
        Unknown = 0,
        Unchanged = 1,
        Authenticated = 2,
    }

    /// <summary>Play state of a player: MediaRecord is playing, UploadRecord is paused.</summary>
    public enum AvStatusId
    {
        Unknown = 0,
        Stopped = 200,
        MediaRecord = 201,
        UploadRecord = 202,
    }

    /// <summary>Selects the fields that UpdateFrom and NodeInfoCollection.UpdateItem copy.</summary>
    [Flags]
    public enum NodeInfoRecordFlags
    {
        Type = 0x1,
        MacAddt = 0x2,
        Model = 0x4,
        Routing = 0x8,
        InterfaceNumber = 0x10,
        Address = 0x20,
        AuthStatus = 0x40,
        /// <summary>Firmware version, SxRpc version, feature bits and play state, as the player reports them.</summary>
        Firmware = 0x80,
    }

    /// <summary>Feature bits of NodeInfo.StbFeature.</summary>
    public static class StbFeature
    {
        /// <summary>The player stores contents on an SD card (/mnt/mmc/) instead of USB storage (/mnt/usb/).</summary>
        public const uint SDInsertionSlot = 0x4;
    }

    public static class StbFeatureFlag
    {
        /// <summary>The player shows a second layer.</summary>
        public const uint MultiLayer = 0x2;
    }

    public static class StbFeatureInfo
    {
        internal const int FormatLevelShift = 4;

        /// <summary>The video formats the player plays, bits 4 to 7 of the feature bits; 0 means no full-colour video.</summary>
        public static int GetSupportFormatLevel(uint stbFeature)
        {
            return (int)((stbFeature >> FormatLevelShift) & 0xF);
        }
    }

    public class SxRpcVersionInfo : IComparable<SxRpcVersionInfo>
    {
        internal readonly int Major;
        internal readonly int Minor;

        internal SxRpcVersionInfo(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        /// <summary>Reads "major.minor"; an unreadable text gives 0.0 (unknown).</summary>
        internal static SxRpcVersionInfo Parse(string text)
        {
            string[] parts = (text ?? "").Split('.');
            int major, minor = 0;
            if (!int.TryParse(parts[0], out major) || (parts.Length > 1 && !int.TryParse(parts[1], out minor)))
            {
                return new SxRpcVersionInfo(0, 0);
            }
            return new SxRpcVersionInfo(major, minor);
        }

        public int GetMajorVersion()
        {
            return Major;
        }

        public int CompareTo(SxRpcVersionInfo other)
        {
            return Major != other.Major ? Major.CompareTo(other.Major) : Minor.CompareTo(other.Minor);
        }
    }

    public class RoutingInformation
    {
        private bool isStatic;
        private int metric;

        public RoutingInformation()
        {
        }

        /// <summary>Reached by the host name or address the user gave.</summary>
        public void SetStaticEntry()
        {
            isStatic = true;
            metric = 0;
        }

        /// <summary>Reached directly at the address its information packets come from.</summary>
        public void SetDirectRoute(int metric)
        {
            isStatic = false;
            this.metric = metric;
        }

        /// <summary>Every player of the stand-in answers for itself, so none is reached through another node.</summary>
        public bool IsRemoteNode
        {
            get { return false; }
        }

        internal RoutingInformation Clone()
        {
            return (RoutingInformation)MemberwiseClone();
        }
    }

    public class NodeInfo
    {
        public MacAddress MacAddr { get; set; }
        public string HostName { get; set; }
        /// <summary>Never null; Address 0 when not known.</summary>
        public IPAddressV4 IpAddress { get; set; }
        /// <summary>As the player reports it, e.g. "MV-500R".</summary>
        public string Model { get; set; }
        public NodeType Type { get; set; }
        public string AuthPassword { get; set; }
        public AuthStatus AuthStatus { get; set; }
        public RoutingInformation Routing { get; set; }
        /// <summary>The network interface the player is reached on; 255 is any.</summary>
        public int InterfaceNumber { get; set; }
        public uint StbFeature { get; internal set; }
        /// <summary>Empty while the player has not reported it.</summary>
        public string FirmwareVersion { get; internal set; }
        public SxRpcVersionInfo SxRpcVersion { get; internal set; }
        internal AvStatusId AvStatus;

        public NodeInfo()
        {
            InitChildObjects();
            Model = string.Empty;
            FirmwareVersion = string.Empty;
            AuthPassword = string.Empty;
            SxRpcVersion = new SxRpcVersionInfo(0, 0);
        }

        public void InitChildObjects()
        {
            MacAddr = new MacAddress();
            IpAddress = new IPAddressV4();
            Routing = new RoutingInformation();
        }

        public AvStatusId GetAvStatusId()
        {
            return AvStatus;
        }

        /// <summary>The address when it is known, else the host name.</summary>
        public string GetPreferedRouteHostname()
        {
            if (IpAddress.Address != 0)
            {
                return IpAddress.ToString();
            }
            return HostName;
        }

        public void UpdateFrom(NodeInfo source, NodeInfoRecordFlags fields)
        {
            if ((fields & NodeInfoRecordFlags.Type) != 0)
            {
                Type = source.Type;
            }
            if ((fields & NodeInfoRecordFlags.MacAddt) != 0)
            {
                MacAddr = source.MacAddr;
            }
            if ((fields & NodeInfoRecordFlags.Model) != 0)
            {
                Model = source.Model;
            }
            if ((fields & NodeInfoRecordFlags.Routing) != 0)
            {
                Routing = source.Routing.Clone();
            }
            if ((fields & NodeInfoRecordFlags.InterfaceNumber) != 0)
            {
                InterfaceNumber = source.InterfaceNumber;
            }
            if ((fields & NodeInfoRecordFlags.Address) != 0)
            {
                IpAddress = source.IpAddress;
            }
            if ((fields & NodeInfoRecordFlags.AuthStatus) != 0)
            {
                AuthStatus = source.AuthStatus;
            }
            if ((fields & NodeInfoRecordFlags.Firmware) != 0)
            {
                FirmwareVersion = source.FirmwareVersion;
                SxRpcVersion = source.SxRpcVersion;
                StbFeature = source.StbFeature;
                AvStatus = source.AvStatus;
            }
        }
    }
}
