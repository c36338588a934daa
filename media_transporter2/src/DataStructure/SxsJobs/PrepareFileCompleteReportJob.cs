/*
 * Scheduler job with no work of its own: when run, it reports that it started and then completes
 * with SUCCESS at once, without looking at the project or node it was given.
 */
using media_transporter2.DataStructure;
using MvdsRpc;
using MvdsRpc.Scheduler;
using media_transporter2.Converter;

namespace media_transporter2.DataStructure.SxsJobs
{
	public class PrepareFileCompleteReportJob : SxTpJobBase
	{
		public PrepareFileCompleteReportJob(int priority, Project project, StbNodeInfo targetNode)
			: base(priority, project, targetNode)
		{
		}

		public override string ToString()
		{
			return "PrepareFileCompleteReportJob";
		}

		public override void JobMain(object state)
		{
			base.JobMain(state);

			// ジョブ開始
			OnJobStartedEventHandler(new SxsStartEventArgs(this));

			OnJobCompleteEventHandler(
				new SxsJobEventArgs(SxRpcResultCode.SUCCESS, this)
				);
		}
	}
}
