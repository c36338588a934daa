/*
 * ManagerBase lets a manager batch its record-change notifications. While
 * SuspendRecordUpdateEvent(true) calls outnumber the false calls, RecordUpdateEvent still fires on
 * each change but carries autoSave false. When the count returns to zero after such a change, one
 * more event with autoSave true is raised. RecordUpdateEventArgs carries whether the record count
 * changed, the changed object, and that save flag.
 */
using System;
using System.Runtime.Serialization;
namespace media_transporter2.DataStructure
{
    [DataContract]
    public class ManagerBase
    {
        [IgnoreDataMember]
        private int suspendCount;
        [IgnoreDataMember]
        private bool updateRecordEventHold;
        [IgnoreDataMember]
        private bool updateRecordsSaveDelay;

        public event EventHandler<RecordUpdateEventArgs> RecordUpdateEvent;

        public ManagerBase()
        {
            suspendCount = 0;
            updateRecordEventHold = false;
            updateRecordsSaveDelay = false;
        }

        protected virtual void OnRecordUpdate(bool isNumberOfRecordsChanged, object updatedObject)
        {
            if (suspendCount > 0)
            {
                updateRecordEventHold = true;
                updateRecordsSaveDelay = true;
            }

            if (RecordUpdateEvent != null)
            {
                // With suspendCount 1, a change fires with autoSave false. The resume event at
                // count 0 still sees the delay flag set and passes true.
                bool autoSave = updateRecordsSaveDelay ? (suspendCount == 0) : true;
                RecordUpdateEvent(this, new RecordUpdateEventArgs(isNumberOfRecordsChanged, updatedObject, autoSave));
            }
        }

        public void SuspendRecordUpdateEvent(bool suspend)
        {
            if (suspend)
            {
                suspendCount++;
            }
            else
            {
                // Calls must be paired. An extra resume pushes the count below zero, and then
                // neither the suspend branch nor the resume event runs until the count is back at
                // zero.
                suspendCount--;
            }

            // Resume event
            if (suspendCount == 0 && updateRecordEventHold)
            {
                // The pending event passes the manager itself as the updated object and reports no
                // change in record count.
                OnRecordUpdate(false, this);
                updateRecordsSaveDelay = false;
                updateRecordEventHold = false;
            }
        }
        /// <summary>
        /// プロジェクトのロード後に各クラスに実装
        /// </summary>
        /// <param name="project"></param>
        public virtual void AfterProjectLoad(Project project)
        {
        }
    }

    public class RecordUpdateEventArgs : EventArgs
    {
        public bool IsNumberOfRecordsChanged;
        public object UpdatedObject;
        /// <summary>
        /// True unless the event was raised while updates were suspended.
        /// </summary>
        public bool doAutoSave;

        public RecordUpdateEventArgs()
        {
            IsNumberOfRecordsChanged = false;
            UpdatedObject = null;
            doAutoSave = true;
        }

        public RecordUpdateEventArgs(bool isNumberOfRecordsChanged, object updatedObject)
        {
            IsNumberOfRecordsChanged = isNumberOfRecordsChanged;
            UpdatedObject = updatedObject;
            doAutoSave = true;
        }

        public RecordUpdateEventArgs(bool isNumberOfRecordsChanged, object updatedObject, bool autoSave)
        {
            IsNumberOfRecordsChanged = isNumberOfRecordsChanged;
            UpdatedObject = updatedObject;
            doAutoSave = autoSave;
        }
    }
}
