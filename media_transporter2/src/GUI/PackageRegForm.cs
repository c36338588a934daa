/*
 * Fills a single-selection list with a detach row (Tag 0) and one row per package (Tag is the
 * package id), then preselects the row that all given devices share. OK is enabled only while
 * exactly one row is selected. Clicking it applies the chosen id to every device through
 * NodeManager with record update events held, sets DialogResult.OK and closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 選択した端末にパッケージを登録するダイアログ。
    /// The first row ("not registered") detaches the package; any other row attaches its package
    /// to every device given, as NodePropertyForm does for one device. The row of the package the
    /// devices share is selected at the start.
    /// </summary>
    public class PackageRegForm : Form
    {
        private readonly NodeManager _nodeMgr;
        private readonly PackageManager _packageMgr;
        private readonly List<StbNodeInfo> _nodes;

        private ListView PackageList;
        private ColumnHeader Name_Col;
        private ColumnHeader Condition_Col;
        private Button OK_Btn;
        private Button Cancel_Btn;

        public PackageRegForm(NodeManager nodeMgr, PackageManager packageMgr, List<StbNodeInfo> nodes)
        {
            _nodeMgr = nodeMgr;
            _packageMgr = packageMgr;
            _nodes = nodes;
            InitializeComponent();

            BackColor = Settings.Default.MainControlColor;
            Text = Resources.Node_Property_Package;
            Name_Col.Text = Resources.Column_PackageName;
            Condition_Col.Text = Resources.PackageReg_Condition;
            OK_Btn.Text = Resources.Button_OK;
            Cancel_Btn.Text = Resources.Button_Cancel;

            var notRegistered = new ListViewItem(new[] { Resources.Status_NotRegistered, string.Empty });
            // Tag 0 marks the detach row; OK_Btn_Click attaches only ids above 0.
            notRegistered.Tag = 0;
            PackageList.Items.Add(notRegistered);
            foreach (var package in _packageMgr)
            {
                var item = new ListViewItem(new[] { package.Name, ScheduleCtrl.GetStatusText(package.Status) });
                item.Tag = package.Id;
                PackageList.Items.Add(item);
            }

            // Devices with different packages start with nothing selected.
            var attachedIds = _nodes.Select(node => Math.Max(0, node.AttachedPackageId)).Distinct().ToArray();
            // Negative attached ids are raised to 0 so that unattached devices match the detach
            // row. Ids -1 and 0 give {0} and select that row; 3 and 3 give {3}; 3 and 5 give two
            // ids and no selection. An empty device list also selects nothing, and so does a
            // shared id that has no row.
            if (attachedIds.Length == 1)
            {
                var current = PackageList.Items.Cast<ListViewItem>().FirstOrDefault(item => (int)item.Tag == attachedIds[0]);
                if (current != null)
                {
                    current.Selected = true;
                }
            }
            // Without a preselected row, OK stays off until the user picks one.
            OK_Btn.Enabled = (PackageList.SelectedItems.Count == 1);
        }

        private void PackageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            OK_Btn.Enabled = (PackageList.SelectedItems.Count == 1);
        }

        /// <summary>
        /// A double-click acts as OK only when a row is selected.
        /// </summary>
        private void PackageList_DoubleClick(object sender, EventArgs e)
        {
            if (OK_Btn.Enabled)
            {
                OK_Btn.PerformClick();
            }
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            // OK is enabled only with one row selected and the list allows no multiple selection,
            // so index 0 is the chosen row.
            var packageId = (int)PackageList.SelectedItems[0].Tag;

            // 登録中はNodeRecordUpdateを抑制し、最後にまとめて保存する
            _nodeMgr.SuspendRecordUpdateEvent(true);
            foreach (var node in _nodes)
            {
                // A package id attaches that package to each device; the detach row detaches the
                // package from every device.
                if (packageId > 0)
                {
                    _nodeMgr.AttachPackageToNode(node.MacAddr, packageId, _packageMgr);
                }
                else
                {
                    _nodeMgr.DetachPackageFromNode(node.MacAddr, _packageMgr);
                }
            }
            _nodeMgr.SuspendRecordUpdateEvent(false);

            // OK tells the caller that the devices were changed; Cancel closes with
            // DialogResult.Cancel through its button and changes nothing.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.PackageList = new System.Windows.Forms.ListView();
            this.Name_Col = new System.Windows.Forms.ColumnHeader();
            this.Condition_Col = new System.Windows.Forms.ColumnHeader();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PackageList
            // 
            this.PackageList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PackageList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Name_Col,
            this.Condition_Col});
            this.PackageList.FullRowSelect = true;
            this.PackageList.HideSelection = false;
            this.PackageList.Location = new System.Drawing.Point(12, 12);
            this.PackageList.MultiSelect = false;
            this.PackageList.Name = "PackageList";
            this.PackageList.Size = new System.Drawing.Size(360, 200);
            this.PackageList.View = System.Windows.Forms.View.Details;
            this.PackageList.SelectedIndexChanged += new System.EventHandler(this.PackageList_SelectedIndexChanged);
            this.PackageList.DoubleClick += new System.EventHandler(this.PackageList_DoubleClick);
            // 
            // Name_Col
            // 
            this.Name_Col.Width = 230;
            // 
            // Condition_Col
            // 
            this.Condition_Col.Width = 120;
            // 
            // OK_Btn
            // 
            this.OK_Btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK_Btn.Location = new System.Drawing.Point(216, 224);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new System.Drawing.Size(75, 25);
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel_Btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Btn.Location = new System.Drawing.Point(297, 224);
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.Size = new System.Drawing.Size(75, 25);
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // PackageRegForm
            // 
            this.AcceptButton = this.OK_Btn;
            this.CancelButton = this.Cancel_Btn;
            this.ClientSize = new System.Drawing.Size(384, 261);
            this.Controls.Add(this.PackageList);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PackageRegForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
