/*
 * Holds a package record: its schedules, a status built from its own content and from the
 * timetables those schedules reference, and the bookkeeping that decides when the package must be
 * exported again. UpdateRefTimetablesStatus reads timetable statuses from a TimetableManager. When
 * that status changes, it calls OnModified and raises StatusChanged. OnModified recomputes the
 * internal status from the schedule count. Export runs are bracketed by LockExportProcess and
 * UnlockExportProcess on the same thread, and a successful unlock records the time that
 * IsNeedExport compares against LastModified.
 */
using MvdsRpc.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class Package : RecordBase, ICloneable
    {
        /// <summary>
        /// pakキャッシュパッケージフォルダ名に含まれるID番号の最大桁数
        /// </summary>
        const int PackageDirectoryNumberOfDigitsOfId = 4;

        [DataMember(Order = 10)]
        public List<Schedule> Schedules;
        [DataMember(Order = 11)]
        protected ContentRecordStatus RefTimetablesStatus;
        [DataMember(Order = 12)]
        protected ContentRecordStatus InternalStatus;

        private DateTime exportedTimestamp;
        private Mutex exportLockMutex;

        /// <summary>
        /// Not marked DataMember, so the data contract serializer does not write it.
        /// </summary>
        public SxFileInfo[] ContainFiles;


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
        /// The data contract serializer does not run the constructor, so the unserialized timestamp
        /// and mutex are set here. A restored package therefore reports that it needs export.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext c)
        {
            exportedTimestamp = DateTime.MinValue;
            exportLockMutex = new Mutex();
        }

        /// <summary>
        ///     パッケージ名
        /// </summary>
        public string PackageDirectoryName
        {
            // Pads to at least four digits: id 7 gives pack0007, and id 12345 gives pack12345.
            get { return "pack" + Id.ToString("0000");}
        }

        /// <summary>
        /// 状態
        /// </summary>
        public ContentRecordStatus Status
        {
            get
            {
                // The package's own content takes precedence. Only when it is Ready does the
                // referenced timetable status decide the result.
                if (this.InternalStatus == ContentRecordStatus.Ready)
                {
                    return this.RefTimetablesStatus;
                }
                else
                {
                    return this.InternalStatus;
                }
            }
        }

        public bool UpdateRefTimetablesStatus(TimetableManager ttMgr)
        {
            ContentRecordStatus newRefTimetablesStatus = ContentRecordStatus.Ready;
            var refTimetableIds = this.Schedules.Select(schedule => schedule.TimetableId).Distinct();
            // Inner join: ids with no timetable entry are dropped. If none match, All is true on
            // the empty sequence, so the result is Ready. The query is lazy and runs again for
            // each All or Any below.
            var refTimetables = refTimetableIds.Join(ttMgr, id => id, ttEntry => ttEntry.Id, (id, ttEntry) => ttEntry.Status);

            // より厳しいステータスを選択
            // すべてReadyならReady, 1つでもNotCompleteがあればNotComplete, 1つでもHasErrorがあればHasErrror, それ以外ならWaitTranscode
            if (refTimetables.All(st => st == ContentRecordStatus.Ready)) newRefTimetablesStatus = ContentRecordStatus.Ready;
            else if (refTimetables.Any(st => st == ContentRecordStatus.NotComplete)) newRefTimetablesStatus = ContentRecordStatus.NotComplete;
            else if (refTimetables.Any(st => st == ContentRecordStatus.HasError)) newRefTimetablesStatus = ContentRecordStatus.HasError;
            else newRefTimetablesStatus = ContentRecordStatus.WaitTranscode;

            // The chain above checks NotComplete before HasError, so referenced statuses Ready,
            // HasError and NotComplete give NotComplete. A change recomputes InternalStatus
            // through OnModified and then notifies listeners.
            if (this.RefTimetablesStatus != newRefTimetablesStatus)
            {
                this.RefTimetablesStatus = newRefTimetablesStatus;
                OnModified();
                OnStatusChanged();
                return true;
            }

            // ext状態は変わらなくても、参照タイムテーブルのタイムスタンプを確認して、新しいものがあればLastModifiedを更新
            var modifiedRefTimetables = refTimetableIds.Join(ttMgr, id => id, ttEntry => ttEntry.Id, (id, ttEntry) => ttEntry.LastModified);
            // Even with no status change, a referenced timetable modified after this package's
            // lastModified marks the package as modified.
            if (modifiedRefTimetables.Any(time => time > this.lastModified))
            {
                this.OnModified();
                return true;
            }
            return false;
        }

        /// <summary>
        ///     変更が加えられたとき
        /// </summary>
        public override void OnModified()
        {
            // A package without schedules is NotComplete, whatever its timetables are.
            if (this.Schedules.Count == 0)
            {
                InternalStatus = ContentRecordStatus.NotComplete;
            }
            else
            {
                InternalStatus = ContentRecordStatus.Ready;
            }

            base.OnModified();
        }

        /// <summary>
        ///     状態変更時に呼ばれるイベント
        /// </summary>
        public event EventHandler StatusChanged;

        protected virtual void OnStatusChanged()
        {
            // Listeners receive null event arguments.
            if (StatusChanged != null)
                StatusChanged(this, null);
        }

        /// <summary>
        /// オブジェクトのクローン(Object派生)
        /// </summary>
        /// <returns></returns>
        public Object Clone()
        {
            return DataOperator.DeepCopy<Package>(this);
        }
        /// <summary>
        /// オブジェクトのクローン
        /// </summary>
        /// <returns></returns>
        public Package CloneWithNewId(int newid)
        {
            Package ret = DataOperator.DeepCopy<Package>(this);
            // Only the id differs from the source; schedules and statuses are copied as well.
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
        /// Exportすべき内容があるかどうか
        /// </summary>
        /// <returns>あればTrue</returns>
        public bool IsNeedExport()
        {
            // Equal times count as needing export. With the initial MinValue stamp, this is true
            // for any LastModified.
            return (this.LastModified < this.exportedTimestamp) ? false : true;
        }

        /// <summary>
        ///     Exportプロセスの排他ロック
        /// </summary>
        /// <param name="timeout">タイムアウト（ミリ秒）</param>
        /// <returns>ロックに成功したらTrue</returns>
        public bool LockExportProcess(int timeout)
        {
            // The mutex is owned by the calling thread. A timeout of -1 waits indefinitely, and a
            // false result means the lock was not taken.
            return this.exportLockMutex.WaitOne(timeout);
        }
        public void UnlockExportProcess(bool succeed)
        {
            // Only a successful export advances the stamp, so a failed one leaves the package
            // flagged for export. ReleaseMutex throws if the calling thread does not own the
            // mutex.
            if (succeed)
                this.exportedTimestamp = DateTime.Now;
            this.exportLockMutex.ReleaseMutex();
        }

        public override string ToString()
        {
            return string.Format("Package[{0}] {1}", this.id, this.name);
        }
    }
}
