/*
 * Base for data managers that announce record changes through RecordUpdateEvent. Callers can
 * bracket bulk work with SuspendRecordUpdateEvent(true) and SuspendRecordUpdateEvent(false). While
 * suspended, events still fire but ask listeners not to auto-save. When the count returns to zero,
 * one final event with auto-save is raised.
 */
using System;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class ManagerBase
	{
		[System.Runtime.Serialization.IgnoreDataMember]
		private int suspendCount;

		[System.Runtime.Serialization.IgnoreDataMember]
		private bool updateRecordEventHold;

		[System.Runtime.Serialization.IgnoreDataMember]
		private bool updateRecordsSaveDelay;

		public event EventHandler<RecordUpdateEventArgs> RecordUpdateEvent;

		public ManagerBase()
		{
			this.suspendCount = 0;
			this.updateRecordEventHold = false;
			this.updateRecordsSaveDelay = false;
		}

		protected virtual void OnRecordUpdate(bool isNumberOfRecordsChanged, object updatedObject)
		{
			if (this.suspendCount > 0)
			{
				this.updateRecordEventHold = true;
				this.updateRecordsSaveDelay = true;
			}
			if (this.RecordUpdateEvent != null)
			{
				// With a count of 1 after an update, autoSave is false. Once the count is back to
				// 0, it is true again.
				bool autoSave = this.updateRecordsSaveDelay ? (this.suspendCount == 0) : true;
				this.RecordUpdateEvent(this, new RecordUpdateEventArgs(isNumberOfRecordsChanged, updatedObject, autoSave));
			}
		}

		public void SuspendRecordUpdateEvent(bool suspend)
		{
			// Calls nest: after two true calls, the catch-up event happens only on the second
			// false.
			if (suspend)
			{
				this.suspendCount++;
			}
			else
			{
				this.suspendCount--;
			}
			if (this.suspendCount == 0 && this.updateRecordEventHold)
			{
				// The catch-up event reports the manager itself rather than a specific record, and
				// its autoSave is true because the count is back to zero.
				this.OnRecordUpdate(false, this);
				this.updateRecordsSaveDelay = false;
				this.updateRecordEventHold = false;
			}
		}

		/// <summary>
		/// Hook for subclasses after a project is loaded. It does nothing here.
		/// </summary>
		public virtual void AfterProjectLoad(Project project)
		{
		}
	}
}
