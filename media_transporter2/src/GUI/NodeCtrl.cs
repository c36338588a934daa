/*
 * Shows the project's registered nodes in a grid and runs the node tasks started from it: tag
 * filtering, column sorting, adding, removing, tag and property editing, package assignment,
 * status refresh, monitor power commands, and selective or automatic transfer. UpdateNodeFilter
 * turns the NodeManager's nodes into a list of StbNodeInfoForView wrappers and binds that list to
 * Device_List. Sorting, painting and every selection handler index that same list by row number,
 * so the list and the grid rows must stay in step. UpdateNodeStatusFromPackageState works out each
 * node's status from its package before the nodes are shown. Events from the transfer manager,
 * node manager and notification receiver are marshalled to the UI thread or redraw single rows.
 * The IsTransfering flag decides which buttons and menu items are enabled until AfterTransfer
 * resets it.
 */
namespace media_transporter2.GUI
{
	#region -- Using Statements ---------------------------------------------------------
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Text;
	using System.Windows.Forms;
	using System.Diagnostics;
	using MvdsRpc;
	using media_transporter2.DataStructure;
	using media_transporter2.GUI.NodePage;
    using media_transporter2.GUI.NodePage.AddNodeWizard;
    using media_transporter2.Utilities;
	using Timer = System.Threading.Timer;
	#endregion

	public class NodeCtrl : PanelBase
	{
		#region -- Private declare ---------------------------------------------------------
		/// <summary>
		/// Wraps one StbNodeInfo for grid binding. Most properties read or write the node directly,
		/// but the tag-name text is cached at construction and refreshed only by UpdateTagNames.
		/// PropertyChanged is raised only by IsTransferTarget and the three Update methods, so
		/// changes made to the node elsewhere reach the grid only through those calls or through an
		/// invalidate.
		/// </summary>
		private class StbNodeInfoForView : INotifyPropertyChanged
		{
			private Project _project;
			private StbNodeInfo _node;
			/// <summary>
			/// Tag names joined with TagSeparate; the text stays stale until UpdateTagNames runs.
			/// </summary>
			private string _tagNames;
			/// <summary>
			/// Transfer-target flag for this view. UpdateNodeFilter seeds it from the node, and the
			/// setter does not write it back to the node.
			/// </summary>
			private bool _transfer;

			public StbNodeInfo Node
			{
				get { return _node; }
			}

			public string Name
			{
				get { return _node.Alias; }
				set { _node.Alias = value; }
			}

			public MacAddress MacAddress
			{
				get { return _node.MacAddr; }
			}

			public string Model
			{
				get { return _node.Model; }
			}

			public string HostName
			{
				get { return _node.DisplayIpAddress; }
			}

			public string TagNames
			{
				get { return _tagNames; }
			}

			/// <summary>
			/// Text for the package column, chosen in this order: the transfer-unsupported label
			/// for incompatible nodes; the not-registered label when the id is zero or negative or
			/// the package manager returns null for it; otherwise the package's name. The comparer
			/// and CellFormatting recognise the two labels by comparing against these same resource
			/// strings.
			/// </summary>
			public string AttachedPackage
			{
				get
				{
					if (_node.CheckNodeCompatibility(_project.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
					{
						return Properties.Resources.Status_TransferUnsupported;
					}

					if (_node.AttachedPackageId <= 0) return Properties.Resources.Status_NotRegistered;

					var package = _project.PackageMgr.Load(_node.AttachedPackageId);
					if (package == null) return Properties.Resources.Status_NotRegistered;

					return package.Name;
				}
			}

			public StbTransferState TransferState
			{
				get { return _node.TransferState; }
				set { _node.TransferState = value; }
			}

			public StbNodeStatus Status
			{
				get { return _node.Status; }
				set { _node.Status = value; }
			}

			/// <summary>
			/// The cast truncates toward zero, so a ratio of 0.257 becomes 25.
			/// </summary>
			public int TransferProgress
			{
				// _node.TransferInfo.ProceedRatio の値を0.0～100.0% に変換
				get { return (Int32)(_node.TransferInfo.ProceedRatio * 100); }
			}

			/// <summary>
			/// PropertyChanged is raised only on an actual change, so setting the same value again
			/// raises nothing.
			/// </summary>
			public bool IsTransferTarget
			{
				get { return _transfer; }
				set { if (_transfer != value) { _transfer = value; NotifyPropertyChanged("IsTransferTarget"); } }
			}

			public event PropertyChangedEventHandler PropertyChanged;

			protected void NotifyPropertyChanged(string info)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(info));
				}
			}

			/// <summary>
			/// Tag names are read once here; a view created before tags change shows the old text
			/// until UpdateTagNames is called.
			/// </summary>
			public StbNodeInfoForView(StbNodeInfo node, Project project)
			{
				_node = node;
				_project = project;
				_tagNames = _project.NodeMgr.GetAttachedTagNames(_node.MacAddr, TagSeparate);
			}

			/// <summary>
			/// Returns the member name from a lambda such as () =&gt; TagNames, giving "TagNames".
			/// The body must be a plain property or field access; anything else makes the cast
			/// throw InvalidCastException.
			/// </summary>
			public static string GetName<T>(Expression<Func<T>> e)
			{
				return ((MemberExpression)e.Body).Member.Name;
			}

			/// <summary>
			/// Re-reads the tag text from NodeManager and raises PropertyChanged for TagNames. The
			/// name is taken from the lambda, so it follows a rename of the property.
			/// </summary>
			public void UpdateTagNames()
			{
				_tagNames = _project.NodeMgr.GetAttachedTagNames(_node.MacAddr, TagSeparate);
				NotifyPropertyChanged(GetName((Expression<Func<string>>)(() => TagNames)));
			}

			/// <summary>
			/// TransferProgress is computed on every read, so the notification alone makes the grid
			/// fetch the new value.
			/// </summary>
			public void UpdateTransferProgress()
			{
				NotifyPropertyChanged("TransferProgress");
			}

			/// <summary>
			/// HostName also reads straight through to the node; the notification alone makes the
			/// grid re-read it.
			/// </summary>
			public void UpdateIPAddress()
			{
				NotifyPropertyChanged("HostName");
			}
		}

		/// <summary>
		/// Orders views by the property named in a column's DataPropertyName, which the header
		/// click handler passes in. A name that matches none of the branches leaves every pair
		/// equal. Descending only negates the ascending result.
		/// </summary>
		private class StbNodeInfoForViewComparer : IComparer<StbNodeInfoForView>
		{
			string _propertyName;
			SortOrder _sortOrder;

			public StbNodeInfoForViewComparer(string propertyName, SortOrder order)
			{
				_propertyName = propertyName;
				_sortOrder = order;
			}

