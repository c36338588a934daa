/*
 * Writes the whole package as one 000000.x5s file for projects without multi-layer support. Write
 * makes two passes over the package's schedules, and both skip one-day schedules dated before
 * today. The first pass, in schedule type order, appends a header from GetSchedule and timeline
 * rows from GetTimeline for each schedule. The second pass appends two playlist sections from
 * GetPlaylist once per program id. Timeline rows and playlist headers share the same six-digit
 * ids, including the 1000000-minus-id form for non-repeated timelines, so both parts must keep
 * matching formats.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace media_transporter2.Converter
{
    class ScheduleFileWriter_v100
    {
        public static bool Write(string path, Project project, Package package)
        {
            // ファイル名
            string filePath = Path.Combine(path, "000000.x5s");

            // カレンダー部作成
            var cal = new StringBuilder();
            // The file is opened to overwrite, so an existing 000000.x5s loses its old
            // content.
            using (var writer = new StreamWriter(filePath, false))
            {
                // カレンダー部の作成
                // 特殊パターンから処理していく
                foreach (var calendar in package.Schedules.OrderBy(list => list.Type))
                {
                    // 過去日単発は除く
                    if (calendar.Type == ScheduleTypes.OneDay)
                    {
                        // new DateTime throws for an impossible year, month and day. A schedule
                        // dated today is kept, since only dates strictly before DateTime.Today are
                        // skipped.
                        DateTime date = new DateTime(calendar.Year, calendar.Month, calendar.Date);
                        DateTime today = DateTime.Today;
                        
                        if (date < today)
                        {
                            continue;
                        }
                    }

                    // 該当カレンダーをテキストに追加
                    cal.Append(GetSchedule(calendar));

                    // 該当カレンダーのタイムテーブルをテキストに追加
                    cal.Append(GetTimeline(project.TimetableMgr.Load(calendar.TimetableId)));

                    // プログラム作成には空行を挿入する必要がある
                    cal.AppendLine();
                }

                // プログラム部作成
                List<int> writeIds = new List<int>();
                // This pass walks the schedules in stored order, not sorted. writeIds makes each
                // program's sections appear once, even when several timelines or schedules use the
                // program.
                foreach (var calendar in package.Schedules)
                {
                     // 過去日単発は除く
                    if (calendar.Type == ScheduleTypes.OneDay)
                    {
                        DateTime date = new DateTime(calendar.Year, calendar.Month, calendar.Date);
                        DateTime today = DateTime.Today;

                        if (date < today)
                        {
                            continue;
                        }
                    }

                    // 該当カレンダーのタイムテーブルのプログラムをテキストに追加
                    foreach (var timeline in project.TimetableMgr.Load(calendar.TimetableId).Timelines)
                    {
                        ContentsProgram program = project.ProgramMgr.Load(timeline.ProgramId);
                        if (writeIds.Contains(program.Id))
                        {
                            continue;
                        }

                        // プログラム作成済みリスト更新
                        writeIds.Add(program.Id);

                        // プログラム作成
                        cal.Append(GetPlaylist(project, program));
                    }
                }

                // 書き出し
                if (!PlayFileMgr.WriteToFile(writer, cal.ToString()))
                {
                    return false;
                }
            }

            // ファイルの存在確認
            if (!File.Exists(filePath))
            {
                return false;
            }

            return true;
        }

        //================================================
        /// <summary>
        /// スケジュール部
        /// </summary>
        /// <param name="schedule">スケジュールデータ</param>
        /// <returns>[S01-YYYYMMDD]</returns>
        //================================================
        private static string GetSchedule(Schedule schedule)
        {
            // A one-day schedule gets S01- plus its date as yyyyMMdd, a weekly one gets S04- plus
            // the integer value of DayOfWeek, and any other type gets S99-default. Each header is
            // in square brackets on its own line.
            var builder = new StringBuilder();
            builder.Append("[");

            switch (schedule.Type)
            {
                case ScheduleTypes.OneDay:
                    builder.Append("S01-");
                    builder.Append(schedule.Year.ToString("0000"));
                    builder.Append(schedule.Month.ToString("00"));
                    builder.Append(schedule.Date.ToString("00"));
                    break;

                case ScheduleTypes.EveryWeek:
                    builder.Append("S04-");
                    builder.Append(((int)schedule.DayOfWeek).ToString());
                    break;

                default:
                    builder.Append("S99-default");
                    break;
            }

            builder.AppendLine("]");
            return builder.ToString();
        }

        //================================================
        /// <summary>
        /// タイムライン部
        /// </summary>
        /// <param name="table">タイムテーブルデータ</param>
        /// <returns>hhmmhhmmPPPPPP</returns>
        //================================================
        private static string GetTimeline(Timetable table)
        {
            // Each row is start hhmm, a tab, end hhmm, a tab and a six-digit id. Seconds are
            // dropped, and unlike ScheduleFileWriter the end is not moved back. A repeated
            // timeline for program 42 from 09:30 to 10:00 gives 0930, 1000 and 000042. If it is
            // not repeated, the id becomes 1000000 - 42 = 999958.
            var builder = new StringBuilder();

            foreach (var timeline in table.Timelines)
            {
                builder.Append(timeline.StartTime.hours.ToString("00"));
                builder.Append(timeline.StartTime.minutes.ToString("00"));
                builder.Append("\t");
                builder.Append(timeline.EndTime.hours.ToString("00"));
                builder.Append(timeline.EndTime.minutes.ToString("00"));
                builder.Append("\t");
                if(timeline.IsRepeated)
                {
                    builder.AppendLine(timeline.ProgramId.ToString("000000"));
                }
                else
                {
                    builder.AppendLine((1000000 - timeline.ProgramId).ToString("000000"));
                }
            }
            return builder.ToString();
        }

        //================================================
        /// <summary>
        /// プレイリスト部作成
        /// </summary>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="program">プログラムデータ</param>
        /// <returns>プレイリスト</returns>
        //================================================
        private static string GetPlaylist(Project project, ContentsProgram program)
        {
            string prefix = project.ShortId;
            var builder = new StringBuilder();

            // 1プレイリストのみ持つ
            var playlist = program.Playlists[0];

            // Only the first playlist is used, written twice. Pass 0 goes under [P000042] for
            // program 42 and pass 1 under [P999958], the ids GetTimeline uses for repeated and
            // non-repeated timelines. Both passes list the same items, but only pass 1 ends with
            // .stop, and each section is followed by an empty line.
            for (int num = 0; num <= 1; num++)
            {
                builder.Append("[P");
                if (num == 0)
                {
                    builder.Append(program.Id.ToString("000000"));
                }
                else
                {
                    builder.Append((1000000 - program.Id).ToString("000000"));
                }

                builder.AppendLine("]");

                foreach (ContentsMap map in playlist.Items)
                {
                    var sourceFile = project.ContentsFileMgr.SourceFiles[map.SourceFileId];
                    var contentsFile = project.ContentsFileMgr.ContentsFiles[map.ContentsId];
                    builder.AppendLine(contentsFile.GetFilenameWithPrefix(prefix));

                    // The source file found by SourceFileId decides the type, while the contents
                    // file supplies the name. A .pause line with the playback time follows only
                    // still images whose PlaybackTime is above zero.
                    if(ContentsTypeChecker.IsStillImage(sourceFile.Type))
                    {
                        if (map.PlaybackTime > 0)
                        {
                            builder.Append(".pause");
                            builder.Append(" ");
                            builder.AppendLine(map.PlaybackTime.ToString());
                        }
                    }
                }

                if (num == 1)
                {
                    builder.AppendLine(".stop");
                }

                builder.AppendLine();
            }
            return builder.ToString(); 
        }

    }
}
