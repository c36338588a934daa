/*
 * Lets the user edit the tag list and which tags a group of nodes carry, holding every change in
 * memory until OK is pressed. The constructor fills the list from the node manager's tags, and
 * SetTargetMacAddresses must be called before use, because it seeds the check states and both
 * removeTagBtn_Click and okBtn_Click read targetMacAddresses. New tags get negative temporary ids.
 * Creations and renames are queued in operatedTagItemList, and deletions of stored tags are queued
 * in removeTagList. okBtn_Click then applies removals, then creations and renames, then check
 * states, with record update events suspended around the batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MvdsRpc;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

using DpiHelper = media_transporter2.Utilities.DpiHelper;

namespace media_transporter2.GUI {
	public partial class NodeTagEditorForm : Form
	{
		NodeManager myNodeMgr;
		MacAddress[] targetMacAddresses;
		/// <summary>
		/// Ids of stored (non-negative) tags deleted in the dialog, handed to the node manager only
		/// on OK.
		/// </summary>
		List<int> removeTagList = null;
		/// <summary>
		/// Each new tag takes -newTagNumber, so the first gets -1 and the next -2, keeping
		/// temporary ids below the zero-or-above ids the remove path treats as stored.
		/// </summary>
		int newTagNumber = 1;

		public NodeTagEditorForm(NodeManager nodeMgr)
		{
			myNodeMgr = nodeMgr;
			removeTagList = new List<int>();
			newTagNumber = 1;
			operatedTagItemList = new List<NodeTagOperation>();

			InitializeComponent();

			// Scales the column width by the DPI factor, e.g. 100 at a scale of 1.5 becomes 150.
			nodeTagListView1.Columns[0].Width = (int)(nodeTagListView1.Columns[0].Width * DpiHelper.DpiScale);

			nodeTagListView1.SetDataSource(myNodeMgr.Tags);
		}

		public void SetTargetMacAddresses(MacAddress[] macAddrs)
		{
			targetMacAddresses = macAddrs;

			SetupInitialCheckState();
		}

		public void SetupInitialCheckState()
		{
			int macAddrNum = targetMacAddresses.Count();

			// Joins the target nodes to the tag maps on the 64-bit MAC value and counts, per tag,
			// how many target nodes carry it.
			var groupingResults = from n in targetMacAddresses
								  join m in myNodeMgr.TagMaps on n.i64 equals m.MacAddress.i64
								  group m by m.TagId into g
								  select new { Key = g.Key, Count = g.Count() };

			// A tag on every target becomes state 1 (checked) and a tag on only some becomes state
			// 2 (mixed). With 3 targets and a tag on 2 of them, the tag gets 2. Tags on none keep
			// state 0.
			foreach (var result in from p in groupingResults where p.Count > 0 select p)
				nodeTagListView1.SetState(result.Key, (result.Count == macAddrNum) ? 1 : 2);
		}

		private void newTagBtn_Click(object sender, EventArgs e)
		{
			// The count includes new tags not yet saved.
			if (nodeTagListView1.Items.Count >= Settings.Default.NodeTagMaxNum)
			{
				MessageBox.Show(
					string.Format(Resources.NodeTag_Limit_Format, Settings.Default.NodeTagMaxNum),
					Resources.MsgBox_Title_Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return;
			}

			int num = 1;
			string defaultname = Resources.NodeTag_DefaultName;
			string name = defaultname;
			if (nodeTagListView1.Items.Count > 0)
			{
				// Tries the default name D, then D1, D2 and so on until no item is found with that
				// text.
				while (nodeTagListView1.FindItemWithText(name, false, 0, false) != null)
					name = defaultname + num++;
			}

			var item = new NodeTagListViewItem(-1 * newTagNumber++, name);
			nodeTagListView1.Items.Add(item);
			operatedTagItemList.Add(new NodeTagOperation(item, item.TagId, item.Text, true));
			// Editing starts at once, so the rename recorded by AfterLabelEdit follows this
			// creation entry in the list.
			item.BeginEdit();
		}

		private void renameBtn_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = nodeTagListView1.SelectedItems;
			if (items.Count != 1)
				return;

			items[0].BeginEdit();
		}

		private void removeTagBtn_Click(object sender, EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = nodeTagListView1.SelectedItems;
			if (items.Count != 1)
				return;

			// A negative id is an unsaved tag, so nothing is queued for deletion; it is only
			// dropped from the pending operations and the list.
			int removeId = nodeTagListView1.GetSelectedItemTagId();
			if (removeId >= 0)
			{
				// Looks for maps of this tag on nodes outside the edited set; if any exist, the
				// user must confirm, and Cancel aborts the removal.
				var macAddrssesWithAssignedTagQuery = from n in myNodeMgr.TagMaps where n.TagId == removeId && !targetMacAddresses.Contains(n.MacAddress) select n.TagId;
				if (macAddrssesWithAssignedTagQuery != null && macAddrssesWithAssignedTagQuery.Count() > 0 &&
					MessageBox.Show(Resources.NodeTag_Delete_Confirm, Resources.MsgBox_Title_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
					return;

				removeTagList.Add(removeId);
			}

			// Drops queued creations and renames recorded under this id so OK does not add or
			// rename a removed tag.
			operatedTagItemList.RemoveAll(o => o.TagId == removeId);

			nodeTagListView1.Items.Remove(items[0]);
		}

		private void okBtn_Click(object sender, EventArgs e)
		{
			myNodeMgr.SuspendRecordUpdateEvent(true);

			foreach (int tagId in removeTagList)
				myNodeMgr.RemoveTag(tagId);

			// Entries run in list order. A creation writes the new real id into the item, so a
			// later rename entry for the same item renames the real tag.
			foreach (NodeTagOperation operatedTag in operatedTagItemList)
			{
				if (operatedTag.IsCreated)
					operatedTag.Item.TagId = myNodeMgr.AddTag(operatedTag.Text);
				else
					myNodeMgr.RenameTag(operatedTag.Item.TagId, operatedTag.Text);
			}

			// Checked tags are added to every target node.
			var tagids = nodeTagListView1.GetTagIdsWithState(1);	// state of "Checked" in the list
			myNodeMgr.BulkAddTagToNode(tagids, targetMacAddresses);

			// Unchecked tags are removed from every target; mixed tags (state 2) fall in neither
			// set and stay as they are on each node.
			tagids = nodeTagListView1.GetTagIdsWithState(0);	// state of "UnChecked" in the list
			myNodeMgr.BulkRemoveTagsFromNodes(tagids, targetMacAddresses);

			myNodeMgr.SuspendRecordUpdateEvent(false);
		}

		private void nodeTagListView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool isEnabled = (nodeTagListView1.SelectedItems.Count > 0);
			renameBtn.Enabled = isEnabled;
			removeTagBtn.Enabled = isEnabled;
		}

		private void nodeTagListView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			// The label is null when the edit ends without a change.
			if (e.Label == null)
				return;

			if (!NodeTag.IsValidTagName(e.Label))
			{
				e.CancelEdit = true;
				return;
			}

			var item = nodeTagListView1.Items[e.Item] as NodeTagListViewItem;

			int startIndex = 0;
			ListViewItem foundItem = null;
			// Walks every match; only an item whose text equals the label exactly counts, and the
			// search resumes after each other hit. Another tag with that name shows an error,
			// while the same item means the name is unchanged; either way the edit is cancelled.
			while (startIndex < nodeTagListView1.Items.Count)
			{
				foundItem = nodeTagListView1.FindItemWithText(e.Label, false, startIndex, false);
				if (foundItem == null)
					break;

				if (foundItem.Text.Equals(e.Label))
				{
					if (((NodeTagListViewItem)foundItem).TagId != item.TagId)
						MessageBox.Show(Resources.NodeTag_Name_Duplication, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.CancelEdit = true;
					return;
				}

				startIndex = foundItem.Index + 1;
			}

			// Each accepted rename adds an entry, so the last one applied on OK wins.
			operatedTagItemList.Add(new NodeTagOperation(item, item.TagId, e.Label));
		}

		private void nodeTagListView1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				// F2 is consumed here and starts a rename, the same as the rename button.
				e.Handled = true;
				ListView.SelectedListViewItemCollection items = nodeTagListView1.SelectedItems;
				if (items.Count != 1)
					return;

				items[0].BeginEdit();
			}
		}

		private List<NodeTagOperation> operatedTagItemList;
		/// <summary>
		/// One queued change. TagId is the id at recording time and is used to drop the entry on
		/// removal; Item carries the id that a creation updates.
		/// </summary>
		private class NodeTagOperation
		{
			public NodeTagListViewItem Item { get; set; }
			public int TagId { get; set; }
			public string Text { get; set; }
			public bool IsCreated { get; set; }

			public NodeTagOperation(NodeTagListViewItem item, int tagId, string text, bool iscreated = false)
			{
				this.Item = item;
				this.TagId = tagId;
				this.Text = text;
				this.IsCreated = iscreated;
			}
		}
	}
}
