/*
 * Collects host names or IP addresses as multiline text and gates moving on: OnNextPageButtonClick
 * splits the text into non-empty lines, refuses more lines than NodeManager.MaxNodeCount, then
 * runs CheckHostName on each and stops at the first bad one, showing a warning. CheckHostName is
 * public and static, so ManualMacEdit uses the same check and messages for its single host.
 */
using media_transporter2.DataStructure;
using System;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page where host names or IP addresses are typed, one per line; the verify page
    /// queries each of them.
    /// </summary>
    public class ManualListPage : WizardPageBase
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox hostListTextBox;

        /// <summary>
        /// The typed text as it stands, lines separated by CR LF.
        /// </summary>
        public string StaticHostList
        {
            get { return hostListTextBox.Text; }
        }

        public ManualListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks one host name or IP address and tells the user why it can't be used.
        /// </summary>
        public static bool CheckHostName(string host)
        {
            // A valid name returns true with no message; every false return has shown exactly one
            // warning first.
            if (StbNodeInfo.IsValidHostName(host))
            {
                return true;
            }

            // IsValidHostName allows at most 63 characters.
            if (host.Length > 63)
            {
                MessageBox.Show(Properties.Resources.ToolongForHostOrIPMessage + "\n" + host, Properties.Resources.InvalidCharactorForHostOrIPTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Any other rejection of 63 characters or fewer is reported as a character
                // problem, with the host on its own line under the message.
                MessageBox.Show(Properties.Resources.InvalidCharactorForHostOrIPMessage + "\n" + host, Properties.Resources.InvalidCharactorForHostOrIPTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return false;
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            // Next is offered only when the text has something besides white space, and Finish
            // stays off on this page.
            currentButtonState.NextButton = !String.IsNullOrWhiteSpace(StaticHostList);
            currentButtonState.FinishButton = false;
            OnUpdateButtonState();
        }

        public override string GetBackPageName()
        {
            return AddNodeDefines.Page_Method;
        }

        public override string GetNextPageName()
        {
            return AddNodeDefines.Page_Verify;
        }

        public override bool OnNextPageButtonClick()
        {
            // The same split as the verify page, so each checked line is one query.
            string[] hostList = StaticHostList.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Empty lines are dropped by the split, so a\r\n\r\nb counts as 2 hosts; a line of
            // only spaces is kept and counted.
            if (hostList.Length > NodeManager.MaxNodeCount)
            {
                MessageBox.Show(Properties.Resources.ToomanyHostOrIPMessage, Properties.Resources.ToomanyHostOrIPTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            foreach (var host in hostList)
            {
                // Lines are checked in order; the first failure returns false, so later lines are
                // neither checked nor reported.
                if (!CheckHostName(host))
                {
                    return false;
                }
            }

            return base.OnNextPageButtonClick();
        }

        private void hostListTextBox_TextChanged(object sender, EventArgs e)
        {
            // No state is held before the page is first entered.
            if (ButtonState == null) return;

            ButtonState.NextButton = !String.IsNullOrWhiteSpace(StaticHostList);
            OnUpdateButtonState();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.hostListTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.ManualListPage_Message;
            // 
            // hostListTextBox
            // 
            this.hostListTextBox.AcceptsReturn = true;
            this.hostListTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hostListTextBox.Location = new System.Drawing.Point(16, 40);
            this.hostListTextBox.Multiline = true;
            this.hostListTextBox.Name = "hostListTextBox";
            this.hostListTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.hostListTextBox.Size = new System.Drawing.Size(428, 196);
            this.hostListTextBox.TabIndex = 0;
            this.hostListTextBox.TextChanged += new System.EventHandler(this.hostListTextBox_TextChanged);
            // 
            // ManualListPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hostListTextBox);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "ManualListPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
