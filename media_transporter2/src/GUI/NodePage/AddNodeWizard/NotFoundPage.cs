/*
 * Shows one resource message on a page that fills the wizard. Entering it enables only Back and
 * Cancel and refreshes the buttons, and Back follows the rule that ResultListPage shares.
 */
using System;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page shown when the search or the verify page found no device to add; only Back and
    /// Cancel lead on.
    /// </summary>
    public class NotFoundPage : WizardPageBase
    {
        private System.Windows.Forms.Label label1;

        public NotFoundPage()
        {
            InitializeComponent();
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            currentButtonState.FinishButton = false;
            OnUpdateButtonState();
        }

        public override string GetBackPageName()
        {
            // Both follow-up pages use one rule, so a failed manual check returns to the typed
            // hosts and a failed search returns to the method page.
            return ResultListPage.GetBackPageName(PrevPage);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.NotFoundPage_Message;
            // 
            // NotFoundPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "NotFoundPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
