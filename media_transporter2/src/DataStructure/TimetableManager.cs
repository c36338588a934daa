/*
 * Keeps the registered timetables in a collection keyed by Id and hands out new Ids from a
 * counter. Both the collection and the counter are serialized. Save either adds a clone of a new
 * timetable or swaps in a clone of an existing one. As it does, it keeps each contents program's
 * reference count in step with the timetable's timelines through ContentsProgramManager. It then
 * raises OnRecordUpdate. Remove refuses while the timetable itself is still referenced. Callers
 * count those references with AddReference and RemoveReference.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

/*
 * [概要]
 * タイムテーブルファイルの管理を行うクラス。
 * シリアライズ可能に。
 */


// ビジネスロジック
namespace media_transporter2.DataStructure
{
    [DataContract]
    public class TimetableManager : ManagerBase, System.Collections.Generic.IEnumerable<Timetable>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Because the key is an int, Timetables[id] and Contains(id) look up by timetable Id,
        /// while IndexOf, RemoveAt and Insert work on list position.
        /// </summary>
        [DataMember]
        protected TimetableCollection Timetables;

        /// <summary>
        /// Next Id to hand out. It starts at 1 and is only ever incremented, so Ids freed by Remove
        /// are not reused. It is serialized so numbering continues after reload.
        /// </summary>
        [DataMember]
        protected int NextId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TimetableManager() : base()
        {
            NextId = 1;
            Timetables = new TimetableCollection();
        }



        /// <summary>
        /// コンテンツのコレクションを返す
        /// </summary>
        /// <returns></returns>
        public new System.Collections.Generic.IEnumerator<Timetable> GetEnumerator()
        {
            return Timetables.GetEnumerator();
        }

