using media_transporter2.DataStructure;
using media_transporter2.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// コンテンツファイルの状態を確認し、行方不明の原稿ファイルを知らせるダイアログ
    /// After a project is loaded (fullScan) the whole library is scanned; before a transfer only
    /// the converted files are checked. The dialog shows itself only when a source file is lost.
    /// </summary>
    public class Dialog_CheckContentsFile : Form
    {
        private Label MessageLabel;
        private ListView LostFileListView;
        private ColumnHeader columnHeader1;
        private Button OK_Btn;

        public Dialog_CheckContentsFile(Project project, bool fullScan)
        {
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;

            var contentsFileMgr = project.ContentsFileMgr;
            if (fullScan)
            {
                contentsFileMgr.FullScanContentsFileState(project.ProjectDirectory);
            }
            else
            {
                contentsFileMgr.UpdateEncodedFilesState(project.ProjectDirectory);
            }

            foreach (var source in contentsFileMgr.SourceFiles.Where(sf => sf.LostFlag))
            {
                LostFileListView.Items.Add(source.Name);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Nothing is lost: the dialog closes without being seen.
            if (LostFileListView.Items.Count == 0)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.MessageLabel = new Label();
            this.LostFileListView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.OK_Btn = new Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new System.Drawing.Point(12, 9);
            this.MessageLabel.Size = new System.Drawing.Size(460, 36);
            this.MessageLabel.Text = Resources.Hint_StateSourceFileLost;
            // 
            // LostFileListView
            // 
            this.LostFileListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LostFileListView.Columns.Add(this.columnHeader1);
            this.LostFileListView.HeaderStyle = ColumnHeaderStyle.None;
            this.LostFileListView.Location = new System.Drawing.Point(12, 48);
            this.LostFileListView.Size = new System.Drawing.Size(460, 170);
            this.LostFileListView.View = View.Details;
            this.columnHeader1.Width = 440;
            // 
            // OK_Btn
            // 
            this.OK_Btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OK_Btn.DialogResult = DialogResult.OK;
            this.OK_Btn.Location = new System.Drawing.Point(397, 228);
            this.OK_Btn.Size = new System.Drawing.Size(75, 25);
            this.OK_Btn.Text = Resources.Button_OK;
            // 
            // Dialog_CheckContentsFile
            // 
            this.AcceptButton = this.OK_Btn;
            this.ClientSize = new System.Drawing.Size(484, 265);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.LostFileListView);
            this.Controls.Add(this.OK_Btn);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.Converter_StateSourceFileLost;
            this.ResumeLayout(false);
        }
    }
}
