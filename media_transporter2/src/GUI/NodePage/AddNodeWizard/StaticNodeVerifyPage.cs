/*
 * Wizard page that checks host names typed on the previous ManualListPage. On entry it queues one
 * GetNodeList RPC job per non-empty line on its own SxsScheduler, and the replies are collected
 * into collectionForVerify. Each completed or canceled job advances the progress bar by one step.
 * When the bar reaches the line count, SearchComplete runs: it filters the replies with
 * IsAcceptedNode and skips MACs the project already has. It then fills the caller's node list with
 * new StbNodeInfo entries and requests the next page itself. Back and Cancel cancel all queued
 * jobs, and Dispose releases the scheduler.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using MvdsRpc.Scheduler;
using MvdsRpc.SxRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.GUI.NodePage.AddNodeWizard
{
    public class StaticNodeVerifyPage : WizardPageBase
    {
        Project myProject;
        /// <summary>
        /// Caller-owned list that SearchComplete clears and refills in place; it is this page's
        /// result.
        /// </summary>
        List<StbNodeInfo> myNodeList;
        /// <summary>
        /// Replaced on every EnterPage, so a second visit starts with no replies.
        /// </summary>
        NodeInfoCollection collectionForVerify;

        protected SxsScheduler scheduler = null;

        private bool disposed;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label foundMsgLabel;

        /// <summary>
        /// Priority given to every node-check job this page queues.
        /// </summary>
        private static readonly int NODE_CHECK_JOB_PRIORITY = 20;

        /// <summary>
        /// Returns every reply collected, including nodes that IsAcceptedNode would reject.
        /// </summary>
        public NodeInfoCollection VerifiedCollection
        {
            get { return collectionForVerify; }
        }

        public StaticNodeVerifyPage(List<StbNodeInfo> nodeList, Project project)
        {
            myProject = project;
            myNodeList = nodeList;
            collectionForVerify = new NodeInfoCollection();
            scheduler = new SxsScheduler();

            InitializeComponent();

            scheduler.StartProcess(10);

            scheduler.OnJobStateChangeEvent += scheduler_OnJobStateChangeEvent;

        }

        public void AddNodeInformationQueryJob(string hostname, NodeInfoCollection resultCollection)
        {
            NodeInfo target = new NodeInfo();
            target.Type = NodeType.Proxy;
            target.HostName = hostname;
            target.Routing.SetStaticEntry();
            target.MacAddr.i64 = 0xf00dface00000280; // Default MAC address

            GetNodeList req = new GetNodeList(target);
            req.SetTimeout();
            SxRpcJob job = new SxRpcJob(NODE_CHECK_JOB_PRIORITY, req);
            job.RetryLimit = 0;
            // Subscribed before AddNewJob, so a reply arriving quickly still reaches the
            // collection.
            req.UpdateNodeInformationEvent += resultCollection.GetNodeList_Callback;

            scheduler.AddNewJob(job);
        }

        public override void EnterPage(WizardButtonStates currentButtonState, WizardPageBase prevPage)
        {
            base.EnterPage(currentButtonState, prevPage);
            currentButtonState.CancelButton = true;
            currentButtonState.BackButton = true;
            currentButtonState.NextButton = false;
            currentButtonState.FinishButton = false;
            OnUpdateButtonState();

            var listPage = prevPage as ManualListPage;
            // The host list is read from the previous page, so any other predecessor is rejected.
            if (listPage == null) throw new Exception("Prev page must ManualListPage!");

            collectionForVerify = new NodeInfoCollection();
            // Splitting on both CR and LF with empty entries removed turns "a\r\n\r\nb" into
            // ["a","b"]. Duplicate lines are kept and queued as separate jobs.
            string[] ipList = listPage.StaticHostList.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var ip in ipList)
            {
                AddNodeInformationQueryJob(ip, collectionForVerify);
            }

            foundMsgLabel.Text = "";

            progressBar1.Value = 0;
            // One step per job, so the bar fills exactly when every queued job has completed or
            // been canceled.
            progressBar1.Maximum = ipList.Length;
        }
        public override string GetBackPageName()
        {
            return AddNodeDefines.Page_Manual;
        }

        public override string GetNextPageName()
        {
            // １件もなかったらFinishButtonへ
            if (myNodeList.Count == 0)
            {
                // No new nodes were found, so the wizard skips the result page.
                return AddNodeDefines.Page_None;
            }

            return AddNodeDefines.Page_Result;
        }

        public override bool OnBackPageButtonClick()
        {
            scheduler.CancelAllJobs();

            return base.OnBackPageButtonClick();
        }

        public override bool OnCancelButtonClick()
        {
            scheduler.CancelAllJobs();

            return base.OnCancelButtonClick();
        }

        /// <summary>
        /// Keeps STB or Proxy nodes with SxRpc major version 2, whose MultiLayer flag matches the
        /// project setting, that are reachable directly and are E-models. The found count, the
        /// result list and the network search all use this one rule.
        /// </summary>
        internal static bool IsAcceptedNode(NodeInfo node, Project project)
        {
            return (node.Type == NodeType.STB || node.Type == NodeType.Proxy)
                && node.SxRpcVersion.GetMajorVersion() == 2 && project.Config.MultiLayerSupport == ((node.StbFeature & StbFeatureFlag.MultiLayer) == StbFeatureFlag.MultiLayer) && node.Routing.IsRemoteNode == false
                && StbNodeInfo.CheckIsEmodel(node.Model);
        }

        private void SearchComplete()
        {
            // グリッド表示データを削除
            myNodeList.Clear();
            foreach (NodeInfo node in collectionForVerify.Where(node => IsAcceptedNode(node, myProject)))
            {
                // 登録済みの機器と照合して、未登録だったら抽出
                if (myProject.NodeMgr.Nodes.FirstOrDefault(nnode => nnode.MacAddr.Equals(node.MacAddr)) == null)
                {
                    // Alias keeps the name the user typed, while HostName takes the node's
                    // preferred route hostname.
                    StbNodeInfo snode = new StbNodeInfo(node);
                    snode.Alias = node.HostName;
                    snode.HostName = node.GetPreferedRouteHostname();
                    snode.IsDiscovered = false;
                    myNodeList.Add(snode);
                }
            }

            ButtonState.NextButton = true;
            OnUpdateButtonState();

            // Moves on automatically once the search ends, with no click on Next needed.
            OnMovePageRequest(GetNextPageName());
        }

        private void scheduler_OnJobStateChangeEvent(object sender, SxrpcSchedulerEventArgs e)
        {
            if (e.Code == SxrpcSchedulerEventCode.JobCompleted ||
                e.Code == SxrpcSchedulerEventCode.JobCanceled)
            {
                // Counted before the UI call and including already registered nodes, so the label
                // can show more than SearchComplete adds.
                var cnt = collectionForVerify.Count(node => IsAcceptedNode(node, myProject));
                // Control updates must run on the UI thread, so the work is marshalled with
                // Invoke.
                this.Invoke(new MethodInvoker(delegate ()
                {
                    if (cnt > 0)
                    {
                        foundMsgLabel.Text = String.Format(Properties.Resources.SearchingPage_FoundMessage, cnt);
                    }

                    // Canceled jobs also step the bar, so failed hosts still let the search reach
                    // completion.
                    progressBar1.PerformStep();

                    if (progressBar1.Value >= progressBar1.Maximum)
                    {
                        SearchComplete();
                    }
                }));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a repeated Dispose releasing the scheduler and components twice.
            if (disposed) return;

            if (disposing)
            {
                if (scheduler != null)
                {
                    scheduler.Dispose();
                    // Nulled so the Dispose(true) branch does not touch the scheduler again.
                    scheduler = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
            disposed = true;
        }

        /// <summary>
        /// The Maximum of 50 set here is overwritten with the host count in EnterPage.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StaticNodeVerifyPage));
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.foundMsgLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Maximum = 50;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Step = 1;
            // 
            // foundMsgLabel
            // 
            resources.ApplyResources(this.foundMsgLabel, "foundMsgLabel");
            this.foundMsgLabel.Name = "foundMsgLabel";
            // 
            // StaticNodeVerifyPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.foundMsgLabel);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Name = "StaticNodeVerifyPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
