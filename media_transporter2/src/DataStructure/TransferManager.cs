/*
 * Drives content transfers, clock synchronisation, status refreshes and monitor control for a
 * loaded project's set-top nodes by building job chains for one SxsScheduler and reacting to that
 * scheduler's job-state events. StartTransfer and EnterAutomaticTransferMode start one chain per
 * node: wait for encoding and export the package, query storage and the remote file list, work out
 * a diff, then write files, optionally verify hashes and restart monitoring. Job completions,
 * failures, retries, cancels and login failures come back through scheduler_OnJobStateChangeEvent,
 * which either moves the node's chain on or ends its session. Separate counters track open
 * transfer and sync sessions and raise AllSessionEnd when both reach zero, and a DeviceLog per MAC
 * records each session and is disposed when it ends. AfterProjectLoad has to run first, because
 * almost every path reads the stored project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using media_transporter2.Converter;
using media_transporter2.DataStructure.SxsJobs;
using media_transporter2.GUI;
using MvdsRpc;
using MvdsRpc.Scheduler;
using MvdsRpc.SxRpc;
using MvdsRpc.Utilities;

namespace media_transporter2.DataStructure
{
    public class TransferManager : ManagerBase, IDisposable
    {
        /// <summary>
        /// Priorities handed to the job constructors: conversion jobs use 80 and the export job 81,
        /// status checks and clock sync 90 with the second sync command at 91, transfer chains 100
        /// and DNS lookups 200.
        /// </summary>
        private static readonly int CONVERT_JOB_PRIORITY = 80;
        private static readonly int CHECK_JOB_PRIORITY = 90;
        private static readonly int TRANSFER_JOB_PRIORITY = 100;
        private static readonly int DNS_RESOLVE_JOB_PRIORITY = 200;

        /// <summary>
        /// Raised with the complete and fail counts once the last open transfer session and the
        /// last open sync session have both ended. It is raised from ReportTransferSessionEnd(bool)
        /// or ReportSyncSessionEnd.
        /// </summary>
        public event EventHandler<SessionEndEventArgs> AllSessionEnd;

        /// <summary>
        /// Raised with a node's MAC whenever its transfer state, status or progress bytes change,
        /// including every progress callback while a file is being written.
        /// </summary>
        public event EventHandler<TransferProgressUpdateEventArgs> TransferProgressUpdate;

        /// <summary>
        /// Set by AfterProjectLoad. It supplies the configuration, package and node managers,
        /// ShortId and the project directory to nearly every method, so calling those methods
        /// earlier would dereference null.
        /// </summary>
        protected Project myProject;

        /// <summary>
        /// The single scheduler that runs the job chains built here. Its OnJobStateChangeEvent is
        /// handled by scheduler_OnJobStateChangeEvent.
        /// </summary>
        protected SxsScheduler scheduler;

        /// <summary>
        /// Open transfer sessions. It goes up once for each package accepted by StartTransferSingle
        /// and down in ReportTransferSessionEnd(bool), which ignores the call once the count is
        /// zero.
        /// </summary>
        private int queueCount;
        /// <summary>
        /// A session counts as complete only when it ends with StbNodeStatus.Complete; every other
        /// end of a counted session adds to failCount.
        /// </summary>
        private int completeCount;
        private int failCount;
        /// <summary>
        /// Open clock-sync sessions for nodes whose compatibility is TransferUnsupported.
        /// StartTimeSync raises it and ReportSyncSessionEnd lowers it.
        /// </summary>
        private int syncCount;
        /// <summary>
        /// Transfer window used by automatic mode. When it is enabled and the current time falls
        /// outside it, the first job of a sync or status chain is scheduled for the window's next
        /// start.
        /// </summary>
        private TransferTimePeriod transferTimeP;
        private bool transferTimeEnabled;
        /// <summary>
        /// Set through JobCancel and cleared by StartTransfer. While it is true, every scheduler
        /// event is handled as a cancel, and StartTimeSync and OnPrepareFileTransferTrigger end the
        /// node as Canceled instead of queuing jobs.
        /// </summary>
        private bool cancelOrder;

        public int QueueCount
        {
            get { return queueCount; }
        }

        public int CompleteCount
        {
            get { return completeCount; }
        }

        public int FailCount
        {
            get { return failCount; }
        }

        public int TotalCount
        {
            // Sum of open, completed and failed transfer sessions; sync sessions are not included.
            get { return (this.queueCount + this.completeCount + this.failCount); }
        }

        public TransferTimePeriod TransferTimePeriod
        {
            get
            {
                // Returns null unless automatic mode was entered with a period. ResetTransferState
                // turns the window off without clearing the stored period.
                if (!this.transferTimeEnabled)
                {
                    return null;
                }

                return this.transferTimeP;
            }
        }

        public bool JobCancel
        {
            // Only sets the flag; queued jobs are removed by CancelTransfer.
            set { this.cancelOrder = value; }
        }

        public TransferManager()
        {
            // The scheduler is created here but only started in AfterProjectLoad.
            scheduler = new SxsScheduler();

            deviceLogList = new Dictionary<string, DeviceLog>();
            deviceLogListLockObj = new object();
        }

        public override void AfterProjectLoad(Project project)
        {
            // The order matters: retry and timeout settings and zeroed counters are in place
            // before the handler is attached and before the scheduler is started with
            // MaxTransferSessions.
            myProject = project;

            SetTransferParams(myProject.Config);

            ResetTransferState();

            scheduler.OnJobStateChangeEvent += scheduler_OnJobStateChangeEvent;
            scheduler.StartProcess(project.Config.MaxTransferSessions);
        }

        private void SetTransferParams(Configuration conf)
        {
            // Copies the retry count and retry interval from the configuration, and passes
            // TransferTimeout as both timeout arguments of SxRpcRequest.SetDefaultTimeout.
            scheduler.CommunicationRetryCount = conf.TransferRetryTimes;
            scheduler.CommunicationRetryInterval = conf.TransferRetrySeconds;
            SxRpcRequest.SetDefaultTimeout(conf.TransferTimeout, conf.TransferTimeout);
        }

        public void ResetTransferState()
        {
            // Zeroes all four counters and turns off the transfer window. The event handler and
            // any queued jobs are left as they are.
            queueCount = 0;
            completeCount = 0;
            failCount = 0;
            syncCount = 0;
            transferTimeEnabled = false;
        }

        private void ReportAllTransferSessionEnd()
        {
            // Passes the final complete and fail counts; the counters are not reset here.
            if (AllSessionEnd != null)
            {
                AllSessionEnd(this, new SessionEndEventArgs(completeCount, failCount));
            }
        }

        public bool StartTransferSingle(StbNodeInfo node)
        {
            // Writes the transfer-start entry to the node's device log, which GetDeviceLog creates
            // on first use.
            this.DeviceLogWriteTransferStarted(node.MacAddr);

            int pkgId = node.AttachedPackageId;
            // A zero package id means no package is attached. Like an unknown id or a skipped
            // status, it returns false, and StartTransfer then does not count the node as started.
            if (pkgId == 0)
            {
                return false;
            }

            var targetPkg = myProject.PackageMgr.FirstOrDefault(p => p.Id == pkgId);
            if (targetPkg == null)
            {
                return false;
            }

            // Incomplete packages and packages with errors are skipped without counting; one still
            // waiting for conversion goes on, and WaitEncodeJob waits for it. Any status not
            // listed here throws.
            switch (targetPkg.Status)
            {
                case ContentRecordStatus.NotComplete:
                case ContentRecordStatus.HasError:
                    return false;

                case ContentRecordStatus.WaitTranscode:
                case ContentRecordStatus.Ready:
                    break;

                default:
                    throw new Exception("Invalid package status");
            }

            // The session is counted only once every check has passed. It is closed through
            // ReportTransferSessionEnd when its chain completes, fails or is canceled.
            queueCount++;
            ReportTransferStateUpdate(node, StbTransferState.WaitForEncode);

            // Clears progress totals left from an earlier session before the new chain begins.
            node.TransferInfo.Clear();

            WaitEncodeJob waitEncJob = new WaitEncodeJob(CONVERT_JOB_PRIORITY, myProject, node, targetPkg);
            ExportPackageJob expJob = new ExportPackageJob(CONVERT_JOB_PRIORITY + 1, myProject, node, pkgId);

            // The export job is chained after the wait job. The export job's completion leads to
            // OnExportComplete, while a canceled wait job ends the session as ErrLocalPackage.
            scheduler.AddChainedNewJobs(waitEncJob, expJob);

            return true;
        }

        protected StbNodeInfo[] PreAuthorization(StbNodeInfo[] targetNodes)
        {
            // Returns the input unchanged when no node needs authorization. Otherwise the progress
            // form runs first, and LoginForm is shown only for nodes the progress form left
            // unauthorized. Cancelling either dialog returns an empty array, which callers treat
            // as abandoning the whole request.
            if (!AuthorizationProgressForm.IsAuthorizationRequired(targetNodes))
            {
                return targetNodes;
            }

            var authReqNodes = AuthorizationProgressForm.FilterAuthorizationRequiredNodes(targetNodes);
            var authProgForm = new AuthorizationProgressForm(this.scheduler, authReqNodes);
            if (authProgForm.ShowDialog() == DialogResult.Cancel)
            {
                return new StbNodeInfo[0];
            }

            // Filtered again from the full list because the progress form may have authorized some
            // nodes. If none still need authorization, every node goes ahead.
            authReqNodes = AuthorizationProgressForm.FilterAuthorizationRequiredNodes(targetNodes);
            if (authReqNodes.Length == 0)
            {
                return targetNodes;
            }

            var loginForm = new LoginForm(this.scheduler, authReqNodes);
            if (loginForm.ShowDialog() == DialogResult.Cancel)
            {
                return new StbNodeInfo[0];
            }

            // After login, nodes that still require authorization are dropped. RefreshNodeStatus
            // and ControlCEC return such dropped nodes to Idle.
            return targetNodes.Where(node => !AuthorizationProgressForm.IsAuthorizationRequired(node)).ToArray();
        }

        public int StartTransfer(StbNodeInfo[] requestNodes)
        {
            // A new request clears any earlier cancel flag, so events for the new jobs are handled
            // normally.
            this.cancelOrder = false;

            // The thread count drops to zero while retry and timeout values are reapplied from the
            // current configuration, then returns to MaxTransferSessions, so configuration changes
            // are picked up at every start.
            scheduler.SetNumberOfThreads(0);
            SetTransferParams(myProject.Config);
            scheduler.SetNumberOfThreads(myProject.Config.MaxTransferSessions);

            var targetNodes = this.PreAuthorization(requestNodes);
            if (targetNodes.Length == 0)
            {
                // When authorization is cancelled nothing is counted. Nodes already showing
                // CheckStatusForTransfer are moved to Canceled for display only.
                foreach (var node in requestNodes)
                {
                    if (node.TransferState == StbTransferState.CheckStatusForTransfer)
                    {
                        ReportTransferStateUpdate(node, StbTransferState.Canceled);
                    }
                }

                return 0;
            }

            // Counts started sessions, both transfers and clock syncs. Example: three nodes, one
            // Ok with a Ready package, one OldFirmware and one TransferUnsupported, return 2; the
            // OldFirmware node ends uncounted with ErrOldFirmware.
            int startCount = 0;
            foreach (var node in targetNodes)
            {
                // Devices that are not E-models are rejected before the compatibility check and
                // end without touching any counter.
                if (!StbNodeInfo.CheckIsEmodel(node.Model))
                {
                    this.ClearTransferedPackageInfo(node);
                    this.ReportUncountedSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                    continue;
                }

                switch (node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport))
                {
                    case NodeCompatibilityState.Ok:
                        // A false return (no package, unknown package or skipped status) skips the
                        // increment below.
                        if (!this.StartTransferSingle(node))
                        {
                            continue;
                        }

                        break;

                    case NodeCompatibilityState.NotSupport:
                        this.ClearTransferedPackageInfo(node);
                        this.ReportUncountedSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                        continue;

                    case NodeCompatibilityState.OldFirmware:
                        this.ClearTransferedPackageInfo(node);
                        this.ReportUncountedSessionEnd(node, StbNodeStatus.ErrOldFirmware);
                        continue;

                    case NodeCompatibilityState.TransferUnsupported:
                        // Nodes that cannot receive transfers only get their clock set. This
                        // counts toward the return value and syncCount, not toward queueCount.
                        this.StartTimeSync(node);
                        break;

                    default:
                        // Any other compatibility value is skipped without a state change.
                        continue;
                }

                startCount++;
            }

            return startCount;
        }

        private void ReportUncountedSessionEnd(StbNodeInfo node, StbNodeStatus newStatus)
        {
            // Ends a node that never opened a session. Status and the Idle state are set and a
            // progress event is raised, but no counter or device log is touched.
            node.Status = newStatus;
            node.TransferState = StbTransferState.Idle;
            OnTransferProgressUpdate(node.MacAddr);
        }

        private void StartTimeSync(StbNodeInfo node)
        {
            // 時刻と残り容量確認のためのGetNodeStatusを実行する
            var jobs = new List<SxsJob>();

            // GetNodeStatus comes first and the clock command is chained after it. SetSystemTime
            // is used when the node supports it, SetTimeInfoPacket otherwise.
            jobs.Add(new SxRpcJob(CHECK_JOB_PRIORITY, new GetNodeStatus(node.SxrpcNode)));

            if (SetSystemTime.IsSupport(node.SxrpcNode))
            {
                jobs.Add(new SxRpcJob(CHECK_JOB_PRIORITY + 1, new SetSystemTime(node.SxrpcNode)));
            }
            else
            {
                jobs.Add(new SxRpcJob(CHECK_JOB_PRIORITY + 1, new SetTimeInfoPacket(node.SxrpcNode)));
            }

            if (transferTimeEnabled && !this.transferTimeP.IsInTimePeriod())
            {
                // 転送時刻の範囲外であれば、次回の範囲開始時刻に指定実行したいのでスケジューリング
                DateTime nextStart = this.transferTimeP.GetNextStartDateTime();
                // Only the first job gets the schedule; the clock command is chained behind it.
                jobs[0].SetSchedule(nextStart);
            }

            // Checked after the jobs are built: a pending cancel ends the node as Canceled instead
            // of queuing anything.
            if (this.cancelOrder)
            {
                this.ReportTransferSessionEnd(node, StbTransferState.Canceled);
                return;
            }

            // syncCount is raised before queuing, so that ReportSyncSessionEnd, called when the
            // chain ends, can bring it back to zero.
            this.syncCount++;
            this.ReportTransferStateUpdate(node, StbTransferState.WaitForSync);
            scheduler.AddChainedNewJobs(jobs.ToArray());
        }

        public bool CancelTransfer()
        {
            // 依頼した機材のうち、開始していない機材も解除し、依頼キューを破棄する
            scheduler.SetNumberOfThreads(0);
            // Threads are stopped around CancelAllJobs and then restored to MaxTransferSessions.
            // Node states change through any CancelJob events that follow, handled by
            // Scheduler_OnCanceled. The method returns true in every case.
            scheduler.CancelAllJobs();
            scheduler.SetNumberOfThreads(myProject.Config.MaxTransferSessions);

            return true;
        }

        public int EnterAutomaticTransferMode(TransferTimePeriod transferTimePeriod)
        {
            // A null period turns the window off, so StartTimeSync and EnqueueRetrieveStatusJob
            // schedule nothing. A non-null period turns the window on and queues a RescheduleJob
            // for it.
            if (transferTimePeriod == null)
            {
                this.transferTimeEnabled = false;
            }
            else
            {
                this.transferTimeEnabled = true;
                this.transferTimeP = transferTimePeriod;
                RescheduleJob.AddNextRescheduleJob(this.scheduler, this.transferTimeP);
            }

            // Only nodes flagged IsAutoTransferRequired are passed on. The return value is
            // StartTransfer's count of started sessions.
            var requestNodes = myProject.NodeMgr.Nodes.Where(node => node.IsAutoTransferRequired).ToArray();

            return StartTransfer(requestNodes);
        }

        protected StbNodeInfo GetStbNodeInfo(MacAddress mac)
        {
            // Linear search by MAC. It returns null when the node is not in the project, and the
            // event handlers then ignore the event.
            return myProject.NodeMgr.Nodes.FirstOrDefault(n => n.MacAddr.Equals(mac));
        }

        protected StbNodeInfo GetStbNodeInfo(SxsJob job)
        {
            {
                // SxRpc jobs are resolved through their request's MAC, and SxTp jobs carry the
                // node directly. Any other job type yields null, so handlers using this lookup
                // drop its events.
                SxRpcJob sxrpcJob = job as SxRpcJob;
                if (sxrpcJob != null)
                {
                    return GetStbNodeInfo(sxrpcJob.Request.Node.MacAddr);
                }
            }

            {
                SxTpJobBase sxtpJob = job as SxTpJobBase;
                if (sxtpJob != null)
                {
                    return sxtpJob.Node;
                }
            }

            return null;
        }

        private string GetDestinationContentsPath(StbNodeInfo stbNode)
        {
            // Example: a node with an SD slot gets /mnt/mmc/contents/, any other node
            // /mnt/usb/contents/.
            return this.GetDestinationDevicePath(stbNode) + "contents/";
        }

        private string GetDestinationDevicePath(StbNodeInfo stbNode)
        {
            // The StbFeature bit chooses the mount point. The storage queries and the package.txt
            // path are derived from the same choice.
            if ((stbNode.SxrpcNode.StbFeature & StbFeature.SDInsertionSlot) != 0)
            {
                return "/mnt/mmc/";
            }
            else
            {
                return "/mnt/usb/";
            }
        }

        // substep 1. process sxrpc request and parse response
        private void scheduler_OnJobStateChangeEvent(object sender, SxrpcSchedulerEventArgs e)
        {
            // While cancelOrder is set, the real event code is replaced by CancelJob, so a job
            // that completes or fails during a cancel is handled by Scheduler_OnCanceled. Codes
            // not listed below are ignored.
            SxrpcSchedulerEventCode ev = e.Code;

            if (this.cancelOrder)
            {
                ev = SxrpcSchedulerEventCode.CancelJob;
            }

            switch (ev)
            {
                case SxrpcSchedulerEventCode.RequestingJob:
                    Scheduler_OnRequestingJob(e.Job);
                    break;

                case SxrpcSchedulerEventCode.CompleteJob:
                    Scheduler_OnCompleteJob(e.Job);
                    break;

                case SxrpcSchedulerEventCode.FailedJob:
                    Scheduler_OnFailedJob(e.Job, e.SxRpcCode);
                    break;

                case SxrpcSchedulerEventCode.RetryQueuedJob:
                    Scheduler_OnRetryQueuedJob(e.Job);
                    break;

                case SxrpcSchedulerEventCode.CancelJob:
                    Scheduler_OnCanceled(e.Job);
                    break;

                case SxrpcSchedulerEventCode.LoginFail:
                    Scheduler_OnAuthFailed(e.Job);
                    break;
            }
        }

        private void Scheduler_OnRequestingJob(SxsJob job)
        {
            {
                // Runs as a job is about to start and only updates the displayed transfer state.
                // Among SxTp jobs, only ExportPackageJob moves the node to PrepareFiles.
                SxTpJobBase sxtpJob = job as SxTpJobBase;

                if (sxtpJob != null)
                {
                    if (sxtpJob.GetType() == typeof(ExportPackageJob))
                    {
                        this.ReportTransferStateUpdate(sxtpJob.Node, StbTransferState.PrepareFiles);
                    }

                    return;
                }
            }

            {
                SxRpcJob sxrpcJob = job as SxRpcJob;

                if (sxrpcJob != null)
                {
                    StbNodeInfo node = GetStbNodeInfo(sxrpcJob.Request.Node.MacAddr);
                    if (node == null)
                    {
                        return;
                    }

                    switch (sxrpcJob.Request.CommandId)
                    {
                        case SxRpcCommand.GetFileList:
                            // A node already in CheckStatus keeps that state; any other node moves
                            // to CheckStatusForTransfer.
                            if (node.TransferState != StbTransferState.CheckStatus)
                            {
                                this.ReportTransferStateUpdate(node, StbTransferState.CheckStatusForTransfer);
                            }

                            break;

                        case SxRpcCommand.WriteAllFile:
                            this.ReportTransferStateUpdate(node, StbTransferState.TransferInProgress);
                            break;

                        case SxRpcCommand.SetTimeInfoPacket:
                        case SxRpcCommand.SetSystemTime:
                            // The same clock commands open every transfer chain, so SyncTime is
                            // shown only for sync-only nodes.
                            if (node.CheckNodeCompatibility(this.myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
                            {
                                this.ReportTransferStateUpdate(node, StbTransferState.SyncTime);
                            }

                            break;
                    }

                    return;
                }
            }
        }

        private void Scheduler_OnCompleteJob(SxsJob job)
        {
            // A job whose state is Cancel is sent to the cancel handler even though it was
            // reported as complete.
            if (job.State == SxsJobState.Cancel)
            {
                this.Scheduler_OnCanceled(job);
                return;
            }

            {
                SxTpJobBase sxtpJob = job as SxTpJobBase;
                if (sxtpJob != null)
                {
                    var jobType = sxtpJob.GetType();
                    // Nothing to do for the wait job; the export job chained after it carries the
                    // session on.
                    if (jobType == typeof(WaitEncodeJob))
                    {
                    }
                    else if (jobType == typeof(ExportPackageJob))
                    {
                        // Each report job marks a stage. A finished export starts the status
                        // queries, the prepare report builds the transfer chain from the collected
                        // remote data, and the transfer report closes the session as Complete.
                        OnExportComplete(sxtpJob.Node);
                    }
                    else if (jobType == typeof(PrepareFileCompleteReportJob))
                    {
                        OnPrepareFileTransferTrigger(sxtpJob.Node);
                    }
                    else if (jobType == typeof(TransferCompleteReportJob))
                    {
                        OnTransferJobComplete(sxtpJob.Node);
                    }

                    return;
                }
            }

            {
                SxRpcJob sxrpcJob = job as SxRpcJob;

                if (sxrpcJob != null)
                {
                    StbNodeInfo node = GetStbNodeInfo(sxrpcJob.Request.Node.MacAddr);
                    if (node == null)
                    {
                        return;
                    }

                    switch (sxrpcJob.Request.CommandId)
                    {
                        case SxRpcCommand.GetStorageInfo:
                            OnStorageInfoReceived(node, sxrpcJob.Request as GetStorageInfo);
                            break;

                        case SxRpcCommand.GetFileList:
                            OnFileListReceived(node, sxrpcJob.Request as GetFileList);
                            break;

                        case SxRpcCommand.WriteAllFile:
                            // Advances the per-file progress counter and marks the local file name
                            // as done in the device log. With post-transfer hashing, each file
                            // completes a second time in OnFileHashReceived.
                            node.TransferInfo.OnCurrentFileTransferComplete();

                            {
                                var req = sxrpcJob.Request as WriteAllFile;
                                SetFileTransferComplete(node.MacAddr, System.IO.Path.GetFileName(req.GetLocalFilename()));
                            }

                            break;

                        case SxRpcCommand.ReadAllFile:
                            OnReadFileJobComplete(node, sxrpcJob.Request as ReadAllFile);
                            break;

                        case SxRpcCommand.GetFileHash:
                            // A false result means verification failed and the session has already
                            // ended as ErrVerifyFailure. Removing the linked jobs stops the rest
                            // of this node's chain.
                            if (!OnFileHashReceived(node, sxrpcJob.Request as GetFileHash))
                            {
                                // ファイル整合性が確認できないので、即座に打ち切り
                                scheduler.RemoveLinkedJobs(sxrpcJob);
                            }

                            break;

                        case SxRpcCommand.SetTimeInfoPacket:
                        case SxRpcCommand.SetSystemTime:
                            // For sync-only nodes the clock command is the last job, so its
                            // completion ends the sync session as SyncComplete. In transfer chains
                            // it is just one step.
                            if (node.CheckNodeCompatibility(this.myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
                            {
                                this.ReportTransferSessionEnd(node, StbNodeStatus.SyncComplete);
                            }

                            break;

                        case SxRpcCommand.GetLatestNodeStatus:
                            // The job itself is passed so that a disconnected monitor can have it
                            // cancelled.
                            OnGetLatestNodeStatusJobComplete(node, sxrpcJob.Request as GetLatestNodeStatus, job);
                            break;
                    }
                }
            }
        }

        private void Scheduler_OnFailedJob(SxsJob job, SxRpcResultCode code)
        {
            // Failures of jobs without a known node are ignored. The failure is logged before any
            // session is ended.
            StbNodeInfo node = GetStbNodeInfo(job);
            if (node == null)
            {
                return;
            }

            this.DeviceLogSetFailedJobInfo(node.MacAddr, job, new DeviceLogResultCode(code));

            {
                SxTpJobBase sxtpJob = job as SxTpJobBase;
                if (sxtpJob != null)
                {
                    // Among SxTp jobs, only an export failure ends the session; other SxTp
                    // failures are only logged.
                    if (sxtpJob.GetType() == typeof(ExportPackageJob))
                    {
                        ReportTransferSessionEnd(node, StbTransferState.ErrExportPackage);
                    }

                    return;
                }
            }

            switch (code)
            {
                // Contention is treated as storage that is not ready: the cached storage figures
                // are zeroed and the node is shown as holding no package.
                case SxRpcResultCode.Contention:
                    node.StorageAvailable = 0;
                    node.StorageCapacity = 0;
                    ClearTransferedPackageInfo(node);
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrStorageNotReady);
                    break;

                case SxRpcResultCode.IoError:
                    // An IoError on GetFileList still continues with whatever list the request
                    // holds, leading into the preparation chain. On ReadAllFile it means
                    // package.txt could not be read. For any other command it ends the session as
                    // ErrStorageIoError.
                    SxRpcJob sxrpcJob = job as SxRpcJob;
                    if (sxrpcJob != null)
                    {
                        if (sxrpcJob.Request.CommandId == SxRpcCommand.GetFileList)
                        {
                            this.OnFileListReceived(node, sxrpcJob.Request as GetFileList);
                            break;
                        }
                        else if (sxrpcJob.Request.CommandId == SxRpcCommand.ReadAllFile)
                        {
                            OnReadFileJob_FileNotFound(node);
                            break;
                        }
                    }

                    ReportTransferSessionEnd(node, StbNodeStatus.ErrStorageIoError);
                    break;

                case SxRpcResultCode.DeviceIoError:
                case SxRpcResultCode.FileNotFound:
                case SxRpcResultCode.AlreadyExists:
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrStorageIoError);
                    break;

                case SxRpcResultCode.QuotaExceeded:
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrStorageFull);
                    break;

                case SxRpcResultCode.RejectByUser:
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrRejectByUser);
                    break;

                // These protocol-level rejections end the node as an unsupported device and clear
                // its package info.
                case SxRpcResultCode.NotSupportVersion:
                case SxRpcResultCode.UnsupportedFeature:
                case SxRpcResultCode.BadRequest:
                case SxRpcResultCode.Forbidden:
                case SxRpcResultCode.NotFound:
                    this.ClearTransferedPackageInfo(node);
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                    break;

                // Unauthorized uses the transfer-state overload, so ErrAuthFail appears as the
                // node's state. Every code not listed becomes ErrCommunication.
                case SxRpcResultCode.Unauthorized:
                    this.ReportTransferSessionEnd(node, StbTransferState.ErrAuthFail);
                    break;

                default:
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrCommunication);
                    break;
            }
        }

        private void Scheduler_OnRetryQueuedJob(SxsJob job)
        {
            StbNodeInfo node = GetStbNodeInfo(job);
            if (node == null)
            {
                return;
            }

            // The retry is logged and shown as RetryQueued. For a sync-only node, a later cancel
            // from this state ends as ErrCommunication instead of SyncReady.
            DeviceLogWriteRetryJob(node.MacAddr, job);
            ReportTransferStateUpdate(node, StbTransferState.RetryQueued);
        }

        private void Scheduler_OnCanceled(SxsJob job)
        {
            StbNodeInfo node = GetStbNodeInfo(job);
            if (node == null)
            {
                // Cancels of jobs without a known node are ignored.
                return;
            }

            // 名前解決処理は通常の転送処理と切り離しているので、単体の処理としてキャンセルでログ記録しても意味がない
            if (job is DnsLookupJob)
            {
                return;
            }

            // 転送ジョブ内の各処理は前処理に失敗すると後続の処理をキャンセルするチェーンをしかけているので、このメソッドがキャンセル通知される
            this.DeviceLogSetFailedJobInfo(node.MacAddr, job, new DeviceLogResultCode(SxRpcResultCode.CancelJob));

            // A cancelled wait job means the package never became ready, reported as
            // ErrLocalPackage. Any other cancel becomes Canceled, which ReportTransferSessionEnd
            // drops unless the node is in an active state.
            if (job is WaitEncodeJob)
            {
                ReportTransferSessionEnd(node, StbTransferState.ErrLocalPackage);
            }
            else
            {
                ReportTransferSessionEnd(node, StbTransferState.Canceled);
            }
        }

        private void Scheduler_OnAuthFailed(SxsJob job)
        {
            // 認証失敗はキャンセルと同様に後続処理を止めるチェーンをしかけているので、このメソッドがコールされる

            if (job.IsSystemJob)
            {
                // Jobs flagged as system jobs are left alone; only node jobs end a session here.
                return;
            }

            StbNodeInfo node = GetStbNodeInfo(job);
            if (node == null)
            {
                return;
            }

            // Only an SxRpc request whose result is Unauthorized is treated as a login failure.
            // Any other result code, or a job that is not SxRpc (request is then null), ends as
            // Canceled.
            var request = (job as SxRpcJob)?.Request;
            if (request?.ResultCode == SxRpcResultCode.Unauthorized)
            {
                // The device log of a failed session needs the failed job, as in Scheduler_OnFailedJob.
                this.DeviceLogSetFailedJobInfo(node.MacAddr, job, new DeviceLogResultCode(SxRpcResultCode.Unauthorized));
                ReportTransferSessionEnd(node, StbTransferState.ErrAuthFail);
            }
            else
            {
                ReportTransferSessionEnd(node, StbTransferState.Canceled);
            }
        }

        private void OnExportComplete(StbNodeInfo node)
        {
            // The package is ready locally; the node waits in WaitForTransfer while the storage
            // and file-list queries run.
            ReportTransferStateUpdate(node, StbTransferState.WaitForTransfer);

            EnqueueRetrieveStatusJob(node);
        }

        // ここで2つのコマンドを発行する
        private int EnqueueRetrieveStatusJob(StbNodeInfo node)
        {
            // substep 1-2. query storage
            GetStorageInfo cmdGetStorage = new GetStorageInfo(node.SxrpcNode);
            // Storage is queried at the mount point, while the file list is read from the contents
            // folder below it.
            cmdGetStorage.SetTargetPath(this.GetDestinationDevicePath(node));
            var getStrJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdGetStorage);

            // If the window is closed, only the first job is scheduled and the file-list job is
            // chained after it. The value returned from AddChainedNewJobs is ignored by
            // OnExportComplete.
            if (transferTimeEnabled && !this.transferTimeP.IsInTimePeriod())
            {
                // 転送時刻の範囲外であれば、次回の範囲開始時刻にコマンド実行するパケットをスケジューリングする
                DateTime nextStart = this.transferTimeP.GetNextStartDateTime();
                getStrJob.SetSchedule(nextStart);
            }

            // substep 1-3. query existing contents
            GetFileList cmdGetFileList = new GetFileList(node.SxrpcNode);
            cmdGetFileList.SetPathName(this.GetDestinationContentsPath(node));
            var getFLsJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdGetFileList);

            return scheduler.AddChainedNewJobs(getStrJob, getFLsJob);
        }

        // プロジェクトID+"-" を転送前にインポートされたX5cファイルのプレフィクスにする
        public static string MakeRemoteName(string prefixForX5c, string filename)
        {
            // The suffix check is case-sensitive. Example: with prefix 'P-', 'clip.x5c' becomes
            // 'P-clip.x5c', while 'list.txt' is returned unchanged.
            if (filename.EndsWith(".x5c"))
            {
                return prefixForX5c + filename;
            }
            else
            {
                return filename;
            }
        }

        // text file must exists in package directory
        private static Regex regexAlwaysOverriteFileNamePattern = null;
        /// <summary>
        /// Files with these endings are resent whenever a same-size remote copy exists, are skipped
        /// for pre-transfer hashing, and are looked up in the hash cache under the package
        /// directory.
        /// </summary>
        public static bool IsAlwaysOverwriteFileName(string filename)
        {
            if (regexAlwaysOverriteFileNamePattern == null)
            {
                // Built on first use and kept in the static field. It matches names ending in
                // .txt, .x5s, .x5a or .x5i, case-sensitively.
                regexAlwaysOverriteFileNamePattern = new Regex(@"\.(txt|x5s|x5a|x5i)$");
            }

            return regexAlwaysOverriteFileNamePattern.IsMatch(filename);
        }

        private void CreateTargetFileList(StbNodeInfo node, SxFileInfo[] localFiles, SxFileInfo[] remoteFiles, out SxFileInfo[] transferTargetFiles, out SxFileInfo[] deleteTargetFiles, out SxFileInfo[] unusedTargetFiles)
        {
            // Produces three outputs: local files to send, remote files to delete before their
            // replacements are sent, and regular remote files that match no local file, which are
            // kept unless space runs short.
            List<SxFileInfo> transferList = new List<SxFileInfo>();
            List<SxFileInfo> deleteList = new List<SxFileInfo>();
            List<SxFileInfo> unusedList = new List<SxFileInfo>();

            if (remoteFiles.Length == 0)
            {
                // コンテンツの転送先フォルダが空であれば、ローカルのフォルダにある全てのファイルを転送ファイルとする
                transferTargetFiles = localFiles;
                deleteTargetFiles = deleteList.ToArray();
                unusedTargetFiles = unusedList.ToArray();

                // An empty folder leaves nothing to delete or keep, and every local file is logged
                // as NewFile.
                foreach (SxFileInfo localFile in localFiles)
                {
                    this.DeviceLogAddReservedFile(node.MacAddr, localFile.Name, true, LogReservedFile.TargetReason.NewFile);
                }

                return;
            }

            // コンテンツの転送先フォルダに存在するファイルリストを参照して、必要な差分を見つける
            string projectIds = myProject.ShortId + "-";
            foreach (SxFileInfo localFile in localFiles)
            {
                // For .x5c files the remote names carry the project prefix, so matching goes
                // through MakeRemoteName. The first remote entry with that name is used.
                SxFileInfo remoteFile = remoteFiles.FirstOrDefault(rfile => MakeRemoteName(projectIds, localFile.Name).Equals(rfile.Name));
                if (remoteFile == null)
                {
                    // 新規コピー
                    transferList.Add(localFile);
                    this.DeviceLogAddReservedFile(node.MacAddr, localFile.Name, true, LogReservedFile.TargetReason.NewFile);
                    continue;
                }
                else
                {
                    LogReservedFile.TargetReason transferReason = LogReservedFile.TargetReason.None;
                    // Reasons are tried in order and the first match wins: size differs,
                    // always-overwrite name, local timestamp newer when no remote hash is known,
                    // then hash differs. Example: equal sizes, no overwrite suffix and matching
                    // hashes leave the file where it is.
                    if (localFile.Size != remoteFile.Size)
                    {
                        transferReason = LogReservedFile.TargetReason.DifferentSize;
                    }
                    else if (IsAlwaysOverwriteFileName(localFile.Name))
                    {
                        transferReason = LogReservedFile.TargetReason.TextFile;
                    }
                    else if (string.IsNullOrEmpty(remoteFile.Hash))
                    {
                        // ハッシュ情報が取得できていない場合はファイルの更新日時を比較する
                        if (localFile.Timestamp > remoteFile.Timestamp)
                        {
                            transferReason = LogReservedFile.TargetReason.DifferentTimestamp;
                        }
                    }
                    else if (localFile.Hash != remoteFile.Hash)
                    {
                        transferReason = LogReservedFile.TargetReason.DifferentHashValue;
                    }

                    if (transferReason == LogReservedFile.TargetReason.None)
                    {
                        this.DeviceLogAddReservedFile(node.MacAddr, localFile.Name, false, LogReservedFile.TargetReason.None);
                    }
                    else
                    {
                        // A replaced file is both deleted remotely and sent again, so its old size
                        // counts as reclaimable space in OnPrepareFileTransferTrigger.
                        this.DeviceLogAddReservedFile(node.MacAddr, localFile.Name, true, transferReason);
                        deleteList.Add(remoteFile);
                        transferList.Add(localFile);
                    }

                    continue;
                }
            }

            // Remote entries that are not regular files are excluded. SxFileInfoRemoteNameComparer
            // with the prefix decides which remote files match a local one, and Except also drops
            // duplicates.
            unusedList.AddRange(remoteFiles.Where(rf => rf.Type == SxFileType.Regular).Except(localFiles, new SxFileInfoRemoteNameComparer(projectIds)));

            transferTargetFiles = transferList.ToArray();
            deleteTargetFiles = deleteList.ToArray();
            unusedTargetFiles = unusedList.ToArray();
        }

        // 成功した登録数を返す
        private int EnqueueHashCalcRequests(StbNodeInfo node, List<SxsJob> jobs)
        {
            // Appends hash requests to the caller's chain and returns how many were added, or 0
            // when the node's package is missing.
            int enqueued = 0;

            var attachedPkg = myProject.PackageMgr.FirstOrDefault(p => p.Id == node.AttachedPackageId);
            if (attachedPkg == null)
            {
                return 0;
            }

            // Cached remote hashes older than the RemoteFileHashCachExpires setting are requested
            // again. Example: with a one-day setting, a hash computed two days ago, or one
            // computed before the file's own timestamp, is refreshed.
            var timeThreshold = DateTime.Now - Properties.Settings.Default.RemoteFileHashCachExpires;

            var calculatableRemoteFiles = node.TransferInfo.RemoteFiles.Where(file =>
            {
                if (file.Type == SxFileType.Regular)
                {
                    if (string.IsNullOrEmpty(file.Hash) ||
                        file.HashCalculateTime < timeThreshold ||
                        file.HashCalculateTime < file.Timestamp)
                    {
                        // Always-overwrite files are skipped here because CreateTargetFileList
                        // resends them whatever their hash.
                        return !IsAlwaysOverwriteFileName(file.Name);
                    }
                }

                return false;
            }).ToArray();

            string dstPath = this.GetDestinationContentsPath(node);
            string prefixForX5c = myProject.ShortId + "-";

            foreach (var localFile in attachedPkg.ContainFiles)
            {
                string remoteName = MakeRemoteName(prefixForX5c, localFile.Name);

                // Only remote files that match a package file by prefixed name and size are
                // hashed; a size mismatch is already a reason to transfer.
                if (!calculatableRemoteFiles.Any(f => f.Name == remoteName && f.Size == localFile.Size))
                {
                    continue;
                }

                // Each request targets the full remote path. OnFileHashReceived stores the result
                // on the matching remote entry.
                var job = new SxRpcAdaptiveAsyncJob(TRANSFER_JOB_PRIORITY, new GetFileHash(node.SxrpcNode, dstPath + remoteName));
                jobs.Add(job);
                enqueued++;
            }

            return enqueued;
        }

        private void OnFileListReceived(StbNodeInfo node, GetFileList flsReq)
        {
            var jobs = new List<SxsJob>();

            // 取得したファイルのリストをstb情報として保存
            node.TransferInfo.RemoteFiles = flsReq.Files;

            // substep 1-4. enqueue stop monitor command
            jobs.Add(new HeadSxrpcJob(TRANSFER_JOB_PRIORITY, new StbControl(node.SxrpcNode, StbControl.Commands.StopMonitor)));

            // BeginTransferContents and the optional early hash requests are added only when the
            // device supports that command, and IgnoreNotSupportCommand is set on it.
            if (BeginTransferContents.IsSupport(node.SxrpcNode))
            {
                var beginTransCnt = new SxRpcJob(TRANSFER_JOB_PRIORITY, new BeginTransferContents(node.SxrpcNode));
                beginTransCnt.IgnoreNotSupportCommand = true;
                jobs.Add(beginTransCnt);

                if (Properties.Settings.Default.VerifyContentsFileHashBeforeTransfer)
                {
                    // 事前更新可能ファイルのハッシュ計算。ただしリクエスト送信のみで応答を待たずに次のジョブへ進む
                    this.EnqueueHashCalcRequests(node, jobs);
                }
            }

            // This report job closes the chain. When it completes, OnPrepareFileTransferTrigger
            // builds the actual transfer chain from node.TransferInfo.RemoteFiles.
            jobs.Add(new PrepareFileCompleteReportJob(TRANSFER_JOB_PRIORITY, myProject, node));

            scheduler.AddChainedNewJobs(jobs.ToArray());
        }

        private int OnPrepareFileTransferTrigger(StbNodeInfo node)
        {
            // Returns -1 when the attached package is gone, 0 when the session ended for lack of
            // space or a pending cancel, and otherwise the value from AddChainedNewJobs. The
            // caller ignores the value.
            var remoteFiles = node.TransferInfo.RemoteFiles;
            var targetPkg = myProject.PackageMgr.FirstOrDefault(p => p.Id == node.AttachedPackageId);
            if (targetPkg == null)
            {
                return -1;
            }

            string dstPath = GetDestinationContentsPath(node);
            string prefixForX5c = myProject.ShortId + "-";

            SxFileInfo[] fileTransferList;
            SxFileInfo[] fileRemoveList;
            SxFileInfo[] fileRemainList;
            CreateTargetFileList(node, targetPkg.ContainFiles, remoteFiles, out fileTransferList, out fileRemoveList, out fileRemainList);

            // Example: sending 150 bytes, replacing files of 20 bytes and keeping 50 bytes of
            // unused files gives loadSize 150, removeSize 20 and appendableSize 50.
            long loadSize = fileTransferList.Sum(file => file.Size);
            long removeSize = fileRemoveList.Sum(file => file.Size);
            long appendableSize = fileRemainList.Sum(file => file.Size);

            // substep 1-6. enqueue transfer command
            if (Properties.Settings.Default.VerifyContentsFileHashAfterTransfer && GetFileHash.IsSupport(node.SxrpcNode))
            {
                // With post-transfer verification, each file completes twice, once after writing
                // and once after its hash matches, so the file count and byte total are doubled.
                node.TransferInfo.SetTransferTotal(fileTransferList.Length * 2, loadSize * 2);
            }
            else
            {
                node.TransferInfo.SetTransferTotal(fileTransferList.Length, loadSize);
            }

            {
                // ストレージ不足による削除を実施
                var removeList = new List<SxFileInfo>(fileRemoveList);
                long totalCapacity = node.StorageAvailableForContents + removeSize;

                // Continuing the example with 100 bytes free: 100 + 20 = 120 is not above 150, so
                // the unused 50 is added. 170 > 150, so the unused files join the delete list. Had
                // the total been 150 or less, the session would end as ErrStorageFull; equality
                // counts as too small.
                if (totalCapacity <= loadSize)
                {
                    totalCapacity += appendableSize;
                    if (totalCapacity <= loadSize)
                    {
                        this.DeviceLogSetFailedJobInfo(node.MacAddr, null, new DeviceLogResultCode(TransferInternalErrorCode.StorageFull));
                        this.ReportTransferSessionEnd(node, StbNodeStatus.ErrStorageFull);
                        return 0;
                    }

                    // 更新されず残す対象から削除対象へ移行
                    removeList.AddRange(fileRemainList);
                }

                fileRemoveList = removeList.ToArray();
            }

            List<SxsJob> chainJobs = new List<SxsJob>();

            // Setting the clock is the first command of every transfer chain.
            if (SetSystemTime.IsSupport(node.SxrpcNode))
            {
                chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, new SetSystemTime(node.SxrpcNode)));
            }
            else
            {
                chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, new SetTimeInfoPacket(node.SxrpcNode)));
            }

            // An empty remote listing gets the contents folder created. Otherwise, replaced files
            // (and, when needed, unused ones) are deleted in one DeleteFile request before any
            // write.
            if (remoteFiles.Length == 0)
            {
                CreateDirectory cmdCrtDir = new CreateDirectory(node.SxrpcNode);
                cmdCrtDir.Directories.Add(dstPath);

                chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, cmdCrtDir));
            }
            else if (fileRemoveList != null && fileRemoveList.Length > 0)
            {
                DeleteFile cmdDelFile = new DeleteFile(node.SxrpcNode);
                cmdDelFile.Files.AddRange(fileRemoveList.Select(f => dstPath + f.Name));

                chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, cmdDelFile));
            }

            {
                // The limit is the KiB/s setting times 1024 and stays 0 when limiting is disabled.
                // Example: 500 gives 512000 bytes per second.
                uint bwLimit = 0;

                if (myProject.Config.BandwidthLimitEnable)
                {
                    bwLimit = (uint)(myProject.Config.BandwidthLimitKiloBytesPerSec * 1024);
                }

                foreach (SxFileInfo file in fileTransferList)
                {
                    // Files are written under their remote names, so .x5c files receive the
                    // project prefix.
                    string dlFilename = dstPath + MakeRemoteName(prefixForX5c, file.Name);

                    WriteAllFile cmdWrtFile = new WriteAllFile(node.SxrpcNode, file.Fullpath, dlFilename);
                    cmdWrtFile.BandWidthLimitBytesPerSecond = bwLimit;

                    // Progress callbacks update the node's current-file bytes and raise
                    // TransferProgressUpdate once per callback.
                    cmdWrtFile.OnTransferProgressUpdate += new EventHandler<SxRpcDataTransferProgressEventArgs>(OnTransferProgressUpdateBySxrpcDataTransfer);

                    SxRpcJob job = new SxRpcJob(TRANSFER_JOB_PRIORITY, cmdWrtFile);
                    chainJobs.Add(job);

                    // Each hash request directly follows its write, so a mismatch found in
                    // OnFileHashReceived stops the remaining writes.
                    if (Properties.Settings.Default.VerifyContentsFileHashAfterTransfer && GetFileHash.IsSupport(node.SxrpcNode))
                    {
                        GetFileHash hashReq = new GetFileHash(node.SxrpcNode, dlFilename);
                        chainJobs.Add(new SxRpcAdaptiveAsyncJob(TRANSFER_JOB_PRIORITY, hashReq));
                    }
                }
            }

            // 転送完了後に残り容量を再取得する
            {
                var reqStorageInfo = new GetStorageInfo(node.SxrpcNode);
                reqStorageInfo.SetTargetPath(this.GetDestinationDevicePath(node));

                chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, reqStorageInfo));
            }

            if (EndTransferContents.IsSupport(node.SxrpcNode))
            {
                var endTransCnt = new SxRpcJob(TRANSFER_JOB_PRIORITY, new EndTransferContents(node.SxrpcNode));
                endTransCnt.IgnoreNotSupportCommand = true;
                chainJobs.Add(endTransCnt);
            }

            // 最後にモニタモードを開始する
            StbControl stbCtrlReq = new StbControl(node.SxrpcNode, StbControl.Commands.StartMonitor);
            chainJobs.Add(new SxRpcJob(TRANSFER_JOB_PRIORITY, stbCtrlReq));

            // The closing report job leads to OnTransferJobComplete, which ends the session as
            // Complete.
            chainJobs.Add(new TransferCompleteReportJob(TRANSFER_JOB_PRIORITY, myProject, node));

            // The state is set before the cancel check, so a pending cancel moves the node from
            // WaitForTransfer, an active state, to Canceled.
            this.ReportTransferStateUpdate(node, StbTransferState.WaitForTransfer);

            if (this.cancelOrder)
            {
                ReportTransferSessionEnd(node, StbTransferState.Canceled);
                return 0;
            }

            return scheduler.AddChainedNewJobs(chainJobs.ToArray());
        }

        private void OnTransferJobComplete(StbNodeInfo node)
        {
            // Records when and which package reached the node, closes the session as Complete and
            // then passes the node to OnRecordUpdate.
            node.LastTransfer = DateTime.Now;
            node.TransferedPackageId = node.AttachedPackageId;

            ReportTransferSessionEnd(node, StbNodeStatus.Complete);

            OnRecordUpdate(false, node);
        }

        private void OnReadFileJob_FileNotFound(StbNodeInfo node)
        {
            // package.txtの読み出しに失敗したら、そのまま既存のパッケージ情報は消し、"コンテンツなし"で終了する
            if (node.TransferState == StbTransferState.CheckStatus || node.TransferState == StbTransferState.ControlMonitor)
            {
                // Only status checks and monitor control act on a missing package.txt. In those
                // states the status overload counts no transfer session.
                this.ClearTransferedPackageInfo(node);
                ReportTransferSessionEnd(node, StbNodeStatus.NoContents);
            }
        }

        private void OnReadFileJobComplete(StbNodeInfo node, ReadAllFile readFileReq)
        {
            // Reads package.txt, copied from the device into the project directory as MAC.pkg,
            // records what the device holds, deletes the copy and compares it with the attached
            // package.
            string remoteFilename = readFileReq.GetRemoteFilename();
            string localFilename = readFileReq.GetLocalFilename();

            if (!remoteFilename.EndsWith("package.txt"))
            {
                this.ClearTransferedPackageInfo(node);
                this.ReportTransferSessionEnd(node, StbNodeStatus.NoContents);
                return;
            }

            try
            {
                PackageInfoFile pkgInfo = new PackageInfoFile(localFilename);
                node.TransferedProjectId = pkgInfo.ProjectId;
                // A package from another project keeps its name and time but gets package id 0, so
                // it cannot match the attached package.
                if (myProject.ProjectId.Equals(pkgInfo.ProjectId))
                {
                    node.TransferedPackageId = pkgInfo.Id;
                }
                else
                {
                    node.TransferedPackageId = 0;
                }

                node.TransferedPackageName = pkgInfo.Name;
                node.LastTransfer = pkgInfo.Timestamp;

                System.IO.File.Delete(localFilename);
            }
            catch
            {
                // Any exception while parsing or deleting the local copy is treated as no
                // contents, and the package info is cleared.
                this.ClearTransferedPackageInfo(node);
                this.ReportTransferSessionEnd(node, StbNodeStatus.NoContents);
                return;
            }

            // substep 1-5. report result
            if (node.AttachedPackageId == 0)
            {
                this.ReportTransferSessionEnd(node, StbNodeStatus.OtherPackage);
                return;
            }

            var targetPkg = myProject.PackageMgr.FirstOrDefault(p => p.Id == node.AttachedPackageId);
            if (node.AttachedPackageId != node.TransferedPackageId || targetPkg == null)
            {
                this.ReportTransferSessionEnd(node, StbNodeStatus.OtherPackage);
                return;
            }

            // One second of slack. Example: written at 10:00:00 and package modified at 10:00:01
            // gives Complete; modified at 10:00:02 gives NeedToTransfer.
            if (node.LastTransfer.AddSeconds(1) >= targetPkg.LastModified)
            {
                this.ReportTransferSessionEnd(node, StbNodeStatus.Complete);
                return;
            }

            this.ReportTransferSessionEnd(node, StbNodeStatus.NeedToTransfer);
        }

        private void OnGetLatestNodeStatusJobComplete(StbNodeInfo node, GetLatestNodeStatus getNodeStatusReq, SxsJob job)
        {
            // FirstOrDefault over key/value pairs yields a default pair whose Value is null when
            // the section or key is missing, hence the null checks.
            var statusDict = getNodeStatusReq.NodeStatus.Sections.FirstOrDefault(section => section.Key == "Monitor Status").Value;
            if (statusDict == null)
            {
                this.ReportTransferSessionEnd(node, StbTransferState.ErrMonitorUnconnected);
                return;
            }

            string linkStatus = statusDict.FirstOrDefault(inikey => inikey.Key == "Link Status").Value;
            if (linkStatus == null)
            {
                this.ReportTransferSessionEnd(node, StbTransferState.ErrMonitorUnconnected);
                return;
            }

            // Link status must start with Connected. Otherwise the job is cancelled through the
            // scheduler and the node ends as ErrMonitorUnconnected. When the monitor is connected
            // nothing is done and the chain is left running.
            if (!linkStatus.StartsWith("Connected"))
            {
                scheduler.CancelJob(job);
                this.ReportTransferSessionEnd(node, StbTransferState.ErrMonitorUnconnected);
                return;
            }
        }

        private void OnTransferProgressUpdateBySxrpcDataTransfer(object sender, SxRpcDataTransferProgressEventArgs e)
        {
            // Only SxRpcRequest senders are handled, and the node is found by the request's MAC.
            var req = sender as SxRpcRequest;
            if (req == null)
            {
                return;
            }

            StbNodeInfo node = GetStbNodeInfo(req.Node.MacAddr);
            if (node == null)
            {
                return;
            }

            // Set directly rather than through ReportTransferStateUpdate, so a progress event is
            // raised on every callback even when the state is unchanged.
            node.TransferState = StbTransferState.TransferInProgress;
            node.TransferInfo.ProceedCurrentFileSize = e.ProceedBytes;

            OnTransferProgressUpdate(node.MacAddr);
        }

        private void OnTransferProgressUpdate(MacAddress mac)
        {
            if (TransferProgressUpdate != null)
            {
                TransferProgressUpdate(this, new TransferProgressUpdateEventArgs(mac));
            }
        }

        private void ReportTransferStateUpdate(StbNodeInfo node, StbTransferState newState)
        {
            // No event is raised when the state is unchanged, so repeated calls do not reach
            // listeners.
            if (node.TransferState == newState)
            {
                return;
            }

            node.TransferState = newState;
            OnTransferProgressUpdate(node.MacAddr);
        }

        // 同期閲覧機の同期が終了したとき
        private void ReportSyncSessionEnd()
        {
            // AllSessionEnd fires only when both the transfer count and the sync count are zero.
            syncCount--;

            // 転送と同期が並列で行われる可能性がある
            if (queueCount == 0 && syncCount == 0)
            {
                this.ReportAllTransferSessionEnd();
            }
        }

        // 前回の結果がローカルキャッシュにあったら、それと比較する
        private bool CompareFileHashToLocal(StbNodeInfo node, string remoteFilename, string remoteHash, out FileHashInfo fileHashInfo)
        {
            // Throws IndexOutOfRangeException when the attached package is gone.
            var targetPkg = myProject.PackageMgr.FirstOrDefault(p => p.Id == node.AttachedPackageId);
            if (targetPkg == null)
            {
                throw new IndexOutOfRangeException();
            }

            string filenameKeyInLocalCache;
            // The cache key depends on the file kind. Example with ShortId 'P': 'list.txt' becomes
            // the package directory name, a backslash and 'list.txt'; 'P-clip.x5c' becomes
            // 'clip.x5c'; other names are used as they are.
            if (IsAlwaysOverwriteFileName(remoteFilename))
            {
                filenameKeyInLocalCache = targetPkg.PackageDirectoryName + "\\" + remoteFilename;
            }
            else if (remoteFilename.EndsWith(".x5c"))
            {
                filenameKeyInLocalCache = remoteFilename.Replace(myProject.ShortId + "-", string.Empty);
            }
            else
            {
                filenameKeyInLocalCache = remoteFilename;
            }

            fileHashInfo = myProject.FileHashManager.GetFileHashInfoFromName(filenameKeyInLocalCache);
            if (fileHashInfo == null)
            {
                return false;
            }

            // A missing cache entry counts as a mismatch; otherwise the hash strings must be
            // exactly equal.
            return remoteHash.Equals(fileHashInfo.Hash);
        }

        private bool OnFileHashReceived(StbNodeInfo node, GetFileHash hashReq)
        {
            var filename = hashReq.Filename;

            // Strips the directory. Example: '/mnt/usb/contents/P-clip.x5c' gives 'P-clip.x5c'.
            int lastIndex = filename.LastIndexOf('/');
            var plainFilename = filename;
            if (lastIndex >= 0 && lastIndex < filename.Length)
            {
                plainFilename = filename.Substring(lastIndex + 1);
            }

            // During a transfer, the hash verifies a file that was just written. Before a
            // transfer, the hash comes from EnqueueHashCalcRequests and is cached on the remote
            // entry for CreateTargetFileList.
            if (node.TransferState == StbTransferState.TransferInProgress)
            {
                FileHashInfo localFileHashInfo;
                // On mismatch the session ends as ErrVerifyFailure, and returning false tells
                // Scheduler_OnCompleteJob to drop the rest of the chain.
                if (!CompareFileHashToLocal(node, plainFilename, hashReq.HashString, out localFileHashInfo))
                {
                    this.DeviceLogSetFailedJobInfo(node.MacAddr, null, new DeviceLogResultCode(TransferInternalErrorCode.CalcHashFailed), plainFilename);
                    ReportTransferSessionEnd(node, StbNodeStatus.ErrVerifyFailure);
                    return false;
                }

                // Credits the verified file's full size as its second pass, matching the doubled
                // totals set in OnPrepareFileTransferTrigger.
                node.TransferInfo.ProceedCurrentFileSize = localFileHashInfo.Size;
                node.TransferInfo.OnCurrentFileTransferComplete();
            }
            else
            {
                // 予め要求したリモートファイルハッシュ値を、後の転送処理で再利用する
                var remoteFile = node.TransferInfo.RemoteFiles.FirstOrDefault(f => f.Name == plainFilename);
                if (remoteFile != null)
                {
                    remoteFile.Hash = hashReq.HashString;
                }
            }

            return true;
        }

        private bool IsCheckCancelableStatus(StbTransferState state)
        {
            // States in which a transfer or sync is still running.
            // ReportTransferSessionEnd(StbTransferState) ignores a Canceled report for a node in
            // any other state, including CheckStatus and ControlMonitor.
            switch (state)
            {
                case StbTransferState.WaitForTransfer:
                case StbTransferState.CheckStatusForTransfer:
                case StbTransferState.PrepareFiles:
                case StbTransferState.TransferInProgress:
                case StbTransferState.RetryQueued:
                case StbTransferState.SyncTime:
                case StbTransferState.WaitForSync:
                    return true;
                default:
                    return false;
            }
        }

        private void ReportTransferSessionEnd(StbNodeInfo node, bool succeed)
        {
            // Nothing happens once no transfer session is open, so calls for nodes that never
            // opened one leave the counts and device logs alone.
            if (queueCount <= 0)
            {
                return;
            }

            queueCount--;

            if (succeed)
            {
                completeCount++;
            }
            else
            {
                failCount++;
            }

            // The last session raises AllSessionEnd instead of a per-node progress event.
            if (queueCount == 0 && this.syncCount == 0)
            {
                // 全てのセッションが完了した
                this.ReportAllTransferSessionEnd();
            }
            else
            {
                OnTransferProgressUpdate(node.MacAddr);
            }

            // The end is logged and the node's DeviceLog is disposed and removed, so a later
            // session for the same MAC starts a new log.
            this.DeviceLogWriteTransferEnded(node.MacAddr, succeed);
            this.RemoveDeviceLog(node.MacAddr);
        }

        private void ReportTransferSessionEnd(StbNodeInfo node, StbNodeStatus newStatus)
        {
            // Ends a node with a final status. The node is set to Idle in every case; sync-only
            // nodes close their sync session, status checks close nothing, and transfers count as
            // complete only for StbNodeStatus.Complete.
            node.Status = newStatus;

            // The previous state is kept because Idle is set before deciding whether this ended a
            // status check.
            var oldState = node.TransferState;
            node.TransferState = StbTransferState.Idle;

            OnTransferProgressUpdate(node.MacAddr);

            if (node.CheckNodeCompatibility(this.myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
            {
                // 同期閲覧機の同期終了は専用のメソッドへ
                this.ReportSyncSessionEnd();
                return;
            }

            if (oldState == StbTransferState.CheckStatus || oldState == StbTransferState.ControlMonitor)
            {
                // 状態確認の完了なら、転送終了とみなさない
                return;
            }

            this.ReportTransferSessionEnd(node, (newStatus == StbNodeStatus.Complete));
        }

        private void ReportTransferSessionEnd(StbNodeInfo node, StbTransferState newState)
        {
            // Canceled is dropped unless the node is in an active state, so a late cancel for a
            // node that has already finished does not close its session a second time.
            if (!IsCheckCancelableStatus(node.TransferState) && newState == StbTransferState.Canceled)
            {
                // キャンセルの状態から転送の結果通知は意図されていない、一旦キャンセルしたバックグラウンド処理のキャンセルを通知した可能性がある
                return;
            }

            if (node.CheckNodeCompatibility(this.myProject.Config.MultiLayerSupport) == NodeCompatibilityState.TransferUnsupported)
            {
                if (newState == StbTransferState.Canceled)
                {
                    // A cancelled sync returns to SyncReady, unless it was waiting on a retry,
                    // which is reported as ErrCommunication.
                    if (node.TransferState != StbTransferState.RetryQueued)
                    {
                        node.Status = StbNodeStatus.SyncReady;
                    }
                    else
                    {
                        node.Status = StbNodeStatus.ErrCommunication;
                    }

                    node.TransferState = StbTransferState.Idle;
                    OnTransferProgressUpdate(node.MacAddr);
                }
                else
                {
                    // Other states passed in stay visible instead of returning to Idle.
                    ReportTransferStateUpdate(node, newState);
                }

                this.ReportSyncSessionEnd();
                return;
            }

            StbTransferState oldState = node.TransferState;
            // Transfer nodes keep the new state, for example ErrAuthFail, and count as failed
            // unless this ended a status check.
            ReportTransferStateUpdate(node, newState);

            if (oldState == StbTransferState.CheckStatus || oldState == StbTransferState.ControlMonitor)
            {
                // 状態確認の完了なら、転送終了とみなさない
                return;
            }

            this.ReportTransferSessionEnd(node, false);
        }

        private void OnStorageInfoReceived(StbNodeInfo node, GetStorageInfo storageInfoReq)
        {
            // Sizes are block size times block count. Example: 4096-byte blocks with 1000
            // available give 4096000 bytes available.
            node.StorageCapacity = (long)(storageInfoReq.BlockSize * storageInfoReq.FileSystemBlocks);
            node.StorageAvailable = (long)(storageInfoReq.BlockSize * storageInfoReq.AvailableBlocks);
        }

        public void EnqueueDnsLookupJob(StbNodeInfo node)
        {
            // Queued on its own, outside any chain, at priority 200. Its cancellation is ignored
            // by Scheduler_OnCanceled.
            scheduler.AddNewJob(new DnsLookupJob(DNS_RESOLVE_JOB_PRIORITY, myProject, node));
        }

        // ここで2つのコマンドを発行する
        private void EnqueueRefreshStatusJob(StbNodeInfo node)
        {
            List<SxRpcJob> chainJobs = new List<SxRpcJob>();

            // Incompatible nodes end here with a status and no jobs; Ok and any other value
            // continue.
            NodeCompatibilityState state = node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport);
            switch (state)
            {
                case NodeCompatibilityState.NotSupport:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                    return;

                case NodeCompatibilityState.OldFirmware:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.ErrOldFirmware);
                    return;

                case NodeCompatibilityState.TransferUnsupported:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.SyncReady);
                    return;
            }

            // Only StbMori nodes are queried.
            if (node.SxrpcNode.Type != NodeType.StbMori)
            {
                this.ReportTransferSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                return;
            }

            GetStorageInfo cmdGetStorage = new GetStorageInfo(node.SxrpcNode);
            cmdGetStorage.SetTargetPath(this.GetDestinationDevicePath(node));
            var getStrJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdGetStorage);
            // Retries are disabled for refresh jobs. The two jobs are passed to AddNewJobRange
            // rather than AddChainedNewJobs.
            getStrJob.RetryLimit = 0;
            chainJobs.Add(getStrJob);

            // package.txt is copied to MAC.pkg in the project directory, the file that
            // OnReadFileJobComplete parses and then deletes.
            ReadAllFile cmdReadAllFile = new ReadAllFile(node.SxrpcNode, System.IO.Path.Combine(myProject.ProjectDirectory, node.MacAddr.ToStringWithoutSeparator() + ".pkg"), this.GetDestinationContentsPath(node) + "package.txt");
            var getPkgInfoJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdReadAllFile);
            getPkgInfoJob.RetryLimit = 0;
            chainJobs.Add(getPkgInfoJob);

            scheduler.AddNewJobRange(chainJobs.ToArray());
        }

        private void EnqueueCECControlJob(StbNodeInfo node, CECControl.Subcommand command)
        {
            List<SxRpcJob> chainJobs = new List<SxRpcJob>();

            NodeCompatibilityState state = node.CheckNodeCompatibility(myProject.Config.MultiLayerSupport);
            switch (state)
            {
                case NodeCompatibilityState.NotSupport:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.ErrUnsupportDevice);
                    return;

                case NodeCompatibilityState.OldFirmware:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.ErrOldFirmware);
                    return;

                case NodeCompatibilityState.TransferUnsupported:
                    this.ClearTransferedPackageInfo(node);
                    this.ReportTransferSessionEnd(node, StbNodeStatus.SyncReady);
                    return;
            }

            {
                // The monitor status is read first, so OnGetLatestNodeStatusJobComplete can cancel
                // before the CEC command when the monitor is not connected.
                GetLatestNodeStatus cmdGetNodeStatus = new GetLatestNodeStatus(node.SxrpcNode);

                var getNodeStatusJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdGetNodeStatus);
                getNodeStatusJob.RetryLimit = 0;
                chainJobs.Add(getNodeStatusJob);
            }

            {
                CECControl cmdCECControl = new CECControl(node.SxrpcNode, command);

                var cecControlJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdCECControl);
                cecControlJob.RetryLimit = 0;
                chainJobs.Add(cecControlJob);
            }

            {
                GetStorageInfo cmdGetStorage = new GetStorageInfo(node.SxrpcNode);
                cmdGetStorage.SetTargetPath(this.GetDestinationDevicePath(node));

                var getStrJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdGetStorage);
                getStrJob.RetryLimit = 0;
                chainJobs.Add(getStrJob);
            }

            {
                ReadAllFile cmdReadAllFile = new ReadAllFile(node.SxrpcNode, System.IO.Path.Combine(myProject.ProjectDirectory, node.MacAddr.ToStringWithoutSeparator() + ".pkg"), this.GetDestinationContentsPath(node) + "package.txt");

                var getPkgInfoJob = new SxRpcJob(CHECK_JOB_PRIORITY, cmdReadAllFile);
                getPkgInfoJob.RetryLimit = 0;
                chainJobs.Add(getPkgInfoJob);
            }

            // Unlike the refresh, these four jobs, all without retries, are chained: monitor
            // status, CEC command, then the same storage and package.txt checks.
            scheduler.AddChainedNewJobs(chainJobs.ToArray());
        }

        public void RefreshNodeStatus(StbNodeInfo[] nodes)
        {
            // Nodes busy with a transfer are left out. The rest show CheckStatus while
            // authorization runs, which also keeps their completion from being counted as a
            // transfer session end.
            var targetNodes = nodes.Where(node => !node.IsTransferTarget).ToArray();
            foreach (var node in targetNodes)
            {
                node.TransferState = StbTransferState.CheckStatus;
                this.OnTransferProgressUpdate(node.MacAddr);
            }

            var execNodes = this.PreAuthorization(targetNodes);
            if (execNodes.Length == 0)
            {
                // After a cancelled dialog, every node still in CheckStatus is returned to Idle,
                // not only the filtered ones.
                foreach (var node in nodes)
                {
                    if (node.TransferState == StbTransferState.CheckStatus)
                    {
                        this.ClearRefreshNodeStatus(node);
                    }
                }

                return;
            }

            // Nodes dropped by authorization go back to Idle, and the remaining nodes get their
            // refresh jobs.
            foreach (var node in targetNodes.Except(execNodes))
            {
                this.ClearRefreshNodeStatus(node);
            }

            foreach (var node in execNodes)
            {
                EnqueueRefreshStatusJob(node);
            }
        }

        private void ClearRefreshNodeStatus(StbNodeInfo node)
        {
            // Returns a node to Idle with an event, without touching its status or any counter.
            node.TransferState = StbTransferState.Idle;
            OnTransferProgressUpdate(node.MacAddr);
        }

        private void ClearTransferedPackageInfo(StbNodeInfo node)
        {
            // Forgets which package and project the device is believed to hold. Only the fields
            // change; no event is raised.
            node.TransferedPackageName = string.Empty;
            node.TransferedPackageId = 0;
            node.TransferedProjectId = Guid.Empty;
        }

        public void ControlCEC(StbNodeInfo[] nodes, string command)
        {
            CECControl.Subcommand cmd;
            // The command string is parsed into a CECControl.Subcommand with Enum.TryParse; a
            // string that does not parse returns before any node state changes.
            if (!Enum.TryParse(command, out cmd))
            {
                return;
            }

            // Same flow as RefreshNodeStatus, with ControlMonitor as the marker state.
            var targetNodes = nodes.Where(node => !node.IsTransferTarget).ToArray();
            foreach (var node in targetNodes)
            {
                node.TransferState = StbTransferState.ControlMonitor;
                OnTransferProgressUpdate(node.MacAddr);
            }

            var execNodes = PreAuthorization(targetNodes);
            if (execNodes.Length == 0)
            {
                foreach (var node in nodes)
                {
                    if (node.TransferState == StbTransferState.ControlMonitor)
                    {
                        this.ClearRefreshNodeStatus(node);
                    }
                }

                return;
            }

            foreach (var node in targetNodes.Except(execNodes))
            {
                ClearRefreshNodeStatus(node);
            }

            foreach (var node in execNodes)
            {
                EnqueueCECControlJob(node, cmd);
            }
        }

        #region ログ操作系メソッド
        /// <summary>
        /// Set by Dispose(bool), so later calls, including the finalizer's, do nothing.
        /// </summary>
        private bool disposed;

        private void DeviceLogWriteTransferStarted(MacAddress macAddress)
        {
            // Each device-log wrapper fetches the node's DeviceLog through GetDeviceLog, which
            // creates one on first use.
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.WriteTransferStarted();
        }

        private void DeviceLogWriteTransferEnded(MacAddress macAddress, bool result)
        {
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.WriteTransferEnded(result);
        }

        private void DeviceLogWriteRetryJob(MacAddress macAddress, SxsJob job)
        {
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.WriteRetryJob(job);
        }

        private void DeviceLogAddReservedFile(MacAddress macAddress, string fileName, bool isTarget, LogReservedFile.TargetReason reason)
        {
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.AddReservedFile(fileName, isTarget, reason);
        }

        private void SetFileTransferComplete(MacAddress macAddress, string fileName)
        {
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.SetFileTransferComplete(fileName);
        }

        private void DeviceLogSetFailedJobInfo(MacAddress macAddress, SxsJob job, DeviceLogResultCode code, string fileName=null)
        {
            DeviceLog device = this.GetDeviceLog(macAddress);
            if (device == null)
            {
                return;
            }

            device.SetFailedJobInfo(job, code, fileName);
        }

        /// <summary>
        /// One DeviceLog per MAC, keyed without separators. Entries are created on demand and
        /// disposed when a transfer session ends.
        /// </summary>
        private Dictionary<string, DeviceLog> deviceLogList;
        /// <summary>
        /// Every read and write of deviceLogList takes this lock.
        /// </summary>
        private object deviceLogListLockObj;

        private DeviceLog GetDeviceLog(MacAddress macAddress)
        {
            DeviceLog device = null;
            lock (deviceLogListLockObj)
            {
                var key = macAddress.ToStringWithoutSeparator();
                // Lookup and creation happen under a single lock, so two callers for the same MAC
                // get the same instance.
                if (!deviceLogList.ContainsKey(key))
                {
                    deviceLogList.Add(key, new DeviceLog(key, this.myProject));
                }

                device = deviceLogList[key];
            }

            return device;
        }

        private void RemoveDeviceLog(MacAddress macAddress)
        {
            lock (deviceLogListLockObj)
            {
                string key = macAddress.ToStringWithoutSeparator();
                if (deviceLogList.ContainsKey(key))
                {
                    // Disposed before removal, at the end of the node's session.
                    deviceLogList[key].Dispose();
                    deviceLogList.Remove(key);
                }
            }
        }
        #endregion

        #region IDisposable メンバ
        public void Dispose()
        {
            // Disposes the scheduler once and suppresses finalization; the finalizer runs the same
            // path with false.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (this.scheduler != null)
            {
                this.scheduler.Dispose();
                // Nulling the field makes any repeated call skip the scheduler.
                this.scheduler = null;
            }

            this.disposed = true;
        }
        ~TransferManager()
        {
            Dispose(false);
        }
        #endregion
    }
}
