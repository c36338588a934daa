/*
 * Builds a package's play files on a network or a local drive. Both public entry points check free
 * space on the target drive, prepare the output folder and then call Create_PlayFile.
 * Create_PlayFile picks the writer set by the project's MultiLayerSupport flag: the multi-layer
 * writers produce info, schedule and program files, and the v1 writer produces a single schedule
 * file. The local path also collects the package's x5c content files, counts their size in the
 * space check and copies them through a dialog after the play files are written. Each step returns
 * false to stop the chain, and WriteToFile is the line writer the file writers share to report
 * write errors.
 */
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace media_transporter2.Converter
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls.
    /// </summary>
    class PlayFileMgr
    {
        //================================================
        /// <summary>
        /// PlayFile作成(ネットワークドライブ版)
        /// </summary>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">パッケージデータ</param>
        //================================================
        public static bool CreatePlayFile_Network(Project project, Package package)
        {
            // The package folder sits directly under the project directory. No content files are
            // copied on this path, so the space check below only tests the fixed margin.
            var filepath = Path.Combine(project.ProjectDirectory, package.PackageDirectoryName);
            if (!CheckDriveSpace_Network(filepath))
            {
                return false;
            }

            // The space check runs before this, so a drive that is not ready or lacks the margin
            // returns false before the old folder is touched. An existing package folder is
            // deleted with everything in it, so no file from an earlier export stays beside the
            // new ones.
            if (Directory.Exists(filepath))
            {
                Directory.Delete(filepath, true);
            }
            Directory.CreateDirectory(filepath);

            if (!Create_PlayFile(filepath, project, package))
            {
                return false;
            }
            
            return true;
        }

        //================================================
        /// <summary>
        /// PlayFile作成(ローカルドライブ版)
        /// </summary>
        /// <param name="filePath">フォルダパス</param>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">パッケージデータ</param>
        //================================================
        public static bool CreatePlayFile_Local(string filePath, Project project, Package package)
        {
            // 出力先パス
            var contentFilePath = Path.Combine(filePath, "contents");

            // ファイルリスト作成
            string[] fileList = x5cFileController.GetFiles(project, package);
            // An empty list ends the export with false and no message from this method. This
            // happens, for example, when every schedule is a past one-day schedule or no
            // referenced content file exists on disk. The space check below sums the sizes of
            // these files, so it must run after the list is built.
            if (fileList.Length == 0)
            {
                return false;
            }

            // 容量チェック
            if (!CheckDriveSpace_Local(contentFilePath, fileList))
            {
                return false;
            }

            // フォルダ作成
            if (!ProjectCtrl.CreateDirectory(contentFilePath))
            {
                return false;
            }

            // 各種ファイル書き出し
            if (!Create_PlayFile(contentFilePath, project, package))
            {
                return false;
            }

            // ファイルコピー
            using (var dialog = new Dialog_Copy(project, contentFilePath, fileList))
            {
                // Copying comes last, into the same contents folder the play files were just
                // written to. Cancelling the dialog makes the whole call return false.
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        //================================================
        /// <summary>
        /// データ書き出し
        /// </summary>
        /// <param name="path">ファイルのあるフォルダのパス</param>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">書き出し対象のパッケージ</param>
        //================================================
        private static bool Create_PlayFile(string path, Project project, Package package)
        {

            // With MultiLayerSupport the folder gets an info file, one file per schedule and one
            // .x5a file per program. Without it, the folder gets the info file and a single
            // 000000.x5s that holds calendar, timelines and playlists together.
            if (project.Config.MultiLayerSupport)
            {
                if (!Create_New(path, project, package))
                {
                    return false;
                }
            }
            else 
            {
                if (!Create_V1(path, project, package))
                {
                    return false;
                }
            }

            return true;
        }

        //================================================
        /// <summary>
        /// ネットワークドライブ容量チェック
        /// </summary>
        //================================================
        private static bool CheckDriveSpace_Network(string path)
        {
            // ドライブ情報取得
            string root = Path.GetPathRoot(path);
            
            // Only the root of the path is examined, as returned by Path.GetPathRoot. Any
            // exception from building DriveInfo or reading its properties lands in the catch and
            // lets the export go on.
            try
            {
                var drive = new DriveInfo(root);

                // 状態チェック
                if (!drive.IsReady)
                {
                    MessageBox.Show(string.Format(Resources.Converter_DriveNotReady, drive.Name),
                        Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // 空き容量
                long available = drive.AvailableFreeSpace;
                // The comparison is strict, so free space exactly equal to FreeSpaceMargin passes
                // here. The local check, by contrast, fails on equality.
                if (available < Settings.Default.FreeSpaceMargin)
                {
                    MessageBox.Show(string.Format(Resources.Converter_Under1MB, root),
                        Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch
            {
                // ドライブ名が取得できない場合はなにもしない
                return true;
            }
            return true;
        }

        //================================================
        /// <summary>
        /// ローカルドライブ容量チェック
        /// </summary>
        //================================================
        private static bool CheckDriveSpace_Local(string path, string[] fileList)
        {
            // パッケージ容量計算
            long size = x5cFileController.GetFileSize(fileList);
            // 余白分追加
            size += Settings.Default.FreeSpaceMargin;

            // ドライブ情報取得
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(path));

                if (!drive.IsReady)
                {
                    MessageBox.Show(string.Format(Resources.Converter_DriveNotReady, drive.Name),
                        Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // 空き容量
                long available = drive.AvailableFreeSpace;

                // Required size is the sum of the file lengths plus FreeSpaceMargin, and equality
                // also fails. For example, with 900 MB of files and a margin of 100 MB, 800 MB
                // free fails. The message then shows 800 MB available, 1000 MB needed and 200 MB
                // short. The ulong casts only see non-negative values, because available is at
                // most size here.
                if (available <= size)
                {
                    MessageBox.Show(string.Format(Resources.Converter_NoEnoughSpace,
                        x5cFileController.ConvertSizetoString((ulong)available), x5cFileController.ConvertSizetoString((ulong)size),
                        x5cFileController.ConvertSizetoString((ulong)(size - available))),
                        Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            catch
            {
                // ドライブ名が取得できない場合はなにもしない
                return true;
            }
            return true;
        }

        //================================================
        /// <summary>
        /// 出力
        /// </summary>
        /// <param name="path">ファイルを書き出すフォルダのパス</param>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">パッケージデータ</param>
        //================================================
        private static bool Create_New(string path, Project project, Package package)
        {
            // 必要スケジュールの取得
            var scheduleList = new List<Schedule>();
            // 必要プログラムリストの取得
            var programList = new List<ContentsProgram>();

            // Gathers the package's schedules and every program referenced by their timetables'
            // timelines, in first-seen order and without repeats as judged by List.Contains.
            // Unlike x5cFileController.GetFiles, this loop keeps past one-day schedules, so their
            // schedule and program files are written too.
            foreach (var schedule in package.Schedules)
            {
                if (!scheduleList.Contains(schedule))
                {
                    scheduleList.Add(schedule);
                }

                // A timetable shared by several schedules is loaded once per schedule, but each of
                // its programs enters the list only once. Output order is info file, then schedule
                // files, then program files, and the first failure stops the rest.
                var table = project.TimetableMgr.Load(schedule.TimetableId);

                foreach (var timeline in table.Timelines)
                {
                    var program = project.ProgramMgr.Load(timeline.ProgramId);
                    if (!programList.Contains(program))
                    {
                        programList.Add(program);
                    }
                }
            }

            // インフォファイル作成
            if (!PackageInfoFile.WriteFileFromPackage(path, project, package))
            {
                return false;
            }

            // スケジュールファイル出力
            if (!ScheduleFileWriter.Write(path, project, scheduleList))
            {
                return false;
            }

            // プログラムファイル出力
            if (!ProgramFileWriter.Write(path, project, programList))
            {
                return false;
            }

            return true;
        }

        //================================================
        /// <summary>
        /// x5s出力
        /// </summary>
        /// <param name="path">フォルダパス</param>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="package">パッケージデータ</param>
        //================================================
        private static bool Create_V1(string path, Project project, Package package)
        {
            // インフォファイル作成
            if (!PackageInfoFile.WriteFileFromPackage(path, project, package))
            {
                return false;
            }

            // The v1 writer takes the whole package and builds its one schedule file itself, so no
            // schedule or program lists are collected here.
            if (!ScheduleFileWriter_v100.Write(path, project, package))
            {
                return false;
            }

            return true;
        }

        //================================================
        /// <summary>
        /// ファイル書き出し
        /// </summary>
        /// <param name="stream">書き出し先ファイルのStreamWriter</param>
        /// <param name="text">書き込む文字列</param>
        //================================================
        public static bool WriteToFile(StreamWriter stream, string text)
        {
            // WriteLine adds a line break after the text. Catching every exception turns a write
            // failure into a message box and false, which each writer passes up to stop the
            // export.
            try
            {
                stream.WriteLine(text);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
