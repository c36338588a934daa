using System;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 連携アプリの機器リストを取り込む間、表示するダイアログ。
    /// ShowDialog(owner, project, path) applies the device list file through
    /// NodeManager.UpdateDevicesFromNewApply on the UI thread and closes when it is done: OK when
    /// the list was applied, Abort when the file was refused (nothing is changed then).
    /// </summary>
    public class ProgressDialog : Form
    {
        private Label Message_Label;
        private ProgressBar progressBar1;

        private Project _project;
        private string _path;

        public ProgressDialog()
        {
            InitializeComponent();

            BackColor = Settings.Default.MainControlColor;
            Text = Resources.AppName;
        }

        public DialogResult ShowDialog(IWin32Window owner, Project project, string path)
        {
            _project = project;
            _path = path;
            return ShowDialog(owner);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The work holds the UI thread: it starts once the dialog is drawn.
            var start = new Timer { Interval = 100 };
            start.Tick += delegate
            {
                start.Dispose();
                Apply();
            };
            start.Start();
        }

        private void Apply()
        {
            var applied = _project.NodeMgr.UpdateDevicesFromNewApply(_path, _project.PackageMgr, _project.LocalNodePool);
            if (applied)
            {
                // Renamed devices, passwords and groups raise no record update: the list is saved here.
                _project.SaveToFile();
            }
            DialogResult = applied ? DialogResult.OK : DialogResult.Abort;
        }

        private void InitializeComponent()
        {
            this.Message_Label = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // Message_Label
            // 
            this.Message_Label.Location = new System.Drawing.Point(12, 12);
            this.Message_Label.Name = "Message_Label";
            this.Message_Label.Size = new System.Drawing.Size(300, 20);
            this.Message_Label.Text = Resources.Msg_DeviceListUpdating;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 38);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 20);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // ProgressDialog
            // 
            this.ClientSize = new System.Drawing.Size(324, 70);
            this.ControlBox = false;
            this.Controls.Add(this.Message_Label);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
        }
    }
}
