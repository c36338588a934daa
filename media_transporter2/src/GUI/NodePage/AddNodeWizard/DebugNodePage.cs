/*
 * Adds test devices in one step from the wizard: the count chosen in the spinner drives a loop in
 * OnFinishButtonClick that builds MAC addresses from DEBUG_MAC_BASE upward and hands each to the
 * NodeManager until enough were accepted or the device limit is hit.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using System;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Debug wizard page: Finish adds the given number of test devices with consecutive locally
    /// administered MAC addresses, left unlinked from the node pool.
    /// </summary>
    public class DebugNodePage : WizardPageBase
    {
        NodeManager myNodeMgr;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown countUpDown;

        private static readonly ulong DEBUG_MAC_BASE = 0x020000000000;

        public DebugNodePage(NodeManager nodeMgr)
        {
            myNodeMgr = nodeMgr;

            InitializeComponent();

            // The spinner's top equals the device limit, and its designer minimum is 1, so at
            // least one device is always asked for and never more than can fit.
            countUpDown.Maximum = NodeManager.MaxNodeCount;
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
            int added = 0;
            myNodeMgr.SuspendRecordUpdateEvent(true);
            // MACs already in the project are skipped, so the count is reached while there is room.
            for (ulong i = 0; added < countUpDown.Value && myNodeMgr.Nodes.Count < NodeManager.MaxNodeCount; i++)
            {
                MacAddress mac = new MacAddress();
                // i counts tried addresses, not added ones: if DEBUG_MAC_BASE + 0 is already
                // present and 3 are asked for, tries 0 to 3 give three additions at +1, +2 and +3.
                mac.i64 = DEBUG_MAC_BASE + i;
                // The MAC's own text, without separators, serves as the host name.
                if (myNodeMgr.AddNode(new StbNodeInfo(mac, mac.ToStringWithoutSeparator())))
                {
                    added++;
                }
            }
            myNodeMgr.SuspendRecordUpdateEvent(false);

            return base.OnFinishButtonClick();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.countUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.countUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.DebugNodePage_Message;
            // 
            // countUpDown
            // 
            this.countUpDown.Location = new System.Drawing.Point(16, 40);
            this.countUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.countUpDown.Name = "countUpDown";
            this.countUpDown.Size = new System.Drawing.Size(100, 20);
            this.countUpDown.TabIndex = 0;
            this.countUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // DebugNodePage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.countUpDown);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "DebugNodePage";
            this.Size = new System.Drawing.Size(460, 250);
            ((System.ComponentModel.ISupportInitialize)(this.countUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
