/*
 * Carries a record change to listeners: whether the number of records changed, the changed object,
 * and whether listeners should save automatically.
 */
using System;
namespace media_transporter2.DataStructure
{
	public class RecordUpdateEventArgs : EventArgs
	{
		public bool IsNumberOfRecordsChanged;

		public object UpdatedObject;

		/// <summary>
		/// Defaults to true. ManagerBase passes false while updates are suspended.
		/// </summary>
		public bool doAutoSave;

		public RecordUpdateEventArgs()
		{
			this.IsNumberOfRecordsChanged = false;
			this.UpdatedObject = null;
			this.doAutoSave = true;
		}

		public RecordUpdateEventArgs(bool isNumberOfRecordsChanged, object updatedObject)
		{
			this.IsNumberOfRecordsChanged = isNumberOfRecordsChanged;
			this.UpdatedObject = updatedObject;
			this.doAutoSave = true;
		}

		public RecordUpdateEventArgs(bool isNumberOfRecordsChanged, object updatedObject, bool autoSave)
		{
			this.IsNumberOfRecordsChanged = isNumberOfRecordsChanged;
			this.UpdatedObject = updatedObject;
			this.doAutoSave = autoSave;
		}
	}
}
