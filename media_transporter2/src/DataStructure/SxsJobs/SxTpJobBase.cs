/*
 * Base class for this program's scheduler jobs, holding the project and target node they work on.
 * It refuses pause requests, and while a job is processing it turns Cancel into a pending flag
 * that subclasses poll; Cancel returns true either way.
 */
namespace media_transporter2.DataStructure.SxsJobs
{
	public class SxTpJobBase : MvdsRpc.Scheduler.SxsJob
	{
		protected Project myProject;
		protected StbNodeInfo node;
	
		public SxTpJobBase(int priority, Project project, StbNodeInfo targetNode) : base(priority)
		{
			this.myProject = project;
			this.node = targetNode;
		}

		public StbNodeInfo Node {
			get
			{
				return node;
			}
		}

		public override bool Pause()
		{
			// pause not supported
			return false;
		}

		public override bool Cancel()
		{
			if (this.IsProcessing) {
				this.IsCancelPending = true;
			}
			return true;
		}
	}
}
