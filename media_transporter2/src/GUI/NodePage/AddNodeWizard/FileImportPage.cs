/*
 * Imports devices from a CSV file chosen by path: NodeCsvFileIO.GetImportList fills the node list
 * and a MAC-keyed tag map, then each device is added to the project's local node pool with its
 * tags, and one summary message reports how many were added and whether devices or tags were
 * dropped. The list object is the one the wizard passes in, shared with MethodSelectPage, which
 * clears it on Next. Finish is offered only while the path box holds non-blank text.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page that imports devices and their tags from a CSV file (the format that the
    /// Transmit screen exports); Finish adds the devices not yet in the project.
    /// </summary>
    public class FileImportPage : WizardPageBase
    {
        Project myProject;
        List<StbNodeInfo> myNodeList;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox fileNameTextBox;
        private System.Windows.Forms.Button browseBtn;

        public FileImportPage(List<StbNodeInfo> nodeList, Project project)
        {
            myProject = project;
            myNodeList = nodeList;

            InitializeComponent();
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            currentButtonState.FinishButton = !String.IsNullOrWhiteSpace(fileNameTextBox.Text);
            OnUpdateButtonState();
        }

        public override string GetBackPageName()
        {
            return AddNodeDefines.Page_Method;
        }

        public override bool OnFinishButtonClick()
        {
            var tagList = new Dictionary<MacAddress, List<string>>();
            // Cleared first so a second Finish after a failed read does not carry entries of the
            // earlier try.
            myNodeList.Clear();
            try
            {
                // A false return means the file held nothing to import; the page then returns
                // false without running the base Finish handler.
                if (!NodeCsvFileIO.GetImportList(myProject.NodeMgr, fileNameTextBox.Text, myNodeList, tagList))
                {
                    MessageBox.Show(Properties.Resources.FileImportPage_ImportEmptyMessage, Properties.Resources.FileImportPage_ErrorTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An unreadable file, or a MAC address that stands twice in the file.
                MessageBox.Show(ex.Message, Properties.Resources.FileImportPage_ErrorTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            NodeManager nodeMgr = myProject.NodeMgr;
            int count = 0;
            bool nodeIgnored = false;
            bool tagIgnored = false;

            // The updates are held so that the whole import is saved once.
            nodeMgr.SuspendRecordUpdateEvent(true);

            foreach (StbNodeInfo node in myNodeList)
            {
                // Fails when the device limit is reached.
                if (!nodeMgr.AddNode(node, myProject.LocalNodePool))
                {
                    nodeIgnored = true;
                    continue;
                }
                count++;

                // Tags are looked up by the device's MAC, so only devices that were added get
                // their tags; a refused device's tags are skipped with it.
                foreach (string tagName in tagList[node.MacAddr])
                {
                    // Fails when a new tag would pass the tag limit.
                    if (!nodeMgr.AddTagToNode(tagName, node.MacAddr))
                    {
                        tagIgnored = true;
                    }
                }
            }

            nodeMgr.SuspendRecordUpdateEvent(false);

            // count is the number of devices actually added, e.g. 10 rows with 2 refused show 8,
            // followed by the device-ignored line.
            string message = String.Format(Properties.Resources.FileImportPage_ImportResultMessage, count);
            if (nodeIgnored)
            {
                message += "\n" + Properties.Resources.FileImportPage_NodeIgnored;
            }
            if (tagIgnored)
            {
                message += "\n" + Properties.Resources.FileImportPage_SomeTagIgnored;
            }
            MessageBox.Show(message, Properties.Resources.FileImportPage_ResultTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Information);

            return base.OnFinishButtonClick();
        }

        private void browseBtn_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.DefaultExt = "CSV";
                dialog.Filter = Properties.Resources.FileOpenDialog_Csv_FilterString;

                // A cancelled dialog leaves the typed path as it was; the using block disposes the
                // dialog either way.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    fileNameTextBox.Text = dialog.FileName;
                }
            }
        }

        private void fileNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (ButtonState == null) return;

            // Kept in step with EnterPage as the path is typed or set by the browse button; before
            // the first EnterPage there is no button state to change.
            ButtonState.FinishButton = !String.IsNullOrWhiteSpace(fileNameTextBox.Text);
            OnUpdateButtonState();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.browseBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.FileImportPage_Message;
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileNameTextBox.Location = new System.Drawing.Point(16, 44);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new System.Drawing.Size(388, 20);
            this.fileNameTextBox.TabIndex = 0;
            this.fileNameTextBox.TextChanged += new System.EventHandler(this.fileNameTextBox_TextChanged);
            // 
            // browseBtn
            // 
            this.browseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.browseBtn.Location = new System.Drawing.Point(410, 42);
            this.browseBtn.Name = "browseBtn";
            this.browseBtn.Size = new System.Drawing.Size(34, 23);
            this.browseBtn.TabIndex = 1;
            this.browseBtn.Text = "...";
            this.browseBtn.UseVisualStyleBackColor = true;
            this.browseBtn.Click += new System.EventHandler(this.browseBtn_Click);
            // 
            // FileImportPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseBtn);
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "FileImportPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
