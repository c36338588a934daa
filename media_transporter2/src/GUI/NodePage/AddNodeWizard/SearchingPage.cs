/*
 * Runs a timed search. Entering the page resets the message and the progress bar and starts the
 * timer, and each tick recounts the accepted, unregistered nodes in the project's local node pool
 * and advances the bar. When the bar is full, SearchComplete stops the timer, turns those nodes
 * into StbNodeInfo entries in the constructor's list and asks the wizard to move on by itself.
 * Back and Cancel stop the timer first.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    /// <summary>
    /// Wizard page that searches the network: for a few seconds it watches the project's node
    /// pool, which the information packets of the players fill, then keeps the compatible players
    /// not yet in the project and moves on by itself.
    /// </summary>
    public class SearchingPage : WizardPageBase
    {
        Project myProject;
        /// <summary>
        /// Cleared and refilled by SearchComplete; GetNextPageName picks the next page from its
        /// count.
        /// </summary>
        List<StbNodeInfo> myNodeList;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label foundMsgLabel;
        private System.Windows.Forms.Timer searchTimer;

        public SearchingPage(List<StbNodeInfo> nodeList, Project project)
        {
            myProject = project;
            myNodeList = nodeList;

            InitializeComponent();
        }

        /// <summary>
        /// The nodes the verify page accepts that are not yet registered.
        /// </summary>
        private List<NodeInfo> GetNewNodes()
        {
            // Two filters apply in turn: first the nodes the verify page would accept, then only
            // those whose MAC address matches no node already in NodeManager. With pool entries A,
            // B and C, where B is registered and C is not accepted, the result is A alone.
            return myProject.LocalNodePool.Where(node => StaticNodeVerifyPage.IsAcceptedNode(node, myProject)).
                            Where(node => myProject.NodeMgr.Nodes.FirstOrDefault(nnode => nnode.MacAddr.Equals(node.MacAddr)) == null).ToList();
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            currentButtonState.FinishButton = false;
            OnUpdateButtonState();

            // Resetting here makes every entry, including one after Back, start from an empty
            // message and progress 0.
            foundMsgLabel.Text = "";
            progressBar1.Value = 0;
            searchTimer.Start();
        }

        public override string GetBackPageName()
        {
            return AddNodeDefines.Page_Method;
        }

        public override string GetNextPageName()
        {
            // No new node leads to the not-found page, while three found nodes, for example, lead
            // to the result list.
            if (myNodeList.Count == 0)
            {
                return AddNodeDefines.Page_None;
            }

            return AddNodeDefines.Page_Result;
        }

        public override bool OnBackPageButtonClick()
        {
            // Stopped before leaving, otherwise a later tick could still reach SearchComplete and
            // move the wizard away from the page the user chose.
            searchTimer.Stop();

            return base.OnBackPageButtonClick();
        }

        public override bool OnCancelButtonClick()
        {
            searchTimer.Stop();

            return base.OnCancelButtonClick();
        }

        private void SearchComplete()
        {
            // Stopped first, so no further tick runs while the list is rebuilt and the page
            // changes.
            searchTimer.Stop();

            myNodeList.Clear();
            foreach (NodeInfo node in GetNewNodes())
            {
                // A found node is known by its address; NodeManager links it to the pool entry
                // when it is added.
                StbNodeInfo snode = new StbNodeInfo(node.MacAddr, node.IpAddress.ToString());
                snode.Model = node.Model;
                snode.Type = node.Type;
                snode.IsDiscovered = true;
                myNodeList.Add(snode);
            }

            ButtonState.NextButton = true;
            OnUpdateButtonState();

            OnMovePageRequest(GetNextPageName());
        }

        private void searchTimer_Tick(object sender, EventArgs e)
        {
            var cnt = GetNewNodes().Count;
            // The message appears only once something is found and keeps the latest count; the bar
            // advances either way.
            if (cnt > 0)
            {
                foundMsgLabel.Text = String.Format(Properties.Resources.SearchingPage_FoundMessage, cnt);
            }

            progressBar1.PerformStep();

            if (progressBar1.Value >= progressBar1.Maximum)
            {
                SearchComplete();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container also disposes searchTimer, which was created in it.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.foundMsgLabel = new System.Windows.Forms.Label();
            this.searchTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.SearchingPage_SearchingMessage;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(16, 48);
            this.progressBar1.Maximum = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(428, 20);
            this.progressBar1.Step = 1;
            // 
            // foundMsgLabel
            // 
            this.foundMsgLabel.AutoSize = true;
            this.foundMsgLabel.Location = new System.Drawing.Point(16, 80);
            this.foundMsgLabel.Name = "foundMsgLabel";
            // 
            // searchTimer
            // 
            // 50 steps of 100 ms: the search watches the pool for five seconds.
            this.searchTimer.Interval = 100;
            this.searchTimer.Tick += new System.EventHandler(this.searchTimer_Tick);
            // 
            // SearchingPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.foundMsgLabel);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "SearchingPage";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
