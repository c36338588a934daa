/*
 * Shows tags in a three-state checkbox list view. Each item carries its tag id, and its check
 * state is held in StateImageIndex: 0 is unchecked, 1 checked and 2 mixed. An item cycles through
 * three states only after SetState gives it 2; all other items toggle between 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.ServiceModel;
using System.Runtime.CompilerServices;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI {
	public partial class NodeTagListView : ThreeStateCheckboxListview
	{
		public NodeTagListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds the list from scratch, dropping any earlier states.
		/// </summary>
		public bool SetDataSource(NodeTagCollection tagcol)
		{
			Items.Clear();

			foreach (NodeTag tag in tagcol)
			{
				var item = new NodeTagListViewItem(tag.Id, tag.Name);
				Items.Add(item);
			}

			return true;
		}

		/// <summary>
		/// Returns false when no item has this tag id.
		/// </summary>
		public bool SetState(int tagId, int state)
		{
			var item = Items.Cast<NodeTagListViewItem>().Where(item1 => item1.TagId == tagId).FirstOrDefault();

			if (item == null)
				return false;

			item.StateImageIndex = state;
			// Once an item is mixed, it stays three-state for later clicks.
			if (state == 2)
				item.IsThreeState = true;

			return true;
		}

		protected override void CheckStateChange(ListViewItem lvi)
		{
			var item = (NodeTagListViewItem)lvi;

			if (item.IsThreeState)
			{
				base.CheckStateChange(lvi);
			}
			else
			{
				// The two-state toggle runs 0 to 1 and 1 back to 0.
				int state = item.StateImageIndex;
				state++;
				if (state >= 2)
					state = 0;
				item.StateImageIndex = state;
			}
		}

		/// <summary>
		/// Returns the ids in list order; all items are expected to be NodeTagListViewItem.
		/// </summary>
		public int[] GetTagIdsWithState(int stateId)
		{
			var tagIds = new List<int>();
			foreach (var item in Items)
			{
				var tagitem = item as NodeTagListViewItem;
				if (tagitem.StateImageIndex == stateId)
					tagIds.Add(tagitem.TagId);
			}
			return tagIds.ToArray();
		}

		public int GetTagIdFromIndex(int index)
		{
			return ((NodeTagListViewItem)Items[index]).TagId;
		}

		public int GetSelectedItemTagId()
		{
			// Returns -1 when nothing is selected. An unsaved tag in the editor can also have id
			// -1, so callers there check the selection first.
			return SelectedItems.Count <= 0
					? -1
					: ((NodeTagListViewItem)SelectedItems[0]).TagId;
		}
	}

	class NodeTagListViewItem : ListViewItem
	{
		public bool IsThreeState;
		public int TagId;

		public NodeTagListViewItem(int tagId, string name)
			: base(name)
		{
			this.StateImageIndex = 0;
			this.IsThreeState = false;
			this.TagId = tagId;
		}

		public NodeTagListViewItem(int tagId, string name, bool isThreeStateItem)
			: base(name)
		{
			this.StateImageIndex = 0;
			this.IsThreeState = isThreeStateItem;
			this.TagId = tagId;
		}
	}
}