			public int Compare(StbNodeInfoForView x, StbNodeInfoForView y)
			{
				int result = 0;

				// Each branch compares the name against the property name taken from a lambda, so
				// the strings match the DataPropertyName values set on the grid columns.
				if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<string>>)(() => x.Name)))
				{
					result = x.Name.CompareTo(y.Name);
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<MacAddress>>)(() => x.MacAddress)))
				{
					// MAC addresses are ordered by their 64-bit value, the same key
					// UpdateNodeFilter uses for its default order.
					result = x.MacAddress.i64.CompareTo(y.MacAddress.i64);
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<string>>)(() => x.HostName)))
				{
					result = x.HostName.CompareTo(y.HostName);
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<string>>)(() => x.Model)))
				{
					result = x.Model.CompareTo(y.Model);
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<string>>)(() => x.TagNames)))
				{
					result = x.TagNames.CompareTo(y.TagNames);
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<string>>)(() => x.AttachedPackage)))
				{
					// Package names are compared as text, and then the two placeholder labels are
					// pushed after every real name. Example, ascending: x is not-registered and y
					// is a name that sorts after it, so result < 0 becomes 1 and x goes later.
					// Between the two placeholders, not-registered comes first whatever their text
					// order. Two equal placeholders stay 0.
					result = x.AttachedPackage.CompareTo(y.AttachedPackage);

					if (result < 0)
					{//未登録は常に下位になるようにする
						if (x.AttachedPackage.CompareTo(Properties.Resources.Status_NotRegistered) == 0 ||
							x.AttachedPackage.CompareTo(Properties.Resources.Status_TransferUnsupported) == 0)
						{
							result = 1;
						}
					}

					// Mirror case: y is a placeholder and x is a real name that sorts after it, so
					// the result becomes -1.
					if (result > 0)
					{
						if (y.AttachedPackage.CompareTo(Properties.Resources.Status_NotRegistered) == 0 ||
							y.AttachedPackage.CompareTo(Properties.Resources.Status_TransferUnsupported) == 0)
						{
							result = -1;
						}
					}

					if (y.AttachedPackage.CompareTo(Properties.Resources.Status_NotRegistered) == 0 &&
						x.AttachedPackage.CompareTo(Properties.Resources.Status_TransferUnsupported) == 0)
					{//NotRegisterの方が上
						result = 1;
					}

					if (x.AttachedPackage.CompareTo(Properties.Resources.Status_NotRegistered) == 0 &&
						y.AttachedPackage.CompareTo(Properties.Resources.Status_TransferUnsupported) == 0)
					{//NotRegisterの方が上
						result = -1;
					}
				}
				else if (_propertyName == StbNodeInfoForView.GetName((Expression<Func<int>>)(() => x.TransferProgress)))
				{
					// The status column binds TransferProgress, but clicking its header sorts by
					// the node's Status enum value, not by progress.
					result = x.Node.Status.CompareTo(y.Node.Status);
				}

				// Negating the ascending result also moves the placeholder package labels to the
				// top in descending order.
				if (_sortOrder == SortOrder.Descending)
				{
					result *= -1;
				}

				return result;
			}// end of Comparer
		}
		#endregion

		#region -- Private fields ---------------------------------------------------------
		/// <summary>
		/// Separator passed to GetAttachedTagNames. OpenPropertyDialog compares tag text built with
		/// this same separator to detect tag changes.
		/// </summary>
		private const string TagSeparate = " ";
		private Project myProject;
		private NodeManager myNodeMgr;
		/// <summary>
		/// True while the filter popup's data source is replaced; UpdateNodeFilter returns at once
		/// while it is set.
		/// </summary>
		private bool redrawing;
		private NodeTagFilterPopup nodeTagFilterPopup;
		/// <summary>
		/// The list bound as Device_List.DataSource. Grid row n shows element n, and every handler
		/// relies on this. MergeSort reorders it in place.
		/// </summary>
		private List<StbNodeInfoForView> _displayList;
		/// <summary>
		/// Non-null only while the property form is shown modally.
		/// </summary>
		private NodePropertyForm _propertyDialog;
		bool _isTransfering;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button packages_Btn;
		private System.Windows.Forms.DataGridView Device_List;
		private System.Windows.Forms.Label Search_Lb;
		/// <summary>
		/// Set on the first AfterEnterPanel, so column sizing, tag loading and the optional
		/// automatic status refresh run only once.
		/// </summary>
		bool _isDisplayed;
		private System.Windows.Forms.Button Property_Btn;
		private System.Windows.Forms.Label NodeList_Label;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button stopBtn;
		private System.Windows.Forms.Button autoTransferBtn;
        private System.Windows.Forms.Button selectTransBtn;
        private System.Windows.Forms.Button ChangeFilter_Btn;
		private System.Windows.Forms.Label filterconditionTb;
		private System.Windows.Forms.ContextMenuStrip NodeContextMenu;
		private System.Windows.Forms.ToolStripMenuItem MenuProperty;
		private System.Windows.Forms.ToolStripMenuItem MenuPackage;
		private System.Windows.Forms.ToolStripMenuItem MenuEditTag;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem MenuTransfer;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem MenuRemoveDevice;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button checkStatBtn;
		/// <summary>
		/// Delivers notifications such as a new device list. It is started in the constructor and
		/// stopped by BeforeDispose.
		/// </summary>
		NotificationReceiver _notifyReciever;
		private System.Windows.Forms.Button monitorOnBtn;
		private System.Windows.Forms.Button monitorOffBtn;
		private System.Windows.Forms.Button removeDeviceBtn;
		private System.Windows.Forms.Button addDeviceBtn;
		private System.Windows.Forms.Button editTagBtn;
		private System.Windows.Forms.Button exportBtn;
        private DataGridViewTextBoxColumn NodeName_Col;
        private DataGridViewTextBoxColumn MacAddr_Col;
        private DataGridViewTextBoxColumn HostName_Col;
        private DataGridViewTextBoxColumn Model_Col;
        private DataGridViewTextBoxColumn TagList_Col;
        private DataGridViewTextBoxColumn Package_Col;
        private DataGridViewProgressBarColumn Status_Col;
		/// <summary>
		/// Every write also sets the base SettingEnable to the opposite value, so the transfer
		/// state and that setting always change together.
		/// </summary>
		bool IsTransfering
		{
			get
			{
				return _isTransfering;
			}
			set
			{
				_isTransfering = value;
				SettingEnable = !_isTransfering;
			}
		}

		/// <summary>
		/// Path of a received device-list file waiting to be imported; null or empty means nothing
		/// is pending. It is cleared after the import dialog closes.
		/// </summary>
		private string _newAppDeviceFilePath;
		/// <summary>
		/// True between AfterEnterPanel and BeforeLeavePanel. Node-updated events and device-list
		/// imports are ignored while it is false.
		/// </summary>
		private bool _loaded = false;
		#endregion

		#region -- Public properties ------------------------------------------------------
		#endregion

		#region -- Public methods ---------------------------------------------------------
		/// <summary>
		/// The subscriptions made here (node updates, filter changes, session end and progress)
		/// last for the control's lifetime; BeforeDispose removes only the notification handler.
		/// InitializeComponent must run before the grid and column settings that follow it.
		/// </summary>
		public NodeCtrl(Project project)
		{
			_isDisplayed = false;

			myProject = project;
			myNodeMgr = project.NodeMgr;
			myNodeMgr.NodeUpdated += NodeUpdated;
			InitializeComponent();
			// The designer columns already carry DataPropertyName values, so the grid must not
			// generate its own columns from the bound type.
			Device_List.AutoGenerateColumns = false;
			// Every column is sorted by the header click handler, as the Status column is.
			foreach (DataGridViewColumn column in Device_List.Columns)
			{
				column.SortMode = DataGridViewColumnSortMode.Programmatic;
			}
			// Format string for the progress value: a whole number followed by a percent sign, for
			// example 25 shown as "25 %".
			Status_Col.Format = "{0:F0} %";
			nodeTagFilterPopup = new NodeTagFilterPopup();
			nodeTagFilterPopup.UpdateFilterCondition += nodeTagFilterPopup_UpdateFilterCondition;
			myProject.TransferMgr.AllSessionEnd += Transfer_SessionEnd;
			myProject.TransferMgr.TransferProgressUpdate += Transfer_Updated;
			stopBtn.Enabled = false;
			autoTransferBtn.Enabled = true;
			
			// Package cells become DataGridViewCustomDrawCell, which SetPreferredCellSize and
			// SetToolTipText need; for cells of any other type those helpers return without doing
			// anything.
			Package_Col.CellTemplate = new DataGridViewCustomDrawCell();
			// Starts in the idle button state. With no nodes registered, CSV export and automatic
			// transfer stay disabled.
			SetButtonState(false);

			_notifyReciever = new NotificationReceiver();
			_notifyReciever.NotificationReceived += NotifyReciever_NotificationReceived;
			_notifyReciever.Start();
		}

		/// <summary>
		/// Unhooks and stops the notification receiver. A second call does nothing because the
		/// field is set to null.
		/// </summary>
		public void BeforeDispose()
		{
			if (_notifyReciever != null)
			{
				_notifyReciever.NotificationReceived -= NotifyReciever_NotificationReceived;
				_notifyReciever.Stop();		// 通知を受け取らないように
				_notifyReciever = null;
			}
		}

		/// <summary>
		/// ボタンの有効情報を設定します。
		/// </summary>
		/// <param name="transfering">転送中フラグ</param>
		public void SetButtonState(bool transfering)
		{
			// IsTransfering must be set first: SetButtonsStatus, called at the end, reads it and
			// disables every selection-based button while a transfer runs. Export and automatic
			// transfer also need at least one registered node.
			IsTransfering = transfering;
			ChangeFilter_Btn.Enabled = !transfering;
			addDeviceBtn.Enabled = !transfering;
			exportBtn.Enabled = !transfering && (myProject.NodeMgr.Nodes.Count != 0);
			autoTransferBtn.Enabled = !transfering && (myProject.NodeMgr.Nodes.Count != 0);
			selectTransBtn.Enabled = !transfering;
			stopBtn.Enabled = transfering;
			SetButtonsStatus();
		}
		
		/// <summary>
		/// ノードの状態を更新します。
		/// </summary>
		/// <param name="node">ノードの状態</param>
		private void UpdateNodeStatusFromPackageState(StbNodeInfo node)
		{
			// モデルにより、ステータスを変える
			if (!string.IsNullOrEmpty(node.Model) && !StbNodeInfo.CheckIsEmodel(node.Model))
			{
				// A node whose model is known but fails CheckIsEmodel is marked unsupported before
				// anything else. An empty model passes on to the compatibility checks.
				node.Status = StbNodeStatus.ErrUnsupportDevice;
				return;
			}

			// ノードの互換性を設定から判定
			var compatibility = node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport);
			// Compatibility is checked next. NotSupport and OldFirmware end the evaluation with an
			// error status; every other state, TransferUnsupported included, falls through to the
			// package checks.
			if (compatibility == NodeCompatibilityState.NotSupport)
			{
				node.Status = StbNodeStatus.ErrUnsupportDevice;
				return;
			}
			if (compatibility == NodeCompatibilityState.OldFirmware)
			{
				node.Status = StbNodeStatus.ErrOldFirmware;
				return;
			}

			// まったく関わりないパッケージはコンテンツが無い表示
			if (node.AttachedPackageId == 0)
			{
				// With no package attached, only a Complete status is changed, to OtherPackage.
				// Any other status, error states included, is left as it is.
				if (node.Status == StbNodeStatus.Complete)
				{
					node.Status = StbNodeStatus.OtherPackage;
				}

				return;
			}

			// ローカルパッケージのエラーは一旦解除して判定し直す
			if (node.TransferState == StbTransferState.ErrLocalPackage) node.TransferState = StbTransferState.Idle;
			if (node.TransferState != StbTransferState.Idle) return;	// 転送実行中の場合状態は変えない

			// パッケージの状態を取得
			var package = myProject.PackageMgr.Load(node.AttachedPackageId);
			// An incomplete or faulty package sets the transfer state rather than the status. The
			// status cell then shows the transfer-state icon instead of the status icon.
			if (package.Status == ContentRecordStatus.NotComplete || package.Status == ContentRecordStatus.HasError)
			{
				node.TransferState = StbTransferState.ErrLocalPackage;
				return;
			}

			// When the device holds a different package, the status is NoContents if no
			// transferred package name is recorded and OtherPackage otherwise.
			if (node.AttachedPackageId != node.TransferedPackageId)
			{
				if (string.IsNullOrEmpty(node.TransferedPackageName))
				{
					node.Status = StbNodeStatus.NoContents;
				}
				else
				{
					node.Status = StbNodeStatus.OtherPackage;
				}
			}
			else
			{
				// LastTransfer を 1秒後に設定しているので、ファイルの最終更新時刻も(内部で1秒後に設定するので)1秒後で比較しておく
				if (node.LastTransfer.AddSeconds(1) > package.LastModified)
				{
					// Example: LastTransfer 10:00:00 and LastModified 10:00:00.5 give 10:00:01 >
					// 10:00:00.5, so the node is Complete. With LastModified 10:00:01 the test
					// 10:00:01 > 10:00:01 fails, so the node needs a transfer.
					node.Status = StbNodeStatus.Complete;
				}
				else
				{
					node.Status = StbNodeStatus.NeedToTransfer;
				}
			}
		}

		/// <summary>
		/// すべてのノードの状態を更新します。
		/// </summary>
		private void UpdateAllNodeStatusFromPackageState()
		{
			// Runs the per-node evaluation in parallel with PLINQ. ForAll blocks until every node
			// has been processed, so all statuses are set when the method returns.
			var nodeQuery = myNodeMgr.Nodes.AsParallel();
			nodeQuery.ForAll(node => UpdateNodeStatusFromPackageState(node));
		}

		/// <summary>
		/// Runs on every entry: it imports any pending device list, re-derives node statuses, and
		/// sets the buttons and the device-count message. The first entry also sizes the columns
		/// and loads tags. When AutoRefreshNodeStatus is on, that first entry also queues DNS
		/// lookups and a status refresh after everything else.
		/// </summary>
		public override void AfterEnterPanel()
		{
			_loaded = true;

			var refresh = false;

			if (!_isDisplayed)
			{
				// Fill sizes the columns to the grid once; switching back to None lets the user
				// resize them afterwards.
				Device_List.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
				Device_List.Invalidate();
				Device_List.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
				// UpdateTagList also builds the first display list, through UpdateNodeFilter.
				UpdateTagList();

				// 自動で再取得指定の場合は処理しておくフラグを変える
				if (myProject.Config.AutoRefreshNodeStatus)
				{
					refresh = true;
				}

				_isDisplayed = true;
			}

			// _loaded was set above, so a device list received while the panel was hidden is
			// imported now.
			ApplyNewAppDeviceInfo(false);
			UpdateAllNodeStatusFromPackageState();
			SetButtonsStatus();
			base.AfterEnterPanel();
			SetStatusMessage_DeviceCount();

			// 自動で再取得指定
			if (refresh)
			{
				// DNSルックアップをキューする
				foreach (var node in myNodeMgr.Nodes)
				{
					// Only nodes that have a host name but no resolved address (Address 0) get a
					// DNS lookup.
					if (!string.IsNullOrWhiteSpace(node.HostName))
					{
						if (node.IpAddress.Address == 0)
						{
							myProject.TransferMgr.EnqueueDnsLookupJob(node);
						}
					}
				}

				// ステータスの再取得処理をキューする
				myProject.TransferMgr.RefreshNodeStatus(myNodeMgr.Nodes.ToArray());
			}
		}

		/// <summary>
		/// _loaded is cleared first, so events that arrive during the confirmation are ignored.
		/// During a transfer, OK stops it through the stop button handler and lets the panel leave;
		/// Cancel keeps the panel.
		/// </summary>
		public override bool BeforeLeavePanel()
		{
			_loaded = false;

			if (IsTransfering)
			{
				if (System.Windows.Forms.MessageBox.Show(media_transporter2.Properties.Resources.Transfer_Stop_Confirm,
					media_transporter2.Properties.Resources.MsgBox_Title_Confirm,
					System.Windows.Forms.MessageBoxButtons.OKCancel,
					System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
				{
					base.BeforeLeavePanel();
					stopBtn_Click(stopBtn, new System.EventArgs());
					return (true);
				}
				else
				{
					return (false);
				}
			}

			return base.BeforeLeavePanel();
		}

		/// <summary>
		/// Replaces the popup's tag list while redrawing is set, so any filter update raised
		/// meanwhile is skipped; the grid is then rebuilt once.
		/// </summary>
		public void UpdateTagList()
		{
			redrawing = true;
			nodeTagFilterPopup.SetDataSource(myNodeMgr.Tags);
			redrawing = false;
			UpdateNodeFilter();
		}

		/// <summary>
		/// Node情報のフィルタを更新し表示リストを作成します。
		/// </summary>
		public void UpdateNodeFilter()
		{
			// Does nothing while the tag list is being replaced or before the node manager is set.
			if (redrawing || myNodeMgr == null)
			{
				return;
			}

			// The selected tag ids drive the TagOr and TagAnd filters; with no tag selected,
			// either filter shows an empty list.
			var tagIds = nodeTagFilterPopup.GetSelectedTagIds();

			var numberOfTagIds = tagIds.Count();

			filterconditionTb.Text = nodeTagFilterPopup.FilterString;
			IEnumerable<StbNodeInfo> sortedByName = null;
			switch (nodeTagFilterPopup.FilterType)
			{
				case FilterTypes.None:
					sortedByName = myNodeMgr.Nodes;
					break;
				case FilterTypes.TagOr:
					if (numberOfTagIds == 0)
					{
						sortedByName = null;
					}
					else
					{
						// Groups the tag mappings by MAC value into lists of tag ids and keeps the
						// nodes that share any selected tag. Example: with {1, 2} selected, a node
						// mapped to {2, 5} is kept. The join back to Nodes drops mappings whose
						// node is not in Nodes.
						sortedByName = myNodeMgr.TagMaps.AsParallel().GroupBy(map => map.MacAddress.i64)
						.ToDictionary(g => g.Key, g => g.Select(map => map.TagId))
						.Where(node => node.Value.Intersect(tagIds).Any())
						.Select(node => node.Key)
						.Join(myNodeMgr.Nodes, n => n, m => m.MacAddr.i64, (n, m) => m);

						// The selected tag names are appended after the filter description,
						// separated by spaces.
						var tagNames = myNodeMgr.Tags.Where(tag => tagIds.Contains(tag.Id)).Select(tag => tag.Name);
						var stb = new StringBuilder();
						foreach (var name in tagNames)
						{
							if (stb.Length > 0) stb.Append(" ");
							stb.Append(name);
						}
						filterconditionTb.Text += " : " + stb.ToString();
					}
					break;
				case FilterTypes.TagAnd:
					if (numberOfTagIds == 0)
					{
						sortedByName = null;
					}
					else
					{
						// Intersect yields distinct ids, so a count that reaches the number of
						// selected ids means the node has every one. Example: with {1, 2}
						// selected, a node mapped to {2, 5, 1} intersects to {2, 1}, count 2, and
						// is kept; a node mapped to {2, 5} gives 1 and is dropped.
						sortedByName = myNodeMgr.TagMaps.AsParallel().GroupBy(map => map.MacAddress.i64)
						.ToDictionary(g => g.Key, g => g.Select(map => map.TagId))
						.Where(node => node.Value.Intersect(tagIds).Count() >= numberOfTagIds)
						.Select(node => node.Key)
						.Join(myNodeMgr.Nodes, n => n, m => m.MacAddr.i64, (n, m) => m);

						var tagNames = myNodeMgr.Tags.Where(tag => tagIds.Contains(tag.Id)).Select(tag => tag.Name);
						var stb = new StringBuilder();
						foreach (var name in tagNames)
						{
							if (stb.Length > 0) stb.Append(" ");
							stb.Append(name);
						}
						filterconditionTb.Text += " : " + stb.ToString();
					}
					break;
				case FilterTypes.NoTag:
					// Keeps the nodes that appear in no tag mapping.
					sortedByName = myNodeMgr.Nodes.AsParallel().Where(node => !myNodeMgr.TagMaps.Any(map => map.MacAddress.Equals(node.MacAddr)));
					break;
				default:
					sortedByName = null;
					break;
			}

			// Unknown filter types and empty tag selections end up here with an empty list.
			if (sortedByName == null)
			{
				sortedByName = new List<StbNodeInfo>();
			}

			// Each rebuild creates new wrappers, so views held from an earlier list are no longer
			// the ones bound to the grid.
			var filteredByName = sortedByName.AsParallel().Select(n => new StbNodeInfoForView(n, myProject)
				{
					IsTransferTarget = n.IsTransferTarget
				});

			// Rows are ordered by MAC value on every rebuild; an earlier column sort is not
			// reapplied.
			var filtered = filteredByName.OrderBy(n => n.MacAddress.i64);
			var beforeCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			var sw = new Stopwatch();
			sw.Start();

			// Materialising the query runs the parallel work. Binding the list then creates one
			// grid row per element, in the same order.
			_displayList = filtered.ToList<StbNodeInfoForView>();
			Device_List.DataSource = _displayList;

			// The Status cell Tag mirrors IsTransferTarget for rows marked as targets; the cells
			// of other rows keep their default Tag.
			foreach (DataGridViewRow row in Device_List.Rows)
			{
				if (_displayList[row.Index].IsTransferTarget)
				{
					Device_List[Status_Col.Index, row.Index].Tag = true;
				}
			}

			sw.Stop();
			Cursor.Current = beforeCursor;
		}

		/// <summary>
		/// 選択中のSTBに応じて編集ボタンの有効/無効を制御します。
		/// </summary>
		private void SetButtonsStatus()
		{
			// Counts the selected rows whose node cannot take transfers and the rows whose node
			// reports CEC power support. During a transfer the selection count is treated as 0,
			// which disables every button below.
			var selectedCount = Device_List.SelectedRows.Count;
			int unsupportCount = 0;
			int powerSupportCount = 0;

			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				if ((row.DataBoundItem as StbNodeInfoForView).Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
				{
					unsupportCount++;
				}

				if (((row.DataBoundItem as StbNodeInfoForView).Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
				{
					powerSupportCount++;
				}
			}

			if (IsTransfering)
			{
				selectedCount = 0;
			}

			// Package registration needs at least one selected node that accepts transfers.
			// Monitor on and off need at least one with power support, and properties need exactly
			// one row. Example: two rows, one unsupported and neither with power support, enable
			// packages but not the monitor buttons or properties.
			switch (selectedCount)
			{
				case 0:
					editTagBtn.Enabled = false;
					Property_Btn.Enabled = false;
					packages_Btn.Enabled = false;
					removeDeviceBtn.Enabled = false;
					selectTransBtn.Enabled = false;
					checkStatBtn.Enabled = false;
					monitorOnBtn.Enabled = false;
					monitorOffBtn.Enabled = false;
					break;
				case 1:
					editTagBtn.Enabled = true;
					removeDeviceBtn.Enabled = true;
					Property_Btn.Enabled = true;
					packages_Btn.Enabled = ((selectedCount - unsupportCount) != 0);
					selectTransBtn.Enabled = true;
					checkStatBtn.Enabled = true;
					monitorOnBtn.Enabled = (powerSupportCount != 0);
					monitorOffBtn.Enabled = (powerSupportCount != 0);
					break;
				default:
					editTagBtn.Enabled = true;
					removeDeviceBtn.Enabled = true;
					Property_Btn.Enabled = false;
					packages_Btn.Enabled = ((selectedCount - unsupportCount) != 0);
					selectTransBtn.Enabled = true;
					checkStatBtn.Enabled = true;
					monitorOnBtn.Enabled = (powerSupportCount != 0);
					monitorOffBtn.Enabled = (powerSupportCount != 0);
					break;
			}
		}

		/// <summary>
		/// DataGridViewのカラムに該当するソート方向のマークを付けます。
		/// </summary>
		/// <param name="column">ヘッダカラム</param>
		/// <returns>ソート方向</returns>
		private SortOrder SetSortOrder(DataGridViewColumn column)
		{
			// マークがついていない もしくはマークが降順なら昇順にする。昇順なら降順にする。
			if ((column.HeaderCell.SortGlyphDirection == SortOrder.None) ||
				(column.HeaderCell.SortGlyphDirection == SortOrder.Descending))
			{
				column.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
			}
			else
			{
				column.HeaderCell.SortGlyphDirection = SortOrder.Descending;
			}
			// Returns the new direction. The header click handler calls this before clearing every
			// glyph, so the toggle reads the glyph still shown on this column.
			return column.HeaderCell.SortGlyphDirection;
		}

		/// <summary>
		/// マージソートで指定範囲のデータをソートします。
		/// </summary>
		/// <param name="comparer">比較オブジェクト</param>
		/// <param name="left">範囲の左端のインデックス</param>
		/// <param name="right">範囲の右端のインデックス</param>
		/// <param name="tmp">作業用リスト</param>
		private void MergeSort(StbNodeInfoForViewComparer comparer, int left = -1, int right = -1, List<StbNodeInfoForView> tmp = null)
		{
			// Sorts _displayList in place between left and right inclusive, defaulting to the
			// whole list. One scratch copy is allocated at the top-level call and shared by every
			// recursive call.
			var _tmp = tmp;

			if (left == -1) left = 0;
			if (right == -1) right = _displayList.Count - 1;

			// A range of zero or one element is already sorted. This also covers an empty list,
			// where right becomes -1.
			if (left >= right) return;

			if (_tmp == null) _tmp = new List<StbNodeInfoForView>(_displayList);

			var middle = (left + right) / 2;
			this.MergeSort(comparer, left, middle, _tmp);
			this.MergeSort(comparer, middle + 1, right, _tmp);

			var l = left;
			for (; l <= middle; l++)
			{
				_tmp[l] = _displayList[l];
			}

			// The right half is copied in reverse, so _tmp holds the left run ascending followed
			// by the right run descending, and the merge takes elements from both ends toward the
			// middle.
			l = middle + 1;
			int r = right;
			while (l <= right)
			{
				_tmp[l] = _displayList[r];

				l++;
				r--;
			}

			l = left;
			r = right;
			// l walks up the left run and r walks down from the right end. Once the left run is
			// used up (l > middle), the rest comes from r. If the right run runs out first, r
			// moves into the tail of the left run, whose larger elements lose every comparison, so
			// r needs no bound. Ties take the left element, which keeps equal rows in their
			// earlier order.
			for (int c = left; c <= right; c++)
			{
				if ((l <= middle) && (comparer.Compare(_tmp[l], _tmp[r]) <= 0))
				{
					_displayList[c] = _tmp[l++];
				}
				else
				{
					_displayList[c] = _tmp[r--];
				}
			}
		}

        /// <summary>
        /// Shows the property form modally, then refreshes the grid. If the node's tag text
        /// changed, the whole list is rebuilt and the same node is selected again; otherwise only
        /// its row is redrawn. Statuses and the device-count message are refreshed in both cases.
        /// </summary>
        private void OpenPropertyDialog(StbNodeInfoForView nodeView)
        {
            StbNodeInfo info = nodeView.Node;

            if (_propertyDialog == null)
            {
                _propertyDialog = new NodePropertyForm(info, myProject);
                _propertyDialog.ShowDialog();
            }

            // Reset after the modal form closes, so the next call creates a new form.
            _propertyDialog = null;

            if (nodeView.TagNames.CompareTo(myNodeMgr.GetAttachedTagNames(info.MacAddr, TagSeparate)) != 0)
            {
                UpdateTagList();
                Device_List.CurrentCell = null;
                // The old view belongs to the discarded list, so the node is found again in the
                // new list by its MAC value.
                var match = _displayList.Find(view => (view.MacAddress.i64 == info.MacAddr.i64));
                if (match != null)
                {
                    Device_List.Rows[_displayList.IndexOf(match)].Selected = true;
                }
            }
            else
            {
                Device_List.InvalidateRow(_displayList.IndexOf(nodeView));
            }

            UpdateAllNodeStatusFromPackageState();
            SetStatusMessage_DeviceCount();
        }

		/// <summary>
		/// 転送後処理。ボタン状態を設定して終了。
		/// </summary>
		private void AfterTransfer()
		{
			// Clears the transfer-target flag on every view, together with the matching Status
			// cell Tag.
			foreach (DataGridViewRow row in Device_List.Rows)
			{
				var node = _displayList[row.Index];

				if (node.IsTransferTarget)
				{
					node.IsTransferTarget = false;
					Device_List[Status_Col.Index, row.Index].Tag = false;
				}
			}

			// The stop button sets JobCancel; it is reset here so the next transfer does not start
			// cancelled.
			myProject.TransferMgr.JobCancel = false;

			// The idle button state must be restored before ApplyNewAppDeviceInfo runs, because
			// that method imports only while IsTransfering is false; a device list that arrived
			// during the transfer is applied here.
			SetButtonState(false);
			Device_List.Invalidate();

			SetStatusMessage_Transfer();
			// 互換性のあるDeviceList.csvが来ていたら適用する
			ApplyNewAppDeviceInfo(true);
		}

		/// <summary>
		/// ステータスメッセージに端末数などの情報を表示します。
		/// </summary>
		private void SetStatusMessage_DeviceCount()
		{
			// Example: 10 nodes, 3 of them without a package and 1 of those 3
			// transfer-unsupported, give the registered-count text followed by a note about 2
			// unattached nodes.
			var total = myNodeMgr.Nodes.Count;

			if (total == 0)
			{
				SetStatusMessage(Properties.Resources.NodeCtrl_EmptyNodeRegistered);
			}
			else
			{
				var message = string.Format(Properties.Resources.NodeCtrl_NodesRegistered, total);

				// コンテンツ未登録のノード数をカウント
				int unregisteredNumber = myNodeMgr.Nodes.Count(n => n.AttachedPackageId == 0 && (n.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) != NodeCompatibilityState.TransferUnsupported));
				if (unregisteredNumber > 0)
				{
					message += " ";
					message += string.Format(Properties.Resources.NodeCtrl_PackegeUnattachedNodes, unregisteredNumber);
				}

				SetStatusMessage(message);
			}
		}

		/// <summary>
		/// ステータスメッセージに転送状態を表示します。
		/// </summary>
		private void SetStatusMessage_Transfer()
		{
			if (IsActive == false)
			{// Disposeで触るとNullRefする。このパネルが非アクティブの場合はDisposeされている
				return;
			}

			// While jobs are queued, having no period or being inside it shows the complete,
			// failed and total counts; being outside it shows the standby text with the next start
			// time. With an empty queue, any finished or failed count shows the completion text;
			// otherwise the device count is shown.
			if (myProject.TransferMgr.QueueCount > 0)
			{
                if (myProject.TransferMgr.TransferTimePeriod == null || myProject.TransferMgr.TransferTimePeriod.IsInTimePeriod())
                {
                    SetStatusMessage(string.Format(Properties.Resources.NodeCtrl_TransferInProgress,
                                                    myProject.TransferMgr.CompleteCount,
                                                    myProject.TransferMgr.FailCount,
                                                    myProject.TransferMgr.TotalCount));
                }
                else
                {
                    SetStatusMessage(string.Format(Properties.Resources.NodeCtrl_TransferStandby,
                                                    myProject.TransferMgr.TransferTimePeriod.GetNextStartDateTime().ToString()));
                }
			}
			else if (myProject.TransferMgr.FailCount + myProject.TransferMgr.CompleteCount > 0)
			{
				SetStatusMessage(string.Format(Properties.Resources.NodeCtrl_TransferComplete,
												myProject.TransferMgr.CompleteCount,
												myProject.TransferMgr.FailCount));
			}
			else
			{
				SetStatusMessage_DeviceCount();
			}
		}

        /// <summary>
        /// 親ウィンドウのポインタを取得します
        /// </summary>
        /// <param name="control">対象となるコントロール</param>
        /// <returns>親ウィンドウのポインタ</returns>
        public IWin32Window GetParentWindow(Control control)
        {
            // 親コントロールを取得
            Control parentControl = control.Parent;
            if (parentControl == null)
            {//親コントロールがない
                return null;
            }

            // Every Control implements IWin32Window, so this check passes for any parent. The
            // result is the immediate parent, or null for a control that has none.
            if (parentControl is IWin32Window)
            {
                return parentControl;
            }

            return GetParentWindow(parentControl);
        }
		#region newに付随して新しいなにかがきた時用

		/// <summary>
		/// 新しい機器リストを取り込めたら実行する。
		/// </summary>
		private void ApplyNewAppDeviceInfo(bool showWarning)
		{
			// Imports only when the panel is loaded, no transfer is running and a path is pending.
			// A path that arrives at any other time is kept and imported by a later call from
			// AfterEnterPanel or AfterTransfer.
			if (_loaded == false || IsTransfering || string.IsNullOrEmpty(_newAppDeviceFilePath))
			{
				return;//機器リストのファイルが来ていなかったら現在非表示の画面なので処理しない
			}

            // On a worker thread, BeginInvoke queues the import onto the UI thread and the call
            // returns at once; the inner Invoke then runs on the UI thread itself. The else branch
            // below performs the same steps directly.
            if (this.InvokeRequired)
            {
                // メインスレッドで実行しないとダメな処理
                this.BeginInvoke(
                    new Action(
                        () =>
                        {
                            this.Invoke (
                                new Action(
                                    () =>
                                    {
                                        // Among the calls shown, showWarning is true only when
                                        // called from AfterTransfer; the information box appears
                                        // before the import dialog.
                                        if (showWarning)
                                        {
                                            MessageBox.Show(media_transporter2.Properties.Resources.Msg_DeviceListUpdatedWarning, media_transporter2.Properties.Resources.AppName,
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }

                                        using (var progress = new media_transporter2.GUI.ProgressDialog())
                                        {
                                            var parent = GetParentWindow(this);
                                            progress.ShowDialog(parent, myProject, _newAppDeviceFilePath);
                                            // The path is cleared after the dialog closes, so the
                                            // same file is not imported twice.
                                            _newAppDeviceFilePath = string.Empty;
                                        }

                                        this.UpdateTagList();
                                        this.UpdateNodeFilter();
                                        this.SetButtonState(false);
                                        this.SetStatusMessage_DeviceCount();
                                    }));
                        }));
            }
            else
            {
                if (showWarning)
                {
                    MessageBox.Show(media_transporter2.Properties.Resources.Msg_DeviceListUpdatedWarning, media_transporter2.Properties.Resources.AppName,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                using (var progress = new media_transporter2.GUI.ProgressDialog())
                {
                    var parent = GetParentWindow(this);
                    progress.ShowDialog(parent, myProject, _newAppDeviceFilePath);
                    _newAppDeviceFilePath = string.Empty;
                }

                this.UpdateTagList();
                this.UpdateNodeFilter();
                // The device count decides the automatic transfer and CSV buttons and the status line.
                this.SetButtonState(false);
                this.SetStatusMessage_DeviceCount();
            }
		}
		#endregion
		#endregion

		#region -- event handler -------------------------------------------------------
		private void ChangeFilter_Btn_Click(object sender, EventArgs e)
		{
			// Places the popup over the filter-condition label in screen coordinates, at the
			// label's width, with the small offsets scaled by DpiScale.
			nodeTagFilterPopup.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			nodeTagFilterPopup.Width = this.filterconditionTb.Width;
			var location = this.PointToScreen(this.filterconditionTb.Location);
			location.X += (int)(4 * DpiHelper.DpiScale);	// 1 は、枠(3D)
			location.Y += (int)(3 * DpiHelper.DpiScale);	// 1 は、枠(3D)
			nodeTagFilterPopup.Location = location;

			nodeTagFilterPopup.Show();
		}

		private void editTagBtn_Click(object sender, EventArgs e)
		{
			// Collects the MAC address of each selected row through _displayList, which follows
			// the grid row order.
			if (Device_List.SelectedRows.Count <= 0)
			{
				return;
			}

			var tags = new List<MacAddress>();
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var nodeInfo = _displayList[row.Index];
				if (nodeInfo != null)
				{
					tags.Add(nodeInfo.MacAddress);
				}
			}

			var targetMacAddresses = tags.ToArray();

			using (var form = new NodeTagEditorForm(myProject.NodeMgr))
			{
				form.SetTargetMacAddresses(targetMacAddresses);

				if (form.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
			}

			// After OK, every view re-reads its tag text, and then the popup's tag list and the
			// display list are rebuilt from NodeManager.
			_displayList.ForEach((nodeView) => { nodeView.UpdateTagNames(); });
            UpdateTagList();
		}

		private void addDeviceBtn_Click(object sender, EventArgs e)
		{
			using (var wizard = new AddNodeWizard(myProject))
			{
				if (wizard.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
			}

			// After the wizard completes, statuses are worked out for every node, new ones
			// included, before the list is rebuilt. SetButtonState enables export and automatic
			// transfer once nodes exist.
			UpdateAllNodeStatusFromPackageState();
			SetStatusMessage_DeviceCount();

			_displayList.ForEach((nodeView) => { nodeView.UpdateTagNames(); });
			UpdateTagList();
			UpdateNodeFilter();
			SetButtonState(false);
		}

		private void removeDeviceBtn_Click(object sender, EventArgs e)
		{
			var removes = new List<MacAddress>();
			if (Device_List.SelectedRows.Count <= 0)
			{
				return;
			}

			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var node = _displayList[row.Index];
				if (node != null)
				{
					removes.Add(node.MacAddress);
				}
			}

			var targetMacAddresses = removes.ToArray();

			// The confirmation text includes the number of selected nodes.
			if (MessageBox.Show(string.Format(Properties.Resources.NodeCtrl_RemoveDeviceMessage, targetMacAddresses.Count()), Properties.Resources.NodeCtrl_RemoveDeviceTitle,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
			{
				return;
			}

            NodeManager nodeMgr = myProject.NodeMgr;

            // 削除中はNodeRecordUpdateを抑制する
            nodeMgr.SuspendRecordUpdateEvent(true);

            foreach (MacAddress mac in targetMacAddresses)
            {
                myProject.NodeMgr.RemoveNode(mac, myProject.PackageMgr);
            }

            // NodeRecordUpdateの抑制を解除
            nodeMgr.SuspendRecordUpdateEvent(false);

            // The bound list still holds the removed nodes, so it is rebuilt after the removals.
            UpdateNodeFilter();
			SetButtonState(false);
			SetStatusMessage_DeviceCount();
		}

		/// <summary>CSVボタンを押した時の動作</summary>
		private void exportBtn_Click(object sender, EventArgs e)
		{
			using (var dialog = new SaveFileDialog())
			{
				dialog.DefaultExt = "CSV";
				dialog.Filter = media_transporter2.Properties.Resources.FileOpenDialog_Csv_FilterString;


				// Export errors are shown in an error box with the exception message instead of
				// being passed on.
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						NodeCsvFileIO.Export(myProject.NodeMgr, dialog.FileName);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, media_transporter2.Properties.Resources.MsgBox_Title_Error,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		private void Property_Btn_Click(object sender, EventArgs e)
		{
			if (Device_List.SelectedRows.Count <= 0)
			{
				return;
			}

			// Uses the first entry of SelectedRows. The button and the menu item are enabled only
			// when exactly one row is selected.
			var view = _displayList[Device_List.SelectedRows[0].Index];
            OpenPropertyDialog(view);
		}

		/// <summary>「ﾊﾟｯｹｰｼﾞ登録」ボタンのクリックイベント</summary>
		private void packages_Btn_Click(object sender, EventArgs e)
		{
			var nodes = new List<StbNodeInfo>();
			DialogResult result;

			if (Device_List.SelectedRows.Count <= 0)
			{
				return;
			}

			// Transfer-unsupported nodes are left out; the form receives only the rest of the
			// selection.
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				if (_displayList[row.Index].Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) != NodeCompatibilityState.TransferUnsupported)
				{
					nodes.Add(_displayList[row.Index].Node);
				}
			}

			var form = new PackageRegForm(myNodeMgr, myProject.PackageMgr, nodes);
			result = form.ShowDialog();
			form.Dispose();

			// Only OK refreshes statuses and the grid; Cancel leaves them as they were.
			if (result == DialogResult.OK)
			{
				UpdateAllNodeStatusFromPackageState();
				Device_List.Invalidate();
				SetStatusMessage_DeviceCount();
			}
		}

		/// <summary>転送開始ボタンのクリックイベント</summary>
		private void autoTransferBtn_Click(object sender, EventArgs e)
		{
			// The content-file check runs whatever its result; only cancelling the schedule form
			// stops the start.
			using (var dialog = new Dialog_CheckContentsFile(myProject, false))
			{
				dialog.ShowDialog();
			}

			using (var form = new TransferScheduleForm())
			{
				form.LoadConfig(myProject.Config);
				if (form.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				form.SaveConfig(myProject.Config);
			}

            // When scheduling is disabled, a period from 0:00 to 0:00 is passed.
            TransferTimePeriod period;
            if (myProject.Config.ScheduleTransferEnable)
            {
                period = new TransferTimePeriod(myProject.Config.ScheduleTransferStart, myProject.Config.ScheduleTransferEnd);
            }
            else
            {
                period = new TransferTimePeriod(new Time(0,0), new Time(0,0));
            }

            // Outside the period, the standby message with the next start time is shown at once.
            if (!period.IsInTimePeriod())
            {
                SetStatusMessage(string.Format(Properties.Resources.NodeCtrl_TransferStandby,
                                               period.GetNextStartDateTime().ToString()));
            }

			// Transfer counters are reset and the buttons switched to the transferring state
			// before automatic mode starts.
			myProject.TransferMgr.ResetTransferState();

			SetButtonState(true);

			var count = myProject.TransferMgr.EnterAutomaticTransferMode(period);
			// A zero count means nothing was queued. The user is told, and AfterTransfer restores
			// the idle state at once.
			if (count == 0)
			{
				MessageBox.Show(media_transporter2.Properties.Resources.Transfer_No_Target,
				media_transporter2.Properties.Resources.MsgBox_Title_Confirm,
				MessageBoxButtons.OK, MessageBoxIcon.Information);
				AfterTransfer();
			}

			Device_List.Invalidate();
		}

		private void selectTransBtn_Click(object sender, EventArgs e)
		{
			using (var dialog = new Dialog_CheckContentsFile(myProject, false))
			{
				dialog.ShowDialog();
			}

			// Scans the selection for three conditions: a node without a package that still
			// accepts transfers (the scan stops at the first such node), a model that fails
			// CheckIsEmodel, and a node in LocalNodePool whose AV status id equals one of the two
			// checked values.
			bool isPackageAll = true;
			bool isEmodelAll = true;
			bool isPlayingAny = false;
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var stbInfo = _displayList[row.Index];
				if (stbInfo.Node.AttachedPackageId <= 0)
				{
					if (stbInfo.Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) != NodeCompatibilityState.TransferUnsupported)
					{
						//recode.STBCompatibilityがTransferUnsupported状態の時は、
						//警告ダイアログは出さない
						isPackageAll = false;
						break;
					}
				}

				if (!StbNodeInfo.CheckIsEmodel(stbInfo.Node.Model))
				{
					isEmodelAll = false;
				}

				// localNode is a lazy query; Any and First each run it over LocalNodePool again.
				var localNode = myProject.LocalNodePool.Where(x => x.MacAddr.Equals(stbInfo.Node.MacAddr));
				if (localNode != null && localNode.Any())
				{
					var device = localNode.First();
					if ((int)device.GetAvStatusId() == 201 || (int)device.GetAvStatusId() == 202)
					{//再生・一時停止状態?
						isPlayingAny = true;
					}
				}
			}

			// The model check comes before the package check; either one ends the handler with a
			// stop box.
			if (isEmodelAll == false)
			{
				MessageBox.Show(Properties.Resources.Transfer_Contain_UnsupportedNode, null,
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
			}
			else if (isPackageAll == false)
			{
				MessageBox.Show(Properties.Resources.Transfer_Contain_NoPackageNode, null,
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
			}

			// The confirmation form is skipped when the user setting says so.
			if (Properties.Settings.Default.SkipConfirmSelectiveTransfer == false)
			{
				using (var confrimForm = new ConfirmSelectiveTransferForm())
				{
					if (confrimForm.ShowDialog() == DialogResult.Cancel)
					{
						return;
					}
				}
			}

			// Answering No to the playing warning cancels before any transfer state is changed.
			if (isPlayingAny == true)
			{
				if (MessageBox.Show(Properties.Resources.STBPlayingMessage, Properties.Resources.MsgBox_Title_Confirm,
									MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					return;
				}
			}

			myProject.TransferMgr.ResetTransferState();

			SetButtonState(true);

			var targets = new List<StbNodeInfo>();

			// Each selected row is marked as a target, in both the view and its Status cell Tag,
			// before StartTransfer, and its node is added to the target list.
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var stbInfo = _displayList[row.Index];
				stbInfo.IsTransferTarget = true;		// Transfer表示対象にする
				Device_List[Status_Col.Index, row.Index].Tag = true;
				targets.Add(stbInfo.Node);
			}

			var count = myProject.TransferMgr.StartTransfer(targets.ToArray());
			// A zero count means no job started, so the idle state is restored right away.
			if (count == 0)
			{
				AfterTransfer();
			}

			Device_List.Invalidate();
			SetStatusMessage_Transfer();
		}

		private void stopBtn_Click(object sender, EventArgs e)
		{
			// Disables the button so it cannot be clicked again. The other buttons return to idle
			// only when AfterTransfer runs after the session ends.
			stopBtn.Enabled = false;
			myProject.TransferMgr.JobCancel = true;
			SetStatusMessage(Properties.Resources.NodeCtrl_TransferCanceling);
			myProject.TransferMgr.CancelTransfer();
		}

		private void monitorOnBtn_Click(object sender, EventArgs e)
		{
			// Only selected nodes with the CEC power flag are included; the string names the CEC
			// operation passed to the transfer manager.
			var targets = new List<StbNodeInfo>();
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var stbInfo = _displayList[row.Index];
				if ((stbInfo.Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
				{
					targets.Add(stbInfo.Node);
				}
			}

			myProject.TransferMgr.ControlCEC(targets.ToArray(), "ViewOn");
		}

		private void monitorOffBtn_Click(object sender, EventArgs e)
		{
			// Same selection rule as monitor on, with the standby operation.
			var targets = new List<StbNodeInfo>();
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var stbInfo = _displayList[row.Index];
				if ((stbInfo.Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
				{
					targets.Add(stbInfo.Node);
				}
			}

			myProject.TransferMgr.ControlCEC(targets.ToArray(), "Standby");
		}

		private void nodeTagFilterPopup_UpdateFilterCondition(object sender, EventArgs e)
		{
			UpdateNodeFilter();
		}

        private void Device_List_SelectionChanged(object sender, EventArgs e)
        {
            SetButtonsStatus();
        }

		private void Device_List_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			var column = Device_List.Columns[e.ColumnIndex];

			// Skips row indexes beyond the bound list.
			if (e.RowIndex >= _displayList.Count) return;
			var row = _displayList[e.RowIndex];

			if (column.Name == NodeName_Col.Name)
			{
				e.CellStyle.BackColor = Color.LightCyan;
			}
			else if (column.Name == Package_Col.Name)
			{
				// The not-registered label is drawn red and bold; a new Font is created each time
				// such a cell is formatted.
				if (String.Compare(e.Value as string, Properties.Resources.Status_NotRegistered) == 0)
				{
					e.CellStyle.ForeColor = Color.Red;
					e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
				}
				else
				{
					e.CellStyle.ForeColor = Color.Black;
					e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Regular);
				}
			}
		}

		/// <summary>
		/// アイコンとテキストの表示内容を書き込みます
		/// </summary>
		/// <param name="e">DataGridViewCellPaintingEventArgs</param>
		/// <param name="icon">表示に使用するアイコン</param>
		/// <param name="text">表示に使用するテキスト</param>
		private void Device_List_CellPaintingIconAndText(DataGridViewCellPaintingEventArgs e, Bitmap icon, string text)
		{
			// Paints the background and border itself, draws the icon at 90% of its DPI-scaled
			// size, centred vertically, then draws the text after it, and marks the event handled
			// so default painting is skipped. Example: a 16-pixel icon at DpiScale 1.5 is drawn 21
			// pixels wide, and the text starts 27 pixels from the cell's left edge.
			var margin = 3;

			// The parts PaintBackground(bounds, selected) paints; Mono's PaintBackground leaves out
			// the selection background, and the selected row's text would be drawn white on white.
			e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
				(Device_List.Rows[e.RowIndex].Selected ? DataGridViewPaintParts.SelectionBackground : DataGridViewPaintParts.None));
			PointF point = e.CellBounds.Location;

			if (icon != null)
			{
				// アイコンサイズ*0.9にする
				var iconWidth = (int)((icon.Size.Width * DpiHelper.DpiScale) * 0.9);
				var iconHeight = (int)((icon.Size.Height * DpiHelper.DpiScale) * 0.9);

				// In a column no wider than the icon plus 2 pixels, the icon is not drawn and the
				// text starts at the cell's left edge.
				if (Device_List.Columns[e.ColumnIndex].Width > iconWidth + 2)
				{
					point.X = point.X + iconWidth + margin * 2;
					icon.MakeTransparent(Color.Magenta);
					e.Graphics.DrawImage(icon, e.CellBounds.X + margin, e.CellBounds.Y + (e.CellBounds.Height - iconHeight) / 2, iconWidth, iconHeight);
				}
			}

			// Vertical centring uses the measured height of the cell's own value.
			var textSize = e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font);
			point.Y = point.Y + (e.CellBounds.Height - textSize.Height) / 2;

			Brush brush = null;
			// Selected rows use the selection fore colour so the text stays readable on the
			// highlight.
			if (Device_List.Rows[e.RowIndex].Selected)
			{
				brush = new SolidBrush(e.CellStyle.SelectionForeColor);
			}
			else
			{
				brush = new SolidBrush(e.CellStyle.ForeColor);
			}

			e.Graphics.DrawString(text, e.CellStyle.Font, brush, point);
			e.Handled = true;
		}

        private void Device_List_StatusCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // A node in TransferInProgress returns without setting Handled, so the grid's own
            // painting is used for that cell while the transfer runs.
            var node = _displayList[e.RowIndex];
            if (node.TransferState == StbTransferState.TransferInProgress)
            {
                return;
            }

            Bitmap icon = null;
            bool isError = false;

            // Idle nodes get their icon from Status; all other nodes get it from TransferState.
            // Only the idle branch marks errors, which turns the text red and bold.
            if(node.TransferState == StbTransferState.Idle)
            {
                switch (node.Status)
                {
                    case StbNodeStatus.Complete:
                    case StbNodeStatus.SyncComplete:
                        icon = Properties.Resources.NodeState_OK;
                        break;
                    case StbNodeStatus.NeedToTransfer:
                    case StbNodeStatus.NoContents:
                    case StbNodeStatus.OtherPackage:
                    case StbNodeStatus.SyncReady:
                        icon = Properties.Resources.NodeState_Info;
                        break;
                    case StbNodeStatus.ErrStorageNotReady:
                    case StbNodeStatus.ErrStorageIoError:
                    case StbNodeStatus.ErrStorageFull:
                    case StbNodeStatus.ErrUnsupportDevice:
                        icon = Properties.Resources.NodeState_NG;
                        isError = true;
                        break;
                    case StbNodeStatus.ErrOldFirmware:
                    case StbNodeStatus.ErrCommunication:
                    case StbNodeStatus.ErrRejectByUser:
                        icon = Properties.Resources.NodeState_Warning;
                        isError = true;
                        break;
                    default:
                        icon = Properties.Resources.NodeState_Help;
                        break;
                }
            }
            else
            {
                switch (node.TransferState)
                {
                    case StbTransferState.CheckStatus:
                    case StbTransferState.CheckStatusForTransfer:
                    case StbTransferState.PrepareFiles:
                    case StbTransferState.WaitForEncode:
                    case StbTransferState.SyncTime:
                    case StbTransferState.ControlMonitor:
                        icon = Properties.Resources.NodeState_Standby;
                        break;
                    case StbTransferState.WaitForTransfer:
                    case StbTransferState.RetryQueued:
                    case StbTransferState.WaitForSync:
                        icon = Properties.Resources.NodeState_Clock;
                        break;
                    case StbTransferState.ErrAuthFail:
                        icon = Properties.Resources.NodeState_Lock;
                        break;
                    case StbTransferState.Canceled:
                    case StbTransferState.ErrLocalPackage:
                    case StbTransferState.ErrMonitorUnconnected:
                        icon = Properties.Resources.NodeState_Warning;
                        break;
                    // Transfer states not listed are drawn as text without an icon.
                    default:
                        break;
                }
            }

            e.CellStyle.ForeColor = Color.Black;
            e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Regular);

            // The text depends on both values. The full text sets the preferred size and becomes
            // the tooltip only when it had to be shortened.
            string text = StbNodeStatusResource.GetString(node.Status, node.TransferState);
            if (isError)
            {
                e.CellStyle.ForeColor = Color.Red;
                e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
            }

            String adjustedText = GetAdjustString(text, Device_List.Font, icon, Status_Col.Index);
            Device_List_CellPaintingIconAndText(e, icon, adjustedText);

            SetPreferredCellSize(e, icon, text);
            SetToolTipText(e, (adjustedText == text) ? null : text);
        }

        private void Device_List_PackageCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Picks the icon and the text: unsupported nodes get the info icon and label, nodes
            // without a package get the warning icon and label, and a package with errors or
            // incomplete content gets the NG icon with the package name.
            var node = _displayList[e.RowIndex];
            Bitmap icon = null;
            string text = e.Value.ToString();

            if (node.Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
            {
                icon = Properties.Resources.NodeState_Info;
                text = Properties.Resources.StbNodeStatus_TransferUnsupported;
            }
            else if (node.Node.AttachedPackageId == 0)
            {
                icon = Properties.Resources.NodeState_Warning;
                text = Properties.Resources.StbNodeStatus_PackageNotAttached;
            }
            else
            {
                // Looks the package up by id in the package manager; a missing package leaves the
                // cell without an icon.
                Package package = myProject.PackageMgr.Where(p => p.Id == node.Node.AttachedPackageId).FirstOrDefault();

                if (package != null)
                {
                    ContentRecordStatus status = package.Status;

                    if (status == ContentRecordStatus.HasError ||
                        status == ContentRecordStatus.NotComplete)
                    {
                        icon = Properties.Resources.NodeState_NG;
                    }
                }
            }

            // Without an icon the grid paints the cell as usual; the custom-draw flag and tooltip
            // are cleared.
            if (icon == null)
            {
                SetPreferredCellSize(e, icon, text);
                SetToolTipText(e, null);
            }
            else
            {
                String adjustedText = GetAdjustString(text, Device_List.Font, icon, Package_Col.Index);
                Device_List_CellPaintingIconAndText(e, icon, adjustedText);

                SetPreferredCellSize(e, icon, text);
                SetToolTipText(e, (adjustedText == text) ? null : text);
            }
        }

        private void Device_List_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Header cells (row -1) and rows beyond the bound list are left to the grid. Only the
			// status and package columns are custom painted.
			if (_displayList == null) return;
			if (e.RowIndex >= _displayList.Count) return;
			if (e.RowIndex < 0) return;

			if (Device_List.Columns[e.ColumnIndex].Name == Status_Col.Name)
			{// ステータスカラム
                Device_List_StatusCellPainting(e);
			}
			else if (Device_List.Columns[e.ColumnIndex].Name == Package_Col.Name)
			{// パッケージ情報カラム
                Device_List_PackageCellPainting(e);
			}
		}

        /// <summary>
        /// 引数に与えられたテキストを文字数オーバー時に省略する。
        /// テキストの幅はアイコン幅に対応して短くする。
        /// 
        /// 例)　省略無しの場合　　：いろはにほへと
        ///  省略有りの場合Icon無：いろはに…
        ///  省略有りの場合Icon有：いろは…
        /// </summary>
        /// <param name="text">加工対象この文字列</param>
        /// <param name="font">文字列をを書き出すサイズ計算を行うため使用するフォント</param>
        /// <param name="icon">アイコン情報</param>
        /// <param name="index">省略計算を行うカラムのインデックス</param>
        /// <returns>加工の施された文字列</returns>
        private string GetAdjustString(string text, Font font, Bitmap icon, int index)
        {
            // Fits the text into the column width minus space for the icon plus 10 scaled pixels.
            // Example: Get_OverNum reports 3 for a 10-character text, so 6 characters remain and
            // "..." is appended; an overflow of 10 or more gives an empty string.
            string result = text;

            int width = Device_List.Columns[index].Width;
            int height = Device_List.RowTemplate.Height;

            int iconWidth = (icon != null) ? (int)(icon.Size.Width * DpiHelper.DpiScale) : 0;
            int margin = (icon != null) ? iconWidth + (int)(10 * DpiHelper.DpiScale) : 0;// icon右に表示する文字数。Iconの左右に10分の隙間を与える
            // A column no wider than that reserved space gets no text at all.
            if (width <= margin)
            {
                return "";
            }

            Size adjustSize = new Size(width - margin, height);
            int overNum = StringChecker.Get_OverNum(result, font, adjustSize);

            if (0 < overNum)
            {// 文字列が通常の指定表示サイズだときつい場合の処理
                if (result.Length <= overNum)
                {                    
                    result = "";
                }
                else
                {
                    result = result.Substring(0, result.Length - overNum - 1);

                    // 省略時の…を表示
                    result += "...";
                }
            }

            return result;
        }

        /// <summary>
        /// アイコンとテキストに合わせてプリファードサイズを変更し、プリファードサイズの書き込み処理を行います
        /// </summary>
        /// <param name="e">DataGridViewCellPaintingEventArgs</param>
        /// <param name="icon">文字列表示の前に表示するアイコン</param>
        /// <param name="text">表示する文字列</param>
        private void SetPreferredCellSize(DataGridViewCellPaintingEventArgs e, Bitmap icon, string text)
        {
            // Only cells of the custom-draw type are updated; for any other cell the method
            // returns at once.
            DataGridViewCustomDrawCell cell = Device_List.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCustomDrawCell;

            if (cell == null)
            {
                return;
            }

            // Without an icon, only the custom-draw flag is cleared.
            if (icon == null)
            {
                cell.IsCustomDraw = false;
                return;
            }

            Size size;
            int iconWidth = (int)(icon.Size.Width * DpiHelper.DpiScale) + (int)(10 * DpiHelper.DpiScale);     // 10は、アイコンの左右の余白幅

            // テキスト表示幅を取得（文字色・フォントを渡す。）
            Size textDraw = new Size(cell.Size.Width - iconWidth, cell.Size.Height);
            // The bitmap, at least 1 pixel wide, exists only to obtain a Graphics for measuring
            // the text.
            Bitmap temp = new Bitmap(Math.Max(1, textDraw.Width), textDraw.Height);
            Graphics graphic = Graphics.FromImage(temp);
            if (graphic == null)
            {
                if (temp != null)
                {
                    temp.Dispose();
                }
                return;
            }
            SizeF tempF = graphic.MeasureString(text, Device_List.Font);

            // Preferred width is the measured text width rounded up, plus the icon's unscaled
            // width and 10 scaled pixels; height is the larger of the text and icon heights.
            // Example: text 80.3 wide, a 16-pixel icon and DpiScale 1.0 give 81 + 16 + 10 = 107.
            size = new Size((int)Math.Ceiling(tempF.Width) + icon.Size.Width + (int)(10 * DpiHelper.DpiScale),
                        (int)Math.Max(tempF.Height, icon.Size.Height));

            graphic.Dispose();
            if (temp != null)
            {
                temp.Dispose();
            }
            cell.IsCustomDraw = true;
            cell.SetPreferredSize(size);
        }

        /// <summary>
        /// ツールチップのテキスト書き込み処理を行います
        /// </summary>
        /// <param name="e">DataGridViewCellPaintingEventArgs</param>
        /// <param name="text">表示する文字列</param>
        private void SetToolTipText(DataGridViewCellPaintingEventArgs e, string text)
        {
            DataGridViewCustomDrawCell cell = Device_List.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCustomDrawCell;

            if (cell == null)
            {
                return;
            }

            // A null text removes the tooltip from the cell.
            cell.ToolTipText = text;
        }

		private void Device_List_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Commits an edit in progress before the rows are reordered beneath it.
			if (Device_List.IsCurrentCellInEditMode)
			{
				this.Validate();
			}

			var column = Device_List.Columns[e.ColumnIndex];
			if (e.Button == MouseButtons.Left)
			{
				// The toggle must read the glyph before the loop below clears every column's
				// glyph.
				var order = SetSortOrder(column);
				foreach (var col in Device_List.Columns)
				{
					// 保険で全てのCNにマークを消す指定を出しておく(3個目以降をクリックした場合に対応)
					(col as DataGridViewColumn).HeaderCell.SortGlyphDirection = SortOrder.None;
				}
				// click箇所に降順/昇順の矢印プロパティを設定する
				column.HeaderCell.SortGlyphDirection = order;

				// Sorts the bound list in place. The data source stays the same, so the grid shows
				// the new order after the invalidate.
				MergeSort(new StbNodeInfoForViewComparer(column.DataPropertyName, order));

				// Row n now shows a different view, so each Status cell Tag is rewritten from the
				// view now at that row.
				foreach (DataGridViewRow row in Device_List.Rows)
				{
					var nodeView = _displayList[row.Index];
					Device_List[Status_Col.Index, row.Index].Tag = nodeView.IsTransferTarget;
				}

				Device_List.Invalidate();
			}
		}

		private void Device_List_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			var hit = Device_List.HitTest(e.X, e.Y);

			if (Device_List.IsCurrentCellInEditMode)
			{
				this.Validate();
			}

			// Opens properties only for a left double-click on a data row, with exactly one row
			// selected and no transfer running; these are the same conditions under which the
			// property button is enabled.
			if (e.Button == MouseButtons.Left &&
				(hit != null) &&
				(hit.RowIndex >= 0) && (hit.RowIndex < _displayList.Count) && Device_List.SelectedRows.Count == 1 &&
				!IsTransfering)
			{
				var display = _displayList[hit.RowIndex];
				OpenPropertyDialog(display);
			}
		}

		private void Device_List_MouseUp(object sender, MouseEventArgs e)
		{
			var hit = Device_List.HitTest(e.X, e.Y);

			//右クリック時に編集モードなら決定させておかないと、選択した行が変わってしまう。 その時の行で決定しておく
            if ((Device_List.IsCurrentCellInEditMode &&
                ((hit.RowIndex < 0)
                || !Device_List.Rows[hit.RowIndex].Selected))
                || (e.Button == MouseButtons.Right))
            {
                this.Validate();
            }

			// The context menu opens only for a right click on a data row; clicks on headers or
			// empty space go no further.
			if ((hit.RowIndex >= 0) && (hit.RowIndex < Device_List.Rows.Count))
			{
				if (e.Button == MouseButtons.Right)
				{
					// 右クリック
					ShowContextMenu(Device_List, new Point(e.X, e.Y), hit.RowIndex);
				}
			}
		}

		private void Device_List_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Only an edited cell is checked. The name column is the only editable one, so
			// FormattedValue is the new name. (Mono never marks the edited cell dirty, so the edit
			// mode is tested; an unchanged name passes the check.)
			if (e.RowIndex == Device_List.NewRowIndex || !Device_List.IsCurrentCellInEditMode)
			{
				return;
			}

			var view = _displayList[e.RowIndex];
			var newName = e.FormattedValue as string;
			if(!view.Node.NodeNameValidate(newName, myNodeMgr))
			{
				// An invalid name is discarded and the old one restored. (Mono commits the typed
				// name after CancelEdit unless the validation is cancelled too.)
				e.Cancel = true;
				Device_List.CancelEdit();
				return;
			}

			// The alias is written and the change announced only when the name really differs.
			if (!view.Node.Alias.Equals(newName))
			{
				view.Node.Alias = newName;
				myNodeMgr.NotifyUpdateNodeInfo(view.MacAddress);
			}
		}

		private void Transfer_SessionEnd(object sender, SessionEndEventArgs e)
		{
			// BeginInvoke moves the clean-up onto the UI thread and returns without waiting for
			// it.
			this.BeginInvoke(new Action(() =>
			{
				this.Invoke(new Action(() =>
				{
                    AfterTransfer();
				}), null);
			}), null);
		}

		private void Transfer_Updated(object sender, TransferProgressUpdateEventArgs e)
		{
			// Nodes not in the current filtered list are ignored. A progressing node not yet
			// marked as a target, as in automatic transfer, which marks no rows beforehand, is
			// marked here.
			var nodeView = _displayList.Find(view => ((object)view.MacAddress == (object)e.MacAddress));
			if (nodeView != null)
			{
				var rowIndex = _displayList.IndexOf(nodeView);

				if (!nodeView.IsTransferTarget && rowIndex >= 0)
				{
					nodeView.IsTransferTarget = true;
					Device_List[Status_Col.Index, rowIndex].Tag = true;
				}

				nodeView.UpdateTransferProgress();

				if (rowIndex >= 0)
				{
					Device_List.InvalidateRow(rowIndex);
				}
				SetStatusMessage_Transfer();
			}
		}

		private void NotifyReciever_NotificationReceived(object sender, NotificationReceivedEventArgs e)
		{
			// Only device-list notifications are handled. The path is stored before the import
			// attempt, so a deferred import still finds it.
			var newDevice = e.Notification as DeviceListUpdatedNotification;
			if (newDevice != null)
			{
				_newAppDeviceFilePath = newDevice.TargetPath;
				ApplyNewAppDeviceInfo(false);
			}
		}

		private void NodeUpdated(object sender, object data)
		{
			// Ignored while the panel is not loaded or when the data is not a node. The lookup
			// runs on the UI thread by MAC value, so it searches whatever list is bound at that
			// moment, and only that row's host name is refreshed.
			if (_loaded == false || (data is StbNodeInfo) == false)
			{// 画面が操作の対象になっていない場合は無視
				return;
			}

			var info = data as StbNodeInfo;

			this.BeginInvoke(new Action(() =>
				{
					this.Invoke(new Action(() =>
					{
						var view = _displayList.FirstOrDefault(node => (node.MacAddress.Equals(info.MacAddr)));
						if (view != null)
						{
							var indexOf = _displayList.IndexOf(view);
							view.UpdateIPAddress();
							if (indexOf >= 0)
							{
								Device_List.InvalidateRow(indexOf);
							}
						}
					}), null);
				}), null);
		}
		#region -- ContextMenu ---------------------------------------------------------
		/// <summary>
		/// コンテキストメニューを表示する
		/// </summary>
		/// <param name="parent">親コンテキスト</param>
		/// <param name="point">メニューの表示ポップアップを開く場所</param>
		/// <param name="onRowIndex">クリックした場所</param>
		private void ShowContextMenu(Control parent, Point point, int onRowIndex)
		{
			// A right click on an unselected row replaces the selection with that row. On an
			// already selected row the selection is kept, so menu actions apply to every selected
			// row.
			if (!Device_List.Rows[onRowIndex].Selected)
			{
				// 現在の選択を解除してから、選択する
				foreach (DataGridViewRow row in Device_List.SelectedRows)
				{
					row.Selected = false;
				}

				Device_List.Rows[onRowIndex].Selected = true;
			}

			// During a transfer, every node action in the menu is disabled.
			if (IsTransfering)
			{
				MenuProperty.Enabled = false;
				MenuEditTag.Enabled = false;
				MenuPackage.Enabled = false;
				MenuTransfer.Enabled = false;
				MenuRemoveDevice.Enabled = false;				
			}
			else
			{
				MenuProperty.Enabled = (Device_List.SelectedRows.Count == 1);
				MenuEditTag.Enabled = true;
				// Package registration is enabled from the clicked row alone, not from the whole
				// selection.
				MenuPackage.Enabled = !((Device_List.Rows[onRowIndex].DataBoundItem as StbNodeInfoForView).Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported);
				MenuTransfer.Enabled = true;
				MenuRemoveDevice.Enabled = true;
			}

			NodeContextMenu.Show(parent, point);
		}
		#endregion

		private void checkstatusBtn_Click(object sender, EventArgs e)
		{
			// Queues a status refresh for every selected node, whatever its compatibility.
			var targets = new List<StbNodeInfo>();
			foreach (DataGridViewRow row in Device_List.SelectedRows)
			{
				var stbInfo = _displayList[row.Index];
				targets.Add(stbInfo.Node);
			}

			// ステータスの更新
			myProject.TransferMgr.RefreshNodeStatus(targets.ToArray());
		}
		#endregion
		#region -- Dispose/Initialize --------------------------------------------------
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、
		/// 破棄しない場合は false を指定します。
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// components holds the context menu and image list created with it; the child controls
			// are disposed through the base class.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeCtrl));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.packages_Btn = new System.Windows.Forms.Button();
			this.Device_List = new System.Windows.Forms.DataGridView();
			this.Search_Lb = new System.Windows.Forms.Label();
			this.Property_Btn = new System.Windows.Forms.Button();
			this.NodeList_Label = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.monitorOffBtn = new System.Windows.Forms.Button();
			this.removeDeviceBtn = new System.Windows.Forms.Button();
			this.addDeviceBtn = new System.Windows.Forms.Button();
			this.editTagBtn = new System.Windows.Forms.Button();
			this.exportBtn = new System.Windows.Forms.Button();
			this.monitorOnBtn = new System.Windows.Forms.Button();
			this.filterconditionTb = new System.Windows.Forms.Label();
			this.ChangeFilter_Btn = new System.Windows.Forms.Button();
			this.checkStatBtn = new System.Windows.Forms.Button();
			this.stopBtn = new System.Windows.Forms.Button();
			this.autoTransferBtn = new System.Windows.Forms.Button();
			this.selectTransBtn = new System.Windows.Forms.Button();
			this.NodeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuPackage = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuEditTag = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuTransfer = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuRemoveDevice = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.NodeName_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MacAddr_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.HostName_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Model_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TagList_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Package_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Status_Col = new media_transporter2.GUI.DataGridViewProgressBarColumn();
			((System.ComponentModel.ISupportInitialize)(this.Device_List)).BeginInit();
			this.panel1.SuspendLayout();
			this.NodeContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// packages_Btn
			// 
			resources.ApplyResources(this.packages_Btn, "packages_Btn");
			this.packages_Btn.Name = "packages_Btn";
			this.packages_Btn.UseVisualStyleBackColor = true;
			this.packages_Btn.Click += new System.EventHandler(this.packages_Btn_Click);
			// 
			// Device_List
			// 
			resources.ApplyResources(this.Device_List, "Device_List");
			this.Device_List.AllowUserToAddRows = false;
			this.Device_List.AllowUserToDeleteRows = false;
			this.Device_List.AllowUserToOrderColumns = true;
			this.Device_List.AllowUserToResizeRows = false;
			this.Device_List.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.Device_List.BackgroundColor = System.Drawing.SystemColors.Window;
			this.Device_List.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.Device_List.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.Device_List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.Device_List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NodeName_Col,
            this.MacAddr_Col,
            this.HostName_Col,
            this.Model_Col,
            this.TagList_Col,
            this.Package_Col,
            this.Status_Col});
			this.Device_List.Name = "Device_List";
			this.Device_List.RowHeadersVisible = false;
			this.Device_List.RowTemplate.Height = 21;
			this.Device_List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.Device_List.StandardTab = true;
			this.Device_List.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.Device_List_CellFormatting);
			this.Device_List.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.Device_List_CellPainting);
			this.Device_List.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.Device_List_CellValidating);
			this.Device_List.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Device_List_ColumnHeaderMouseClick);
            this.Device_List.SelectionChanged += new System.EventHandler(this.Device_List_SelectionChanged);
			this.Device_List.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Device_List_MouseDoubleClick);
			this.Device_List.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Device_List_MouseUp);
			// 
			// Search_Lb
			// 
			resources.ApplyResources(this.Search_Lb, "Search_Lb");
			this.Search_Lb.Name = "Search_Lb";
			// 
			// Property_Btn
			// 
			resources.ApplyResources(this.Property_Btn, "Property_Btn");
			this.Property_Btn.Name = "Property_Btn";
			this.Property_Btn.UseVisualStyleBackColor = true;
			this.Property_Btn.Click += new System.EventHandler(this.Property_Btn_Click);
			// 
			// NodeList_Label
			// 
			resources.ApplyResources(this.NodeList_Label, "NodeList_Label");
			this.NodeList_Label.Name = "NodeList_Label";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.monitorOffBtn);
			this.panel1.Controls.Add(this.monitorOnBtn);
			this.panel1.Controls.Add(this.filterconditionTb);
			this.panel1.Controls.Add(this.ChangeFilter_Btn);
			this.panel1.Controls.Add(this.Property_Btn);
			this.panel1.Controls.Add(this.addDeviceBtn);
			this.panel1.Controls.Add(this.Device_List);
			this.panel1.Controls.Add(this.packages_Btn);
			this.panel1.Controls.Add(this.removeDeviceBtn);
			this.panel1.Controls.Add(this.NodeList_Label);
			this.panel1.Controls.Add(this.checkStatBtn);
			this.panel1.Controls.Add(this.exportBtn);
			this.panel1.Controls.Add(this.editTagBtn);
			this.panel1.Controls.Add(this.Search_Lb);
			this.panel1.Name = "panel1";
			// 
			// removeDeviceBtn
			// 
			resources.ApplyResources(this.removeDeviceBtn, "removeDeviceBtn");
			this.removeDeviceBtn.Name = "removeDeviceBtn";
			this.removeDeviceBtn.UseVisualStyleBackColor = true;
			this.removeDeviceBtn.Click += new System.EventHandler(this.removeDeviceBtn_Click);
			// 
			// addDeviceBtn
			// 
			resources.ApplyResources(this.addDeviceBtn, "addDeviceBtn");
			this.addDeviceBtn.Name = "addDeviceBtn";
			this.addDeviceBtn.UseVisualStyleBackColor = true;
			this.addDeviceBtn.Click += new System.EventHandler(this.addDeviceBtn_Click);
			// 
			// editTagBtn
			// 
			resources.ApplyResources(this.editTagBtn, "editTagBtn");
			this.editTagBtn.Name = "editTagBtn";
			this.editTagBtn.UseVisualStyleBackColor = true;
			this.editTagBtn.Click += new System.EventHandler(this.editTagBtn_Click);
			// 
			// exportBtn
			// 
			resources.ApplyResources(this.exportBtn, "exportBtn");
			this.exportBtn.Name = "exportBtn";
			this.exportBtn.UseVisualStyleBackColor = true;
			this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
			// 
			// monitorOffBtn
			// 
			resources.ApplyResources(this.monitorOffBtn, "monitorOffBtn");
			this.monitorOffBtn.Name = "monitorOffBtn";
			this.monitorOffBtn.UseVisualStyleBackColor = true;
			this.monitorOffBtn.Click += new System.EventHandler(this.monitorOffBtn_Click);
			// 
			// monitorOnBtn
			// 
			resources.ApplyResources(this.monitorOnBtn, "monitorOnBtn");
			this.monitorOnBtn.Name = "monitorOnBtn";
			this.monitorOnBtn.UseVisualStyleBackColor = true;
			this.monitorOnBtn.Click += new System.EventHandler(this.monitorOnBtn_Click);
			// 
			// filterconditionTb
			// 
			resources.ApplyResources(this.filterconditionTb, "filterconditionTb");
			this.filterconditionTb.AutoEllipsis = true;
			this.filterconditionTb.BackColor = System.Drawing.SystemColors.Window;
			this.filterconditionTb.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.filterconditionTb.Name = "filterconditionTb";
			// 
			// ChangeFilter_Btn
			// 
			resources.ApplyResources(this.ChangeFilter_Btn, "ChangeFilter_Btn");
			this.ChangeFilter_Btn.Name = "ChangeFilter_Btn";
			this.ChangeFilter_Btn.UseVisualStyleBackColor = true;
			this.ChangeFilter_Btn.Click += new System.EventHandler(this.ChangeFilter_Btn_Click);
			// 
			// checkStatBtn
			// 
			resources.ApplyResources(this.checkStatBtn, "checkStatBtn");
			this.checkStatBtn.Name = "checkStatBtn";
			this.checkStatBtn.UseVisualStyleBackColor = true;
			this.checkStatBtn.Click += new System.EventHandler(this.checkstatusBtn_Click);
			// 
			// stopBtn
			// 
			resources.ApplyResources(this.stopBtn, "stopBtn");
			this.stopBtn.Name = "stopBtn";
			this.stopBtn.UseVisualStyleBackColor = true;
			this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
			// 
			// autoTransferBtn
			// 
			resources.ApplyResources(this.autoTransferBtn, "autoTransferBtn");
			this.autoTransferBtn.Name = "autoTransferBtn";
			this.autoTransferBtn.UseVisualStyleBackColor = true;
			this.autoTransferBtn.Click += new System.EventHandler(this.autoTransferBtn_Click);
			// 
			// selectTransBtn
			// 
			resources.ApplyResources(this.selectTransBtn, "selectTransBtn");
			this.selectTransBtn.Name = "selectTransBtn";
			this.selectTransBtn.UseVisualStyleBackColor = true;
			this.selectTransBtn.Click += new System.EventHandler(this.selectTransBtn_Click);
			// 
			// NodeContextMenu
			// 
			resources.ApplyResources(this.NodeContextMenu, "NodeContextMenu");
			this.NodeContextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.NodeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuProperty,
            this.MenuPackage,
            this.MenuEditTag,
            this.toolStripMenuItem1,
            this.MenuTransfer,
            this.toolStripMenuItem2,
            this.MenuRemoveDevice});
			this.NodeContextMenu.Name = "NodeContextMenu";
			// 
			// MenuProperty
			// 
			resources.ApplyResources(this.MenuProperty, "MenuProperty");
			this.MenuProperty.Name = "MenuProperty";
			this.MenuProperty.Click += new System.EventHandler(this.Property_Btn_Click);
			// 
			// MenuPackage
			// 
			resources.ApplyResources(this.MenuPackage, "MenuPackage");
			this.MenuPackage.Name = "MenuPackage";
			this.MenuPackage.Click += new System.EventHandler(this.packages_Btn_Click);
			// 
			// MenuEditTag
			// 
			resources.ApplyResources(this.MenuEditTag, "MenuEditTag");
			this.MenuEditTag.Name = "MenuEditTag";
			this.MenuEditTag.Click += new System.EventHandler(this.editTagBtn_Click);
			// 
			// toolStripMenuItem1
			// 
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			// 
			// MenuTransfer
			// 
			resources.ApplyResources(this.MenuTransfer, "MenuTransfer");
			this.MenuTransfer.Name = "MenuTransfer";
			this.MenuTransfer.Click += new System.EventHandler(this.selectTransBtn_Click);
			// 
			// toolStripMenuItem2
			// 
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			// 
			// MenuRemoveDevice
			// 
			resources.ApplyResources(this.MenuRemoveDevice, "MenuRemoveDevice");
			this.MenuRemoveDevice.Name = "MenuRemoveDevice";
			this.MenuRemoveDevice.Click += new System.EventHandler(this.removeDeviceBtn_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.imageList1, "imageList1");
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// NodeName_Col
			// 
			this.NodeName_Col.DataPropertyName = "Name";
			this.NodeName_Col.FillWeight = 140F;
			resources.ApplyResources(this.NodeName_Col, "NodeName_Col");
			this.NodeName_Col.Name = "NodeName_Col";
			// 
			// MacAddr_Col
			// 
			this.MacAddr_Col.DataPropertyName = "MacAddress";
			resources.ApplyResources(this.MacAddr_Col, "MacAddr_Col");
			this.MacAddr_Col.Name = "MacAddr_Col";
			this.MacAddr_Col.ReadOnly = true;
			// 
			// HostName_Col
			// 
			this.HostName_Col.DataPropertyName = "HostName";
			this.HostName_Col.FillWeight = 120F;
			resources.ApplyResources(this.HostName_Col, "HostName_Col");
			this.HostName_Col.Name = "HostName_Col";
			this.HostName_Col.ReadOnly = true;
			// 
			// Model_Col
			// 
			this.Model_Col.DataPropertyName = "Model";
			this.Model_Col.FillWeight = 120F;
			resources.ApplyResources(this.Model_Col, "Model_Col");
			this.Model_Col.Name = "Model_Col";
			this.Model_Col.ReadOnly = true;
			// 
			// TagList_Col
			// 
			this.TagList_Col.DataPropertyName = "TagNames";
			resources.ApplyResources(this.TagList_Col, "TagList_Col");
			this.TagList_Col.Name = "TagList_Col";
			this.TagList_Col.ReadOnly = true;
			// 
			// Package_Col
			// 
			this.Package_Col.DataPropertyName = "AttachedPackage";
			this.Package_Col.FillWeight = 120F;
			resources.ApplyResources(this.Package_Col, "Package_Col");
			this.Package_Col.Name = "Package_Col";
			this.Package_Col.ReadOnly = true;
			// 
			// Status_Col
			// 
			this.Status_Col.DataPropertyName = "TransferProgress";
			this.Status_Col.FillWeight = 150F;
			this.Status_Col.Format = null;
			resources.ApplyResources(this.Status_Col, "Status_Col");
			this.Status_Col.Maximum = 100;
			this.Status_Col.Mimimum = 0;
			this.Status_Col.Name = "Status_Col";
			this.Status_Col.ReadOnly = true;
			this.Status_Col.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// NodeCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.stopBtn);
			this.Controls.Add(this.autoTransferBtn);
			this.Controls.Add(this.selectTransBtn);
			this.Controls.Add(this.panel1);
			this.Name = "NodeCtrl";
			((System.ComponentModel.ISupportInitialize)(this.Device_List)).EndInit();
			this.panel1.ResumeLayout(false);
			this.NodeContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