        /// <summary>
        /// 実装のみ
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (GetEnumerator());
        }




        /// <summary>
        /// タイムテーブル名よりIDを検索する
        /// </summary>
        public int FindId(string name)
        {
            // Returns the first timetable with an exactly equal name, or -1 when none matches,
            // which callers use as the duplicate test.
            Timetable target = Timetables.Where((ttl) => ttl.Name == name).FirstOrDefault();
            return ((target == null) ? -1 : target.Id);
        }

        /// <summary>
        /// 指定したタイムテーブルに登録されているコンテンツから参照を減らす
        /// </summary>
        /// <param name="id">タイムテーブルID</param>
        /// <param name="pm">コンテンツプログラムマネージャ</param>
        /// <returns>参照を減らしたコンテンツ数</returns>
        protected int RemoveReferenceTarget(int id, ContentsProgramManager pm)
        {
            int result = 0;
            // Makes one RemoveReference call per timeline, so a program used by two timelines is
            // released twice. The count returned is the number of timelines.
            foreach (var tmln in Timetables[id].Timelines)
            {
                pm.RemoveReference(tmln.ProgramId);
                result++;
            }
            return result;
        }

        /// <summary>
        /// 指定したタイムテーブルに登録されているコンテンツに参照を追加する
        /// </summary>
        /// <param name="id">タイムテーブルID</param>
        /// <param name="pm">コンテンツプログラムマネージャ</param>
        /// <returns>参照を追加したコンテンツ数</returns>
        protected int AddReferenceTarget(int id, ContentsProgramManager pm)
        {
            int result = 0;
            // Mirror of RemoveReferenceTarget: one AddReference per timeline, so a program
            // appearing in several timelines gains that many references.
            foreach (var tmln in Timetables[id].Timelines)
            {
                pm.AddReference(tmln.ProgramId);
                result++;
            }
            return result;
        }

        /// <summary>
        /// 必要に応じて、対象のコンテンツタイムラインの参照を加算する
        /// </summary>
        protected int Add(Timetable newData, ContentsProgramManager pm)
        {
            DebugString.DebugMessage($"ファイル名：{newData.Name}");
            // 同じ名称のタイムテーブルが存在するかどうか
            if (FindId(newData.Name) != -1)
            {
                // A duplicate name fails before NextId is consumed, so a rejected add leaves the
                // numbering unchanged.
                return -1;
            }

            // NewIDを作成する
            int newid = NextId;
            // Example: with NextId at 3, the new timetable gets Id 3 and NextId becomes 4.
            NextId++;

            // 保持クローンコンテンツ作成
            Timetable newCtTl = newData.CloneWithNewId(newid);
            // The stored item is a clone, so later changes to the caller's object do not reach the
            // collection until Save is called again.
            Timetables.Add(newCtTl);

            // Must run after the insert, because AddReferenceTarget looks the timetable up by the
            // new Id.
            AddReferenceTarget(newid, pm);

            return newid;
        }

        /// <summary>
        /// タイムテーブルを取得する
        /// 対象がない場合の動作はインデクサと同じ
        /// 例外：ArgumentException, System.ArgumentOutOfRangeException
        /// </summary>
        public Timetable Load(int id)
        {
            return Timetables[id].Clone() as Timetable;
        }

        /// <summary>
        /// 登録済みのデータを新規あるいは更新する。
        /// タイムテーブル更新情報として通知する。
        /// </summary>
        /// <param name="updatedTtbl">更新するタイムテーブルの新しい値</param>
        /// <param name="pm">コンテンツプログラムマネージャ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool Save(Timetable updatedTtbl, ContentsProgramManager pm)
        {
            // An Id of -1 marks a timetable not yet registered; any other Id must already exist in
            // the collection.
            if (updatedTtbl.Id == -1)
            {
                // 新規追加
                int newid = Add(updatedTtbl, pm);
                if (newid == -1)
                {
                    DebugString.DebugMessage("100");
                    return false;
                }
                // Writes the assigned Id back into the caller's object, so a later Save of the
                // same object takes the update branch.
                updatedTtbl.Id = newid;

                Timetables[newid].UpdateRefProgramStatus(pm);
                Timetables[newid].OnModified();
                OnRecordUpdate(true, Timetables[newid]);
                DebugString.DebugMessage("101(true)");
                return true;
            }
            else
            {
                // 更新
                int id = updatedTtbl.Id;

                // 更新対象データの存在確認
                int index = Timetables.Contains(id) ? Timetables.IndexOf(Timetables[id]) : -1;
                if (index == -1)
                {
                    DebugString.DebugMessage("102");
                    return false;
                }

                // タイムテーブル名称変更が発生した場合の、重複確認を実施する
                if (Timetables[id].Name != updatedTtbl.Name)
                {
                    if (FindId(updatedTtbl.Name) != -1)
                    {
                        DebugString.DebugMessage("103");
                        return false;
                    }
                }

                // Releases program references using the old timelines before they are replaced.
                // AddReferenceTarget afterwards re-adds them from the new timelines, so programs
                // dropped from the timetable lose a reference.
                RemoveReferenceTarget(id, pm);
                // The stored timetable's own reference count is saved here, because the clone
                // inserted below carries whatever count the caller's copy had.
                int refOrg = Timetables[id].QueryReference();

                // 更新対象の格納域を削除し、新しい情報で再度格納する
                Timetables.RemoveAt(index);
                // The clone keeps the same Id, so it is inserted at the old position and is still
                // found under the same key.
                Timetables.Insert(index, (updatedTtbl.Clone() as Timetable));

                AddReferenceTarget(id, pm);
                Timetables[id].SetReference(refOrg);
                Timetables[id].OnModified();
                Timetables[id].UpdateRefProgramStatus(pm);
                OnRecordUpdate(false, Timetables[id]);
                return true;
            }
        }

        /// <summary>
        /// 指定IDのタイムテーブルを削除する
        /// タイムテーブルが参照されている場合は削除できないため、削除を失敗させる。
        /// </summary>
        /// <param name="id">削除対象ID</param>
        /// <param name="pm">コンテンツプログラムマネージャ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool Remove(int id, ContentsProgramManager pm)
        {
            // 念のため削除対象のチェック
            Timetable target = Timetables[id];
            // A timetable still referenced elsewhere cannot be deleted. The check runs before any
            // program references are released, so a refused delete changes nothing.
            if (target.QueryReference() > 0)
            {
                return false;
            }

            // インデックス取得
            int index = Timetables.IndexOf(target);

            // 参照の解除
            RemoveReferenceTarget(id, pm);

            // 削除する
            Timetables.RemoveAt(index);
            // Passes true with no record to report the deletion.
            OnRecordUpdate(true, null);
            return true;
        }

        /// <summary>
        /// Swaps in a renamed clone at the same position without touching program references.
        /// Renaming to the timetable's current name returns false, because FindId finds the
        /// timetable itself.
        /// </summary>
        public bool Rename(int id, string newName)
        {
            // 重複チェック
            if (FindId(newName) != -1)
            {
                return false;
            }

            Timetable rnm = Timetables[id].CloneWithNewName(newName);

            int index = Timetables.IndexOf(Timetables[id]);
            Timetables.RemoveAt(index);
            Timetables.Insert(index, rnm);
            Timetables[id].OnModified();
            OnRecordUpdate(false, Timetables[id]);
            return true;
        }

        /// <summary>
        /// タイムテーブルを参照したことを記録する
        /// </summary>
        /// <param name="id">タイムテーブルのID</param>
        /// <returns>操作後の参照数</returns>
        public int AddReference(int id)
        {
            return Timetables[id].AddReference();
        }

        /// <summary>
        /// タイムテーブルの参照を解除したことを記録する
        /// </summary>
        /// <param name="id">タイムテーブルのID</param>
        /// <returns>操作後の参照数</returns>
        public int RemoveReference(int id)
        {
            return Timetables[id].RemoveReference();
        }
        #region timetable reference
        /// <summary>
        /// Returns every timetable with at least one timeline whose ProgramId matches, or an empty
        /// array when none does.
        /// </summary>
        public Timetable[] SearchUsingTimetables(int programId)
        {

            return Timetables.Where(ttbl => ttbl.Timelines.Where(tl => tl.ProgramId == programId).Any()).ToArray();
        }

        /// <summary>
        /// Re-evaluates the program status of every timetable that uses the given program. It
        /// returns only the Ids of those whose UpdateRefProgramStatus reported true.
        /// </summary>
        public int[] UpdateRefProgramStatusByProgramId(ContentsProgramManager prgMgr, int programId)
        {
            var updatedDbValue = new System.Collections.Generic.List<int>();
            foreach (var target in SearchUsingTimetables(programId))
            {
                if (target.UpdateRefProgramStatus(prgMgr))
                {
                    updatedDbValue.Add(target.Id);
                }
            }
            return updatedDbValue.ToArray();
        }
        #endregion
    }



    /// <summary>
    /// タイムテーブルをIDで参照する
    /// </summary>
    public class TimetableCollection : KeyedCollection<int, Timetable>
    {
        protected override int GetKeyForItem(Timetable item)
        {
            return item.Id;
        }
    }


}
