/*
 * Shows one node's properties as name/value rows in a grid bound to a list of NodeDisplay rows,
 * lets the user edit some of them, and writes edits back to the node and project only when Close
 * is pressed. A row is editable when it has an updater callback. An edit lands in the row's Value
 * through data binding once the row's validator passes it, and CloseBtn_Click then runs every
 * row's updater in list order. The tag row opens a NodeTagSettingPopup instead of an editor, and
 * the package row is edited through a combo cell that is installed when the form is shown. The
 * password row is masked both in display and in editing, using _currentPassword, which the masking
 * handlers share with the row's updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using media_transporter2.Converter;
using System.Net;

namespace media_transporter2.GUI
{
    public partial class NodePropertyForm : Form
    {
        /// <summary>
        /// Joins tag names both when the rows are built and when the popup's selection is written
        /// back, so the two strings have the same form.
        /// </summary>
        private const string TagSeparate = " ";
        private Project _project;
        private StbNodeInfo _node;
        private List<NodeDisplay> _properties;

        /// <summary>
        /// A single combo cell, listing "not registered" followed by every package, which replaces
        /// the package row's value cell in NodePropertyForm_Shown.
        /// </summary>
        private DataGridViewComboBoxCell _comboBoxCell;
        private List<PackageForCombo> _packageList;

        /// <summary>
        /// Popup used in place of a text editor for the tag row; its Tag holds a WeakReference to
        /// that row.
        /// </summary>
        private NodeTagSettingPopup _tagSetting;
        /// <summary>
        /// True from CellBeginEdit of a text or combo edit until CellEndEdit; the click handlers
        /// use it.
        /// </summary>
        private bool _editing;

        /// <summary>
        /// Plain password shared by the masking in CellFormatting, the editor text in
        /// EditingControlShowing and the password row's updater.
        /// </summary>
        private string _currentPassword;

        public NodePropertyForm(StbNodeInfo nodeInfo, Project project)
        {
            _node = nodeInfo;
            _project = project;
            this.InitializeComponent();
            PropertyList.AutoGenerateColumns = false;

            // The popup is created before SetupPropertyList because the tag row stores it as its
            // PopupDialog.
            _tagSetting = new NodeTagSettingPopup(_node, _project.NodeMgr);
            // When the popup loses activation, its current selection is turned into the tag row's
            // text. The node itself is only changed later, when Close runs that row's updater.
            _tagSetting.Deactivate += (s, e) =>
            {
                // The reference is set in SetupPropertyList; a collected or non-row target leaves
                // the row unchanged.
                var display = (_tagSetting.Tag as WeakReference).Target as NodeDisplay;
                if (display != null)
                {
                    // Names come out in the order of NodeMgr.Tags, joined by one space; for
                    // example, selected tags A and C give "A C", and no selection gives an empty
                    // string.
                    var taggings = _tagSetting.GetTagIds(1);
                    var tags = _project.NodeMgr.Tags.Where(tag => taggings.Contains(tag.Id)).Select(tag => tag.Name);

                    var builder = new StringBuilder();
                    foreach (var tag in tags)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append(TagSeparate);
                        }
                        builder.Append(tag);
                    }
                    // The tag row has an updater and no validator, so the setter stores any text
                    // that differs from the current one.
                    display.Value = builder.ToString();

                    // Rows are bound in list order, so the list index is the grid row to redraw.
                    int index = _properties.IndexOf(display);
                    if (index >= 0)
                    {
                        PropertyList.InvalidateRow(index);
                    }
                }
            };

            SetupComboBox();
            SetupPropertyList();

            this.Text = _node.Alias;
            _editing = false;
        }

        /// <summary>
        /// 再適用パッケージコンボボックスを準備する。
        /// </summary>
        private void SetupComboBox()
        {
            _comboBoxCell = new DataGridViewComboBoxCell();

            _packageList = new List<PackageForCombo>();
            // Entry with no package: its Name is the not-registered text and its Id is 0, which
            // the package updater treats as detach.
            _packageList.Add(new PackageForCombo(null));
            _project.PackageMgr.All(pkg =>
            {
                _packageList.Add(new PackageForCombo(pkg));
                return true;
            });

            _comboBoxCell.DataSource = _packageList;
            // Display and value are both the package name, so the cell's value matches the text
            // held by the package row.
            _comboBoxCell.DisplayMember = "Name";
            _comboBoxCell.ValueMember = "Name";
        }

        /// <summary>
        /// 再適用パッケージの名前を取得する。
        /// </summary>
        /// <returns>再適用パッケージの名前。再適用パッケージがなければ、「未登録」。</returns>
        private string GetAttachedPackageName()
        {
            // An unsupported-transfer status takes precedence over any attached package.
            if (NodeCompatibilityState.TransferUnsupported == _node.CheckNodeCompatibility(_project.Config.MultiLayerSupport))
            {
                return media_transporter2.Properties.Resources.Status_TransferUnsupported;
            }
            
            if (_node.AttachedPackageId <= 0)
            {
                return media_transporter2.Properties.Resources.Status_NotRegistered;
            }

            // An id that no longer loads a package is shown as not registered as well.
            var package = this._project.PackageMgr.Load(_node.AttachedPackageId);
            if (package == null)
            {
                return media_transporter2.Properties.Resources.Status_NotRegistered;
            }
            return package.Name;
        }

        /// <summary>
        /// 状態を取得して文字列に変換する
        /// </summary>
        /// <returns>文字列表記の状態</returns>
        private string GetTransferState()
        {
            return StbNodeStatusResource.GetString(_node.Status, _node.TransferState);
        }

        /// <summary>
        /// リストを初期化する。
        /// </summary>
        private void SetupPropertyList()
        {
            // The alias is editable. Its validator checks the new name against the node manager
            // and, when it passes, already updates the window title, even if the form is later
            // cancelled.
            var dispalyAlias = new NodeDisplay(Resources.Node_Property_Alias, _node.Alias);
            dispalyAlias.SetUpdater((item, value) => _node.Alias = value);
            dispalyAlias.SetValidater((newName) =>
            {
                var available = _node.NodeNameValidate(newName, _project.NodeMgr);
                if (available)
                {
                    this.Text = newName;
                }
                return available;
            });
            _properties = new List<NodeDisplay>() { dispalyAlias };
            _properties.Add(new NodeDisplay(Resources.Node_Property_MacAddr, _node.MacAddr.ToString()));


            // A null password leaves _currentPassword null, and the row then starts as an empty
            // string.
            if (_node.AuthPassword != null)
            {
                _currentPassword = _node.AuthPassword;
            }
            var displayPass = new NodeDisplay(Resources.Node_Property_Password, (_node.AuthPassword != null && _node.AuthPassword.Length > 0) ? _currentPassword : string.Empty);
            // The value argument is ignored; the plain text is taken from _currentPassword, which
            // CellFormatting refreshes from this row's value each time the cell is formatted.
            displayPass.SetUpdater((item, value) => _node.AuthPassword = _currentPassword);
            displayPass.UsePasswordBox = true;
            _properties.Add(displayPass);

            NodeDisplay displayHost;
            // A discovered node shows "-" with no updater, so its host name row stays read-only.
            if (_node.IsDiscovered)
            {
                displayHost = new NodeDisplay(Resources.Node_Property_HostName, "-");
            }
            else
            {
                // A device known only by its MAC address (companion device list) has no host name
                // until one is entered; an empty row leaves it so.
                displayHost = new NodeDisplay(Resources.Node_Property_HostName, _node.HostName ?? string.Empty);
                displayHost.SetUpdater(
                    (item, value) =>
                    {
                        // An empty entry keeps the node's existing host name and title.
                        if (value.Length == 0)
                        {
                            return;
                        }
                        _node.HostName = value;
                        this.Text = _node.HostName;
                    });
                displayHost.SetValidater((newName) =>
                {
                    var available = StbNodeInfo.IsValidHostName(newName);
                    if (available)
                    {
                        this.Text = newName;
                    }
                    return available;
                });
            }


            _properties.Add(displayHost);
            _properties.Add(new NodeDisplay(Resources.Node_Property_IpAddr, _node.IpAddress.ToString()));
            _properties.Add(new NodeDisplay(Resources.Node_Property_Model, _node.Model));

            // Starts from the node's current tags. The updater applies the popup's selection to
            // the node only when Close is pressed.
            var displayTag = new NodeDisplay(Resources.Node_Property_Tags, _project.NodeMgr.GetAttachedTagNames(_node.MacAddr, TagSeparate));
            displayTag.SetUpdater((item, value) => _tagSetting.UpdateNodeTag());
            displayTag.PopupDialog = _tagSetting;
            // Weak reference, so the popup's Tag does not keep the row alive by itself.
            _tagSetting.Tag = new WeakReference(displayTag);
            _properties.Add(displayTag);

            var displayPkg = new NodeDisplay(Resources.Node_Property_Package, GetAttachedPackageName());
            // An unsupported node gets no updater or combo cell, so its package row stays
            // read-only.
            if (NodeCompatibilityState.TransferUnsupported != _node.CheckNodeCompatibility(_project.Config.MultiLayerSupport))
            {
                displayPkg.SetUpdater((item, value) =>
                {
                    // The first package with a matching name wins. The not-registered entry (Id
                    // 0), or a name with no match, detaches the package.
                    var package = _packageList.Find(p => p.Name == value);
                    if (package != null && package.Id > 0)
                    {
                        _project.NodeMgr.AttachPackageToNode(_node.MacAddr, package.Id, _project.PackageMgr);
                    }
                    else
                    {
                        _project.NodeMgr.DetachPackageFromNode(_node.MacAddr, _project.PackageMgr);
                    }
                });
                displayPkg.ComboCell = _comboBoxCell;
            }
            _properties.Add(displayPkg);

            _properties.Add(new NodeDisplay(Resources.Node_Property_State, GetTransferState()));

            // A timestamp of DateTime(0) means no value and is shown as "-"; the same rule holds
            // for the last transfer.
            if (_node.TimeStamp == new DateTime(0))
            {
                _properties.Add(new NodeDisplay(Resources.Node_Property_Modified, "-"));
            }
            else
            {
                _properties.Add(new NodeDisplay(Resources.Node_Property_Modified, _node.TimeStamp.ToString()));
            }

            if (_node.LastTransfer == new DateTime(0))
            {
                _properties.Add(new NodeDisplay(Resources.Node_Property_Transfered, "-"));
            }
            else
            {
                _properties.Add(new NodeDisplay(Resources.Node_Property_Transfered, _node.LastTransfer.ToString()));
            }
            _properties.Add(new NodeDisplay(Resources.Node_Property_RemotePackageName, _node.TransferedPackageName != null ? _node.TransferedPackageName.ToString() : "-"));
            _properties.Add(new NodeDisplay(Resources.Node_Property_StorageAvailable, x5cFileController.ConvertSizetoString((ulong)_node.StorageAvailable)));
            _properties.Add(new NodeDisplay(Resources.Node_Property_StorageCapacity, x5cFileController.ConvertSizetoString((ulong)_node.StorageCapacity)));

            // Binding comes last, once every row is in the list; each row's Value column is bound
            // to NodeDisplay.Value.
            this.PropertyList.DataSource = _properties;
        }

        /// <summary>
        /// Requests the URL synchronously, so the click handler waits for a response or a failure.
        /// </summary>
        private bool IsAccessibleUrl(string url)
        {
            HttpWebResponse response = null;
            // Stays 404 when no response arrives at all, which makes the result false.
            var result = HttpStatusCode.NotFound;

            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                response = request.GetResponse() as HttpWebResponse;
                result = response.StatusCode;
            }
            catch (WebException e)
            {
                // An error status still carries a response; for example, a 404 or 500 page gives
                // false through its own status code.
                response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    result = response.StatusCode;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            // Any status below 400 counts as reachable: 200 gives true and 404 gives false.
            return (int)result < 400 ;
        }

        /// <summary>
        /// Close ボタンの Click イベント ハンドラー
        /// </summary>
        private void CloseBtn_Click(object sender, EventArgs e)
        {
            // Every row's updater runs, in list order; rows without an updater do nothing. Cancel
            // closes without this step, so the node keeps its old values.
            _properties.All(disp =>
            {
                disp.Update();
                return true;
            });

            this.Close();
        }

        /// <summary>
        /// OpenWeb_Btn ボタンの Click イベント ハンドラー
        /// </summary>
        private void OpenWeb_Btn_Click(object sender, EventArgs e)
        {
            // The host comes from the node's preferred route, and the page is opened in the
            // default browser only when the request succeeds.
            var url = string.Format("http://{0}/", _node.SxrpcNode.GetPreferedRouteHostname());
            if (IsAccessibleUrl(url))
            {
                System.Diagnostics.Process.Start(url);
            }
            else
            {
                MessageBox.Show(Resources.Node_Property_ComError, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void PropertyList_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var grid = (sender as DataGridView);

            //必須チェック (Mono never marks the edited cell dirty, so the edit mode is tested)
            if (e.RowIndex != grid.NewRowIndex && grid.IsCurrentCellInEditMode)
            {
                // A rejected value cancels validation and discards the edit, so the row keeps its
                // previous value.
                if (!_properties[e.RowIndex].Validate(e.FormattedValue as string))
                {
                    e.Cancel = true;
                    grid.CancelEdit();
                }
            }
        }

        private void NodePropertyForm_Shown(object sender, EventArgs e)
        {
            // Clears the selection so that no cell is current when the form opens.
            PropertyList.CurrentCell = null;
            // The package row holds its combo cell, bound to the row's value, before an edit starts:
            // Mono edits the cell it began the edit with.
            int packageRow = _properties.FindIndex(p => p.ComboCell != null);
            if (packageRow >= 0)
            {
                // It looks like the text cell until it is edited.
                _comboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                PropertyList[Value_Col.Index, packageRow] = _comboBoxCell;
            }
        }

        private void PropertyList_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Rows without an updater are never edited.
            var target = _properties[e.RowIndex];
            if (!target.IsCustomizable)
            {
                e.Cancel = true;
                return;
            }
            // A popup row does not get an in-cell editor. The popup opens under the cell, as wide
            // as the column, and the grid edit is cancelled.
            if (target.PopupDialog != null)
            {
                target.PopupDialog.Show();
                var cellRect = PropertyList.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                var popupLocation = PropertyList.PointToScreen(cellRect.Location);
                popupLocation.Y += PropertyList.Rows[e.RowIndex].Height;

                target.PopupDialog.Location = popupLocation;
                target.PopupDialog.Width = PropertyList.Columns[e.ColumnIndex].Width;
                e.Cancel = true;
                return;
            }
            // Set only when a real edit starts, so a popup row never counts as editing.
            _editing = true;
        }

        private void PropertyList_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            _editing = false;
        }

        private void PropertyList_MouseClick(object sender, MouseEventArgs e)
        {
            if (_editing)
            {
                var hit = PropertyList.HitTest(e.X, e.Y);
                // The edit ends only when the click lands in a different row and a different
                // column; for example, while editing (0,1), a click on (3,0) ends it and a click
                // on (3,1) does not.
                if (PropertyList.CurrentCell.RowIndex != hit.RowIndex && PropertyList.CurrentCell.ColumnIndex != hit.ColumnIndex)
                {
                    PropertyList.EndEdit();
                }
            }
        }

        private void PropertyList_DoubleClick(object sender, EventArgs e)
        {
            if (!_editing)
            {
                // Edits the current cell with its text selected; CellBeginEdit still turns away
                // read-only rows and opens popups for popup rows.
                PropertyList.BeginEdit(true);
            }
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void PropertyList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only value cells are styled; name cells are read-only in every row.
            if (PropertyList.Columns[e.ColumnIndex].Name == Value_Col.Name)
            {
                var display = _properties[e.RowIndex];
                if (display.IsCustomizable)
                {
                    e.CellStyle.BackColor = System.Drawing.Color.LightCyan;
                }
                // Records the plain value before masking it; for example, "abc" is shown as "●●●".
                if (display.UsePasswordBox)
                {
                    _currentPassword = e.Value as string;
                    e.Value = _currentPassword != null ? new string('●', _currentPassword.Length) : "";
                }
            }
        }

        private void PropertyList_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The row comes from the current row, which is the cell being edited.
            NodeDisplay display = _properties[PropertyList.CurrentRow.Index];
            var textBox = e.Control as TextBox;
            if (textBox == null)
            {
                // The combo-box row's editor is not a TextBox and needs no masking. It opens on the
                // row's value: Mono selects it only for a cell without a data source.
                ((ComboBox)e.Control).SelectedValue = display.Value;
                return;
            }
            if (display.UsePasswordBox)
            {
                textBox.UseSystemPasswordChar = true;
                // The editor would otherwise start from the masked bullets, so it is given the
                // plain password instead.
                e.Control.Text = _currentPassword;
            }
            else
            {
                // Reset because the grid can reuse one TextBox editor for other text cells.
                textBox.UseSystemPasswordChar = false;
            }
        }

        /// <summary>
        /// One grid row: a fixed name, a value, and optional updater, validator, combo cell, popup
        /// and masking flag.
        /// </summary>
        private class NodeDisplay
        {

            private Action<string, string> _changeCallback;
            private Func<string, bool> _validate;
            private string _value;

            public bool IsCustomizable { get; private set; }
            public string ItemName { get; private set; }
            public string Value { 
                get {return _value;}
                set
                {
                    // Assignments to read-only rows, and assignments of an unchanged value, are
                    // ignored; a value the validator rejects is dropped as well.
                    if (IsCustomizable && _value.CompareTo(value) != 0)
                    {
                        if (_validate != null && !_validate.Invoke(value))
                        {
                            return;
                        }
                        _value = value;
                    }
                }
            }

            private DataGridViewComboBoxCell _comboCell;
            public DataGridViewComboBoxCell ComboCell
            {
                get
                {
                    return _comboCell;
                }
                set
                {
                    _comboCell = value;
                }
            }

            private Form _optionalForm;
            public Form PopupDialog
            {
                get
                {
                    return _optionalForm;
                }
                set
                {
                    _optionalForm = value;
                }
            }

            private bool _usePasswordBox;
            public bool UsePasswordBox
            {
                get
                {
                    return _usePasswordBox;
                }
                set
                {
                    _usePasswordBox = value;
                }
            }


            public NodeDisplay(string item, string value)
            {
                IsCustomizable = false;
                _value = value;
                ItemName = item;
                _comboCell = null;
                _optionalForm = null;
                _usePasswordBox = false;
            }

            /// <summary>
            /// A non-null callback makes the row editable; IsCustomizable is never set back to
            /// false.
            /// </summary>
            public void SetUpdater(Action<string, string> callback)
            {
                _changeCallback = callback;
                if (callback != null)
                {
                    IsCustomizable = true;
                }
            }

            public void SetValidater(Func<string, bool> validater)
            {
                _validate = validater;
            }

            public bool Validate(string newValue)
            {
                // A row without a validator accepts every value.
                return (_validate == null || _validate(newValue));
            }

            /// <summary>
            /// Passes the row name and stored value to the updater; the changed value reaches the
            /// node only through this call.
            /// </summary>
            public void Update()
            {
                if (_changeCallback != null)
                {
                    _changeCallback(ItemName, _value);
                }
            }
        }
        /// <summary>
        /// Combo entry wrapping a package, or nothing at all for the not-registered choice.
        /// </summary>
        private class PackageForCombo
        {
            private Package _package;

            public Package Package {
                get
                {
                    return _package;
                }
            }

            public string Name
            {
                get
                {
                    // With no package the entry shows the not-registered text and has Id 0.
                    if (_package == null)
                    {
                        return media_transporter2.Properties.Resources.Status_NotRegistered;
                    }
                    return _package.Name;
                }
            }
            public int Id
            {
                get
                {
                    if (_package == null)
                    {
                        return 0;
                    }
                    return _package.Id;
                }
            }

            public PackageForCombo(Package package)
            {
                _package = package;
            }
        }
    }
}
