/*
 * Dropdown popup that picks a node-list filter mode and, for the tag modes, the tags to match. It
 * hides instead of closing on deactivate, on close, and on Return or Escape, so one instance keeps
 * its state. Each change of mode or check raises UpdateFilterCondition, after which the owner
 * reads FilterType, FilterString and GetSelectedTagIds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using media_transporter2.Properties;


namespace media_transporter2.GUI {
	public partial class NodeTagFilterPopup : Form
	{
		public event EventHandler<EventArgs> UpdateFilterCondition;


		/// <summary>
		/// Both heights are captured once, on the first SetListViewStatus call; both being zero
		/// means not yet captured.
		/// </summary>
		private int defaultHeight;
		private int closedHeight;

		public NodeTagFilterPopup()
		{
			InitializeComponent();

			nodeTagListView1.Columns[0].Width = (int)(nodeTagListView1.Columns[0].Width * Utilities.DpiHelper.DpiScale);

			// Each entry's index is cast to FilterTypes, so this order must match that enum.
			searchConditionCb.Items.AddRange(new object[] { Resources.NodeListFilter_None, Resources.NodeListFilter_TagOr, Resources.NodeListFilter_TagAnd, Resources.NodeListFilter_NoTag });
			// This already fires searchConditionCb_SelectedIndexChanged, before any subscriber
			// exists.
			searchConditionCb.SelectedIndex = 0;

			SetListViewStatus();
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			Hide();
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			SetListViewStatus();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// Cancelling keeps the form and its selections alive; it is only hidden.
			e.Cancel = true;
			this.Hide();
		}

		private void SetListViewStatus()
		{
			if (defaultHeight == 0 && closedHeight == 0)
			{
				defaultHeight = Height;
				// At designer sizes this is 245 - 225 = 20, leaving room for the combo box alone.
				closedHeight = defaultHeight - nodeTagListView1.Height;
			}

			// The None and NoTag modes need no tag list, so it is hidden and the form shrinks.
			switch ((FilterTypes)searchConditionCb.SelectedIndex)
			{
				case FilterTypes.None:
					nodeTagListView1.Visible = false;	// タグ一覧欄非表示
					Height = closedHeight;				// フォームの高さを元の高さからノードリスト高さだけ引いた値に
					break;

				case FilterTypes.NoTag:
					nodeTagListView1.Visible = false;	// タグ一覧欄非表示
					Height = closedHeight;				// フォームの高さを元の高さからノードリスト高さだけ引いた値に
					break;

				default:
					nodeTagListView1.Visible = true;	// タグ一覧欄表示
					Height = defaultHeight;				// フォームの高さを元の高さに戻す
					break;
			}
		}

		public FilterTypes FilterType
		{
			get { return (FilterTypes)searchConditionCb.SelectedIndex; }
		}

		public string FilterString
		{
			get { return searchConditionCb.Text; }
		}

		public bool SetDataSource(DataStructure.NodeTagCollection tags)
		{
			return nodeTagListView1.SetDataSource(tags);
		}

		public int[] GetSelectedTagIds()
		{
			return nodeTagListView1.GetTagIdsWithState(1);	// Selected
		}

		protected void OnUpdateFilterCondition()
		{
			// Copying the delegate keeps the null check and the call on the same value.
			EventHandler<EventArgs> handler = UpdateFilterCondition;
			if (handler != null)
				handler(this, new EventArgs());
		}

		private void searchConditionCb_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetListViewStatus();
			OnUpdateFilterCondition();
		}

		private void nodeTagListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			OnUpdateFilterCondition();
		}

		private void common_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					Hide();
					break;

				case Keys.Escape:
					Hide();
					break;

				default:
					// For other keys, this raises the form's own KeyDown handling.
					base.OnKeyDown(e);
					break;
			}
		}
	}
}
