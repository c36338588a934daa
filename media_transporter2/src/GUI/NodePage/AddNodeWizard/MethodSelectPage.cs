using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// First wizard page: chooses how devices are added, which decides the next page.
    /// </summary>
    public class MethodSelectPage : WizardPageBase
    {
        List<StbNodeInfo> myNodeList;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton searchRadio;
        private System.Windows.Forms.RadioButton manualRadio;
        private System.Windows.Forms.RadioButton importRadio;
        private System.Windows.Forms.RadioButton macRadio;
        private System.Windows.Forms.RadioButton debugRadio;

        public MethodSelectPage(List<StbNodeInfo> nodeList)
        {
            myNodeList = nodeList;

            InitializeComponent();

#if DEBUG
            debugRadio.Visible = true;
#endif
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = false;
            currentButtonState.NextButton = true;
            currentButtonState.FinishButton = false;
            OnUpdateButtonState();
        }

        public override string GetNextPageName()
        {
            if (manualRadio.Checked)
            {
                return AddNodeDefines.Page_Manual;
            }
            if (importRadio.Checked)
            {
                return AddNodeDefines.Page_Import;
            }
            if (macRadio.Checked)
            {
                return AddNodeDefines.Page_ManualMacEdit;
            }
            if (debugRadio.Checked)
            {
                return AddNodeDefines.Page_Debug;
            }
            return AddNodeDefines.Page_Search;
        }

        public override bool OnNextPageButtonClick()
        {
            // Every way starts from an empty list, so devices of an earlier try are not added.
            myNodeList.Clear();

            return base.OnNextPageButtonClick();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.searchRadio = new System.Windows.Forms.RadioButton();
            this.manualRadio = new System.Windows.Forms.RadioButton();
            this.importRadio = new System.Windows.Forms.RadioButton();
            this.macRadio = new System.Windows.Forms.RadioButton();
            this.debugRadio = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.MethodSelectPage_Message;
            // 
            // searchRadio
            // 
            this.searchRadio.AutoSize = true;
            this.searchRadio.Checked = true;
            this.searchRadio.Location = new System.Drawing.Point(32, 48);
            this.searchRadio.Name = "searchRadio";
            this.searchRadio.TabIndex = 0;
            this.searchRadio.TabStop = true;
            this.searchRadio.Text = Properties.Resources.MethodSelectPage_Search;
            // 
            // manualRadio
            // 
            this.manualRadio.AutoSize = true;
            this.manualRadio.Location = new System.Drawing.Point(32, 76);
            this.manualRadio.Name = "manualRadio";
            this.manualRadio.TabIndex = 1;
            this.manualRadio.Text = Properties.Resources.MethodSelectPage_Manual;
            // 
            // importRadio
            // 
            this.importRadio.AutoSize = true;
            this.importRadio.Location = new System.Drawing.Point(32, 104);
            this.importRadio.Name = "importRadio";
            this.importRadio.TabIndex = 2;
            this.importRadio.Text = Properties.Resources.MethodSelectPage_Import;
            // 
            // macRadio
            // 
            this.macRadio.AutoSize = true;
            this.macRadio.Location = new System.Drawing.Point(32, 132);
            this.macRadio.Name = "macRadio";
            this.macRadio.TabIndex = 3;
            this.macRadio.Text = Properties.Resources.MethodSelectPage_MacAddress;
            // 
            // debugRadio
            // 
            this.debugRadio.AutoSize = true;
            this.debugRadio.Location = new System.Drawing.Point(32, 160);
            this.debugRadio.Name = "debugRadio";
            this.debugRadio.TabIndex = 4;
            this.debugRadio.Text = Properties.Resources.MethodSelectPage_Debug;
            this.debugRadio.Visible = false;
            // 
            // MethodSelectPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.debugRadio);
            this.Controls.Add(this.macRadio);
            this.Controls.Add(this.importRadio);
            this.Controls.Add(this.manualRadio);
            this.Controls.Add(this.searchRadio);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "MethodSelectPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
