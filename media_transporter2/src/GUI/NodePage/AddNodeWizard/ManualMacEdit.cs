/*
 * Adds one device from a typed MAC address and host name without querying it: OnFinishButtonClick
 * trims both fields, checks the MAC for emptiness and format and the host with
 * ManualListPage.CheckHostName, and only then passes a new StbNodeInfo to the project's
 * NodeManager with the local node pool. Each failed check shows a warning, focuses the field at
 * fault and returns false before the base Finish handler runs.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using System;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page where a device is entered by hand as a MAC address and a host name or IP
    /// address, so that a device that does not answer now can be added; Finish adds it.
    /// </summary>
    public class ManualMacEdit : WizardPageBase
    {
        Project myProject;

        private System.Windows.Forms.Label macLabel;
        private System.Windows.Forms.TextBox macTextBox;
        private System.Windows.Forms.Label hostLabel;
        private System.Windows.Forms.TextBox hostTextBox;

        public ManualMacEdit(Project project)
        {
            myProject = project;

            InitializeComponent();

            // Label captions come from resources and are set after InitializeComponent, which
            // leaves them unset.
            macLabel.Text = Properties.Resources.Column_MacAddr;
            hostLabel.Text = Properties.Resources.Node_Property_HostName;
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            currentButtonState.FinishButton = true;
            OnUpdateButtonState();
        }

        public override string GetBackPageName()
        {
            return AddNodeDefines.Page_Method;
        }

        public override bool OnFinishButtonClick()
        {
            var pair = new MacHostPair(macTextBox.Text.Trim(), hostTextBox.Text.Trim());

            // The empty case is checked before parsing so the user sees the empty-field message
            // rather than the format one; both share one caption.
            if (pair.MacAddress.Length == 0)
            {
                MessageBox.Show(Properties.Resources.MacAddress_EmptyAlert, Properties.Resources.MacAddress_EmptyCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                macTextBox.Focus();
                return false;
            }

            MacAddress mac;
            if (!MacAddress.TryParse(pair.MacAddress, out mac))
            {
                MessageBox.Show(Properties.Resources.MacAddress_InvalidFormat, Properties.Resources.MacAddress_EmptyCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                macTextBox.Focus();
                return false;
            }

            if (!ManualListPage.CheckHostName(pair.IpOrHost))
            {
                hostTextBox.Focus();
                return false;
            }

            // A device already in the project, or one past the limit, is not added.
            myProject.NodeMgr.AddNode(new StbNodeInfo(mac, pair.IpOrHost), myProject.LocalNodePool);

            return base.OnFinishButtonClick();
        }

        /// <summary>
        /// The MAC box takes at most 17 characters, the length of six two-digit groups with five
        /// separators (6 × 2 + 5).
        /// </summary>
        private void InitializeComponent()
        {
            this.macLabel = new System.Windows.Forms.Label();
            this.macTextBox = new System.Windows.Forms.TextBox();
            this.hostLabel = new System.Windows.Forms.Label();
            this.hostTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // macLabel
            // 
            this.macLabel.AutoSize = true;
            this.macLabel.Location = new System.Drawing.Point(16, 16);
            this.macLabel.Name = "macLabel";
            // 
            // macTextBox
            // 
            this.macTextBox.Location = new System.Drawing.Point(16, 36);
            this.macTextBox.MaxLength = 17;
            this.macTextBox.Name = "macTextBox";
            this.macTextBox.Size = new System.Drawing.Size(200, 20);
            this.macTextBox.TabIndex = 0;
            // 
            // hostLabel
            // 
            this.hostLabel.AutoSize = true;
            this.hostLabel.Location = new System.Drawing.Point(16, 72);
            this.hostLabel.Name = "hostLabel";
            // 
            // hostTextBox
            // 
            this.hostTextBox.Location = new System.Drawing.Point(16, 92);
            this.hostTextBox.Name = "hostTextBox";
            this.hostTextBox.Size = new System.Drawing.Size(300, 20);
            this.hostTextBox.TabIndex = 1;
            // 
            // ManualMacEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hostTextBox);
            this.Controls.Add(this.hostLabel);
            this.Controls.Add(this.macTextBox);
            this.Controls.Add(this.macLabel);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "ManualMacEdit";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
