using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace media_transporter2.DataStructure
{
	//! Timetable class.
	[DataContract]
	public class Timetable : RecordBase, ICloneable
    {
        [DataMember(Order=10)]
		public List<Timeline> Timelines;

        [DataMember(Order = 11)]
        protected ContentRecordStatus RefProgramStatus;

        [DataMember(Order = 12)]
        protected ContentRecordStatus InternalStatus;

        [DataMember(Order = 13)]
        public bool IsModeled;

        //! Initialize constructor.
        public Timetable()
        {
            // Writes the id field directly and sets -1 for a new timetable, while the other
            // constructor goes through the Id property.
            this.id = -1;
            this.Name = string.Empty;
            this.Timelines = new List<Timeline>();
            RefProgramStatus = ContentRecordStatus.Unknown;
            InternalStatus = ContentRecordStatus.Ready;
            IsModeled = false;
        }

        //! Initialize specifying id and name.
        /*!
         * \param newId id
         * \param newName name
         */
		public Timetable(int newId, string newName)
        {
            this.Id = newId;
            this.Name = newName;
            this.Timelines = new List<Timeline>();
            RefProgramStatus = ContentRecordStatus.Unknown;
            InternalStatus = ContentRecordStatus.Ready;
            IsModeled = false;
        }

        public ContentRecordStatus Status
        {
            get { return RefProgramStatus; }
        }

        //! Update content's status using contents program records.
        /*!
         * \param prgMgr ContentsProgramManager instance.
         * \return true if record has updated.
         */
        public bool UpdateRefProgramStatus(ContentsProgramManager prgMgr)
        {
            ContentRecordStatus newStatus = ContentRecordStatus.Ready;

            var selectedPrgIds = Timelines.Select(timeline => timeline.ProgramId).Distinct();
            // Program ids with no matching record are dropped by the join, so an empty timetable
            // or unknown ids count as Ready.
            var selectedProgs = selectedPrgIds.Join(prgMgr, id => id, prgEntry => prgEntry.Id, (id, prgEntry) => prgEntry.Status);
            if (selectedProgs.All(st => st == ContentRecordStatus.Ready))
            {
                // ready only
                newStatus = ContentRecordStatus.Ready;
            }
            else if (selectedProgs.Any(st => st == ContentRecordStatus.NotComplete))
            {
                // has not complete
                newStatus = ContentRecordStatus.NotComplete;
            }
            else if (selectedProgs.Any(st => st == ContentRecordStatus.HasError))
            {
                // has error.
                newStatus = ContentRecordStatus.HasError;
            }
            else
            {
                newStatus = ContentRecordStatus.WaitTranscode;
            }

            if (RefProgramStatus != newStatus)
            {
                RefProgramStatus = newStatus;
                OnModified();
                return true;
            }
            // Even when the status has not changed, the timetable is marked modified if any
            // program it refers to changed after it did.
            if (selectedPrgIds.Join(prgMgr, id => id, prgEntry => prgEntry.Id, (id, prgEntry) => prgEntry.LastModified).Any(time => time > LastModified))
            {
                OnModified();
                return true;
            }
            return false;
        }

        //! Copy instance.
        /*!
         * \return Deep copy of this instance.
         */
        public object Clone()
        {
            return DataOperator.DeepCopy(this);
        }

        //! Copy instance with changing name.
        /*!
         * \param newName New name.
         * \return Copy of this istance.
         */
        public Timetable CloneWithNewName(string newName)
        {
            Timetable newTimetable = DataOperator.DeepCopy(this);
            // Sets the name field directly and keeps the original id.
            newTimetable.name = newName;
            return newTimetable;
        }

        //! Copy instance with changing id.
        /*!
         * \param newId New id.
         * \return Copy of this istance.
         */
        public Timetable CloneWithNewId(int newId)
        {
            Timetable newTimetable = DataOperator.DeepCopy(this);
            newTimetable.Id = newId;
            return newTimetable;
        }

        //! Convert to string
        public override string ToString()
        {
            return string.Format("Timetable[{0}] {1}", id, name);
        }
	}
}
