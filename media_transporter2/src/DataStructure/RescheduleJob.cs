/*
 * Runs as a repeating scheduler job. Each run gives every HeadSxrpcJob waiting to rerun the start
 * of the next transfer period, then queues a new instance of itself at the end of that period.
 * AddNextRescheduleJob starts the chain, and each later run extends it by calling it again.
 */
using MvdsRpc;
using MvdsRpc.Scheduler;
using System;
using System.Linq;

namespace media_transporter2.DataStructure
{
    class RescheduleJob : SxsJob
    {
        SxsScheduler Scheduler;
        TransferTimePeriod TransferTimeP;

        public RescheduleJob(int priority, SxsScheduler scheduler, TransferTimePeriod transferTimeP)
            : base(priority)
        {
            Scheduler = scheduler;
            TransferTimeP = transferTimeP;
        }

        public override string ToString()
        {
            return string.Format("SxsJob #{0} RescheduleJob", Id);
        }

        public override void JobMain(object state)
        {
            base.JobMain(state);
            //全てのRerunJobへ、スケジュールを適用
            SxsJob[] rerunJobs = Scheduler.JobList.Where(job => job.State == SxsJobState.WaitToRerun && job.GetType() == typeof(HeadSxrpcJob)).ToArray();
            // Jobs are selected by exact type, so subclasses of HeadSxrpcJob are left alone, and
            // every selected job gets this same start time.
            DateTime next = TransferTimeP.GetNextStartDateTime();
            foreach (SxsJob job in rerunJobs)
            {
                job.SetSchedule(next);
            }

            // The successor is queued before completion is reported, and nothing else in this
            // class adds one.
            AddNextRescheduleJob(Scheduler, TransferTimeP);

            OnJobCompleteEventHandler(new SxsJobEventArgs(
                    SxRpcResultCode.Ok, // Scheduleは成功
                    this));
        }

        public static void AddNextRescheduleJob(SxsScheduler scheduler, TransferTimePeriod transferTimeP)
        {
            DateTime nextRescheduleTime = transferTimeP.GetNextEndDateTime();
            RescheduleJob job = new RescheduleJob(1, scheduler, transferTimeP);
            job.SetSchedule(nextRescheduleTime);
            scheduler.AddNewJob(job);
        }
    }
}
