/*
 * Static helpers that edit a timetable's Timelines list, which AppendTimeline keeps ordered by
 * start time. CheckDuplicationTimeline decides through WinForms message boxes whether a new range
 * may be written, asking before any overlap and enforcing Settings.Default.TimelineMaxNum.
 * MoveTimelineIfExists carves a range out of existing timelines by deleting, trimming or splitting
 * them, and AppendTimeline inserts a timeline at its start-time position. The duplication check's
 * cases mirror those the move handles, and all comparisons go through ToSerialTime.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;


namespace media_transporter2.GUI
{
    public class TimelineEditor
    {
        public static void MoveTimelineIfExists(Time StartTime, Time EndTime, Timetable targetTbl)
        {
            if (targetTbl == null)
                return;

            // 時間がかぶっているタイムラインが存在したら、削除する。
            Timeline tvClone = null;
            for(int j=0; j<targetTbl.Timelines.Count; j++)
            {
                // 上書き予定のタイムラインが、保存予定のタイムラインを完全に含んでいる時は削除する
                if (StartTime.ToSerialTime() <= targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() >= targetTbl.Timelines[j].EndTime.ToSerialTime())
                {
                    targetTbl.Timelines.RemoveAt(j);
                    j--;
                }
                // 保存予定のタイムラインの中に、上書き予定のタイムラインがある時は、目標のタイムラインを複製して、２つに分割する。
                else if (StartTime.ToSerialTime() > targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() < targetTbl.Timelines[j].EndTime.ToSerialTime())
                {
                    tvClone = (Timeline)targetTbl.Timelines[j].Clone();
                    tvClone.StartTime = EndTime;
                    targetTbl.Timelines[j].EndTime = StartTime; // クローンじゃない方のタイムラインの時刻を変更して、重なりを無くす 
                }
                // 上記以外の重なりの時
                // 上書き側の時間が、比較対象のアイテムのが含まれる時は、比較対象のアイテムの終了時間を変更する
                else
                {
                    // 上書き側の開始時間が、比較対象の時間と合致するとき
                    if (StartTime.ToSerialTime() > targetTbl.Timelines[j].StartTime.ToSerialTime() && StartTime.ToSerialTime() < targetTbl.Timelines[j].EndTime.ToSerialTime())
                        targetTbl.Timelines[j].EndTime = StartTime;
                    if (EndTime.ToSerialTime() > targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() < targetTbl.Timelines[j].EndTime.ToSerialTime())
                        targetTbl.Timelines[j].StartTime = EndTime;
                }
            }

            // tvCloneが生成されていたら、分割でができたタイムラインであることが確定しているので、改めて、挿入する。
            if (tvClone != null)
                AppendTimeline(tvClone, targetTbl);
        }

        // 時系列で追加する。
        public static int AppendTimeline(Timeline tv,Timetable targetTbl)
        {
            if (targetTbl == null)
                return -1;

            // The timeline is inserted before the first one with a strictly later start, so equal
            // starts go after existing ones. For example, starts 1, 3, 5 with new start 4 give
            // index 2; when it is appended at the end, i equals the old count, which is its new
            // index. The result is -1 for a null table.
            bool isInsert = false;
            int i;
            for (i = 0; i < targetTbl.Timelines.Count(); i++)
            {
                if (targetTbl.Timelines[i].StartTime.ToSerialTime() > tv.StartTime.ToSerialTime())
                {
                    targetTbl.Timelines.Insert(i, tv);
                    isInsert = true;
                    break;
                }
            }
            // 最後の時刻が一番大きい時は、Addする
            if (isInsert == false)
            {
                targetTbl.Timelines.Add(tv);
            }

            return i;
        }

        // 時間が被ってないか調べる
        public static bool CheckDuplicationTimeline(Time StartTime, Time EndTime, Timetable targetTbl)
        {
            if (targetTbl == null) return false;

            // A true result means the caller may write the range; a table at the limit blocks it
            // unless a timeline will be removed.
            bool isFull = targetTbl.Timelines.Count() >= Settings.Default.TimelineMaxNum;

            for (int j = 0; j < targetTbl.Timelines.Count; j++)
            {
                // 既存のタイムラインの内側に収まる時は分割で数が増えるため、上限を確認する
                if (StartTime.ToSerialTime() > targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() < targetTbl.Timelines[j].EndTime.ToSerialTime() && targetTbl.Timelines.Count >= Settings.Default.TimelineMaxNum - 1)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(Resources.Timetable_Timeline_Limit_Format, Settings.Default.TimelineMaxNum)
                                                        , Resources.MsgBox_Title_Confirm
                                                        , MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
                }

                // A fully covered timeline will be deleted, which frees a slot. Because isFull
                // clears only when such a timeline is reached, overlaps met earlier in the list
                // are not asked about while the table is full.
                if (StartTime.ToSerialTime() <= targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() >= targetTbl.Timelines[j].EndTime.ToSerialTime())
                    isFull = false;

                // 上書き予定のタイムラインと重なっている部分を削除する
                // ・参照先のタイムラインの開始時間が、上書き予定の開始時刻と終了時刻時間の間
                // ・参照先のタイムラインの終了時間が、上書き予定の開始時刻と終了時刻の間
                // ・参照先のタイムラインが、上書き予定のタイムラインを完全に含んでいるとき
                if (isFull == false && (StartTime.ToSerialTime() >= targetTbl.Timelines[j].StartTime.ToSerialTime() && StartTime.ToSerialTime() < targetTbl.Timelines[j].EndTime.ToSerialTime()
                                  || EndTime.ToSerialTime() > targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() <= targetTbl.Timelines[j].EndTime.ToSerialTime()
                                  || StartTime.ToSerialTime() <= targetTbl.Timelines[j].StartTime.ToSerialTime() && EndTime.ToSerialTime() >= targetTbl.Timelines[j].EndTime.ToSerialTime()))
                {
                    // Only the first overlapping timeline prompts, and the Yes or No answer is
                    // returned directly.
                    if (System.Windows.Forms.MessageBox.Show(Resources.Timetable_Duplication
                                                                , Resources.MsgBox_Title_Confirm
                                                                , MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Still full after the scan means nothing would be removed, so the limit warning is
            // shown.
            if (isFull)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Resources.Timetable_Timeline_Limit_Format, Settings.Default.TimelineMaxNum)
                                                    , Resources.MsgBox_Title_Confirm
                                                    , MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

    }
}
