/*
 * Writes one text file per program for the multi-layer format, named by the program's zero-padded
 * id with an .x5a extension. Write opens each file for overwriting and hands it to WriteContent,
 * which builds the whole text in a StringBuilder. The text holds a [Program] header, a screen
 * resolution block and, for each enabled layer, a layer definition followed by its playlist lines.
 * It is written once through PlayFileMgr.WriteToFile. Most key lines come from format strings in
 * the application settings, filled with numbers from the program's layout.
 */
using media_transporter2.DataStructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace media_transporter2.Converter
{
    class ProgramFileWriter
    {
        public static bool Write(string path, Project project, List<ContentsProgram> programList)
        {
            // The first failing program stops the loop with false, and files already written for
            // earlier programs remain.
            foreach(var program in programList)
            {
                // ファイル名
                string filePath = Path.Combine(path, GetFileName(program));

                // The StreamWriter constructor creates or truncates the file. The existence check
                // below runs before the writer is disposed, so it only confirms the file is there,
                // not that its text was flushed.
                using (var writer = new StreamWriter(filePath, false))
                {
                    // 書き込み
                    if (!WriteContent(writer, project, program))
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
        /// プログラム内容書き込み
        /// </summary>
        /// <param name="writer">StreamWriter</param>
        /// <param name="project">プロジェクトデータ</param>
        /// <param name="program">プログラムデータ</param>
        //================================================
        private static bool WriteContent(StreamWriter writer, Project project, ContentsProgram program)
        {
            var context = new StringBuilder();

            // ヘッダ部分ファイル内容作成
            context.AppendLine("[Program]");
            // Version is 2 when the project has MultiLayerSupport and 1 otherwise.
            context.AppendLine(string.Format("Version={0}", project.Config.MultiLayerSupport ? 2 : 1));
            context.AppendLine("Name=" + program.Name);
            // The pattern writes the date, a literal T, the time and K. K adds the time zone
            // offset for local times, Z for UTC and nothing for an unspecified kind.
            context.AppendLine("Timestamp=" + program.LastModified.ToString(@"yyyy-MM-dd\THH:mm:ssK"));
            context.AppendLine("");
            context.AppendLine(GetScreenDefine(program));

            // layerNum is 1-based because it is written into the file, so arrays are indexed with
            // layerNum - 1. Disabled layers are left out. An enabled layer is skipped only when
            // its number equals the playlist count and that last playlist has no items. For
            // example, with three layers and three playlists, an empty third playlist is dropped,
            // but an empty second one still gets a layer block with a header and no item lines.
            for (int layerNum = 1; layerNum <= program.Layout.Layers.Count(); layerNum++)
            {
                if (program.Layout.Layers[layerNum - 1].Enabled)
                {
                    // 最終プレイリストない場合はスキップ
                    if (layerNum == program.Playlists.Count() && program.Playlists[layerNum - 1].Items.Count <= 0)
                    {
                        continue;
                    }

                    context.AppendLine(GetLayerDefine(program, layerNum));
                    context.AppendLine(GetLayerContents(project, program, layerNum));
                }
            }

            // ファイルに内容書き込み
            if (!PlayFileMgr.WriteToFile(writer, context.ToString()))
            {
                return false;
            }
            return true;
        }

        //================================================
        /// <summary>
        /// プログラムファイル名取得
        /// </summary>
        /// <param name="program">プログラムデータ</param>
        /// <returns>(4桁ID).x5a</returns>
        //================================================
        private static string GetFileName(ContentsProgram program)
        {
            // The "0000" format pads to at least four digits, so id 7 gives 0007.x5a and id 12345
            // gives 12345.x5a. ScheduleFileWriter.GetRows builds the same name from a timeline's
            // ProgramId, so the two formats must stay in step for schedule rows to point at
            // written files.
            return program.Id.ToString("0000") + ".x5a";
        }

        //================================================
        /// <summary>
        /// 解像度定義設定文を作成
        /// </summary>
        /// <param name="program">プログラムデータ</param>
        //================================================
        private static string GetScreenDefine(ContentsProgram program)
        {
            var settings = Properties.Settings.Default;

            var context = new StringBuilder();
            context.AppendLine(Properties.Settings.Default.ProgramFile_ScreenDefine);

            // Only Direction.Normal keeps width and height as they are, and every other direction
            // swaps them. A 1920 by 1080 layout turned to either side is therefore written as 1080
            // by 1920.
            if (program.Layout.Direction == Direction.Normal)
            {
                context.AppendLine(string.Format(settings.ProgramFile_ResolutionX, program.Layout.Width));
                context.AppendLine(string.Format(settings.ProgramFile_ResolutionY, program.Layout.Height));
            }
            else
            {
                context.AppendLine(string.Format(settings.ProgramFile_ResolutionX, program.Layout.Height));
                context.AppendLine(string.Format(settings.ProgramFile_ResolutionY, program.Layout.Width));
            }
            return context.ToString();
        }

        //================================================
        /// <summary>
        /// レイヤー定義設定文を作成
        /// </summary>
        /// <param name="program">プログラムデータ</param>
        /// <param name="num">レイヤー数</param>
        //================================================
        private static string GetLayerDefine(ContentsProgram program, int num)
        {
            var settings = Properties.Settings.Default;
            var layer = program.Layout.Layers[num - 1];

            var context = new StringBuilder();
            context.AppendLine(string.Format(settings.ProgramFile_LayerDefine, num));
            context.AppendLine(string.Format(settings.ProgramFile_Priority, num));

            // Priority is simply the layer number. Right swaps the layer's x with y and its width
            // with height. Left swaps them too, but measures the new x from the far edge of the
            // layout: with layout height 1080, StartPosY 100 and layer height 200, StartX becomes
            // 1080 - 100 - 200 = 780. Any other direction writes the layer unchanged.
            if (program.Layout.Direction == Direction.Right)
            {
                context.AppendLine(string.Format(settings.ProgramFile_StartX, layer.StartPosY));
                context.AppendLine(string.Format(settings.ProgramFile_StartY, layer.StartPosX));
                context.AppendLine(string.Format(settings.ProgramFile_Width, layer.Height));
                context.AppendLine(string.Format(settings.ProgramFile_Height, layer.Width));
            }
            else if (program.Layout.Direction == Direction.Left)
            {
                int layerStartX = program.Layout.Height - layer.StartPosY - layer.Height;
                context.AppendLine(string.Format(settings.ProgramFile_StartX, layerStartX));
                context.AppendLine(string.Format(settings.ProgramFile_StartY, layer.StartPosX));
                context.AppendLine(string.Format(settings.ProgramFile_Width, layer.Height));
                context.AppendLine(string.Format(settings.ProgramFile_Height, layer.Width));
            }
            else
            {
                context.AppendLine(string.Format(settings.ProgramFile_StartX, layer.StartPosX));
                context.AppendLine(string.Format(settings.ProgramFile_StartY, layer.StartPosY));
                context.AppendLine(string.Format(settings.ProgramFile_Width, layer.Width));
                context.AppendLine(string.Format(settings.ProgramFile_Height, layer.Height));
            }
            return context.ToString();
        }

        //================================================
        /// <summary>
        /// レイヤーコンテンツ文を作成
        /// </summary>
        /// <param name="program">プログラムデータ</param>
        /// <param name="num">レイヤー数</param>
        //================================================
        private static string GetLayerContents(Project project, ContentsProgram program, int num)
        {
            // Each playlist item becomes one line holding the content file name with the project's
            // ShortId prefix, a comma and the item's PlaybackTime. The lines sit under a header
            // numbered like the layer, and content files are looked up by the item's ContentsId.
            var list = program.Playlists[num - 1];
            string prefix = project.ShortId;

            var context = new StringBuilder();
            context.AppendLine(string.Format(Properties.Settings.Default.ProgramFile_LayerContents, num));

            foreach (var map in list.Items)
            {
                var contentsFile = project.ContentsFileMgr.ContentsFiles[map.ContentsId];

                context.Append(contentsFile.GetFilenameWithPrefix(prefix));
                context.Append(",");
                context.AppendLine(map.PlaybackTime.ToString());
            }
            return context.ToString();
        }
    }
}
