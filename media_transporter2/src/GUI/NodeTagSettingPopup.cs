/*
 * Popup for one node's tags. It lists every tag and checks those the tag maps link to the node's
 * MAC value. UpdateNodeTag adds the checked tags to that node alone and removes the unchecked
 * ones. It hides when it loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI {
	public partial class NodeTagSettingPopup : Form
	{
		StbNodeInfo _node = null;
		NodeManager _nodeManager;

		public NodeTagSettingPopup(StbNodeInfo node, NodeManager nodeManager)
		{
			_node = node;
			_nodeManager = nodeManager;

			InitializeComponent();

			this.NodeTagListView.SetDataSource(nodeManager.Tags);
			SetTagState();
		}

		private void SetTagState()
		{
			// Matches on the 64-bit MAC value.
			var tagIds = from tagmap in _nodeManager.TagMaps where tagmap.MacAddress.i64 == _node.MacAddr.i64 select tagmap.TagId;
			foreach (var tagId in tagIds.ToArray())
				this.NodeTagListView.SetState(tagId, 1);
		}

		public void UpdateNodeTag()
		{
			var macaddrs = new List<MvdsRpc.MacAddress>();
			macaddrs.Add(_node.MacAddr);

			// Only state 1 is ever set here, so every tag ends up either added or removed for this
			// node.
			var tagids = this.NodeTagListView.GetTagIdsWithState(1);
			_nodeManager.BulkAddTagToNode(tagids, macaddrs.ToArray());
			tagids = this.NodeTagListView.GetTagIdsWithState(0);
			_nodeManager.BulkRemoveTagsFromNodes(tagids, macaddrs.ToArray());
		}

		public List<int> GetTagIds(int state)
		{
			return (new List<int>(this.NodeTagListView.GetTagIdsWithState(state)));
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			Hide();
		}
	}
}
