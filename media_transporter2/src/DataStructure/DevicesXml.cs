using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace media_transporter2.DataStructure
{
    /// <summary>
    /// The device list file of the companion program, read by NodeManager.UpdateDevicesFromNewApply.
    /// A list missing from the file stays null, and the file is then refused.
    /// </summary>
    /// <example>
    /// &lt;Devices&gt;
    ///   &lt;DeviceList&gt;
    ///     &lt;Device&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;MACAddress&gt;00:11:22:33:44:55&lt;/MACAddress&gt;&lt;Name&gt;Lobby&lt;/Name&gt;&lt;Password&gt;&lt;/Password&gt;&lt;/Device&gt;
    ///   &lt;/DeviceList&gt;
    ///   &lt;GroupList&gt;
    ///     &lt;Group&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;Name&gt;1F&lt;/Name&gt;&lt;DeviceList&gt;&lt;Id&gt;1&lt;/Id&gt;&lt;/DeviceList&gt;&lt;/Group&gt;
    ///   &lt;/GroupList&gt;
    /// &lt;/Devices&gt;
    /// </example>
    [XmlRoot("Devices")]
    public class DevicesXml
    {
        // The lists are read as arrays: XmlSerializer makes an empty List for a missing element,
        // but leaves a missing array null.
        [XmlArray("DeviceList")]
        [XmlArrayItem("Device")]
        public DeviceTag[] Devices { get; set; }

        [XmlArray("GroupList")]
        [XmlArrayItem("Group")]
        public DeviceGroupTag[] Groups { get; set; }

        [XmlIgnore]
        public List<DeviceTag> DeviceList
        {
            get { return Devices == null ? null : Devices.ToList(); }
        }

        [XmlIgnore]
        public List<DeviceGroupTag> GroupList
        {
            get { return Groups == null ? null : Groups.ToList(); }
        }
    }

    /// <summary>
    /// One device: its MAC address in the text of MacAddress.ToString(), name and password, and
    /// the id the groups use for it.
    /// </summary>
    public class DeviceTag
    {
        public int Id { get; set; }

        public string MACAddress { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// One group of devices; it becomes a tag (NodeTag.GroupID) on its member devices. A group
    /// without a device list has no members.
    /// </summary>
    public class DeviceGroupTag
    {
        public int Id { get; set; }

        public string Name { get; set; }

        [XmlArray("DeviceList")]
        [XmlArrayItem("Id")]
        public List<int> DeviceList { get; set; } = new List<int>();
    }
}
