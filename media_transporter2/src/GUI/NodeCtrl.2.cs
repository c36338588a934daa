/*
 * Lists the project's registered nodes in a data-bound grid, filtered by tags chosen in a popup,
 * and runs package assignment, tag editing, removal, monitor control and transfers on the selected
 * rows. UpdateNodeFilter builds _displayList of row views, binds it to Device_List and copies each
 * view's transfer-target flag into its status cell's Tag. Sorting, painting and every button
 * handler look up _displayList by grid row index, so the list and the grid rows must stay in the
 * same order. UpdateAllNodeStatusFromPackageState derives node statuses from packages, and
 * SetButtonState and SetButtonsStatus enable buttons from IsTransfering and the selection.
 * Transfer manager events bring progress and session end back into the grid.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure

using media_transporter2.DataStructure;
using media_transporter2.GUI.NodePage;
using media_transporter2.GUI.NodePage.AddNodeWizard;
using media_transporter2.Properties;
using media_transporter2.Utilities;
using MvdsRpc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// AfterEnterPanel and BeforeLeavePanel override the base panel's enter and leave hooks and
    /// call through to them. SetStatusMessage and IsActive are used as inherited members.
    /// </summary>
    public class NodeCtrl : PanelBase
    {
        /// <summary>
        /// Row object bound to the grid for one node. Everything except TagNames reads through to
        /// the node. TagNames is computed once and stays stale until UpdateTagNames is called.
        /// </summary>
        private class StbNodeInfoForView : INotifyPropertyChanged
        {
            /// <summary>
            /// Supplies the node manager for tag names, the package manager for package names and
            /// the MultiLayerSupport flag used in compatibility checks.
            /// </summary>
            private Project _project;
            private StbNodeInfo _node;
            private string _tagNames;
            /// <summary>
            /// The view's own transfer-target flag. NodeCtrl keeps the status cell's Tag equal to
            /// it whenever it marks or clears targets.
            /// </summary>
            private bool _transfer;


            // --- Properties ------------------
            public StbNodeInfo Node
            {
                // The grid handlers go through this to reach the node for transfers, package forms
                // and status checks.
                get { return _node; }
            }

            /// <summary>
            /// Bound to the only editable column. Device_List_CellValidating checks the typed text
            /// first and cancels the edit when NodeNameValidate rejects it.
            /// </summary>
            public string Name
            {
                get { return _node.Alias; }
                set { _node.Alias = value; }
            }

            /// <summary>
            /// This class sorts and matches addresses by their i64 value.
            /// </summary>
            public MacAddress MacAddress
            {
                get { return _node.MacAddr; }
            }

            public string Model
            {
                get { return _node.Model; }
            }

            /// <summary>
            /// The host-name column shows the node's DisplayIpAddress, so sorting that column
            /// compares this string.
            /// </summary>
            public string HostName
            {
                get { return _node.DisplayIpAddress; }
            }

            public string TagNames
            {
                get { return _tagNames; }
            }

            public string AttachedPackage
            {
                // The checks run in this order: transfer-unsupported first, then no package id,
                // then a package id that no longer loads. The placeholder strings returned here
                // are matched by the comparer and by the cell formatting.
                get
                {
                    // Uses the project's current MultiLayerSupport setting, so a change to that
                    // setting can move a node into or out of this state.
                    if (_node.CheckNodeCompatibility(_project.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
                        return Resources.Status_TransferUnsupported;
                    // Zero and negative ids both count as no package.
                    if (_node.AttachedPackageId <= 0)
                        return Resources.Status_NotRegistered;

                    // The package is loaded again on every read. That happens for each formatted
                    // cell and for every comparison while the rows are sorted by package.
                    Package package = _project.PackageMgr.Load(_node.AttachedPackageId);
                    if (package == null)
                        return Resources.Status_NotRegistered;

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

            public int TransferProgress
            {
                // The ratio is truncated to a whole percent. For example, 0.456 shows as 45.
                get { return (int)(_node.TransferInfo.ProceedRatio * 100); }
            }

            /// <summary>
            /// Raises PropertyChanged only on a real change. Setting true twice raises one
            /// notification.
            /// </summary>
            public bool IsTransferTarget
            {
                get { return _transfer; }
                set
                {
                    if (_transfer != value)
                    {
                        _transfer = value;
                        NotifyPropertyChanged("IsTransferTarget");
                    }
                }
            }


            // --- Methods ------------------
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Sends the property name to any binding listening on this row so it can read the
            /// value again. With no subscribers nothing happens.
            /// </summary>
            protected void NotifyPropertyChanged(string info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }

            /// <summary>
            /// The constructor does one tag lookup per row, and UpdateNodeFilter builds a new view
            /// for every displayed node, so each filter rebuild repeats these lookups.
            /// </summary>
            public StbNodeInfoForView(StbNodeInfo node, Project project)
            {
                _node = node;
                _project = project;
                _tagNames = _project.NodeMgr.GetAttachedTagNames(_node.MacAddr, TagSeparate);
            }


            /// <summary>
            /// Takes the member name from a lambda such as () =&gt; TagNames, so renaming a
            /// property keeps these strings in step. The body must be a member access, or the cast
            /// throws.
            /// </summary>
            public static string GetName<T>(System.Linq.Expressions.Expression<Func<T>> e)
            {
                return ((System.Linq.Expressions.MemberExpression)e.Body).Member.Name;
            }

            public void UpdateTagNames()
            {
                // Rebuilds the cached string from the node manager and then tells the binding that
                // TagNames changed.
                _tagNames = _project.NodeMgr.GetAttachedTagNames(_node.MacAddr, TagSeparate);
                NotifyPropertyChanged(GetName(() => TagNames));
            }

            /// <summary>
            /// TransferProgress reads the node live, so only the change notification is needed.
            /// Transfer_Updated calls this on every progress event.
            /// </summary>
            public void UpdateTransferProgress()
            {
                NotifyPropertyChanged("TransferProgress");
            }
        }

        /// <summary>
        /// Orders row views by the property whose name is the clicked column's DataPropertyName.
        /// Descending order simply negates the ascending result.
        /// </summary>
        private class StbNodeInfoForViewComparer : IComparer<StbNodeInfoForView>
        {
            private string _propertyName;
            private SortOrder _sortOrder;

            public StbNodeInfoForViewComparer(string propertyName, SortOrder order)
            {
                _propertyName = propertyName;
                _sortOrder = order;
            }

            public int Compare(StbNodeInfoForView x, StbNodeInfoForView y)
            {
                int result = 0;

                // Each branch checks a name obtained through GetName, so it matches the
                // DataPropertyName strings set on the grid columns in InitializeComponent.
                if (_propertyName == StbNodeInfoForView.GetName(() => x.Name))
                {
                    // string.CompareTo compares using the current culture.
                    result = x.Name.CompareTo(y.Name);
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.MacAddress))
                {
                    // MAC addresses are ordered by their 64-bit value, not by their text.
                    result = x.MacAddress.i64.CompareTo(y.MacAddress.i64);
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.HostName))
                {
                    result = x.HostName.CompareTo(y.HostName);
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.Model))
                {
                    result = x.Model.CompareTo(y.Model);
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.TagNames))
                {
                    result = x.TagNames.CompareTo(y.TagNames);
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.AttachedPackage))
                {
                    // In ascending order, real package names come first, then rows showing
                    // Status_NotRegistered, then rows showing Status_TransferUnsupported. For
                    // example, if x shows NotRegistered and that text sorts before y's package
                    // name, result becomes 1, so x moves after y.
                    result = x.AttachedPackage.CompareTo(y.AttachedPackage);
                    if (result < 0)
                    {
                        if ((x.AttachedPackage.CompareTo(Resources.Status_NotRegistered) == 0) || ( x.AttachedPackage.CompareTo(Resources.Status_TransferUnsupported) == 0))
                        {
                            result = 1;
                        }
                    }
                    // The mirror case: when y is a placeholder and x is a real name that sorts
                    // after it, result becomes -1, so x stays before y.
                    if (result > 0)
                    {
                        if ((y.AttachedPackage.CompareTo(Resources.Status_NotRegistered) == 0) || (y.AttachedPackage.CompareTo(Resources.Status_TransferUnsupported) == 0))
                        {
                            result = -1;
                        }
                    }
                    // These last two checks fix the order between the two placeholders whatever
                    // their text: NotRegistered before TransferUnsupported. Two equal placeholders
                    // keep result 0.
                    if((y.AttachedPackage.CompareTo(Resources.Status_NotRegistered) == 0) && (x.AttachedPackage.CompareTo(Resources.Status_TransferUnsupported) == 0))
                    {
                        result = 1;
                    }
                    if ((x.AttachedPackage.CompareTo(Resources.Status_NotRegistered) == 0) && (y.AttachedPackage.CompareTo(Resources.Status_TransferUnsupported) == 0))
                    {
                        result = -1;
                    }
                }
                else if (_propertyName == StbNodeInfoForView.GetName(() => x.TransferProgress))
                {
                    // The progress column sorts by the node's status value, not by the percentage
                    // it shows.
                    result = x.Node.Status.CompareTo(y.Node.Status);
                }
                // A property name not matched above leaves result at 0, so the sort keeps those
                // rows in their current relative order.
                if (_sortOrder == SortOrder.Descending)
                {
                    result *= -1;
                }
                return result;
            }
        }


        // -- private members -----------------------
        private const string TagSeparate = " ";

        /// <summary>
        /// The project is held for its node, package and transfer managers and its config for the
        /// life of the control.
        /// </summary>
        private Project myProject;
        private NodeManager myNodeMgr;

        /// <summary>
        /// True only while UpdateTagList swaps the popup's data source. UpdateNodeFilter returns at
        /// once while it is set.
        /// </summary>
        private bool redrawing;
        /// <summary>
        /// Created once in the constructor and reused for every filter change. Its
        /// UpdateFilterCondition event runs UpdateNodeFilter again.
        /// </summary>
        private NodeTagFilterPopup nodeTagFilterPopup;

        // StbNodeInfo list
        private List<StbNodeInfoForView> _displayList;
        // node edit form
        private NodePropertyForm _propertyDialog;

        /// <summary>
        /// Backing field for IsTransfering. Set it through the property so that SettingEnable
        /// follows.
        /// </summary>
        private bool _isTransfering;
        /// <summary>
        /// Stays false until AfterEnterPanel first runs. It guards the one-time column sizing, tag
        /// load and automatic status refresh.
        /// </summary>
        private bool _isDisplayed;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button removeDeviceBtn;
        private System.Windows.Forms.Button addDeviceBtn;
        private System.Windows.Forms.Button editTagBtn;
        private System.Windows.Forms.Button packages_Btn;
        private System.Windows.Forms.Button exportBtn;
        private System.Windows.Forms.DataGridView Device_List;
        private System.Windows.Forms.Label Search_Lb;
        private System.Windows.Forms.Button Property_Btn;
        private System.Windows.Forms.Label NodeList_Label;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button stopBtn;
        private System.Windows.Forms.Button autoTransferBtn;
        private System.Windows.Forms.Button selectTransBtn;
        private System.Windows.Forms.Button ChangeFilter_Btn;
        private System.Windows.Forms.Label filterconditionTb;
        private ContextMenuStrip NodeContextMenu;
        private ToolStripMenuItem MenuProperty;
        private ToolStripMenuItem MenuPackage;
        private ToolStripMenuItem MenuEditTag;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem MenuTransfer;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem MenuRemoveDevice;
        private ImageList imageList1;
        private Button checkStatBtn;
        private DataGridViewTextBoxColumn NodeName_Col;
        private DataGridViewTextBoxColumn MacAddr_Col;
        private DataGridViewTextBoxColumn HostName_Col;
        private DataGridViewTextBoxColumn Model_Col;
        private DataGridViewTextBoxColumn TagList_Col;
        private DataGridViewTextBoxColumn Package_Col;
        private DataGridViewProgressBarColumn Status_Col;
        private Button monitorOnBtn;
        private Button monitorOffBtn;

        public NodeCtrl(Project project)
        {

            _isDisplayed = false;

            // data
            myProject = project;
            myNodeMgr = project.NodeMgr;

            // layout
            InitializeComponent();
            // Columns are defined in InitializeComponent. Without this, binding would add a column
            // for each public property of the row view.
            Device_List.AutoGenerateColumns = false;
            // This overrides the null format set in InitializeComponent.
            Status_Col.Format = "{0:F0} %";

            nodeTagFilterPopup = new NodeTagFilterPopup();
            // The popup raises this whenever its tag selection or filter type changes, and the
            // handler rebuilds the grid.
            nodeTagFilterPopup.UpdateFilterCondition += new EventHandler<EventArgs>(nodeTagFilterPopup_UpdateFilterCondition);

            // event
            myProject.TransferMgr.AllSessionEnd += new EventHandler<SessionEndEventArgs>(Transfer_SessionEnd);
            // Progress events update one row and the status bar. The end of all sessions leads to
            // AfterTransfer.
            myProject.TransferMgr.TransferProgressUpdate += new EventHandler<TransferProgressUpdateEventArgs>(Transfer_Updated);

            stopBtn.Enabled = false;
            autoTransferBtn.Enabled = true;

            // SetPreferredCellSize and SetToolTipText act only on cells of this type. Other cells
            // return early.
            Package_Col.CellTemplate = new DataGridViewCustomDrawCell();

            // Starts idle: settings enabled, stop disabled, and export and automatic transfer
            // enabled only if at least one node is registered.
            SetButtonState(false);
        }

        // --- Properties ------------------
        private bool IsTransfering
        {
            // True from the moment a transfer is started from this panel until AfterTransfer
            // resets it.
            get { return _isTransfering; }
            set
            {
                _isTransfering = value;
                // Settings are editable only while no transfer runs.
                SettingEnable = !_isTransfering;
            }
        }


        // --- Methods ------------------
        public void SetButtonState(bool transfering)
        {
            // Goes through the property, so SettingEnable changes before any button does.
            IsTransfering = transfering;

            ChangeFilter_Btn.Enabled = !transfering;
            addDeviceBtn.Enabled = !transfering;
            // Export and automatic transfer need at least one registered node.
            exportBtn.Enabled = !transfering && (myProject.NodeMgr.Nodes.Count != 0);

            autoTransferBtn.Enabled = !transfering && (myProject.NodeMgr.Nodes.Count != 0);
            selectTransBtn.Enabled = !transfering;
            // Stop is the only button that is enabled only while a transfer runs.
            stopBtn.Enabled = transfering;

            // The selection-dependent buttons are set last. While transferring they are all turned
            // off, because the selection counts as empty.
            SetButtonsStatus();
        }

        /// <summary>
        /// Derives a node's displayed status from its model, its compatibility and its attached
        /// package. Each early return keeps the status set by an earlier rule.
        /// </summary>
        private void UpdateNodeStatusFromPackageState(StbNodeInfo node)
        {
            // An empty model skips the model check, so only a known model that is not an E model
            // is flagged.
            if (!string.IsNullOrEmpty(node.Model) &&
                !StbNodeInfo.CheckIsEmodel(node.Model))
            {
                // The rules run in order: model, compatibility, attached package, transfer state,
                // package health, then package match and age. A node whose model fails
                // CheckIsEmodel stops here even if its package is fine.
                node.Status = StbNodeStatus.ErrUnsupportDevice;
                return;
            }

            // Uses the same MultiLayerSupport flag as the grid, so status and package cell agree
            // on compatibility.
            NodeCompatibilityState compatibility = node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport);
            if (compatibility == NodeCompatibilityState.NotSupport)
            {
                node.Status = StbNodeStatus.ErrUnsupportDevice;
                return;
            }
            else if (compatibility == NodeCompatibilityState.OldFirmware)
            {
                node.Status = StbNodeStatus.ErrOldFirmware;
                return;
            }

            // With no package attached, a node previously marked Complete is shown as holding
            // another package. Any other status is left as it is.
            if (node.AttachedPackageId == 0)
            {
                if (node.Status == StbNodeStatus.Complete)
                {
                    node.Status = StbNodeStatus.OtherPackage;
                }
                return;
            }

            // ErrLocalPackage is reset so that the local package is checked again on every pass.
            // It is set again below if the package is still broken.
            if (node.TransferState == StbTransferState.ErrLocalPackage)
            {
                node.TransferState = StbTransferState.Idle;
            }

            // Other non-idle transfer states belong to a transfer in progress and are not
            // overwritten here.
            if (node.TransferState != StbTransferState.Idle)
            {
                return;
            }

            // The package is loaded by id, and its record status is checked before the ids are
            // compared.
            Package package = myProject.PackageMgr.Load(node.AttachedPackageId);
            if (package.Status == ContentRecordStatus.NotComplete ||
                package.Status == ContentRecordStatus.HasError)
            {
                // This sets the transfer state, not the status. The status cell then paints the
                // local-package warning icon, because it only looks at status when the transfer
                // state is Idle.
                node.TransferState = StbTransferState.ErrLocalPackage;
                return;
            }
            else if (node.AttachedPackageId != node.TransferedPackageId)
            {
                // The attached package differs from the one last transferred. With no transferred
                // name on record the node shows NoContents, otherwise OtherPackage.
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
                // A one-second tolerance applies. For example, a transfer at t=5.4 s and a package
                // modified at t=6.2 s still count as Complete, because 6.4 > 6.2.
                if (node.LastTransfer.AddSeconds(1) > package.LastModified)
                {
                    // The node already holds the current package, transferred after its last
                    // change.
                    node.Status = StbNodeStatus.Complete;
                }
                else
                {
                    // The node holds the same package id, but the package changed after the
                    // transfer.
                    node.Status = StbNodeStatus.NeedToTransfer;
                }
            }
        }

        private void UpdateAllNodeStatusFromPackageState()
        {
            // Nodes are processed in parallel on worker threads. UpdateNodeStatusFromPackageState
            // may only touch the node it is given and must not touch controls.
            myNodeMgr.Nodes.AsParallel().ForAll(node =>
            {
                // ForAll blocks until every node is processed, so statuses are final when the
                // caller repaints.
                UpdateNodeStatusFromPackageState(node);
            });
        }

        public override void AfterEnterPanel()
        {
            // Set only on the first entry when AutoRefreshNodeStatus is on, so the network refresh
            // runs once per control, not on every entry.
            bool refereshAfterDrew = false;

            // 初回のみ実行
            if (!_isDisplayed)
            {
                // 表示しているが、最初はリストの幅が大きくなっているので、直ししないと表示がおかしくなる
                Device_List.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                Device_List.Invalidate();
                // Fill and then None sizes the columns once to the grid's width, and then leaves
                // them at that width for the user to resize.
                Device_List.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                // Loads the popup's tags and builds the first display list.
                UpdateTagList();

                // ステータス更新指示は最後に見積もっての描画が終わってから
                if (myProject.Config.AutoRefreshNodeStatus)
                {
                    // enter との順番を保つため、ここで反応させておく
                    refereshAfterDrew = true;
                }

                _isDisplayed = true;
            }

            // Statuses are recomputed from packages on every entry, not only the first.
            UpdateAllNodeStatusFromPackageState();
            SetButtonsStatus();

            base.AfterEnterPanel();
            SetStatusMessage_DeviceCount();

            // The status refresh runs only after the base enter handling and the status message.
            // Nodes that have a host name but an IP address of 0 get a DNS lookup queued first.
            if (refereshAfterDrew)
            {
                foreach (StbNodeInfo node in myNodeMgr.Nodes)
                {
                    if (!string.IsNullOrWhiteSpace(node.HostName) && node.IpAddress.Address == 0)
                    {
                        myProject.TransferMgr.EnqueueDnsLookupJob(node);
                    }
                }
                // Every registered node is refreshed, including nodes the current filter hides.
                myProject.TransferMgr.RefreshNodeStatus(myNodeMgr.Nodes.ToArray());
            }
        }

        public override bool BeforeLeavePanel()
        {
            // While a transfer runs, leaving needs confirmation. OK stops the transfer and allows
            // the leave; Cancel keeps the panel.
            if (IsTransfering)
            {
                if (MessageBox.Show(Resources.Transfer_Stop_Confirm, Resources.MsgBox_Title_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // After the stop request true is returned, whatever the base method returned.
                    base.BeforeLeavePanel();
                    // Stopping only requests cancellation. The panel is left while the session is
                    // still ending, and AfterTransfer runs when the session-end event arrives.
                    stopBtn_Click(stopBtn, new EventArgs());
                    return true;
                }
                // Cancel keeps the panel and leaves the transfer running.
                return false;
            }
            return base.BeforeLeavePanel();
        }

        public void UpdateTagList()
        {
            // Stops UpdateNodeFilter from running while the popup's tag source is replaced. The
            // filter is applied once, afterwards.
            redrawing = true;
            // Replacing the data source may make the popup raise its filter event. The redrawing
            // flag turns that into a no-op.
            nodeTagFilterPopup.SetDataSource(myNodeMgr.Tags);
            redrawing = false;
            UpdateNodeFilter();
        }

        public void UpdateNodeFilter()
        {
            // Also returns when the node manager is not set.
            if (redrawing || myNodeMgr == null)
                return;
            // The popup supplies both the selected tag ids and FilterType, which decides how the
            // ids are used.
            int[] tagIds = nodeTagFilterPopup.GetSelectedTagIds();
            int numberOfTagIds = tagIds.Count();

            // DB からnodeを抽出
            IEnumerable<StbNodeInfo> filteredNodes;
            // フィルター表示
            filterconditionTb.Text = nodeTagFilterPopup.FilterString;
            switch (nodeTagFilterPopup.FilterType)
            {
                case FilterTypes.None:
                    // None shows every node and ignores the selected tags.
                    filteredNodes = myNodeMgr.Nodes;
                    break;
                case FilterTypes.TagOr:
                    if (numberOfTagIds != 0)
                    {
                        // OR filter: tag maps are grouped by MAC, MACs holding any selected tag
                        // are kept, and those are joined back to nodes. With selected tags {1,2},
                        // a node tagged {1,3} is kept.
                        filteredNodes = myNodeMgr.TagMaps.AsParallel().GroupBy(map => map.MacAddress.i64).ToDictionary(g => g.Key, g => g.Select(map => map.TagId)).Where(node => node.Value.Intersect(tagIds).Any()).Select(node => node.Key).Join(myNodeMgr.Nodes, n => n, m => m.MacAddr.i64, (n, m) => m);

                        // 選択しているタグを表示
                        IEnumerable<string> filterTags = myNodeMgr.Tags.Where(tag => tagIds.Contains(tag.Id)).Select(tag => tag.Name);
                        // Selected tag names are joined with TagSeparate. For tags named A and B
                        // the label reads FilterString followed by " : A B".
                        var tagsString = new StringBuilder();
                        foreach (var item in filterTags)
                        {
                            if (tagsString.Length > 0)
                            {
                                tagsString.Append(TagSeparate);
                            }
                            tagsString.Append(item);
                        }
                        // Appended to the filter string set above, so the label shows both the
                        // filter kind and the chosen tags.
                        filterconditionTb.Text += " : " + tagsString.ToString();
                    }
                    else
                    {
                        // An OR filter with no tags selected shows no rows rather than all rows.
                        filteredNodes = null;
                    }
                    break;
                case FilterTypes.TagAnd:
                    if (numberOfTagIds != 0)
                    {
                        // AND filter: a node must hold every selected tag. With selected tags
                        // {1,2}, a node tagged {1,3} is dropped and one tagged {1,2,5} is kept.
                        filteredNodes = myNodeMgr.TagMaps.AsParallel().GroupBy(map => map.MacAddress.i64).ToDictionary(g => g.Key, g => g.Select(map => map.TagId)).Where(node => node.Value.Intersect(tagIds).Count() >= numberOfTagIds).Select(node => node.Key).Join(myNodeMgr.Nodes, n => n, m => m.MacAddr.i64, (n, m) => m);

                        // 選択しているタグを表示
                        IEnumerable<string> filterTags = myNodeMgr.Tags.Where(tag => tagIds.Contains(tag.Id)).Select(tag => tag.Name);
                        var tagsString = new StringBuilder();
                        foreach (var item in filterTags)
                        {
                            if (tagsString.Length > 0)
                            {
                                tagsString.Append(TagSeparate);
                            }
                            tagsString.Append(item);
                        }
                        filterconditionTb.Text += " : " + tagsString.ToString();
                    }
                    else
                    {
                        // As with OR, an AND filter with no tags selected shows no rows.
                        filteredNodes = null;
                    }
                    break;
                case FilterTypes.NoTag:
                    // Keeps nodes that have no tag-map entry at all.
                    filteredNodes = myNodeMgr.Nodes.AsParallel().Where(node => !myNodeMgr.TagMaps.Any(map => map.MacAddress.Equals(node.MacAddr)));
                    break;
                default:
                    // An unknown filter type shows no rows.
                    filteredNodes = null;
                    break;
            }

            // nullだったらとりあえず表示させない
            if (filteredNodes == null)
            {
                filteredNodes = new List<StbNodeInfo>();
            }

            // A parallel query does not keep source order, so rows are always ordered by MAC here.
            // The node's transfer-target flag carries over into the new view.
            var q = filteredNodes.AsParallel().Select(n => new StbNodeInfoForView(n, myProject) { IsTransferTarget = n.IsTransferTarget })
                .OrderBy(n => n.MacAddress.i64);

            var nowCursor = Cursor.Current;
            // The wait cursor covers the query and the binding. The cursor in use before is
            // restored at the end.
            Cursor.Current = Cursors.WaitCursor;

            Stopwatch draw = new Stopwatch();
            draw.Start();
            // ToList on the ordered query keeps the MAC order, so after binding, grid row i shows
            // _displayList[i].
            _displayList = q.ToList();
            // Binding a plain List gives the grid no sorting of its own. Column sorting is done on
            // this list by MergeSort.
            Device_List.DataSource = _displayList;
            // The status cell's Tag mirrors the transfer-target flag. It must be set again
            // whenever rows are rebound or reordered.
            foreach (DataGridViewRow item in Device_List.Rows)
            {
                // Only true is written here. The rows created by the new binding start with no
                // Tag.
                if (_displayList[item.Index].IsTransferTarget)
                    Device_List[Status_Col.Index, item.Index].Tag = true;
            }
            draw.Stop();

            Cursor.Current = nowCursor;
        }

        /// <summary>
        /// Enables the selection-dependent buttons. During a transfer the selection counts as
        /// empty. The properties button needs exactly one selected row.
        /// </summary>
        private void SetButtonsStatus()
        {
            // Counts are taken over all selected rows even during a transfer. Only the count used
            // for the switch is forced to zero.
            int numberOfItemsSelected = Device_List.SelectedRows.Count;
            int CompatibilityEMError = 0;
            int monitorNum = 0;
            foreach (DataGridViewRow rows in Device_List.SelectedRows)
            {
                // Counts selected nodes that cannot take transfers and those whose CEC support
                // includes Power. The package and monitor buttons depend on these counts.
                if ((rows.DataBoundItem as NodeCtrl.StbNodeInfoForView).Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
                {
                    CompatibilityEMError += 1;
                }
                if (((rows.DataBoundItem as NodeCtrl.StbNodeInfoForView).Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
                {
                    monitorNum += 1;
                }
            }

            if (IsTransfering)
            {
                numberOfItemsSelected = 0; // disable selection-dependent buttons while transferring
            }

            switch (numberOfItemsSelected)
            {
                // With nothing selected, every button that acts on selected nodes is off.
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
                    Property_Btn.Enabled = true;
                    // The package button needs at least one selected node that can take transfers.
                    // For example, 3 selected rows with 3 unsupported nodes disables it.
                    packages_Btn.Enabled = (numberOfItemsSelected - CompatibilityEMError) != 0;
                    removeDeviceBtn.Enabled = true;
                    selectTransBtn.Enabled = true;
                    checkStatBtn.Enabled = true;
                    // The monitor buttons need at least one selected node whose CEC support
                    // includes Power.
                    monitorOnBtn.Enabled = monitorNum != 0;
                    monitorOffBtn.Enabled = monitorNum != 0;
                    break;
                // With several rows selected, properties is off because the editor handles one
                // node. The other buttons follow the same rules as for one row.
                default:
                    editTagBtn.Enabled = true;
                    Property_Btn.Enabled = false;
                    packages_Btn.Enabled = (numberOfItemsSelected - CompatibilityEMError) != 0;
                    removeDeviceBtn.Enabled = true;
                    selectTransBtn.Enabled = true;
                    checkStatBtn.Enabled = true;
                    monitorOnBtn.Enabled = monitorNum != 0;
                    monitorOffBtn.Enabled = monitorNum != 0;
                    break;
            }
        }

        /// <summary>
        /// Each click toggles the glyph: None or Descending becomes Ascending, and Ascending
        /// becomes Descending.
        /// </summary>
        private SortOrder SetSortOrder(DataGridViewColumn column)
        {
            // A column clicked for the first time shows None, so it sorts ascending.
            if (column.HeaderCell.SortGlyphDirection == SortOrder.None ||
                column.HeaderCell.SortGlyphDirection == SortOrder.Descending)
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            else
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }

            return column.HeaderCell.SortGlyphDirection;
        }

        /// <summary>
        /// Sorts _displayList in place between left and right, inclusive. Passing -1 for either
        /// bound means the start or end of the list. The tmp buffer is allocated once, by the
        /// outermost call, and shared by every recursive call.
        /// </summary>
        private void MergeSort(StbNodeInfoForViewComparer comparer, int left = -1, int right = -1, List<StbNodeInfoForView> tmp = null)
        {
            // All recursive calls share one buffer, passed down as tmp.
            List<StbNodeInfoForView> _tmp = tmp;
            if (left == -1)
            {
                //default value for left and right
                left = 0;
            }
            if (right == -1)
            {
                // With an empty list right becomes -1 and the next check returns at once. With one
                // item, left equals right.
                right = _displayList.Count - 1;
            }

            if (left >= right)
            {
                return;
            }
            if (_tmp == null)
            {
                // The buffer starts as a copy of the list so it has the right length. Its slots
                // are overwritten before each merge.
                _tmp = new List<StbNodeInfoForView>(_displayList);
            }
            // For example, left=0 and right=4 give middle=2, with halves [0..2] and [3..4].
            int middle = (left + right) / 2;
            MergeSort(comparer, left, middle, _tmp);
            MergeSort(comparer, middle + 1, right, _tmp);

            for (int i = left; i <= middle; i++)
            {
                // The left half is copied in its sorted order.
                _tmp[i] = _displayList[i];
            }
            // The right half is copied in reverse, so tmp[left..right] rises and then falls. The
            // merge can then take from both ends without a sentinel. Example: left=0, right=3,
            // middle=1 gives tmp = [d0, d1, d3, d2].
            for (int i = middle + 1, j = right; i <= right; i++, j--)
            {
                _tmp[i] = _displayList[j];
            }
            // i walks up the left half and j walks down the reversed right half. On a tie the
            // left-half item is taken first. Once i passes middle, everything else comes from j.
            for (int i = left, j = right, k = left; k <= right; k++)
            {
                if (i > middle || comparer.Compare(_tmp[i], _tmp[j]) > 0)
                {
                    // Taking from j walks the right half in its original ascending order, because
                    // it was stored reversed.
                    _displayList[k] = _tmp[j--];
                }
                else
                {
                    // Since left items win ties, rows with equal keys keep their earlier relative
                    // order.
                    _displayList[k] = _tmp[i++];
                }
            }
        }

        /// <summary>
        /// Modal property editor. Once it closes, the view is refreshed according to what changed.
        /// </summary>
        private void OpenPropertyDialog(StbNodeInfoForView nodeView)
        {
            StbNodeInfo currentNode = nodeView.Node;
            // The dialog is shown only when none is open. The field is cleared as soon as
            // ShowDialog returns.
            if (_propertyDialog == null)
            {
                _propertyDialog = new NodePropertyForm(currentNode, myProject);
                _propertyDialog.ShowDialog();
            }

            _propertyDialog = null;

            // If the tags changed, the filter is rebuilt and every row object is replaced. The
            // edited node is therefore found again by MAC and reselected. Otherwise only its row
            // is repainted.
            if (nodeView.TagNames.CompareTo(myNodeMgr.GetAttachedTagNames(currentNode.MacAddr, TagSeparate)) != 0)
            {
                UpdateTagList();
                Device_List.CurrentCell = null;
                // If the edited node no longer passes the filter, no row is selected.
                StbNodeInfoForView nview = _displayList.Find(view => view.MacAddress.i64 == currentNode.MacAddr.i64);
                if (nview != null)
                {
                    Device_List.Rows[_displayList.IndexOf(nview)].Selected = true;
                }
            }
            else
            {
                // Repaints only the edited row, so a changed name or other node values show at
                // once.
                Device_List.InvalidateRow(_displayList.IndexOf(nodeView));
            }
            // Statuses and the status bar are recomputed whether or not the tags changed.
            UpdateAllNodeStatusFromPackageState();
            SetStatusMessage_DeviceCount();
        }

        /// <summary>
        /// Clears all transfer-target marks and resets JobCancel, so the next transfer does not
        /// start out cancelled.
        /// </summary>
        private void AfterTransfer()
        {
            // Walks the grid rows, so only views still displayed are cleared. Nodes filtered out
            // keep their view flags until the next rebuild creates new views.
            foreach (DataGridViewRow item in Device_List.Rows)
            {
                StbNodeInfoForView nodeView = _displayList[item.Index];
                if (nodeView.IsTransferTarget)
                {
                    nodeView.IsTransferTarget = false;
                    // The status cell Tag is set false, in step with the view flag.
                    Device_List[Status_Col.Index, item.Index].Tag = false;
                }
            }
            // JobCancel is set by stopBtn_Click and is cleared only here.
            myProject.TransferMgr.JobCancel = false;
            // Returning to idle turns settings and the transfer buttons back on, and turns stop
            // off.
            SetButtonState(false);
            Device_List.Invalidate();

            // The status bar then shows the completed and failed counts, or the node count when
            // both are zero.
            SetStatusMessage_Transfer();
        }


        // 端末登録件数更新
        private void SetStatusMessage_DeviceCount()
        {
            // Counts all registered nodes, not just the filtered rows.
            int nodes = myNodeMgr.Nodes.Count;

            if (nodes == 0)
                SetStatusMessage(Resources.NodeCtrl_EmptyNodeRegistered);
            else
            {
                // For example, 5 nodes of which 2 are transfer-capable without a package give the
                // message for 5, a space, then the unattached message for 2.
                string status = string.Format(Resources.NodeCtrl_NodesRegistered, nodes);
                // Nodes that cannot take transfers are not counted as missing a package.
                int unattachedNodes = myNodeMgr.Nodes.Count(n => (n.AttachedPackageId == 0) && !(n.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported));
                if (unattachedNodes > 0)
                {
                    status += " ";
                    status += string.Format(Resources.NodeCtrl_PackegeUnattachedNodes, unattachedNodes);
                }

                SetStatusMessage(status);
            }
        }


        // 転送途中経過更新
        private void SetStatusMessage_Transfer()
        {
            // Status messages are written only while this panel is active.
            if (!IsActive)
            {
                return;
            }

            // While work is queued, the message shows progress or the next start time.
            if (myProject.TransferMgr.QueueCount > 0)
            {
                // No time period, or being inside one, shows progress. Outside the period, the
                // next start time is shown.
                if (myProject.TransferMgr.TransferTimePeriod == null ||
                    myProject.TransferMgr.TransferTimePeriod.IsInTimePeriod())
                {
                    SetStatusMessage(string.Format(Resources.NodeCtrl_TransferInProgress, myProject.TransferMgr.CompleteCount, myProject.TransferMgr.FailCount, myProject.TransferMgr.TotalCount));
                }
                else
                {
                    SetStatusMessage(string.Format(Resources.NodeCtrl_TransferStandby, myProject.TransferMgr.TransferTimePeriod.GetNextStartDateTime()));
                }
            }
            else
            {
                // With the queue empty, the last run's completed and failed counts stay shown
                // until both are zero.
                if (myProject.TransferMgr.FailCount + myProject.TransferMgr.CompleteCount > 0)
                {
                    SetStatusMessage(string.Format(Resources.NodeCtrl_TransferComplete, myProject.TransferMgr.CompleteCount, myProject.TransferMgr.FailCount));
                }
                else
                {
                    SetStatusMessage_DeviceCount();
                }
            }
        }

        // --- event ------------------
        private void ChangeFilter_Btn_Click(object sender, EventArgs e)
        {
            nodeTagFilterPopup.StartPosition = FormStartPosition.Manual;
            // The popup is made as wide as the filter label so it lines up with it.
            nodeTagFilterPopup.Width = filterconditionTb.Width;
            Point popupPt = PointToScreen(filterconditionTb.Location);
            // The popup is placed over the filter label with a 4×3 pixel offset scaled for DPI. At
            // a scale of 1.5 this gives 6×4.
            popupPt.X += (int)(4 * DpiHelper.DpiScale);
            popupPt.Y += (int)(3 * DpiHelper.DpiScale);
            nodeTagFilterPopup.Location = popupPt;
            // Show is modeless. The popup reports changes through UpdateFilterCondition.
            nodeTagFilterPopup.Show();
        }


        private void editTagBtn_Click(object sender, EventArgs e)
        {
            if (Device_List.SelectedRows.Count <= 0)
                return;

            List<MacAddress> addrList = new List<MacAddress>();
            foreach (DataGridViewRow row in Device_List.SelectedRows)
            {
                // Row index equals list index because the list is bound in the same order.
                StbNodeInfoForView nodeView = _displayList[row.Index];
                if (nodeView != null)
                {
                    addrList.Add(nodeView.MacAddress);
                }
            }
            MacAddress[] macAddressArray = addrList.ToArray();

            // The editor gets every selected address and works on all of them at once.
            using (var form = new NodeTagEditorForm(myProject.NodeMgr))
            {
                form.SetTargetMacAddresses(macAddressArray);
                // Only Cancel skips the refresh. Any other result refreshes the tags.
                if (form.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Tags may have changed for any node, so every cached tag string is refreshed before
            // the filter is rebuilt.
            _displayList.ForEach(nodeView =>
            {
                nodeView.UpdateTagNames();
            });

            // UpdateTagList also reapplies the filter, so nodes whose tags changed may join or
            // leave the grid.
            UpdateTagList();
        }

        private void addDeviceBtn_Click(object sender, EventArgs e)
        {
            using (var form = new AddNodeWizard(myProject))
            {
                // Only Cancel skips the refresh. Any other result is treated as a possible change.
                DialogResult ret = form.ShowDialog();
                if (ret == DialogResult.Cancel)
                {
                    return;
                }
            }

            UpdateAllNodeStatusFromPackageState();
            SetStatusMessage_DeviceCount();

            // The old views are refreshed first. UpdateTagList then builds new views for the
            // filter, and those include the added nodes.
            _displayList.ForEach(nodeView =>
            {
                nodeView.UpdateTagNames();
            });

            UpdateTagList();
            UpdateNodeFilter();

            // Export and automatic transfer can become enabled now that nodes may exist.
            SetButtonState(false);
        }

        private void removeDeviceBtn_Click(object sender, EventArgs e)
        {
            List<MacAddress> addrList = new List<MacAddress>();

            if (Device_List.SelectedRows.Count <= 0)
                return;

            foreach (DataGridViewRow row in Device_List.SelectedRows)
            {
                StbNodeInfoForView nodeView = _displayList[row.Index];
                if (nodeView != null)
                {
                    addrList.Add(nodeView.MacAddress);
                }
            }
            MacAddress[] removedAddrs = addrList.ToArray();

            // The message shows how many rows are selected. Cancel removes nothing.
            if (MessageBox.Show(string.Format(Resources.NodeCtrl_RemoveDeviceMessage, removedAddrs.Count()), Resources.NodeCtrl_RemoveDeviceTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return;
            }

            // DBを頻繁にロック・解放するのはパフォーマンスが悪いので
            myProject.NodeMgr.SuspendRecordUpdateEvent(true);
            foreach (MacAddress addr in removedAddrs)
            {
                // Each node is removed by address, and the package manager is passed along with
                // it.
                myProject.NodeMgr.RemoveNode(addr, myProject.PackageMgr);
            }
            myProject.NodeMgr.SuspendRecordUpdateEvent(false);

            // The grid is rebuilt from the node manager, so removed nodes drop out of it.
            UpdateNodeFilter();
            SetButtonState(false);
            // Updates the registered and unattached counts after the removal.
            SetStatusMessage_DeviceCount();
        }

        private void exportBtn_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.DefaultExt = "CSV";
                // The filter comes from resources. CSV is added when the user types a name without
                // an extension.
                dialog.Filter = Resources.FileOpenDialog_Csv_FilterString;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Exports all nodes held by the node manager, not only those the filter
                        // shows.
                        NodeCsvFileIO.Export(myProject.NodeMgr, dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        // Any exception is shown by its message, and the panel carries on.
                        MessageBox.Show(ex.Message, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void Property_Btn_Click(object sender, EventArgs e)
        {
            if (Device_List.SelectedRows.Count <= 0)
                return;

            // Uses the first selected row. Both this button and the matching menu entry are
            // enabled only for a single selection.
            StbNodeInfoForView selectedNodeView = _displayList[Device_List.SelectedRows[0].Index];
            OpenPropertyDialog(selectedNodeView);
        }

        private void packages_Btn_Click(object sender, EventArgs e)
        {
            List<StbNodeInfo> target = new List<StbNodeInfo>();

            if (Device_List.SelectedRows.Count <= 0)
                return;

            // Nodes that cannot take transfers are left out of the package assignment.
            foreach (DataGridViewRow row in Device_List.SelectedRows)
            {
                // Rows are checked through the grid's row index into _displayList, the same
                // mapping the other handlers use.
                if (_displayList[row.Index].Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) != NodeCompatibilityState.TransferUnsupported)
                    target.Add(_displayList[row.Index].Node);
            }

            var form = new PackageRegForm(myNodeMgr, myProject.PackageMgr, target);
            DialogResult dialogResult = form.ShowDialog();
            // The form is disposed explicitly after ShowDialog returns.
            form.Dispose();

            // Statuses and the status bar are refreshed only when the form returns OK.
            if (dialogResult == DialogResult.OK)
            {
                UpdateAllNodeStatusFromPackageState();
                Device_List.Invalidate();
                SetStatusMessage_DeviceCount();
            }
        }

        private void autoTransferBtn_Click(object sender, EventArgs e)
        {
            TransferTimePeriod timePeriod;

            using (var dialog = new Dialog_CheckContentsFile(myProject, false))
            {
                // The contents check dialog always comes first. The schedule form follows whatever
                // it returns.
                dialog.ShowDialog();
            }
            using (var form = new TransferScheduleForm())
            {
                form.LoadConfig(myProject.Config);
                if (form.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                // The schedule form writes its values into the project config. Cancel leaves the
                // config unchanged and starts nothing.
                form.SaveConfig(myProject.Config);
            }
            if (myProject.Config.ScheduleTransferEnable)
            {
                // With scheduling on, the period runs from the configured start to the configured
                // end.
                timePeriod = new TransferTimePeriod(myProject.Config.ScheduleTransferStart, myProject.Config.ScheduleTransferEnd);
            }
            else
            {
                // With scheduling off, a 00:00 to 00:00 period is used.
                timePeriod = new TransferTimePeriod(new Time(0, 0), new Time(0, 0));
            }

            // 開始時刻より前に開く際のステータス表示
            if (!timePeriod.IsInTimePeriod())
            {
                // Shown before the transfer starts, so the user sees when it will begin.
                SetStatusMessage(string.Format(Resources.NodeCtrl_TransferStandby, timePeriod.GetNextStartDateTime()));
            }

            // The transfer manager's state is reset before each run.
            myProject.TransferMgr.ResetTransferState();
            // Buttons switch to transfer state first. If no node qualifies, AfterTransfer switches
            // them back.
            SetButtonState(true);
            if (myProject.TransferMgr.EnterAutomaticTransferMode(timePeriod) == 0)
            {
                MessageBox.Show(Resources.Transfer_No_Target, Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information);
                AfterTransfer();
            }

            // Repaints the grid so the status column shows the new transfer state.
            Device_List.Invalidate();
        }

        private void selectTransBtn_Click(object sender, EventArgs e)
        {
            // Start as true and are cleared by the scan below.
            bool allNodeHasPackage = true;
            bool allSelectedNodeEmodel = true;
            bool IsSTBPlaying = false;

            using (var dialog = new Dialog_CheckContentsFile(myProject, false))
            {
                dialog.ShowDialog();
            }

            // The loop stops at the first transfer-capable node without a package, so later rows
            // get no model or playback check. The unsupported-model message takes precedence over
            // the missing-package one.
            foreach (DataGridViewRow item in Device_List.SelectedRows)
            {
                StbNodeInfoForView node = _displayList[item.Index];
                // A package id of zero or less counts as missing.
                if ((node.Node.AttachedPackageId <= 0) && !(node.Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported))
                {
                    allNodeHasPackage = false;
                    break;
                }
                if (!StbNodeInfo.CheckIsEmodel(node.Node.Model))
                {
                    allSelectedNodeEmodel = false;
                }
                // Playback state is read from LocalNodePool by address. A node that is not in the
                // pool gets no playback check.
                IEnumerable<NodeInfo> mytarget = myProject.LocalNodePool.Where(x => x.MacAddr.Equals(node.Node.MacAddr));
                if ((mytarget != null) && mytarget.Any())
                {
                    NodeInfo mynode = mytarget.First();
                    // A player whose AV status is MediaRecord or UploadRecord raises a playback
                    // warning before the transfer.
                    if (mynode.GetAvStatusId() == MvdsRpc.AvStatusId.MediaRecord || mynode.GetAvStatusId() == MvdsRpc.AvStatusId.UploadRecord)
                    {
                        IsSTBPlaying = true;
                    }
                }
            }
            if (!allSelectedNodeEmodel)
            {
                MessageBox.Show(Resources.Transfer_Contain_UnsupportedNode, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!allNodeHasPackage)
            {
                MessageBox.Show(Resources.Transfer_Contain_NoPackageNode, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // This confirmation can be turned off through the SkipConfirmSelectiveTransfer
            // setting.
            if (!Settings.Default.SkipConfirmSelectiveTransfer)
            {
                // Cancel in the confirmation form stops before anything has changed.
                using (var form = new ConfirmSelectiveTransferForm())
                {
                    if (form.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }

            if (IsSTBPlaying)
            {
                // No cancels the transfer. Yes goes on despite the playback.
                if (MessageBox.Show(Resources.STBPlayingMessage, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
            }

            myProject.TransferMgr.ResetTransferState();
            // Buttons switch to transfer state before the targets are marked and the transfer
            // starts.
            SetButtonState(true);

            List<StbNodeInfo> target = new List<StbNodeInfo>();

            // set transfer target
            foreach (DataGridViewRow item in Device_List.SelectedRows)
            {
                StbNodeInfoForView nodeView = _displayList[item.Index];
                nodeView.IsTransferTarget = true;
                // The view flag and the status cell Tag are set together, as in UpdateNodeFilter.
                Device_List[Status_Col.Index, item.Index].Tag = true;

                // Every selected node is sent, including nodes that cannot take transfers.
                target.Add(nodeView.Node);
            }

            // Zero started jobs restores the idle state at once.
            if (myProject.TransferMgr.StartTransfer(target.ToArray()) == 0)
            {
                AfterTransfer();
            }

            Device_List.Invalidate();
            // The status bar shows the new queue at once, without waiting for the first progress
            // event.
            SetStatusMessage_Transfer();
        }

        /// <summary>
        /// Only requests cancellation. The final cleanup happens in AfterTransfer, when the
        /// session-end event arrives.
        /// </summary>
        private void stopBtn_Click(object sender, EventArgs e)
        {
            // Disabled at once so the stop cannot be requested twice. SetButtonState turns it back
            // on at the next transfer.
            stopBtn.Enabled = false;
            myProject.TransferMgr.JobCancel = true;
            SetStatusMessage(Resources.NodeCtrl_TransferCanceling);
            // Cancellation is requested after the flag and the message are set.
            myProject.TransferMgr.CancelTransfer();
        }

        private void monitorOnBtn_Click(object sender, EventArgs e)
        {
            List<StbNodeInfo> target = new List<StbNodeInfo>();
            foreach (DataGridViewRow item in Device_List.SelectedRows)
            {
                StbNodeInfoForView nodeView = _displayList[item.Index];
                // Only nodes whose CEC support includes Power are sent the monitor command.
                if ((nodeView.Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
                {
                    target.Add(nodeView.Node);
                }
            }
            // Sends the ViewOn command to the matching nodes. An empty target array is passed too
            // when none match.
            myProject.TransferMgr.ControlCEC(target.ToArray(), "ViewOn");
        }

        private void monitorOffBtn_Click(object sender, EventArgs e)
        {
            List<StbNodeInfo> target = new List<StbNodeInfo>();
            foreach (DataGridViewRow item in Device_List.SelectedRows)
            {
                StbNodeInfoForView nodeView = _displayList[item.Index];
                if ((nodeView.Node.CECSupport & CECSupportFlag.Power) == CECSupportFlag.Power)
                {
                    target.Add(nodeView.Node);
                }
            }
            // Same filtering as monitor on, with the Standby command.
            myProject.TransferMgr.ControlCEC(target.ToArray(), "Standby");
        }

        private void nodeTagFilterPopup_UpdateFilterCondition(object sender, EventArgs e)
        {
            UpdateNodeFilter();
        }

        private void Device_List_SelectionChanged(object sender, EventArgs e)
        {
            // Button availability follows every selection change.
            SetButtonsStatus();
        }

        private void Device_List_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewColumn col = Device_List.Columns[e.ColumnIndex];
            // Guards against rows that no longer exist in _displayList.
            if (e.RowIndex >= _displayList.Count)
                return;

            // The row view is looked up, but the branches below work only from the column and the
            // cell value.
            var node = _displayList[e.RowIndex];

            if (col.Name == NodeName_Col.Name)
            {
                // The editable name column is shaded light cyan.
                e.CellStyle.BackColor = Color.LightCyan;
            }
            else if (col.Name == Package_Col.Name)
            {


                // Compared with the placeholder text that AttachedPackage returns. The red bold
                // style also applies when PackageCellPainting draws its own text, because it
                // paints with this cell style.
                if (string.Compare(e.Value as string, Resources.Status_NotRegistered) == 0)
                {
                    e.CellStyle.ForeColor = Color.Red;
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
                }
                else if (string.Compare(e.Value as string, Resources.Status_TransferUnsupported) == 0)
                {
                    e.CellStyle.ForeColor = Color.Black;
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Regular);
                }
                else
                {
                    // Any other value, a package name, is shown in regular black.
                    e.CellStyle.ForeColor = Color.Black;
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Regular);
                }
            }
        }

        /// <summary>
        /// Paints the background, an optional icon and the text by hand. Setting Handled suppresses
        /// the grid's default painting of the cell.
        /// </summary>
        private void Device_List_CellPaintingIconAndText(DataGridViewCellPaintingEventArgs e, Bitmap icon, string text)
        {
            // Unscaled pixels. The icon starts this far into the cell, and the text starts this
            // far after the icon.
            int IconMargin = 3;

            // 下部の線の部分だけ領域を変えるため、各機能を展開して手動でやる。
            e.PaintBackground(e.CellBounds, Device_List.Rows[e.RowIndex].Selected);

            // Setting Drawing Point and Draw
            PointF NextStbNodeInfoPosition = e.CellBounds.Location;
            if (icon != null)
            {
                // The icon is drawn at 90% of its DPI-scaled size. It is drawn only if the column
                // is wider than the icon plus 2 pixels; otherwise the text starts at the cell
                // edge.
                var icon_width = (int)(icon.Size.Width * DpiHelper.DpiScale * 0.9);
                // For example, a 16-pixel icon at scale 1.5 is drawn (int)(16 × 1.5 × 0.9) = 21
                // pixels wide.
                var icon_height = (int)(icon.Size.Height * DpiHelper.DpiScale * 0.9);
                // Draw Icon
                if (Device_List.Columns[e.ColumnIndex].Width > icon_width + 2)
                {
                    // In that example the text starts 21 + 6 = 27 pixels into the cell.
                    NextStbNodeInfoPosition.X += icon_width + (IconMargin * 2);
                    // Magenta pixels of the bitmap are made transparent before it is drawn.
                    icon.MakeTransparent(System.Drawing.Color.Magenta);
                    e.Graphics.DrawImage(icon, e.CellBounds.X + IconMargin, e.CellBounds.Y + (e.CellBounds.Height - icon_height) / 2, icon_width, icon_height);
                }
            }

            // Draw Text
            SizeF size = e.Graphics.MeasureString(e.Value.ToString(), e.CellStyle.Font);
            // Vertical centring is based on the measured cell value, not on the possibly shortened
            // text.
            NextStbNodeInfoPosition.Y += (e.CellBounds.Height - size.Height) / 2;
            Brush brush;
            // Selected rows draw their text in the selection fore colour so it shows on the
            // highlighted background.
            if (Device_List.Rows[e.RowIndex].Selected)
            {
                brush = new SolidBrush(e.CellStyle.SelectionForeColor);
            }
            else
            {
                brush = new SolidBrush(e.CellStyle.ForeColor);
            }
            // Draws the given, possibly shortened, text.
            e.Graphics.DrawString(text, e.CellStyle.Font, brush, NextStbNodeInfoPosition);

            e.Handled = true;
        }

        private void Device_List_StatusCellPainting(DataGridViewCellPaintingEventArgs e)
        {

            // The row index was range-checked in Device_List_CellPainting before this call.
            StbNodeInfoForView nodeView = _displayList[e.RowIndex];

            // STBAgentの処理中は処理しない
            if (nodeView.TransferState == StbTransferState.TransferInProgress)
            {
                // Returning without setting Handled lets the progress bar column paint these rows
                // itself.
                return;
            }

            Bitmap icon = null;
            // Set for error statuses. It turns the text red and bold below.
            bool isWarning = false;

            // Idle nodes show an icon for their node status; busy or failed transfers show one for
            // their transfer state. A transfer state not listed gets no icon.
            if (nodeView.TransferState == StbTransferState.Idle)
            {
                // Changing Icon and Color by Node Status
                switch (nodeView.Status)
                {
                    case StbNodeStatus.Complete:
                    case StbNodeStatus.SyncComplete:
                        icon = Resources.NodeState_OK;
                        break;
                    case StbNodeStatus.NeedToTransfer:
                    case StbNodeStatus.NoContents:
                    case StbNodeStatus.OtherPackage:
                    case StbNodeStatus.SyncReady:
                        icon = Resources.NodeState_Info;
                        break;
                    case StbNodeStatus.ErrStorageNotReady:
                    case StbNodeStatus.ErrStorageIoError:
                    case StbNodeStatus.ErrStorageFull:
                    case StbNodeStatus.ErrUnsupportDevice:
                        icon = Resources.NodeState_NG;
                        isWarning = true;
                        break;
                    case StbNodeStatus.ErrOldFirmware:
                    case StbNodeStatus.ErrCommunication:
                    case StbNodeStatus.ErrRejectByUser:
                        icon = Resources.NodeState_Warning;
                        isWarning = true;
                        break;
                    default:
                        // A status not listed gets the help icon.
                        icon = Resources.NodeState_Help;
                        break;
                }
            }
            else
            {
                switch (nodeView.TransferState)
                {
                    case StbTransferState.CheckStatus:
                    case StbTransferState.CheckStatusForTransfer:
                    case StbTransferState.PrepareFiles:
                    case StbTransferState.WaitForEncode:
                    case StbTransferState.SyncTime:
                    case StbTransferState.ControlMonitor:
                        icon = Resources.NodeState_Standby;
                        break;
                    case StbTransferState.WaitForTransfer:
                    case StbTransferState.RetryQueued:
                    case StbTransferState.WaitForSync:
                        icon = Resources.NodeState_Clock;
                        break;
                    case StbTransferState.ErrAuthFail:
                        icon = Resources.NodeState_Lock;
                        break;
                    case StbTransferState.Canceled:
                    case StbTransferState.ErrLocalPackage:
                    case StbTransferState.ErrMonitorUnconnected:
                        icon = Resources.NodeState_Warning;
                        break;
                }
            }

            // The style is reset to regular black before the warning check, so only warning
            // statuses end up red and bold.
            e.CellStyle.ForeColor = Color.Black;
            e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Regular);

            // The text depends on both the node status and the transfer state.
            string text = StbNodeStatusResource.GetString(nodeView.Status, nodeView.TransferState);

            if (isWarning)
            {
                e.CellStyle.ForeColor = Color.Red;
                e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
            }

            var adjustedText = GetAdjustString(text, Device_List.Font, icon, Status_Col.Index);
            Device_List_CellPaintingIconAndText(e, icon, adjustedText);
            // The preferred size is measured from the full, unshortened text.
            SetPreferredCellSize(e, icon, text);
            // A tooltip with the full text appears only when the text was shortened.
            SetToolTipText(e, (adjustedText == text) ? null : text);
        }

        private void Device_List_PackageCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            StbNodeInfoForView nodeView = _displayList[e.RowIndex];

            Bitmap icon = null;
            // Starts as the bound value and is replaced for the two special cases below.
            string text = e.Value.ToString();

            // Checked in the same order as AttachedPackage, but the cell shows StbNodeStatus
            // texts.
            if (nodeView.Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
            {
                icon = Resources.NodeState_Info;
                text = Resources.StbNodeStatus_TransferUnsupported;
            }
            else if (nodeView.Node.AttachedPackageId == 0)
            {
                icon = Resources.NodeState_Warning;
                text = Resources.StbNodeStatus_PackageNotAttached;
            }
            else
            {
                // Here the package is found by scanning PackageMgr, not by Load. A missing or
                // healthy package gets no icon, so its cell is painted normally.
                var package = myProject.PackageMgr.FirstOrDefault(p => (p.Id == nodeView.Node.AttachedPackageId));

                if (package != null)
                {
                    switch (package.Status)
                    {
                        case ContentRecordStatus.HasError:
                        case ContentRecordStatus.NotComplete:
                            // Only a package with errors or an unfinished package gets the NG
                            // icon.
                            icon = Resources.NodeState_NG;
                            break;
                    }
                }
            }
            // Without an icon the cell is left to default painting, and custom sizing is turned
            // off.
            if (icon == null)
            {
                SetPreferredCellSize(e, icon, text);
                SetToolTipText(e, null);
                return;
            }

            var adjustedText = GetAdjustString(text, Device_List.Font, icon, Package_Col.Index);
            Device_List_CellPaintingIconAndText(e, icon, adjustedText);
            SetPreferredCellSize(e, icon, text);
            SetToolTipText(e, (adjustedText == text) ? null : text);
        }

        private void Device_List_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // 負の値や、画面に表示されない個所の描画は無視する
            if (_displayList == null || e.RowIndex >= _displayList.Count || e.RowIndex < 0)
            {
                return;
            }

            // Modify that displayed content of status-cell.
            if (Device_List.Columns[e.ColumnIndex].Name == Status_Col.Name)
            {
                Device_List_StatusCellPainting(e);
            }
            else if (Device_List.Columns[e.ColumnIndex].Name == Package_Col.Name)
            {
                Device_List_PackageCellPainting(e);
            }
        }

        /// <summary>
        /// Fits text beside an icon in a column. Space for the icon plus 10 DPI-scaled pixels is
        /// reserved first, and an empty string is returned if nothing is left.
        /// </summary>
        private string GetAdjustString(string text, Font font, Bitmap icon, int index)
        {
            var result = text;

            // The width is the column's current width, which changes when the user resizes it.
            int cellWidth = Device_List.Columns[index].Width;
            // The height comes from the row template, 21, not from the actual row.
            int cellHeight = Device_List.RowTemplate.Height;
            // For example, a 16-pixel icon at scale 1.5 reserves 24 + 15 = 39 pixels.
            int iconWidth = (int)((icon == null) ? 0f : (icon.Size.Width * DpiHelper.DpiScale));

            // アイコン表示領域を先に確保
            int paddingHorizontal = (icon != null) ? iconWidth + (int)(10 * DpiHelper.DpiScale) : 0;

            // アイコン分だけを余裕持った分割領域を確保できない場合は、なんの文字列も表示しない
            if (cellWidth <= paddingHorizontal)
                return "";

            // テキスト表示領域
            var textArea = new Size(cellWidth - paddingHorizontal, cellHeight);

            // Get_OverNum reports how many characters do not fit in textArea. Zero or less leaves
            // the text unchanged.
            int delSize = StringChecker.Get_OverNum(result, font, textArea);

            // Drops one more character than reported and appends "...". For example, "ABCDEFGH"
            // with 2 reported gives "ABCDE...". Text no longer than the reported count becomes
            // empty.
            if (delSize > 0)
            {
                // 全体の長さよりも長い場合は空にする
                if (result.Length <= delSize)
                {
                    result = "";
                }
                else
                {
                    result = result.Substring(0, result.Length - delSize - 1);
                    result += "...";
                }
            }

            return result;
        }

        // 描画すべきtextの長さを計測し、セルの推奨サイズを設定する
        private void SetPreferredCellSize(DataGridViewCellPaintingEventArgs e, Bitmap icon, string text)
        {
            // Only cells built from DataGridViewCustomDrawCell have a preferred size. All other
            // cells return here.
            var ndvcell = Device_List.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCustomDrawCell;
            if (ndvcell == null)
            {
                return;
            }

            if (icon == null)
            {
                // Without an icon, the cell goes back to the default drawing and size.
                ndvcell.IsCustomDraw = false;
                return;
            }

            // 本来の描画サイズに合わせる
            int paddingHorizontal = (int)((icon.Size.Width * DpiHelper.DpiScale) + (int)(10 * DpiHelper.DpiScale));
            var cellArea = new Size(ndvcell.Size.Width - paddingHorizontal, ndvcell.Size.Height);
            // Math.Max keeps the scratch bitmap at least 1 pixel wide when the padding is wider
            // than the cell.
            var b = new Bitmap(Math.Max(1, cellArea.Width), cellArea.Height);
            var g = Graphics.FromImage(b);
            if (g == null)
            {
                b?.Dispose();
                return;
            }

            var sizeText = g.MeasureString(text, Device_List.Font);
            // For example, text measuring 80.2 × 12 beside a 16 × 16 icon at scale 1 gives 81 + 16
            // + 10 = 107 wide and 16 high.
            var preferredSize = new Size((int)Math.Ceiling(sizeText.Width) + icon.Size.Width + (int)(10 * DpiHelper.DpiScale), (int)Math.Max(sizeText.Height, icon.Size.Height));
            g.Dispose();
            b?.Dispose();

            ndvcell.IsCustomDraw = true;
            // The size is handed to the cell only after custom drawing is switched on.
            ndvcell.SetPreferredSize(preferredSize);
        }

        private void SetToolTipText(DataGridViewCellPaintingEventArgs e, string text)
        {
            var ndvcell = Device_List.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCustomDrawCell;
            if (ndvcell == null)
            {
                return;
            }

            // A null text clears the tooltip.
            ndvcell.ToolTipText = text;
        }

        // ソート処理
        private void Device_List_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Commits a pending name edit before the rows are reordered.
            if (Device_List.IsCurrentCellInEditMode)
            {
                Validate();
            }

            DataGridViewColumn col = Device_List.Columns[e.ColumnIndex];

            // 左クリック以外は無視する
            if (e.Button == MouseButtons.Left)
            {
                // The glyph is toggled first and its result kept, because the loop below resets
                // every glyph, this column's included.
                SortOrder order = SetSortOrder(col);

                // 他のソート表示を初期化
                foreach (var c in Device_List.Columns)
                {
                    ((DataGridViewColumn)c).HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                // クリックされたカラムに表示形式を振る
                col.HeaderCell.SortGlyphDirection = order;

                // The column's DataPropertyName selects the key in StbNodeInfoForViewComparer.
                StbNodeInfoForViewComparer comparer = new StbNodeInfoForViewComparer(col.DataPropertyName, order);
                // Sorts _displayList in place. The grid is bound to the same list and shows the
                // new order once it is invalidated.
                MergeSort(comparer);

                // Row positions now hold different views, so every status cell Tag is rewritten
                // from its view.
                foreach (DataGridViewRow item in Device_List.Rows)
                {
                    StbNodeInfoForView nodeView = _displayList[item.Index];
                    // Writes false as well as true, because a row position may now hold a
                    // different view.
                    Device_List[Status_Col.Index, item.Index].Tag = nodeView.IsTransferTarget;
                }
                Device_List.Invalidate();
            }
        }

        private void Device_List_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hti = Device_List.HitTest(e.X, e.Y);

            if (Device_List.IsCurrentCellInEditMode)
            {
                // A pending name edit is committed before the editor opens.
                Validate();
            }

            // ダブルクリック判定
            if (e.Button == MouseButtons.Left && hti != null && hti.RowIndex >= 0 && hti.RowIndex < _displayList.Count && Device_List.SelectedRows.Count == 1 && !IsTransfering)
            {
                // Opens the editor only for a left double-click on a real row, with exactly one
                // row selected and no transfer running.
                StbNodeInfoForView nodeView = _displayList[hti.RowIndex];
                OpenPropertyDialog(nodeView);
            }
        }

        private void Device_List_MouseUp(object sender, MouseEventArgs e)
        {
            // HitTest gives RowIndex -1 for headers and empty space.
            DataGridView.HitTestInfo hti = Device_List.HitTest(e.X, e.Y);

            // Hack: カレントセルが編集モードで選択行から外れており、、もしくは右クリックだったら
            //       編集終了しているとみなすため、Validate を実行する。
            if ((Device_List.IsCurrentCellInEditMode && (hti.RowIndex < 0 || !Device_List.Rows[hti.RowIndex].Selected))
                || e.Button == MouseButtons.Right)
            {
                Validate();
            }

            // 右クリックされた行にメニュー表示
            if (hti.RowIndex >= 0 && hti.RowIndex < Device_List.Rows.Count)
            {
                // 現在のマウス位置にコンテキストメニューを表示
                if (e.Button == MouseButtons.Right)
                {
                    // The menu opens at the mouse position, in grid coordinates.
                    ShowContextMenu(Device_List, new Point(e.X, e.Y), hti.RowIndex);
                }
            }
        }

        private void Device_List_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // 未入力行はスキップ
            if (e.RowIndex == Device_List.NewRowIndex || !Device_List.IsCurrentCellDirty)
            {
                return;
            }

            StbNodeInfoForView nodeView = _displayList[e.RowIndex];

            // The text typed into the name cell.
            string input = e.FormattedValue as string;

            if (!nodeView.Node.NodeNameValidate(input, myNodeMgr))
            {
                // An invalid name reverts the edit and leaves the node unchanged.
                Device_List.CancelEdit();
                return;
            }

            // The node is updated and other processes are notified only when the name actually
            // changed.
            if (!nodeView.Node.Alias.Equals(input))
            {
                // Written straight to the node, which is the same object the row view reads Name
                // from.
                nodeView.Node.Alias = input;

                // 他のプロセスの更新通知も送る
                myNodeMgr.NotifyUpdateNodeInfo(nodeView.MacAddress);
            }
        }

        /// <summary>
        /// The session-end event is posted to the UI thread before AfterTransfer touches the grid.
        /// </summary>
        private void Transfer_SessionEnd(object sender, SessionEndEventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                Invoke(new Action(() => { AfterTransfer(); }));
            }));
        }

        private void Transfer_Updated(object sender, TransferProgressUpdateEventArgs e)
        {
            // If no row matches the event's address, for example because the filter hides the
            // node, nothing is updated.
            var nodeView = _displayList.Find(view => (object)view.MacAddress == (object)e.MacAddress);
            if (nodeView != null)
            {
                int i = _displayList.IndexOf(nodeView);
                // An automatic transfer does not mark its targets beforehand, so a node is marked
                // on its first progress update.
                if (!nodeView.IsTransferTarget && i >= 0)
                {
                    nodeView.IsTransferTarget = true;
                    Device_List[Status_Col.Index, i].Tag = true;
                }
                // Notifies the binding so that the progress cell reads the new ratio.
                nodeView.UpdateTransferProgress();
                if (i >= 0)
                {
                    Device_List.InvalidateRow(i);
                }
                // Every progress event also refreshes the counts in the status bar.
                SetStatusMessage_Transfer();
            }
        }

        private void ShowContextMenu(Control parent, Point point, int onRowIndex)
        {
            // 右クリックされた行が選択されてなかったら、他の選択状態を解除して当行を選択状態にする。
            if (!Device_List.Rows[onRowIndex].Selected)
            {
                // Only when the clicked row is not already selected does right-click replace the
                // selection.
                foreach (var c in Device_List.SelectedRows)
                {
                    ((DataGridViewRow)c).Selected = false;
                }
                Device_List.Rows[onRowIndex].Selected = true;
            }

            // While a transfer runs, every menu entry is disabled.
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
                // Properties needs exactly one selected row, as with the button.
                MenuProperty.Enabled = Device_List.SelectedRows.Count == 1;
                MenuEditTag.Enabled = true;
                // The package menu entry depends only on the clicked row, not on the whole
                // selection.
                MenuPackage.Enabled = (Device_List.Rows[onRowIndex].DataBoundItem as NodeCtrl.StbNodeInfoForView).Node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport) != NodeCompatibilityState.TransferUnsupported;
                MenuTransfer.Enabled = true;
                MenuRemoveDevice.Enabled = true;
            }

            // The menu is shown after the selection and the entry states are set.
            NodeContextMenu.Show(parent, point);
        }

        private void checkstatusBtn_Click(object sender, EventArgs e)
        {
            List<StbNodeInfo> target = new List<StbNodeInfo>();

            foreach (DataGridViewRow item in Device_List.SelectedRows)
            {
                StbNodeInfoForView nodeView = _displayList[item.Index];
                target.Add(nodeView.Node);
            }
            // Refreshes only the selected nodes, unlike the full refresh in AfterEnterPanel.
            myProject.TransferMgr.RefreshNodeStatus(target.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Releases the container that holds the context menu and the image list.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Each column's DataPropertyName must match a row-view property name,
        /// because the binding and the sort comparer select values by it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.removeDeviceBtn = new System.Windows.Forms.Button();
            this.addDeviceBtn = new System.Windows.Forms.Button();
            this.editTagBtn = new System.Windows.Forms.Button();
            this.packages_Btn = new System.Windows.Forms.Button();
            this.exportBtn = new System.Windows.Forms.Button();
            this.Device_List = new System.Windows.Forms.DataGridView();
            this.NodeName_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MacAddr_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HostName_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Model_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TagList_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Package_Col = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status_Col = new DataGridViewProgressBarColumn();
            this.Search_Lb = new System.Windows.Forms.Label();
            this.Property_Btn = new System.Windows.Forms.Button();
            this.NodeList_Label = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.monitorOffBtn = new System.Windows.Forms.Button();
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
            ((System.ComponentModel.ISupportInitialize)(this.Device_List)).BeginInit();
            this.panel1.SuspendLayout();
            this.NodeContextMenu.SuspendLayout();
            this.SuspendLayout();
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
            // packages_Btn
            // 
            resources.ApplyResources(this.packages_Btn, "packages_Btn");
            this.packages_Btn.Name = "packages_Btn";
            this.packages_Btn.UseVisualStyleBackColor = true;
            this.packages_Btn.Click += new System.EventHandler(this.packages_Btn_Click);
            // 
            // exportBtn
            // 
            resources.ApplyResources(this.exportBtn, "exportBtn");
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.UseVisualStyleBackColor = true;
            this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
            // 
            // Device_List
            // 
            this.Device_List.AllowUserToAddRows = false;
            this.Device_List.AllowUserToDeleteRows = false;
            this.Device_List.AllowUserToOrderColumns = true;
            this.Device_List.AllowUserToResizeRows = false;
            resources.ApplyResources(this.Device_List, "Device_List");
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
            resources.ApplyResources(this.NodeContextMenu, "NodeContextMenu");
            // 
            // MenuProperty
            // 
            resources.ApplyResources(this.MenuProperty, "MenuProperty");
            this.MenuProperty.Name = "MenuProperty";
            this.MenuProperty.Click += new System.EventHandler(this.Property_Btn_Click);
            // 
            // MenuPackage
            // 
            this.MenuPackage.Name = "MenuPackage";
            resources.ApplyResources(this.MenuPackage, "MenuPackage");
            this.MenuPackage.Click += new System.EventHandler(this.packages_Btn_Click);
            // 
            // MenuEditTag
            // 
            this.MenuEditTag.Name = "MenuEditTag";
            resources.ApplyResources(this.MenuEditTag, "MenuEditTag");
            this.MenuEditTag.Click += new System.EventHandler(this.editTagBtn_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // MenuTransfer
            // 
            this.MenuTransfer.Name = "MenuTransfer";
            resources.ApplyResources(this.MenuTransfer, "MenuTransfer");
            this.MenuTransfer.Click += new System.EventHandler(this.selectTransBtn_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // MenuRemoveDevice
            // 
            this.MenuRemoveDevice.Name = "MenuRemoveDevice";
            resources.ApplyResources(this.MenuRemoveDevice, "MenuRemoveDevice");
            this.MenuRemoveDevice.Click += new System.EventHandler(this.removeDeviceBtn_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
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
    }
}

#pragma warning restore IDE0130 // Namespace does not match folder structure
