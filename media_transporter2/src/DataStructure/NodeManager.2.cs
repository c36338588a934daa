/*
 * Keeps a project's set-top nodes, its tags and the links between nodes and tags, all serialized
 * as a data contract. Nodes are unique by MAC address and capped at MaxNodeCount. Tags take ids
 * from a counter that only grows, and each link pairs a MAC address with a tag id. Attaching a
 * package to a node, or removing the node, moves that package's reference count through the
 * PackageManager passed in. Successful changes report through OnRecordUpdate, passing true when a
 * record is added or removed and false when one is changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MvdsRpc;

namespace media_transporter2.DataStructure
{
	[DataContract]
	public class NodeManager : ManagerBase
	{
		[DataMember]
		protected StbNodeInfoCollection nodes;
		public StbNodeInfoCollection Nodes { get { return nodes; } }

		[DataMember]
		protected NodeTagMapCollection tagMaps;
		public NodeTagMapCollection TagMaps { get { return tagMaps; } }

		[DataMember]
		protected NodeTagCollection tags;
		public NodeTagCollection Tags { get { return tags; } }

		/// <summary>
		/// Id given to the next new tag; it is serialized, so ids keep growing across saves and an
		/// id freed by RemoveTag is not handed out again.
		/// </summary>
		[DataMember]
		protected int NextTagId;

		/// <summary>
		/// Static, so one limit is shared by every instance, and it is not saved with the data.
		/// </summary>
		[IgnoreDataMember]
		public static int MaxTagCount = 100;

		[IgnoreDataMember]
		public static int MaxNodeCount = 3000;

		public NodeManager()
		{
			NextTagId = 1;

			nodes = new StbNodeInfoCollection();
			tagMaps = new NodeTagMapCollection();
			tags = new NodeTagCollection();
		}

		/// <summary>
		/// Adds a node unless its MAC is already present or the limit is reached; the node's
		/// connection object is built from the pool before it enters the list.
		/// </summary>
		public bool AddNode(StbNodeInfo node, MvdsRpc.NodeInfoCollection localNodePool)
		{
			// duplication check
			if (nodes.Where(qnode => qnode.MacAddr.Equals(node.MacAddr)).Any())
				return false;

			// With the default limit of 3000, the 3001st add returns false.
			if (MaxNodeCount <= nodes.Count)
				return false;

			AttachSxrpcNode(node, localNodePool);
			nodes.Add(node);
			OnRecordUpdate(true, node);
			return true;
		}

		public bool AddNode(StbNodeInfo node)
		{
			// duplication check
			if (nodes.Where(qnode => qnode.MacAddr.Equals(node.MacAddr)).Any())
				return false;

			if (MaxNodeCount <= nodes.Count)
				return false;

			nodes.Add(node);
			OnRecordUpdate(true, node);
			return true;
		}

		public void RemoveNode(StbNodeInfo node, PackageManager pkm)
		{
			// An id above zero means a package is attached, and its count must drop so
			// PackageManager.Remove can later succeed.
			if (node.AttachedPackageId > 0)
				pkm.RemoveReference(node.AttachedPackageId);

			// node の削除に連動して、tag 付与情報を削除する
			tagMaps.RemoveAll(m => m.MacAddress.Equals(node.MacAddr));
			nodes.Remove(node);
			// tagMaps は nodes から辿る方法がないため、tagMaps が変更されても record の変更は行わない
			// ここで tagMaps への変更を無視するのは、ノードを削除すれば暗黙にタグの紐付きは削除されるので害がない
			OnRecordUpdate(true, null);
		}

		public void RemoveNode(MacAddress mac, PackageManager pkm)
		{
			// Nodes are indexed by the MAC's long value.
			var n = nodes[mac.GetLong()];
			RemoveNode(n, pkm);
			// RemoveNode(StbNodeInfo)が呼ばれることで OnRecordUpdate() が行われているので、これは無意味
			OnRecordUpdate(true, null);
		}

		/// <summary>
		/// Returns the new tag id, or -1 when the limit is reached, the name is invalid or a tag
		/// with exactly that name exists.
		/// </summary>
		public int AddTag(string tagName)
		{
			if (MaxTagCount <= tags.Count)
				return -1;

			if (!NodeTag.IsValidTagName(tagName))
				return -1;

			// duplication check
			if (tags.Any(t => t.Name == tagName))
				return -1;

			return AddTagNoDuplicateCheck(tagName);
		}

		/// <summary>
		/// With NextTagId at 1, the tag gets id 1 and the counter moves to 2.
		/// </summary>
		protected int AddTagNoDuplicateCheck(string tagName)
		{
			var newtag = new NodeTag();
			newtag.Name = tagName;
			newtag.Id = NextTagId;
			tags.Add(newtag);
			NextTagId++;
			OnRecordUpdate(true, newtag);
			return newtag.Id;
		}

		/// <summary>
		/// Reuses a tag with an identical name, or creates one if under MaxTagCount, then links it
		/// to the MAC.
		/// </summary>
		public bool AddTagToNode(string tagName, MacAddress mac)
		{
			int tagId;

			if (!NodeTag.IsValidTagName(tagName))
				return false;

			// note: 入力されている tagName が完全一致している場合、それを使用する
			var sameTagName = tags.FirstOrDefault(t => t.Name == tagName);
			if (sameTagName == null) {
				// ok, we have to add new tag now
				if (MaxTagCount <= tags.Count)
					return false;

				tagId = AddTagNoDuplicateCheck(tagName);
			} else {
				// it seems we can use same name tag
				tagId = sameTagName.Id;
			}

			return AddTagToNode(tagId, mac);
		}

		/// <summary>
		/// Only an identical tag and MAC pair is rejected; neither the tag id nor the MAC is looked
		/// up.
		/// </summary>
		public bool AddTagToNode(int tagId, MacAddress mac)
		{
			// duplication check
			if (tagMaps.Any(m => m.TagId == tagId && m.MacAddress.Equals(mac)))
				return false;

			var tagmap = new NodeTagMap(mac, tagId);
			tagMaps.Add(tagmap);
			OnRecordUpdate(true, tagmap);
			return true;
		}

		/// <summary>
		/// Builds every MAC and tag pair and drops those already linked, using NodeTagMap equality:
		/// 2 MACs and 3 tags give 6 pairs, and if one exists, 5 are added and 5 returned.
		/// </summary>
		public int BulkAddTagToNode(int[] tagIds, MacAddress[] macAddresses)
		{
			// add all possible combinations, then filter out exist one
			var all_possible = macAddresses.SelectMany(
					macAddr => tagIds,
					(MacAddress macAddr, int tagId) => new NodeTagMap(macAddr, tagId));

			// Only links whose tag and MAC both appear in the inputs can match a candidate.
			var duplicates = tagMaps.Where(
				tagmap => tagIds.Contains(tagmap.TagId) && macAddresses.Contains(tagmap.MacAddress));

			var tobeadded = all_possible.Except(duplicates);

			var count = tobeadded.Count();
			if (count > 0) {
				tagMaps.AddRange(tobeadded);
				OnRecordUpdate(true, tobeadded);
			}

			return count;
		}

		/// <summary>
		/// Returns how many links were removed; a change is reported only when that is above zero.
		/// </summary>
		public int RemoveTagFromNode(int tagId, MacAddress mac)
		{
			var removed = tagMaps.RemoveAll(m => m.MacAddress.Equals(mac) && m.TagId == tagId);
			if (removed > 0)
				OnRecordUpdate(true, null);

			return removed;
		}

		public int BulkRemoveTagsFromNodes(int[] tagIds, MacAddress[] macAddresses)
		{
			// Removes every link whose tag and MAC both appear in the arrays.
			var removed = tagMaps.RemoveAll(m => tagIds.Contains(m.TagId) && macAddresses.Contains(m.MacAddress));

			OnRecordUpdate(true, null);
			return removed;
		}

		/// <summary>
		/// Links go first so that none is left pointing at the removed tag id.
		/// </summary>
		public void RemoveTag(int targetTagId)
		{
			// remove all tags linked with target tag
			tagMaps.RemoveAll(m => m.TagId == targetTagId);
			tags.Remove(targetTagId);
			OnRecordUpdate(true, null);
		}

		public void RemoveTag(string tagName)
		{
			var target = tags.FirstOrDefault(t => t.Name == tagName);
			// An unknown name does nothing.
			if (target == null)
				return;

			RemoveTag(target.Id);
		}

		// 重複禁止、NG なら false を返す
		public bool RenameTag(int targetTagId, string newName)
		{
			if (!NodeTag.IsValidTagName(newName))
				return false;

			// The target tag counts too, so renaming a tag to its current name returns false.
			if (tags.Any(t => t.Name == newName))
				return false;

			tags[targetTagId].Name = newName;
			OnRecordUpdate(false, null);
			return true;
		}

		public string GetAttachedTagNames(MacAddress mac, string separator)
		{
			var sb = new System.Text.StringBuilder();

			bool firstTag = true;
			// Takes the node's links in ascending tag id and joins them to tag names; Join keeps
			// the order of its first sequence, so tags 3 "b" and 1 "a" with separator "," give
			// "a,b", and a link to a missing tag yields nothing.
			foreach (var tagname in tagMaps.Where(map => map.MacAddress.Equals(mac))
							.OrderBy(map => map.TagId)
							.Join(tags, map => map.TagId, n => n.Id, (n, m) => m.Name)) {
				if (firstTag)
					firstTag = false;
				else
					sb.Append(separator);

				sb.Append(tagname);
			}

			return sb.ToString();
		}

		public bool AttachPackageToNode(MacAddress mac, int packageId, PackageManager pkgm)
		{
			var node = nodes[mac.GetLong()];

			// Releasing the old package first means reattaching the same package leaves its count
			// unchanged overall.
			if (node.AttachedPackageId > 0)
				DetachPackageFromNode(mac, pkgm);

			pkgm.AddReference(packageId);

			node.AttachedPackageId = packageId;
			OnRecordUpdate(false, node);
			return true;
		}

		public bool DetachPackageFromNode(MacAddress mac, PackageManager pkgm)
		{
			var node = nodes[mac.GetLong()];

			// Zero or below means no package, so no count is touched.
			if (node.AttachedPackageId <= 0)
				return false;

			pkgm.RemoveReference(node.AttachedPackageId);

			node.AttachedPackageId = 0;
			OnRecordUpdate(false, node);
			return true;
		}

		public StbNodeInfo[] SearchUsingNodes(int packageId)
		{
			// Passing 0 returns the nodes with no package attached.
			return nodes.Where(node => node.AttachedPackageId == packageId).ToArray();
		}

		/// <summary>
		/// Builds an MvdsRpc.NodeInfo and sets it as the node's SxrpcNode. Discovered nodes go to
		/// localNodePool.UpdateItem with a mask of the fields to take, and the IPv4 field is added
		/// only when HostName parses. User-added nodes keep their host name, get a static route
		/// entry and bypass the pool.
		/// </summary>
		protected void AttachSxrpcNode(StbNodeInfo stbNodeInfo, MvdsRpc.NodeInfoCollection localNodePool)
		{
			var rpcInfo = new MvdsRpc.NodeInfo();
			rpcInfo.InitChildObjects();

			NodeInfoRecordFlags mask = NodeInfoRecordFlags.AuthPassword | NodeInfoRecordFlags.HasAdminFlag
			                           | NodeInfoRecordFlags.MacIpAddresses | NodeInfoRecordFlags.InterfaceNumber
			                           | NodeInfoRecordFlags.NodeModel | NodeInfoRecordFlags.NodeType;


			rpcInfo.MacAddr = stbNodeInfo.MacAddr;
			rpcInfo.Model = stbNodeInfo.Model;
			rpcInfo.Type = stbNodeInfo.Type;
			rpcInfo.Routing = new RoutingInformation();
			rpcInfo.InterfaceNumber = 255; // all interface

			// discovered node
			if (stbNodeInfo.IsDiscovered) {
				// ターゲットノードが SMPTE2022-6 だと、IP で接続する必要があるので
				IPAddressV4 addrv4;
				if (IPAddressV4.TryParse(stbNodeInfo.HostName, out addrv4)) {
					rpcInfo.IpAddress = addrv4;
					mask |= NodeInfoRecordFlags.IpAddressV4;
				}

				rpcInfo.Routing.SetDirectRoute(10);
				// The item returned by the pool, not rpcInfo, becomes SxrpcNode.
				stbNodeInfo.SxrpcNode = localNodePool.UpdateItem(rpcInfo, mask, true);
			} else {
				// user added new node
				rpcInfo.HostName = stbNodeInfo.HostName;

				IPAddressV4 addrv4;
				if (IPAddressV4.TryParse(stbNodeInfo.HostName, out addrv4))
					rpcInfo.IpAddress = addrv4;

				rpcInfo.Routing.SetStaticEntry();
				stbNodeInfo.SxrpcNode = rpcInfo;
			}

			// always update password
			rpcInfo.AuthPassword = stbNodeInfo.AuthPassword;
		}

		/// <summary>
		/// Rebuilds each node's SxrpcNode from the loaded project's local node pool.
		/// </summary>
		public override void AfterProjectLoad(Project project)
		{
			foreach (var node in nodes) {
				AttachSxrpcNode(node, project.LocalNodePool);
			}
		}

		/// <summary>
		/// Reports an in-place change for the node with this MAC; an unknown MAC is ignored.
		/// </summary>
		public void NotifyUpdateNodeInfo(MacAddress mac)
		{
			var node = nodes.FirstOrDefault(n => n.MacAddr.Equals(mac));

			if (node == null)
				return;

			OnRecordUpdate(false, node);
		}
	}
}
