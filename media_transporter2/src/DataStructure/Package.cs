/*
 * Defines a package record that holds schedules and derives its status from two parts: its own
 * completeness and the combined status of the timetables its schedules reference. Export
 * bookkeeping stays outside the data contract: a timestamp of the last successful export and a
 * mutex that brackets each export, both reset on deserialization. PackageCollection indexes
 * packages by id, and Playlist is a separate serializable list of content entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class Package : RecordBase, ICloneable
    {
        [DataMember(Order = 10)]
        public List<Schedule> Schedules;
        [DataMember(Order = 11)]
        protected ContentRecordStatus RefTimetablesStatus;  //エンコードするかどうかや、サムネイルが存在しているかに依存している情報
        [DataMember(Order = 12)]
        protected ContentRecordStatus InternalStatus;       //packageとしてのステータス

        /// <summary>
        /// These are not data members, so they are not serialized; OnDeserialized recreates them.
        /// </summary>
        DateTime exportedTimestamp;
        Mutex exportLockMutex;

        public MvdsRpc.Utilities.SxFileInfo[] ContainFiles;


        public Package()
        {
            id = -1;
            name = string.Empty;
            Schedules = new List<Schedule>();
            RefTimetablesStatus = ContentRecordStatus.Unknown;
            InternalStatus = ContentRecordStatus.Unknown;
            exportedTimestamp = DateTime.MinValue;
            exportLockMutex = new Mutex();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this restores the unserialized
        /// fields. MinValue makes IsNeedExport return true after every load.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext c)
        {
            exportedTimestamp = DateTime.MinValue;
            exportLockMutex = new Mutex();
        }

        public string PackageDirectoryName
        {
            get
            {
                // Example: id 7 gives "pack0007", id 12345 gives "pack12345", and the default id
                // -1 gives "pack-0001".
                return "pack" + id.ToString("0000");
            }
        }

        public ContentRecordStatus Status
        {
            get
            {
                // The package's own status wins unless it is Ready; only then does the
                // timetable-derived status show through.
                if (InternalStatus == ContentRecordStatus.Ready)
                    return RefTimetablesStatus;
                else
                    return InternalStatus;
            }
        }

        /// <summary>
        /// Returns true whenever it called OnModified. That happens either because the derived
        /// status changed or because a referenced timetable was modified after this package.
        /// </summary>
        public bool UpdateRefTimetablesStatus(TimetableManager ttMgr)
        {
            ContentRecordStatus newStatus = ContentRecordStatus.Ready;

            IEnumerable<int> timetables = Schedules.Select(schedule => schedule.TimetableId).Distinct();
            // Inner join against the timetable manager, so a timetable id with no entry
            // contributes no status. Both queries are deferred and re-run on each use below.
            IEnumerable<ContentRecordStatus> statuses =timetables.Join(ttMgr,
                id => id,
                ttEntry => ttEntry.Id,
                (id, ttEntry) => ttEntry.Status);

            // Priority: all Ready, then any NotComplete, then any HasError, otherwise
            // WaitTranscode. Example: {Ready, HasError, WaitTranscode} gives HasError. With no
            // schedules or no matching timetables, All is true and the result is Ready.
            if (statuses.All(st => st == ContentRecordStatus.Ready))
                newStatus = ContentRecordStatus.Ready;
            else if (statuses.Any(st => st == ContentRecordStatus.NotComplete))
                newStatus = ContentRecordStatus.NotComplete;
            else if (statuses.Any(st => st == ContentRecordStatus.HasError))
                newStatus = ContentRecordStatus.HasError;
            else
                newStatus = ContentRecordStatus.WaitTranscode;

            if (RefTimetablesStatus != newStatus)
            {
                RefTimetablesStatus = newStatus;
                OnModified();
                OnStatusChanged();
                return true;
            }
            else
            {
                // Compares against this record's lastModified, so a timetable edited after the
                // package also marks the package modified.
                bool timetablesModified = timetables.Join(ttMgr,
                    id => id,
                    ttEntry => ttEntry.Id,
                    (id, ttEntry) => ttEntry.LastModified)
                    .Any(time => time > this.lastModified);
                if (timetablesModified)
                {
                    OnModified();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override void OnModified()
        {
            // An empty package is NotComplete; InternalStatus is recomputed on every modification
            // before the base handling runs.
            if (Schedules.Count == 0)
                InternalStatus = ContentRecordStatus.NotComplete;
            else
                InternalStatus = ContentRecordStatus.Ready;
            base.OnModified();
        }

        public event EventHandler StatusChanged;
        protected virtual void OnStatusChanged()
        {
            if (StatusChanged != null)
                StatusChanged(this, null);
        }

        public object Clone()
        {
            return DataOperator.DeepCopy<Package>(this);
        }

        public Package CloneWithNewId(int newid)
        {
            Package ret = DataOperator.DeepCopy<Package>(this);
            ret.id = newid;
            return ret;
        }

        public Package CloneWithNewName(string newName)
        {
            Package ret = DataOperator.DeepCopy<Package>(this);
            ret.name = newName;
            return ret;
        }

        /// <summary>
        /// 該当のパッケージを新規エクスポートすべきかどうかを決定する
        /// </summary>
        public bool IsNeedExport()
        {
            // Equal timestamps count as needing export; only a modification strictly before the
            // last successful export is skipped.
            if (this.LastModified < exportedTimestamp)
                return false;
            return true;
        }

        /// <summary>
        /// エクスポート状態の排他制御のクリティカルセクションに入る
        /// </summary>
        public bool LockExportProcess(int timeout)
        {
            // The timeout is in milliseconds. A false result means the lock was not taken, and
            // UnlockExportProcess must not be called. A Mutex is owned by the thread that acquired
            // it, so the unlock must come from that same thread.
            return exportLockMutex.WaitOne(timeout);
        }

        /// <summary>
        /// エクスポート状態の排他制御のクリティカルセクションから出る。引数がtrueならば、エクスポート完了状態に更新する。
        /// </summary>
        /// <param name="succeed">trueならば、エクスポート完了状態に更新する</param>
        public void UnlockExportProcess(bool succeed)
        {
            // The stamp is taken at unlock time, so a modification made during the export is older
            // than the stamp and does not make IsNeedExport true.
            if (succeed)
                exportedTimestamp = DateTime.Now;
            exportLockMutex.ReleaseMutex();
        }

        public override string ToString()
        {
            return String.Format("Package[{0}] {1}",id,name);
        }
    }

    public class PackageCollection : KeyedCollection<int, Package>
    {
        /// <summary>
        /// Adding a second package with the same Id throws ArgumentException, and an Id changed
        /// after insertion is not re-keyed.
        /// </summary>
        protected override int GetKeyForItem(Package item)
        {
            return item.Id;
        }
    }

    [DataContract]
    public class Playlist
    {
        [DataMember]
        public List<ContentsMap> Items;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Playlist()
        {
            Items = new List<ContentsMap>();
        }

        /// <summary>
        /// Both Add overloads always return true.
        /// </summary>
        public bool Add(int fileId)
        {
            Items.Add(new ContentsMap(fileId));
            return true;
        }
        public bool Add(int fileId, int time)
        {
            Items.Add(new ContentsMap(fileId, time));
            return true;
        }

        public bool Insert(int index, ContentsMap cm)
        {
            Items.Insert(index, cm);
            return true;
        }

        public bool Remove(int index)
        {
            // An index at or past the end returns false instead of throwing.
            if (Items.Count <= index)
                return false;
            Items.RemoveAt(index);
            return true;
        }
    }
}
