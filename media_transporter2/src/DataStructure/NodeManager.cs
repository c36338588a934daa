/*
 * Keeps a list of nodes, a list of tag names and the node-to-tag links, and persists all three
 * plus the next tag id through data contracts. Every change goes through methods that call the
 * base class's OnRecordUpdate, so listeners hear about added or removed nodes, tags and links,
 * package attachment and imports. Nodes are matched by MAC address, tags by id or name, and links
 * are plain (MAC, tag id) pairs, so removing a node or a tag also sweeps its links. Package
 * attachment is reference-counted through a PackageManager the caller passes in. Nodes are linked
 * to RPC NodeInfo entries from a local pool when added with a pool and after a project load.
 */
using MvdsRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

using System.IO;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class NodeManager : ManagerBase
    {
        /// <summary>
        /// Besides scans by MacAddr, this collection is indexed by mac.GetLong() to fetch a single
        /// node.
        /// </summary>
        [DataMember]
        protected StbNodeInfoCollection nodes;

        [DataMember]
        protected NodeTagMapCollection tagMaps;

        [DataMember]
        protected NodeTagCollection tags;

        /// <summary>
        /// Persisted with the data so tag ids keep increasing across save and load; ids of removed
        /// tags are not handed out again.
        /// </summary>
        [DataMember]
        protected int NextTagId;

        /// <summary>
        /// Static and not serialized, so the limits are shared by all instances and not stored with
        /// a project. They are checked as limit &lt;= Count, so with 100 tags the 101st is refused.
        /// </summary>
        [IgnoreDataMember]
        public static int MaxTagCount = 100;

        [IgnoreDataMember]
        public static int MaxNodeCount = 3000;

        public StbNodeInfoCollection Nodes { get { return nodes; } }
        public NodeTagMapCollection TagMaps { get { return tagMaps; } }
        public NodeTagCollection Tags { get { return tags; } }

        /// <summary>
        /// A public delegate field rather than an event; UpdateItem raises it with the changed
        /// stored node as the argument.
        /// </summary>
        public EventHandler<object> NodeUpdated;

        public NodeManager()
            : base()
        {
            // Tag ids start at 1, so no tag has id 0 or below, and AddTag can use -1 as its
            // failure result.
            NextTagId = 1;
            nodes = new StbNodeInfoCollection();
            tagMaps = new NodeTagMapCollection();
            tags = new NodeTagCollection();
        }
        /// <summary>
        /// Applies a network-reported address to the stored node with the same MAC. The stored
        /// HostName is compared with the new IP's text, so a HostName holding anything other than
        /// that exact address text is replaced by the IP string. With no matching MAC, or with an
        /// unchanged address, nothing is changed and no event fires.
        /// </summary>
        public void UpdateItem(NodeInfo node)
        {
            var item = Nodes.FirstOrDefault(n => n.MacAddr.Equals(node.MacAddr));
            if (item != null && string.Compare(item.HostName, node.IpAddress.ToString()) != 0)
            {
                item.HostName = node.IpAddress.ToString();
                item.IpAddress = node.IpAddress;
                NodeUpdated?.Invoke(this,item);
            }
        }

        /// <summary>
        /// Rejects a MAC already present or a full list (3000 by default), then links the node to
        /// an RPC NodeInfo before storing it, so SxrpcNode is set by the time listeners see the
        /// update.
        /// </summary>
        public bool AddNode(StbNodeInfo node, NodeInfoCollection localNodePool)
        {
            if (nodes.Where(qnode => qnode.MacAddr.Equals(node.MacAddr)).Any())
                return false;
            if (MaxNodeCount <= nodes.Count)
                return false;

            AttachSxrpcNode(node, localNodePool);

            nodes.Add(node);
            OnRecordUpdate(true, node);
            return true;
        }

        /// <summary>
        /// Same checks and notification as the overload above, but the node is not linked to a
        /// local node pool.
        /// </summary>
        public bool AddNode(StbNodeInfo node)
        {
            if (nodes.Where(qnode => qnode.MacAddr.Equals(node.MacAddr)).Any())
                return false;
            if (MaxNodeCount <= nodes.Count)
                return false;

            nodes.Add(node);
            OnRecordUpdate(true, node);
            return true;
        }

        /// <summary>
        /// Releases the node's package reference first, so the PackageManager count drops with the
        /// node, then removes every tag link for the MAC before removing the node itself.
        /// </summary>
        public void RemoveNode(StbNodeInfo node, PackageManager pkm)
        {
            if (node.AttachedPackageId > 0)
                pkm.RemoveReference(node.AttachedPackageId);

            tagMaps.RemoveAll(m => m.MacAddress.Equals(node.MacAddr));
            nodes.Remove(node);
            OnRecordUpdate(true, null);
        }

        public void RemoveNode(MacAddress mac, PackageManager pkm)
        {
            var removeNode = nodes[mac.GetLong()];
            RemoveNode(removeNode, pkm);
            OnRecordUpdate(true, null);
        }

        /// <summary>
        /// Returns the new tag id, or -1 when the list is full, the name fails
        /// NodeTag.IsValidTagName, or another tag already has exactly this name (ordinal,
        /// case-sensitive comparison).
        /// </summary>
        public int AddTag(string tagName)
        {
            if (MaxTagCount <= tags.Count)
                return -1;
            if (!NodeTag.IsValidTagName(tagName))
                return -1;
            if (tags.Any(t => t.Name == tagName))
                return -1;

            return AddTagNoDuplicateCheck(tagName);
        }

        /// <summary>
        /// Callers must rule out a duplicate name themselves. Example: after tags 1 and 2 are added
        /// and tag 2 is removed, the next tag gets id 3.
        /// </summary>
        protected int AddTagNoDuplicateCheck(string tagName)
        {
            // add new tag
            NodeTag newTag = new NodeTag();
            newTag.Name = tagName;
            newTag.Id = NextTagId;
            tags.Add(newTag);
            NextTagId++;
            OnRecordUpdate(true, newTag);

            return newTag.Id;
        }

        /// <summary>
        /// Creates the tag on first use, subject to the tag limit, then links it. Returns false for
        /// an invalid name, a full tag list or a link that already exists; a tag created here stays
        /// even when the link step returns false.
        /// </summary>
        public bool AddTagToNode(string tagName, MacAddress mac)
        {
            if (!NodeTag.IsValidTagName(tagName))
                return false;

            var tag = tags.FirstOrDefault(t => t.Name == tagName);
            int addedTagId;
            if (tag == null)
            {
                if (MaxTagCount <= tags.Count)
                    return false;

                addedTagId = AddTagNoDuplicateCheck(tagName);
            }
            else
            {
                addedTagId = tag.Id;
            }
            return AddTagToNode(addedTagId, mac);
        }

        /// <summary>
        /// Only the exact (tag id, MAC) pair is checked; neither the tag id nor the MAC is checked
        /// against the tag and node lists.
        /// </summary>
        public bool AddTagToNode(int tagId, MacAddress mac)
        {
            if (tagMaps.Any(m => m.TagId == tagId && m.MacAddress.Equals(mac)))
                return false;

            // add
            NodeTagMap map = new NodeTagMap(mac, tagId);
            tagMaps.Add(map);
            OnRecordUpdate(true, map);
            return true;
        }

        public int BulkAddTagToNode(int[] tagIds, MacAddress[] macAddresses)
        {
            // Cross product of the inputs: 2 MACs and 3 tag ids give 6 candidate links.
            IEnumerable<NodeTagMap> newTagmaps = macAddresses.SelectMany(macAddr => tagIds, (macAddr, tagId) => new NodeTagMap(macAddr, tagId));

            var alreadyTaggedMaps = tagMaps
                .Where(tagmap => tagIds.Contains(tagmap.TagId) && macAddresses.Contains(tagmap.MacAddress));

            // Drops pairs already linked, relying on NodeTagMap's equality. Because Except is a
            // set operation, repeated ids or MACs in the inputs also yield each equal pair only
            // once.
            var maps = newTagmaps.Except(alreadyTaggedMaps);

            int count = maps.Count();
            // No event is raised when every pair was already present.
            if (0 < count)
            {
                tagMaps.AddRange(maps);
                OnRecordUpdate(true, maps);
            }
            return count;
        }

        public int RemoveTagFromNode(int tagId, MacAddress mac)
        {
            int count = tagMaps.RemoveAll(m => m.MacAddress.Equals(mac) && m.TagId == tagId);
            // Notifies only when at least one link was removed.
            if(0<count)
                OnRecordUpdate(true, null);
            return count;
        }

        public int BulkRemoveTagsFromNodes(int[] tagIds, MacAddress[] macAddresses)
        {
            int count = tagMaps.RemoveAll(m =>
                tagIds.Contains(m.TagId) && macAddresses.Contains(m.MacAddress));
            OnRecordUpdate(true, null);
            return count;
        }

        /// <summary>
        /// Links are removed before the tag, so no map is left pointing at a missing id.
        /// </summary>
        public void RemoveTag(int targetTagId)
        {
            tagMaps.RemoveAll(m => m.TagId == targetTagId);
            tags.Remove(targetTagId);

            OnRecordUpdate(true, null);
        }

        public void RemoveTag(string tagName)
        {
            NodeTag targetTag = tags.FirstOrDefault(t => t.Name == tagName);
            // Does nothing when no tag has this name.
            if (targetTag == null)
                return;

            RemoveTag(targetTag.Id);
        }

        /// <summary>
        /// Refuses a name that any tag already uses, including the target's own current name, so
        /// renaming a tag to itself returns false.
        /// </summary>
        public bool RenameTag(int targetTagId, string newName)
        {
            if (!NodeTag.IsValidTagName(newName))
                return false;

            if (tags.Any(t => t.Name == newName))
                return false;

            tags[targetTagId].Name = newName;
            // In-place edits pass false to OnRecordUpdate, while additions and removals in this
            // class pass true.
            OnRecordUpdate(false, null);
            return true;
        }

        public string GetAttachedTagNames(MacAddress mac, string separator)
        {
            bool first = true;
            StringBuilder sb = new StringBuilder();
            // Inner join, so a link whose tag id has no tag is skipped. Example: links to tag 3
            // "Lobby" and tag 1 "Floor2" with separator ", " give "Floor2, Lobby"; a MAC with no
            // links gives an empty string.
            foreach (string name in tagMaps.Where(map => map.MacAddress.Equals(mac)).OrderBy(map => map.TagId).Join(
                tags,
                n => n.TagId,
                m => m.Id,
                (n, m) => m.Name)
                )
            {
                if (first)
                    first = false;
                else
                    sb.Append(separator);

                sb.Append(name);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Any current package is detached first, so its reference is released before the new one
        /// is added. Reattaching the same package id therefore leaves its count unchanged. The
        /// method always returns true.
        /// </summary>
        public bool AttachPackageToNode(MacAddress mac, int packageId, PackageManager pkgm)
        {
            var node = nodes[mac.GetLong()];

            // detach if binded
            if (node.AttachedPackageId > 0)
            {
                DetachPackageFromNode(mac, pkgm);
            }

            pkgm.AddReference(packageId);

            node.AttachedPackageId = packageId;
            OnRecordUpdate(false, node);
            return true;
        }

        /// <summary>
        /// Returns false without touching the PackageManager when no package is attached (id 0 or
        /// less).
        /// </summary>
        public bool DetachPackageFromNode(MacAddress mac, PackageManager pkgm)
        {
            var node = nodes[mac.GetLong()];
            if (node.AttachedPackageId <= 0)
                return false;

            pkgm.RemoveReference(node.AttachedPackageId);

            node.AttachedPackageId = 0;
            OnRecordUpdate(false, node);
            return true;
        }

        /// <summary>
        /// Called with 0, this returns the nodes that have no package.
        /// </summary>
        public StbNodeInfo[] SearchUsingNodes(int packageId)
        {
            return nodes.Where(node => node.AttachedPackageId == packageId).ToArray();
        }

    
        /// <summary>
        /// Builds an RPC NodeInfo from the stored node. The flags name the fields this method
        /// fills, and Address is added only when HostName parses as IPv4.
        /// </summary>
        protected void AttachSxrpcNode(StbNodeInfo stbNodeInfo, NodeInfoCollection localNodePool)
        {
            NodeInfo nodeInfo = new NodeInfo();
            nodeInfo.InitChildObjects();
            NodeInfoRecordFlags flag = NodeInfoRecordFlags.Type |
                NodeInfoRecordFlags.MacAddt |
                NodeInfoRecordFlags.Model |
                NodeInfoRecordFlags.Routing |
                NodeInfoRecordFlags.InterfaceNumber;

            nodeInfo.MacAddr = stbNodeInfo.MacAddr;
            nodeInfo.Model = stbNodeInfo.Model;
            nodeInfo.Type = stbNodeInfo.Type;
            nodeInfo.Routing = new RoutingInformation();
            nodeInfo.InterfaceNumber = 255;


            // A discovered node is merged into the local pool, and SxrpcNode becomes whatever the
            // pool's UpdateItem returns. Otherwise a standalone NodeInfo with a static route and
            // the host name is kept only on this node.
            if (stbNodeInfo.IsDiscovered)
            {
                if (IPAddressV4.TryParse(stbNodeInfo.HostName, out IPAddressV4 hostIp))
                {
                    nodeInfo.IpAddress = hostIp;
                    flag |= NodeInfoRecordFlags.Address;
                }
                nodeInfo.Routing.SetDirectRoute(10);
                stbNodeInfo.SxrpcNode = localNodePool.UpdateItem(nodeInfo, flag, true);
            }
            else
            {
                nodeInfo.HostName = stbNodeInfo.HostName;
                if (IPAddressV4.TryParse(stbNodeInfo.HostName, out IPAddressV4 hostIp))
                {
                    nodeInfo.IpAddress = hostIp;
                }

                nodeInfo.Routing.SetStaticEntry();
                stbNodeInfo.SxrpcNode = nodeInfo;
            }

            // Runs after either branch, so a pooled entry also receives the stored password.
            stbNodeInfo.SxrpcNode.AuthPassword = stbNodeInfo.AuthPassword;
        }

        /// <summary>
        /// Re-links every loaded node, since AddNode with a pool and this method are the only
        /// callers of AttachSxrpcNode here.
        /// </summary>
        public override void AfterProjectLoad(Project project)
        {
            foreach (var node in nodes)
            {
                AttachSxrpcNode(node, project.LocalNodePool);
            }
        }

        /// <summary>
        /// Raises an update for callers that changed a node's fields directly; unknown MACs are
        /// ignored.
        /// </summary>
        public void NotifyUpdateNodeInfo(MacAddress mac)
        {
            var target = nodes.FirstOrDefault(node => node.MacAddr.Equals(mac));
            if (target == null)
                return;
            OnRecordUpdate(false, target);
        }

        /// <summary>
        /// Replaces nodes and tags with the contents of an imported file. Returns false if the file
        /// lacks either list or if anything throws. Because the catch swallows every exception, a
        /// failure can leave part of the import applied.
        /// </summary>
        public bool UpdateDevicesFromNewApply(string filePath, PackageManager pkm, NodeInfoCollection localNodePool)
        {
            try
            {
                // Update events stay suspended for the whole import; the finally block resumes
                // them on every exit, including the early return and an exception.
                SuspendRecordUpdateEvent(true);

                DevicesXml xml = null;

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] data = new byte[fs.Length];

                    int readCount = 0;
                    // Read may return fewer bytes than requested, so this loops until the buffer
                    // is full or Read returns 0.
                    while (readCount < data.Length)
                    {
                        int restCount = data.Length - readCount;
                        int count = fs.Read(data, readCount, restCount);
                        if (count == 0) break;
                        readCount += count;
                    }
                    xml = XmlHelper.Deserialize<DevicesXml>(Garlatix.ByteArrayObfuscationHelper.Decrypt(data));

                    if (xml?.DeviceList == null || xml?.GroupList == null)
                        return false;
                }

                List<DeviceTag> newDevices = xml.DeviceList;
                List<DeviceGroupTag> newGroups = xml.GroupList;
                var deviceMap = xml.DeviceList.ToDictionary(device => device.Id, device => new MacAddress(device.MACAddress));
                // Snapshots are needed because RemoveNode and RemoveTag below change nodes and
                // tags during these loops.
                StbNodeInfo[] oldNodes = nodes.ToArray();
                NodeTag[] oldTags = tags.ToArray();

                // トランスポーターに存在するノードの情報を更新
                foreach (StbNodeInfo oldNode in oldNodes)
                {
                    // Devices are matched to nodes by exact, case-sensitive comparison of MAC
                    // text, so the file's MAC strings must match MacAddress.ToString() formatting.
                    var updatedDevice = newDevices.FirstOrDefault(dev => string.Compare(dev.MACAddress, oldNode.MacAddr.ToString()) == 0);

                    // A node absent from the file is removed along with its links and package
                    // reference.
                    if (updatedDevice == null)
                        RemoveNode(oldNode, pkm);
                    else
                    {
                        oldNode.Alias = updatedDevice.Name;
                        oldNode.AuthPassword = updatedDevice.Password;
                    }
                }

                //新規追加されたデバイス情報を更新
                foreach (var device in newDevices)
                {
                    var duplicatedNode = nodes.FirstOrDefault(node => string.Compare(node.MacAddr.ToString(), device.MACAddress) == 0);
                    if (duplicatedNode == null)
                    {
                        var newNewNode = new StbNodeInfo(new MacAddress(device.MACAddress));
                        newNewNode.Alias = device.Name;
                        newNewNode.AuthPassword = device.Password;
                        // AddNode refuses a device once the node limit is reached; that device is
                        // then left out without an error.
                        AddNode(newNewNode, localNodePool);
                    }
                }

                //存在しているタグを更新
                foreach (var oldTag in oldTags)
                {
                    // Tags are tied to groups through GroupID; a tag whose group is gone is
                    // removed by name.
                    var group = newGroups.FirstOrDefault(g => g.Id == oldTag.GroupID);
                    if (group == null)
                        RemoveTag(oldTag.Name);
                    else
                        oldTag.Name = group.Name;
                }

                //新規タグを作成
                // The ToDictionary above throws on duplicate device Ids, which ends the import
                // with false. All maps, including ones added by hand, are rebuilt from group
                // membership.
                tagMaps.Clear();
                foreach (var group in newGroups)
                {
                    var tag = tags.FirstOrDefault(t => t.GroupID == group.Id);
                    if (tag == null)
                    {
                        // AddTag fails when the tag list is full, the name is invalid, or a tag
                        // outside this group already has the name. That group is then skipped, and
                        // its devices get no links.
                        int id = AddTag(group.Name);
                        if (id < 0)
                            continue;
                        tag = tags.FirstOrDefault(t => t.Id == id);
                        tag.GroupID = group.Id;
                    }
                    // Member ids missing from the device list are dropped; the rest become links
                    // through each device's MAC.
                    tagMaps.AddRange(group.DeviceList
                        .Where(id => deviceMap.ContainsKey(id))
                        .Select(id => new NodeTagMap(deviceMap[id], tag.Id)));
                }

                return true;
            }
            catch (Exception)//不正なデータは受け付けないため、スルー
            { }
            finally
            {
                SuspendRecordUpdateEvent(false);
            }

            return false;
        }

    }
}
