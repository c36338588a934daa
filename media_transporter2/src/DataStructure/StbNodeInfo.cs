using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using media_transporter2.Properties;
using MvdsRpc;

namespace media_transporter2.DataStructure
{
    //! The status of STB node.
    [DataContract]
    public enum AutoTransferState
    {
        //! The status is unknown.
        [EnumMember]
        Unknown,
        //! The STB is recently discovered, but no actions have not yet performed after that.
        [EnumMember]
        Waiting,
        //! The STB is not compatible this application.
        [EnumMember]
        Incompatible,
        //! The compatible but is not requires contents transfer.
        [EnumMember]
        NoTransferRequired,
        //! The contents transfer is requires, ready to start.
        [EnumMember]
        TransferRequired,
        //! The state of the STB transfer is operating by a other application.
        [EnumMember]
        UnderOtherOperation,
    }

    //! Compatibility Status of the STB node.
    public enum NodeCompatibilityState
    {
        //! the status is unknown.
        Unknown,
        //! the node is supported the contents transfer. but the transfer is unsupported by this application version.
        TransferUnsupported,
        //! the node is not supported the screen mode of current transfer project.
        NotSupport,
        //! the node is suppoted and compatible
        Ok,
        //! the node doesn't support full-color mode, when the contents transfer projet has a video source which is 30bit-colod.
        OldFirmware,
    }

    //! STB node information.
    [DataContract]
    public class StbNodeInfo
    {
        [DataMember]
        public MacAddress MacAddr { get; set; }

        [DataMember(Name = "Alias")]
        protected string alias;
        public string Alias
        {
            get
            {
                // A null alias reads as empty, so callers never see null here.
                if (alias == null)
                {
                    return string.Empty;
                }
                else
                {
                    return alias;
                }
            }
            set
            {
                alias = value;
            }
        }

        [DataMember]
        //! The last contents package's Id to transfer to the node.
        public int AttachedPackageId { get; set; }

        [DataMember]
        //! Last transferd contents package's Id to the node.
        public int TransferedPackageId { get; set; }

        [DataMember]
        //! Last transferd date/time of the node.
        public DateTime LastTransfer { get; set; }

        [DataMember(Name="HostName")]
        protected string hostName;
        [IgnoreDataMember]
        //! The hostname of the node.
        public string HostName
        {
            get
            {
                return hostName;
            }
            set
            {
                // The ArgumentOutOfRangeException(string) overload takes a parameter name, so the
                // message text lands in ParamName.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentOutOfRangeException("Host name must not empty, white space or null.");
                }
                hostName = value;
                // The value is also pushed to SxrpcNode, so SxrpcNode must already exist when this
                // is set.
                SxrpcNode.HostName = hostName;
            }
        }

        [IgnoreDataMember]
        //! The IP Address of the node.
        public IPAddressV4 IpAddress
        {
            get { return SxrpcNode.IpAddress; }
            set { SxrpcNode.IpAddress = value; }
        }

        [DataMember]
        public DateTime LastStatusUpdate { get; set; }

        [DataMember]
        public bool IsDiscovered { get; set; }


        [DataMember(Name="LastStatus")]
        private StbNodeStatus status;

        [DataMember]
        public long StorageCapacity { get; set; }
        [DataMember]
        public long StorageAvailable { get; set; }

        [IgnoreDataMember]
        //! Filesize of storage will able to transfer contents (excludes the logged package and reservation storage.)
        public long StorageAvailableForContents
        {
            get {
                // Reserves a fraction of total capacity. Example: capacity 1000 with rate 0.1
                // keeps 100 back, so 350 free gives 250.
                long reservation = (long)((double)StorageCapacity * Properties.Settings.Default.StorageCapacityReservationRate);
                // Clamped to zero, so the result is never negative.
                if (StorageAvailable > reservation)
                {
                    return StorageAvailable - reservation;
                }
                else
                {
                    return 0;
                }
            }
        }

        [DataMember]
        //! Last transferd project id of the node.
        public Guid TransferedProjectId { get; set; }

        [DataMember]
        //! Last transferd package's name of the node.
        public string TransferedPackageName { get; set; }

        [IgnoreDataMember]
        public StbTransferState TransferState;

