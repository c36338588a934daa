/*
 * Scheduler job that does no work of its own: when run, it reports that it started and immediately
 * completes with SUCCESS, ignoring the project and node it was given.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using MvdsRpc.Scheduler;

namespace media_transporter2.DataStructure.SxsJobs
{
	public class TransferCompleteReportJob : SxTpJobBase
	{
		public TransferCompleteReportJob(int priority, Project project, StbNodeInfo targetNode)
			: base(priority, project, targetNode)
		{
		}

		public override string ToString()
		{
			return "TransferCompleteReportJob";
		}

		public override void JobMain(object state)
		{
			base.JobMain(state);
			OnJobStartedEventHandler(new SxsStartEventArgs(this));
			OnJobCompleteEventHandler(
				new SxsJobEventArgs(SxRpcResultCode.SUCCESS, this)
				);
			return;
		}
	}
}
