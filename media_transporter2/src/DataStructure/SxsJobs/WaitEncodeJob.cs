/*
 * Scheduler job that holds back a package's transfer until its conversion is done. A Ready package
 * completes at once. For a package still waiting for conversion, the job marks itself for pause,
 * reports TP_INTERRUPT, queues the conversion at high priority, and resumes on the package's next
 * status change. Any other status ends the job with TP_INTERRUPT.
 */
using System;
using media_transporter2.DataStructure;
using MvdsRpc;
using MvdsRpc.Scheduler;

namespace media_transporter2.DataStructure.SxsJobs
{
    class WaitEncodeJob : SxTpJobBase
    {
        private Package package;

        public WaitEncodeJob(int priority, Project project, StbNodeInfo targetNode, Package package)
            : base(priority, project, targetNode)
        {
            this.package = package;
        }

        public override string ToString()
        {
            return string.Format("SxsJob #{0} WaitEncodeJob", Id);
        }

        public override void JobMain(object state)
        {
            base.JobMain(state);

            if (package.Status == ContentRecordStatus.Ready)
            {
                // completed
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.SUCCESS, this)
                    );
                return;
            }
            else if (package.Status == ContentRecordStatus.WaitTranscode)
            {
                package.StatusChanged += package_StatusChanged;

                // The handler is attached before the conversion is queued, so a status change
                // raised once the work is queued is not missed.
                this.IsPausePending = true;
                this.IsCancelPending = false;
                // pause
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.TP_INTERRUPT, this)
                    );
                myProject.ConvertCFMgr.AddConvertQueueByPackageID(myProject, package.Id,
                                            global::media_transporter2.Properties.Settings.Default.Convert_PriorityHigh);
            }
            else
            {
                // cancel
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.TP_INTERRUPT, this)
                    );
                return;
            }
        }

        /// <summary>
        /// Resumes on any status change, not only on Ready. It unsubscribes first, so one change
        /// resumes the job once.
        /// </summary>
        private void package_StatusChanged(object sender, EventArgs e)
        {
            package.StatusChanged -= package_StatusChanged;
            Resume();
        }

        /// <summary>
        /// Unlike the base class, this sets no pending flag. While running or paused, it unhooks
        /// the status handler and reports TP_INTERRUPT itself; it returns true in every case.
        /// </summary>
        public override bool Cancel()
        {
            if (IsProcessing || State == SxsJobState.Paused)
            {
                package.StatusChanged -= package_StatusChanged;
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.TP_INTERRUPT, this)
                    );
            }
            return true;
        }
    }
}
