/*
 * Writes one schedule file per schedule for the multi-layer format. Write names each file from the
 * schedule's type and date or weekday, loads its timetable and lets WriteContent build the text.
 * The text is a [Schedule] header plus a [Timetable] section with one row per timeline, giving
 * start time, an end time moved back one second, and the .x5a file of the program to play. The
 * text is written once through PlayFileMgr.WriteToFile.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace media_transporter2.Converter
{
    class ScheduleFileWriter
    {
        public static bool Write(string path, Project project, List<Schedule> scheduleList)
        {
            // Any failure returns false at once, and files for earlier schedules stay. Schedules
            // that map to the same file name, such as two default-type ones that both become
            // 9099.x5s, share one path, and the later one overwrites the earlier.
            foreach (var schedule in scheduleList)
            {
                // ファイル名
                string filePath = Path.Combine(path, GetFileName(schedule));

                using (var writer = new StreamWriter(filePath, false))
                {
                    // 書き込み
                    var table = project.TimetableMgr.Load(schedule.TimetableId);
                    if (!WriteContent(writer, table))
                    {
                        return false;
                    }

                    // ファイルの存在確認
                    if (!File.Exists(filePath))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //================================================
        /// <summary>
        /// スケジュール内容書き込み
        /// </summary>
        /// <param name="writer">StreamWriter</param>
        /// <param name="tbl">タイムテーブルデータ</param>
        //================================================
        private static bool WriteContent(StreamWriter writer, Timetable tbl)
        {
            var context = new StringBuilder();

            // ヘッダ部分ファイル内容作成
            context.AppendLine("[Schedule]");
            context.AppendLine("Version=2");
            context.AppendLine("Name=" + tbl.Name);
            context.AppendLine("Timestamp=" + tbl.LastModified.ToString(@"yyyy-MM-dd\THH:mm:ssK"));
            context.AppendLine("");
            context.AppendLine("[Timetable]");

            foreach (var time in GetRows(tbl))
            {
                context.AppendLine(time);
            }

            if (!PlayFileMgr.WriteToFile(writer, context.ToString()))
            {
                return false;
            }
            return true;
        }

        //================================================
        /// <summary>
        /// スケジュールファイル名取得
        /// </summary>
        // index.x5s
        // 単発: yyyyMMdd
        // 毎週: 90040 + 曜日
        // その他: 9099
        //================================================
        private static string GetFileName(Schedule schedule)
        {
            // カラ文字
            string filename = "";

            // OneDay joins a four-digit year with a two-digit month and day. EveryWeek appends the
            // integer value of DayOfWeek to 90040, so a value of 3 gives 900403.x5s. Any other
            // type gives 9099.x5s.
            switch (schedule.Type)
            {
                case ScheduleTypes.OneDay:
                    filename += schedule.Year.ToString("0000");
                    filename += schedule.Month.ToString("00");
                    filename += schedule.Date.ToString("00");
                    break;

                case ScheduleTypes.EveryWeek:
                    filename += "90040";
                    filename += ((int)schedule.DayOfWeek).ToString();
                    break;

                default:
                    filename += "9099";
                    break;
            }

            filename += ".x5s";

            return filename;
        }

        //================================================
        /// <summary>
        /// 行作成
        /// </summary>
        /// <param name="table">タイムテーブルデータ</param>
        /// <returns>リスト</returns>
        //================================================
        private static List<string> GetRows(Timetable table)
        {
            var list = new List<string>();

            foreach (var timeline in table.Timelines)
            {
                var builder = new StringBuilder();
                // Rows keep the timetable's own order and are comma separated: start time, end
                // time from GetEndTime, then the program file name padded like
                // ProgramFileWriter.GetFileName.
                builder.Append(timeline.StartTime.ToString());
                builder.Append(",");
                Time endTime = GetEndTime(timeline.EndTime);
                builder.Append(endTime.ToString());
                builder.Append(",");
                builder.Append(timeline.ProgramId.ToString("0000"));
                builder.Append(".x5a");
                list.Add(builder.ToString());
            }

            return list;
        }

        static Time GetEndTime(Time time)
        {
            // Returns the time one second earlier, borrowing from minutes and hours and wrapping
            // midnight to the end of the previous day. So 10:30:15 gives 10:30:14, 10:00:00 gives
            // 09:59:59 and 00:00:00 gives 23:59:59. A new Time is filled in, and the input is not
            // changed.
            Time newTime = new Time();

            if (time.seconds == 0)
            {
                newTime.seconds = 59;
                if (time.minutes == 0)
                {
                    newTime.minutes = 59;
                    if (time.hours == 0)
                    {
                        newTime.hours = 23;
                    }
                    else
                    {
                        newTime.hours = time.hours - 1;
                    }
                }
                else
                {
                    newTime.minutes = time.minutes - 1;
                    newTime.hours = time.hours;
                }
            }
            else
            {
                newTime.seconds = time.seconds - 1;
                newTime.minutes = time.minutes;
                newTime.hours = time.hours;
            }

            return newTime;
        }
    }
}