        [IgnoreDataMember]
        //! Status of the node.
        public StbNodeStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                // Every status write stamps LastStatusUpdate with local time, even when the value
                // does not change.
                LastStatusUpdate = DateTime.Now;
            }
        }

        [DataMember(Name = "AuthPassword")]
        protected string authPassword;
        [IgnoreDataMember]
        public string AuthPassword
        {
            get { return authPassword; }
            set
            {
                // Null is stored as empty, and the value is copied to SxrpcNode, so SxrpcNode must
                // exist first.
                if (value == null)
                {
                    authPassword = string.Empty;
                }
                else
                {
                    authPassword = value;
                }
                SxrpcNode.AuthPassword = authPassword;
            }
        }

        [IgnoreDataMember]
        public NodeInfo SxrpcNode;
        [IgnoreDataMember]
        public TransferInfo TransferInfo;

        [IgnoreDataMember]
        public CECSupportFlag CECSupport;

        //! Routing entry connection type to the node.
        [IgnoreDataMember]
        public StbConnection Connection;

        /// <summary>
        /// Parameterless constructor for serialization. After deserialization SxrpcNode stays null,
        /// so setters that write to it will throw.
        /// </summary>
        private StbNodeInfo() { }

        //! Initialize constructor. (only MAC address is specifed.)
        /*!
         * \param mac MacAddress of the node.
         */
        public StbNodeInfo(MacAddress mac)
        {
            MacAddr = mac;

            SxrpcNode = new NodeInfo();
            // The child objects are initialized before the MAC is set, so later setters can reach
            // Routing and the other children.
            SxrpcNode.InitChildObjects();
            SxrpcNode.MacAddr = mac;
            this.AuthPassword = string.Empty;
            TransferInfo = new TransferInfo();
        }

        //! Initialize constructor. (MAC address and the initial hostname is specifed)
        /*!
         * Because the new STB set an alias when the initial configuration, this constructor is useful for
         * the specialize task.
         *
         * \param mac MAC address of the node.
         * \param newHostname The initial hostname of the node.
         */
        public StbNodeInfo(MacAddress mac, string newHostname)
        {
            MacAddr = mac;

            SxrpcNode = new NodeInfo();
            SxrpcNode.InitChildObjects();
            SxrpcNode.MacAddr = mac;

            IsDiscovered = false;
            // The setter throws on a blank host name, and it needs SxrpcNode, so it must come
            // after SxrpcNode is created.
            HostName = newHostname;
            // A node created with a known host name gets a static routing entry.
            SxrpcNode.Routing.SetStaticEntry();
            this.AuthPassword = string.Empty;
            TransferInfo = new TransferInfo();
        }

        //! Initialize constructor using sxrpc api node object.
        /*!
         * \param rpcNode The instance of the node.
         */
        public StbNodeInfo(NodeInfo rpcNode)
        {
            // Assigned first because the Model, Type and AuthPassword setters below write back
            // into SxrpcNode.
            SxrpcNode = rpcNode;

            MacAddr = rpcNode.MacAddr;
            // Going through the setter adds the leading-space prefix and sets CEC support; a null
            // model from rpcNode throws here.
            Model = rpcNode.Model;
            Type = rpcNode.Type;
            string password = rpcNode.AuthPassword;
            this.AuthPassword = password;
            TransferInfo = new TransferInfo();
        }

        [DataMember(Name="Type")]
        protected MvdsRpc.NodeType type;
        [IgnoreDataMember]
        //! The type of the node.
        public MvdsRpc.NodeType Type
        {
            get { return type; }
            set
            {
                type = value;
                SxrpcNode.Type = type;
            }
        }


        [DataMember (Name="Model")]
        protected string model;
        [IgnoreDataMember]        //! The Product model of the node.
        public string Model
        {
            get
            {
                if (model == null)
                {
                    return string.Empty;
                }
                else
                {
                    return model;
                }
            }
            set
            {
                // Models are stored with one leading space. Example: "MV-500R" becomes " MV-500R",
                // and the compatibility checks compare against that form.
                if (!value.StartsWith(" "))
                {
                    model = " " + value;
                }
                else
                {
                    model = value;
                }
                SxrpcNode.Model = model;
                SetCecSupportInfo(model);
            }
        }

        [IgnoreDataMember]
        //! Timestamp of the node.
        public DateTime TimeStamp { get { return LastStatusUpdate; } set { LastStatusUpdate = value; } }

        [IgnoreDataMember]
        //! IP address for display. Empty if the address is not set.
        public string DisplayIpAddress
        {
            get
            {
                if (IpAddress.Address == 0)
                {
                    return string.Empty;
                }
                return IpAddress.ToString();
            }
        }


        //! deserialize event
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized (System.Runtime.Serialization.StreamingContext c)
        {
            // TransferInfo is not serialized, so it is rebuilt here, and CEC support is derived
            // again from the restored model.
            TransferInfo = new TransferInfo();
            SetCecSupportInfo(Model);
        }

        //* string-izer *//
        public override string ToString()
        {
            return string.Format("StbNodeInfo {0} ({1})", MacAddr.ToString(), status);
        }
        static Regex regexHostname = null;

        //! Check the hostname is whether valid name.
        /*!
         * \param newHostname New hostname
         * \return true if the new hostname is valid.
         */
        public static bool IsValidHostName(string newHostname)
        {
            // Built lazily without a lock, so concurrent first calls may each build the regex;
            // either copy matches the same.
            if (regexHostname == null)
            {
                regexHostname = new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9\-\.]*$");
            }

            // At most 63 characters; the name must start with a letter or digit and then hold only
            // letters, digits, hyphens and dots.
            if (string.IsNullOrWhiteSpace(newHostname) || newHostname.Length > 63)
            {
                return false;
            }

            return regexHostname.IsMatch(newHostname);
        }

        //! Check the alias  is whether valid name.
        /*!
         * \param newAlias New alias.
         * \return true if the new alias is valid.
         */
        public static bool IsValidAliasName(string newAlias)
        {
            // A null alias throws here rather than returning false.
            if (newAlias.Length > 64)
            {
                return false;
            }

            if (newAlias.Length == 0)
            {
                return true;   // If Alias is none, the hostname is displayed in place.
            }

            if (newAlias.IndexOfAny(new char [] { ',', '\'', '"' }) >= 0)
            {
                return false;
            }

            return true;
        }

        const int MaxAliasNameLength = 64;

        //! Check the new alias of this node: a valid alias that no other node of the manager uses.
        /*!
         * \param newName New alias.
         * \param nodeMgr The manager holding the other nodes.
         * \return true if the new alias can be used; otherwise the reason is shown and false is returned.
         */
        public bool NodeNameValidate(string newName, NodeManager nodeMgr)
        {
            if (newName.Length > MaxAliasNameLength)
            {
                MessageBox.Show(string.Format(Resources.Node_Name_Limit_Format, MaxAliasNameLength), Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!IsValidAliasName(newName))
            {
                return false;
            }

            // An empty alias shows the host name instead, so several nodes may have none.
            if (newName.Length > 0 && nodeMgr.Nodes.Any(node => node != this && node.Alias == newName))
            {
                MessageBox.Show(Resources.Node_Name_Duplication, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        [IgnoreDataMember]
        public bool IsTransferTarget
        {
            get
            {
                switch (this.TransferState)
                {
                    case StbTransferState.WaitForTransfer:
                    case StbTransferState.CheckStatus:
                    case StbTransferState.CheckStatusForTransfer:
                    case StbTransferState.PrepareFiles:
                    case StbTransferState.WaitForEncode:
                    case StbTransferState.TransferInProgress:
                    case StbTransferState.RetryQueued:
                    case StbTransferState.SyncTime:
                    case StbTransferState.WaitForSync:
                    case StbTransferState.ControlMonitor:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [IgnoreDataMember]
        //! Judge that the node is required to transfer contents immediately or not.
        /*
         * \return true if the node required transfer
         */
        public bool IsAutoTransferRequired
        {
            get
            {
                // Only the two listed models are ever auto-transferred, whatever their status.
                if (!CheckIsEmodel(Model))
                {
                    return false;
                }
                switch (status)
                {
                    case StbNodeStatus.Unknown:
                    case StbNodeStatus.NeedToTransfer:
                    case StbNodeStatus.NoContents:
                    case StbNodeStatus.OtherPackage:
                    case StbNodeStatus.ErrStorageNotReady:
                    case StbNodeStatus.ErrStorageIoError:
                    case StbNodeStatus.ErrStorageFull:
                    case StbNodeStatus.ErrCommunication:
                    case StbNodeStatus.ErrRejectByUser:
                    case StbNodeStatus.ErrVerifyFailure:
                    case StbNodeStatus.SyncReady:
                    case StbNodeStatus.SyncComplete:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public NodeCompatibilityState CheckNodeCompatibility(bool isMultiLayerProject)
        {
            // Any non-empty model other than " MV-500R" is reported as TransferUnsupported,
            // including " MV-500T"; an empty model goes on to the type checks.
            if (!string.IsNullOrEmpty(Model))
            {
                if (Model == " MV-500T")
                {
                    return NodeCompatibilityState.TransferUnsupported;
                }
                if (Model != " MV-500R")
                {
                    return NodeCompatibilityState.TransferUnsupported;
                }
            }

            if (SxrpcNode.Type == NodeType.UnknownNode || SxrpcNode.FirmwareVersion == string.Empty)
            {
                return NodeCompatibilityState.Unknown;
            }

            if (SxrpcNode.Type == NodeType.DistributionServer)
            {
                return NodeCompatibilityState.TransferUnsupported;
            }

            if (SxrpcNode.Type != NodeType.Stb)
            {
                return NodeCompatibilityState.NotSupport;
            }

            // multi layer project need node's 2nd layer display function
            if (((SxrpcNode.StbFeature & 2) == 0) == isMultiLayerProject)
            {
                return NodeCompatibilityState.NotSupport;
            }

            // fullcolor project need fullcolor
            if (StbFeatureInfo.GetSupportFormatLevel(SxrpcNode.StbFeature) == 0)
            {
                return NodeCompatibilityState.OldFirmware;
            }

            return NodeCompatibilityState.Ok;
        }

        public static bool CheckIsEmodel(string model)
        {
            // Leading spaces are trimmed, so both stored and bare model names match; a null model
            // throws.
            model = model.TrimStart(' ');
            if (model == "MV-500R" || model == "MV-500T")
            {
                return true;
            }
            return false;
        }
        private void SetCecSupportInfo(string model)
        {
            // Only " MV-500R", with the stored leading space, gets power CEC support.
            if (model == " MV-500R")
            {
                this.CECSupport = CECSupportFlag.Power;
            }
            else {
                this.CECSupport = 0;
            }
        }
    }
}
