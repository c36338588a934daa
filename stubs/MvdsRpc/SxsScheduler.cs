// Stand-in for the job scheduler of the players' RPC library (MvdsRpc.Scheduler), written from the
// program's callers (DataStructure/TransferManager.cs, GUI/AuthorizationProgressForm.cs,
// GUI/NodePage/AddNodeWizard/StaticNodeVerifyPage.cs and the jobs in DataStructure/SxsJobs).
// Jobs wait in one queue, lowest priority number first, and run on worker threads. A chained job
// starts only after the one before it succeeded and the handlers of that success have returned;
// when a job fails, is cancelled or is refused a login, the rest of its chain is cancelled, after
// the job's own event. A request that finds no player is tried again after the retry interval.
// The scheduler's events are raised one at a time on one thread of their own, never on the
// thread that queues or cancels jobs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MvdsRpc.Scheduler
{
    public enum SxsJobState
    {
        Queued,
        Processing,
        Paused,
        WaitToRerun,
        Completed,
        Failed,
        Cancel,
    }

    public enum SxrpcSchedulerEventCode
    {
        /// <summary>A job started its work.</summary>
        RequestingJob,
        /// <summary>A job succeeded.</summary>
        CompleteJob,
        /// <summary>A job failed; SxRpcCode tells why.</summary>
        FailedJob,
        /// <summary>A request found no player and will be tried again.</summary>
        RetryQueuedJob,
        /// <summary>A job was cancelled, or its chain was cancelled before it.</summary>
        CancelJob,
        /// <summary>A player refused the login, for that job and for each job chained after it.</summary>
        LoginFail,
        /// <summary>Follows the events of a job that ran to its end, whatever the result.</summary>
        JobCompleted,
        /// <summary>Follows the events of a job that was cancelled.</summary>
        JobCanceled,
    }

    public class SxsStartEventArgs : EventArgs
    {
        internal readonly SxsJob Job;

        public SxsStartEventArgs(SxsJob job)
        {
            Job = job;
        }
    }

    public class SxsJobEventArgs : EventArgs
    {
        public SxsJob Job { get; private set; }
        public SxRpcResultCode ResultCode { get; private set; }

        public SxsJobEventArgs(SxRpcResultCode resultCode, SxsJob job)
        {
            ResultCode = resultCode;
            Job = job;
        }
    }

    public class SxrpcSchedulerEventArgs : EventArgs
    {
        public SxrpcSchedulerEventCode Code { get; private set; }
        public SxsJob Job { get; private set; }
        public SxRpcResultCode SxRpcCode { get; private set; }

        internal SxrpcSchedulerEventArgs(SxrpcSchedulerEventCode code, SxsJob job, SxRpcResultCode sxRpcCode)
        {
            Code = code;
            Job = job;
            SxRpcCode = sxRpcCode;
        }
    }

    /// <summary>
    /// A unit of work. JobMain runs on a worker thread and ends the job by calling
    /// OnJobCompleteEventHandler, from any thread; only the first call of a run counts.
    /// </summary>
    public class SxsJob
    {
        private static int lastId;
        private int? retryLimit;

        internal SxsScheduler Scheduler;
        internal readonly int Priority;
        internal long Sequence;
        internal SxsJob Next;
        internal bool WaitsForPrevious;
        internal DateTime NotBefore = DateTime.MinValue;
        internal bool EndedThisRun;

        public int Id { get; private set; }
        public SxsJobState State { get; internal set; }
        public bool IsProcessing { get; internal set; }
        public bool IsCancelPending { get; set; }
        /// <summary>Set before reporting TP_INTERRUPT, the job waits in Paused for Resume() instead of ending.</summary>
        public bool IsPausePending { get; set; }
        public bool IsSystemJob { get; set; }
        public int ErrorCount { get; internal set; }

        /// <summary>How often a request that found no player is tried again; by default the scheduler's CommunicationRetryCount.</summary>
        public int RetryLimit
        {
            get { return retryLimit ?? (Scheduler != null ? Scheduler.CommunicationRetryCount : 0); }
            set { retryLimit = value; }
        }

        public event EventHandler<SxsStartEventArgs> OnJobStartedEvent;
        public event EventHandler<SxsJobEventArgs> OnJobCompleteEvent;

        public SxsJob(int priority)
        {
            Priority = priority;
            Id = Interlocked.Increment(ref lastId);
        }

        public virtual void JobMain(object state)
        {
        }

        /// <summary>Asks the job to stop at its next step and wait for Resume().</summary>
        public virtual bool Pause()
        {
            IsPausePending = true;
            return true;
        }

        /// <summary>Called by the scheduler to stop a running or paused job.</summary>
        public virtual bool Cancel()
        {
            IsCancelPending = true;
            return true;
        }

        public void Resume()
        {
            if (Scheduler != null)
            {
                Scheduler.Resume(this);
            }
        }

        /// <summary>The job does not start before this time; it may be changed while the job waits.</summary>
        public void SetSchedule(DateTime notBefore)
        {
            NotBefore = notBefore.Kind == DateTimeKind.Utc ? notBefore.ToLocalTime() : notBefore;
            if (Scheduler != null)
            {
                Scheduler.Wake();
            }
        }

        protected void OnJobStartedEventHandler(SxsStartEventArgs e)
        {
            if (Scheduler != null && Scheduler.JobStarted(this))
            {
                var handler = OnJobStartedEvent;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }

        protected void OnJobCompleteEventHandler(SxsJobEventArgs e)
        {
            if (Scheduler != null)
            {
                Scheduler.JobEnded(this, e);
            }
        }

        internal void RaiseJobComplete(SxsJobEventArgs e)
        {
            var handler = OnJobCompleteEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>Runs one request against its player.</summary>
    public class SxRpcJob : SxsJob
    {
        public SxRpcRequest Request { get; private set; }
        /// <summary>A player too old for the request counts as success.</summary>
        public bool IgnoreNotSupportCommand { get; set; }

        public SxRpcJob(int priority, SxRpcRequest request)
            : base(priority)
        {
            Request = request;
        }

        public override void JobMain(object state)
        {
            base.JobMain(state);
            OnJobStartedEventHandler(new SxsStartEventArgs(this));
            SxRpcResultCode code = Request.Execute(this);
            if (IgnoreNotSupportCommand && code == SxRpcResultCode.UnsupportedFeature)
            {
                code = SxRpcResultCode.Ok;
            }
            OnJobCompleteEventHandler(new SxsJobEventArgs(code, this));
        }
    }

    /// <summary>
    /// A request whose answer the chain need not wait for. The stand-in waits for it all the same,
    /// so a hash asked before a transfer is known before the transfer list is made.
    /// </summary>
    public class SxRpcAdaptiveAsyncJob : SxRpcJob
    {
        public SxRpcAdaptiveAsyncJob(int priority, SxRpcRequest request)
            : base(priority, request)
        {
        }
    }

    public class SxsScheduler : IDisposable
    {
        private readonly object sync = new object();
        private readonly List<SxsJob> jobs = new List<SxsJob>();
        private readonly Queue<Action> events = new Queue<Action>();
        private Thread eventThread;
        private long sequence;
        private int threads;
        private int workers;
        private bool started;
        private bool disposed;

        public event EventHandler<SxrpcSchedulerEventArgs> OnJobStateChangeEvent;

        public int CommunicationRetryCount { get; set; }
        /// <summary>Seconds between two tries of a request that found no player.</summary>
        public int CommunicationRetryInterval { get; set; }

        public SxsScheduler()
        {
            CommunicationRetryCount = 3;
            CommunicationRetryInterval = 10;
        }

        /// <summary>The jobs not yet ended, queued, waiting, paused or running.</summary>
        public IEnumerable<SxsJob> JobList
        {
            get
            {
                lock (sync)
                {
                    return jobs.ToArray();
                }
            }
        }

        public void StartProcess(int threads)
        {
            lock (sync)
            {
                started = true;
            }
            SetNumberOfThreads(threads);
        }

        /// <summary>0 stops starting jobs; running jobs go on. Does not wait.</summary>
        public void SetNumberOfThreads(int threads)
        {
            lock (sync)
            {
                this.threads = threads;
                while (started && !disposed && workers < threads)
                {
                    workers++;
                    new Thread(Work) { IsBackground = true, Name = "SxsScheduler worker" }.Start();
                }
                Monitor.PulseAll(sync);
            }
        }

        public void AddNewJob(SxsJob job)
        {
            AddChainedNewJobs(job);
        }

        public void AddNewJobRange(SxsJob[] jobs)
        {
            foreach (SxsJob job in jobs)
            {
                AddChainedNewJobs(job);
            }
        }

        /// <summary>Queues the jobs as one chain, run in the given order; returns their number.</summary>
        public int AddChainedNewJobs(params SxsJob[] chain)
        {
            lock (sync)
            {
                for (int i = 0; i < chain.Length; i++)
                {
                    SxsJob job = chain[i];
                    job.Scheduler = this;
                    job.Sequence = sequence++;
                    job.State = SxsJobState.Queued;
                    if (i > 0)
                    {
                        chain[i - 1].Next = job;
                        job.WaitsForPrevious = true;
                    }
                    jobs.Add(job);
                }
                Monitor.PulseAll(sync);
            }
            return chain.Length;
        }

        public void CancelAllJobs()
        {
            foreach (SxsJob job in JobList)
            {
                CancelOne(job, SxrpcSchedulerEventCode.CancelJob);
            }
        }

        /// <summary>Cancels the job, if it has not ended, and the jobs chained after it.</summary>
        public void CancelJob(SxsJob job)
        {
            foreach (SxsJob chained in ChainFrom(job))
            {
                CancelOne(chained, SxrpcSchedulerEventCode.CancelJob);
            }
        }

        /// <summary>Drops the jobs chained after the job, without events.</summary>
        public void RemoveLinkedJobs(SxsJob job)
        {
            lock (sync)
            {
                for (SxsJob next = job.Next; next != null; next = next.Next)
                {
                    next.State = SxsJobState.Cancel;
                    jobs.Remove(next);
                }
                job.Next = null;
            }
        }

        /// <summary>Stops the workers and the events and asks the running jobs to stop. Does not wait.</summary>
        public void Dispose()
        {
            SxsJob[] running;
            lock (sync)
            {
                disposed = true;
                running = jobs.Where(job => job.IsProcessing).ToArray();
                jobs.Clear();
                Monitor.PulseAll(sync);
            }
            lock (events)
            {
                events.Clear();
                Monitor.PulseAll(events);
            }
            foreach (SxsJob job in running)
            {
                job.Cancel();
            }
        }

        internal void Wake()
        {
            lock (sync)
            {
                Monitor.PulseAll(sync);
            }
        }

        internal void Resume(SxsJob job)
        {
            lock (sync)
            {
                if (job.State == SxsJobState.Paused)
                {
                    job.State = SxsJobState.Queued;
                    Monitor.PulseAll(sync);
                }
            }
        }

        private void Work()
        {
            while (true)
            {
                SxsJob job;
                lock (sync)
                {
                    while (true)
                    {
                        if (disposed || workers > threads)
                        {
                            workers--;
                            return;
                        }
                        TimeSpan wait;
                        job = PickNext(out wait);
                        if (job != null)
                        {
                            break;
                        }
                        Monitor.Wait(sync, wait);
                    }
                    job.State = SxsJobState.Processing;
                    job.IsProcessing = true;
                    job.EndedThisRun = false;
                }

                try
                {
                    job.JobMain(null);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("MvdsRpc: " + job + " failed: " + ex);
                    JobEnded(job, new SxsJobEventArgs(SxRpcResultCode.Failed, job));
                }
                finally
                {
                    lock (sync)
                    {
                        job.IsProcessing = false;
                        Monitor.PulseAll(sync);
                    }
                }
            }
        }

        /// <summary>The due job with the lowest priority number, first queued first; else how long to wait.</summary>
        private SxsJob PickNext(out TimeSpan wait)
        {
            SxsJob best = null;
            DateTime now = DateTime.Now;
            wait = TimeSpan.FromSeconds(1);
            foreach (SxsJob job in jobs)
            {
                if ((job.State != SxsJobState.Queued && job.State != SxsJobState.WaitToRerun) || job.WaitsForPrevious || job.IsProcessing)
                {
                    continue;
                }
                if (job.NotBefore > now)
                {
                    if (job.NotBefore - now < wait)
                    {
                        wait = job.NotBefore - now;
                    }
                    continue;
                }
                if (best == null || job.Priority < best.Priority || (job.Priority == best.Priority && job.Sequence < best.Sequence))
                {
                    best = job;
                }
            }
            if (wait < TimeSpan.FromMilliseconds(10))
            {
                wait = TimeSpan.FromMilliseconds(10);
            }
            return best;
        }

        internal bool JobStarted(SxsJob job)
        {
            lock (sync)
            {
                if (job.State != SxsJobState.Processing || job.EndedThisRun)
                {
                    return false;
                }
            }
            Raise(SxrpcSchedulerEventCode.RequestingJob, job, SxRpcResultCode.Unknown);
            return true;
        }

        internal void JobEnded(SxsJob job, SxsJobEventArgs e)
        {
            SxRpcResultCode code = e.ResultCode;
            SxrpcSchedulerEventCode ev;
            lock (sync)
            {
                bool running = job.State == SxsJobState.Processing && !job.EndedThisRun;
                if (disposed || !(running || job.State == SxsJobState.Paused))
                {
                    return;
                }
                job.EndedThisRun = true;

                if (code == SxRpcResultCode.TP_INTERRUPT && job.IsPausePending)
                {
                    job.IsPausePending = false;
                    job.State = SxsJobState.Paused;
                    return;
                }

                if (code != SxRpcResultCode.Ok)
                {
                    job.ErrorCount++;
                }

                if (code == SxRpcResultCode.TIME_OUT && job is SxRpcJob && job.ErrorCount <= job.RetryLimit)
                {
                    job.State = SxsJobState.WaitToRerun;
                    job.NotBefore = DateTime.Now.AddSeconds(CommunicationRetryInterval);
                    Raise(SxrpcSchedulerEventCode.RetryQueuedJob, job, code);
                    Monitor.PulseAll(sync);
                    return;
                }

                if (code == SxRpcResultCode.Ok)
                {
                    ev = SxrpcSchedulerEventCode.CompleteJob;
                    job.State = SxsJobState.Completed;
                }
                else if (code == SxRpcResultCode.TP_INTERRUPT || code == SxRpcResultCode.Cancelled)
                {
                    ev = SxrpcSchedulerEventCode.CancelJob;
                    job.State = SxsJobState.Cancel;
                }
                else if (code == SxRpcResultCode.Unauthorized)
                {
                    ev = SxrpcSchedulerEventCode.LoginFail;
                    job.State = SxsJobState.Failed;
                }
                else
                {
                    ev = SxrpcSchedulerEventCode.FailedJob;
                    job.State = SxsJobState.Failed;
                }
                jobs.Remove(job);
            }

            job.RaiseJobComplete(e);

            Raise(ev, job, code);
            if (ev == SxrpcSchedulerEventCode.CompleteJob)
            {
                Raise(SxrpcSchedulerEventCode.JobCompleted, job, code);
                // The next job of the chain may start once the handlers of this success returned.
                Post(() => StartNext(job));
                return;
            }

            Raise(ev == SxrpcSchedulerEventCode.CancelJob ? SxrpcSchedulerEventCode.JobCanceled : SxrpcSchedulerEventCode.JobCompleted, job, code);
            foreach (SxsJob chained in ChainFrom(job.Next))
            {
                CancelOne(chained, ev == SxrpcSchedulerEventCode.LoginFail ? ev : SxrpcSchedulerEventCode.CancelJob);
            }
        }

        private void StartNext(SxsJob job)
        {
            lock (sync)
            {
                if (job.Next != null)
                {
                    job.Next.WaitsForPrevious = false;
                    Monitor.PulseAll(sync);
                }
            }
        }

        private List<SxsJob> ChainFrom(SxsJob first)
        {
            var chain = new List<SxsJob>();
            lock (sync)
            {
                for (SxsJob job = first; job != null; job = job.Next)
                {
                    chain.Add(job);
                }
            }
            return chain;
        }

        private static bool IsLive(SxsJob job)
        {
            return job.State == SxsJobState.Queued || job.State == SxsJobState.Processing
                || job.State == SxsJobState.Paused || job.State == SxsJobState.WaitToRerun;
        }

        private void CancelOne(SxsJob job, SxrpcSchedulerEventCode ev)
        {
            bool active;
            lock (sync)
            {
                if (job.Scheduler != this || !IsLive(job))
                {
                    return;
                }
                active = job.IsProcessing || job.State == SxsJobState.Paused;
            }

            // A job may end itself when cancelled; it then raises its own events.
            if (active)
            {
                job.Cancel();
            }

            lock (sync)
            {
                if (!IsLive(job))
                {
                    return;
                }
                job.State = SxsJobState.Cancel;
                jobs.Remove(job);
            }
            Raise(ev, job, SxRpcResultCode.Cancelled);
            Raise(SxrpcSchedulerEventCode.JobCanceled, job, SxRpcResultCode.Cancelled);
        }

        private void Raise(SxrpcSchedulerEventCode code, SxsJob job, SxRpcResultCode sxRpcCode)
        {
            Post(() =>
            {
                var handler = OnJobStateChangeEvent;
                if (handler != null)
                {
                    handler(this, new SxrpcSchedulerEventArgs(code, job, sxRpcCode));
                }
            });
        }

        private void Post(Action action)
        {
            lock (events)
            {
                if (disposed)
                {
                    return;
                }
                events.Enqueue(action);
                if (eventThread == null)
                {
                    eventThread = new Thread(DeliverEvents) { IsBackground = true, Name = "SxsScheduler events" };
                    eventThread.Start();
                }
                Monitor.PulseAll(events);
            }
        }

        private void DeliverEvents()
        {
            while (true)
            {
                Action action;
                lock (events)
                {
                    while (events.Count == 0 && !disposed)
                    {
                        Monitor.Wait(events);
                    }
                    if (disposed)
                    {
                        return;
                    }
                    action = events.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("MvdsRpc: a scheduler event handler failed: " + ex);
                }
            }
        }
    }
}
