/*
 * Collects and measures the content files a package export needs. GetFiles walks each schedule
 * that is not a past one-day schedule, through its timetable's programs and every playlist item.
 * For each content file it asks GetFiles_ex for the main file plus its numbered companion files,
 * keeping each path once in first-seen order. GetFileSize sums such a list for the local drive
 * space check, and ConvertSizetoString formats byte counts for the space message.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace media_transporter2.Converter
{
    class x5cFileController
    {
        //================================================
        /// <summary>
        /// x5cファイルリスト取得
        /// </summary>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">出力するパッケージのデータ</param>
        /// <returns>x5cファイルのリスト</returns>
        //================================================
        public static string[] GetFiles(Project project, Package package)
        {
            var fileList = new List<string>();

            // ファイル取得
            foreach (var schedule in package.Schedules)
            {
                // 過去日単発は除く
                if (schedule.Type == ScheduleTypes.OneDay)
                {
                    // Uses the same past-date rule as the v1 schedule writer: today is kept and
                    // earlier one-day dates are skipped.
                    DateTime date = new DateTime(schedule.Year, schedule.Month, schedule.Date);
                    DateTime today = DateTime.Today;

                    if (date < today)
                    {
                        continue;
                    }
                }

                // 使われているプログラムを検索
                var timetable = project.TimetableMgr.Load(schedule.TimetableId);

                foreach (var timeline in timetable.Timelines)
                {
                    var program = project.ProgramMgr.Load(timeline.ProgramId);

                    // プログラム使われているコンテンツを検索
                    foreach (var playlist in program.Playlists)
                    {
                        foreach (var map in playlist.Items)
                        {
                            var contents = project.ContentsFileMgr.ContentsFiles[map.ContentsId];

                            // Paths are joined with a backslash onto ProjectDirectory, and every
                            // playlist of a program is searched, not only the first. A content
                            // file missing from disk adds nothing, and no message is shown.
                            var files = GetFiles_ex(project.ProjectDirectory + @"\" + contents.Filename);
                            // ファイル検索
                            foreach (var file in files)
                            {
                                if(!fileList.Contains(file))
                                {
                                    fileList.Add(file);
                                }
                            }
                        }
                    }
                }
            }

            return fileList.ToArray();
        }

        //================================================
        /// <summary>
        /// コンテンツファイルを検索
        /// </summary>
        /// <param name="fileName">メインファイル名</param>
        /// <returns>ファイルを含む配列</returns>
        //================================================
        private static string[] GetFiles_ex(string fileName)
        {
            var fileList = new List<string>();

            if (File.Exists(fileName))
            {
                fileList.Add(fileName);

                int index = 1;
                // The last four characters are cut off, so the name is taken to end in a
                // four-character extension such as .x5c. Companions are then probed as
                // name-001.x5c, name-002.x5c and so on, and the search stops at the first missing
                // number. For movie.x5c with movie-001 and movie-003 present, only movie.x5c and
                // movie-001.x5c are returned.
                string file = fileName.Remove(fileName.Length - 4, 4);
                while (true)
                {
                    string filename = file + "-" + index.ToString("000") + ".x5c";

                    if (!File.Exists(filename))
                    {
                        break;
                    }
                    fileList.Add(filename);
                    index++;
                }
            }

            return fileList.ToArray();
        }

        //================================================
        /// <summary>
        /// ファイルサイズ取得
        /// </summary>
        /// <param name="fileList">ファイルパスのリスト</param>
        /// <returns>byte</returns>
        //================================================
        public static long GetFileSize(string[] fileList)
        {
            long totalLength = 0;

            // ファイル検索
            foreach (var filepath in fileList)
            {
                // FileInfo.Length throws if a listed file no longer exists, and nothing here
                // catches it.
                FileInfo info = new FileInfo(filepath);
                totalLength += info.Length;
            }

            return totalLength;
        }

        //================================================
        /// <summary>
        /// byteから文字列へ
        /// </summary>
        //================================================
        public static string ConvertSizetoString(ulong i)
        {

            // Each threshold is the power of 1024 that matches its label, from 2^60 for EB down to
            // 2^10 for KB. The value is divided as a double and shown with two decimals, so 1536
            // gives 1.50 KB. Anything under 1024 is shown as whole bytes, such as 500 B.
            if (i >= 0x1000000000000000)
            {
                return string.Format("{0:N2} EB", i / 1152921504606846976.0);
            }
            if (i >= 0x4000000000000)
            {
                return string.Format("{0:N2} PB", i / 1125899906842624.0);
            }
            if (i >= 0x10000000000)
            {
                return string.Format("{0:N2} TB", i / 1099511627776.0);
            }
            if (i >= 0x40000000)
            {
                return string.Format("{0:N2} GB", i / 1073741824.0);
            }
            if (i >= 0x100000)
            {
                return string.Format("{0:N2} MB", i / 1048576.0);
            }
            if (i >= 0x400)
            {
                return string.Format("{0:N2} KB", i / 1024.0);
            }
            return string.Format("{0:N0} B", i);
        }

    }
}
