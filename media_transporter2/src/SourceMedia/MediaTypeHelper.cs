/*
 * Decides which file types the application accepts and sorts a file into a media type by its
 * extension. Acceptance depends on two facts fixed for the process. One is whether the OS is
 * version 6.1 or later, which adds mp4, m4v, mov, aac and m4a. The other is whether a PowerPoint
 * COM object can be created, checked once by GetAvailability. From these it builds OpenFileDialog
 * filter strings and extension regex patterns, each kept in a static field after the first build;
 * the _NotSupportMultiLayer variants leave out audio and telop files. GetContentsType uses
 * patterns read from application settings instead.
 */
using System;
using System.Text;
using Microsoft.Office.Interop.PowerPoint;

namespace media_transporter2.SourceMedia
{
    /// <summary>
    /// メディアファイル種別判別
    /// </summary>
    class MediaTypeHelper
    {
        /// <summary>
        /// Unknown means not yet checked. The first GetAvailability call sets Available or
        /// NotAvailable and nothing resets it, so the result holds until the process restarts.
        /// </summary>
        private static PptConv_Availability myAvailability = PptConv_Availability.Unknown;

        #region OpenFileDialog.Filter 用文字列取得メソッド

        /// <summary>
        /// Null until the first build, after which the stored string is returned. Its inputs, OS
        /// version and PowerPoint availability, do not change during the process, so the stored
        /// value stays in step with them.
        /// </summary>
        private static string cacheOpenDialogFilterString = null;
        private static string cacheOpenDialogFilterString_NotSupportMultiLayer = null;

        public static bool IsMediaFoundationSupportOperatingSystem()
        {
            // Examples: 6.0 gives false, 6.1 gives true, and any major of 7 or more, such as 10.0,
            // gives true.
            Version os = Environment.OSVersion.Version;
            if (os.Major >= 7
             || (os.Major == 6 && os.Minor >= 1)) // Windows 7以降
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// サポートしているメディアファイルフィルタの文字列を返す
        /// </summary>
        /// <returns>サポートしているメディアファイルフィルタの文字列</returns>
        public static string GetOpenDialogFilterString()
        {
            if (cacheOpenDialogFilterString != null)
            {
                return cacheOpenDialogFilterString;
            }

            // The filter format is description|pattern pairs joined by '|'. Each entry here ends
            // in '|' so the next can follow, and the last "all files" entry has none, so the
            // string does not end in an empty segment.
            StringBuilder builder = new StringBuilder();

            // PowerPoint patterns go into the all-supported list and get their own entry only when
            // the COM check passed; this call may run that check for the first time.
            bool supporetdPpt = GetAvailability() == PptConv_Availability.Available;

            if (IsMediaFoundationSupportOperatingSystem())
            {
                // 全てのメディアファイル(*.avi;*.wmv;*.mp4;*.m4v;*.mov;*.ppt;*.pptx;*.bmp;*.png;*.jpeg;*.jpe;*.jpg;*.wav;*.wma;*.mp3;*.aac;*.m4a;*.telop)
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AllSupportedFiles);
                // The resource text is the whole description of the first entry, and the pattern
                // list after '|' is built here.
                builder.Append("|*.avi;*.wmv;*.mp4;*.m4v;*.mov;");
                if (supporetdPpt)
                {
                    builder.Append("*.ppt;*.pptx;");
                }
                builder.Append("*.bmp;*.png;*.jpeg;*.jpe;*.jpg;*.wav;*.wma;*.mp3;*.aac;*.m4a;*.telop|");
                // ビデオ(*.avi;*.wmv;*.mp4;*.m4v;*.mov)|*.avi;*.wmv;*.mp4;*.m4v;*.mov
                builder.Append(media_transporter2.Properties.Resources.FileFilter_VideoFile);
                builder.Append("(*.avi;*.wmv;*.mp4;*.m4v;*.mov)|*.avi;*.wmv;*.mp4;*.m4v;*.mov|");
                // 写真(*.bmp;*.jpeg;*.jpe;*.jpg;*.png)|*.bmp;*.jpeg;*.jpe;*.jpg;*.png
                builder.Append(media_transporter2.Properties.Resources.FileFilter_PictureFile);
                builder.Append("(*.bmp;*.png;*.jpeg;*.jpe;*.jpg)|*.bmp;*.png;*.jpeg;*.jpe;*.jpg|");
                // オーディオ(*.mp3;*.wav;*.wma;*.aac;*.m4a)|*.mp3;*.wav;*.wma;*.aac;*.m4a
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AudioFile);
                builder.Append("(*.wav;*.wma;*.mp3;*.aac;*.m4a)|*.wav;*.wma;*.mp3;*.aac;*.m4a|");
            }
            else
            {
                // MediaFoundation非対応OS

                // 全てのメディアファイル(*.avi;*.wmv;*.ppt;*.pptx;*.bmp;*.png;*.jpeg;*.jpe;*.jpg;*.wav;*.wma;*.telop)
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AllSupportedFiles);
                builder.Append("|*.avi;*.wmv;");
                if (supporetdPpt)
                {
                    builder.Append("*.ppt;*.pptx;");
                }
                builder.Append("*.bmp;*.png;*.jpeg;*.jpe;*.jpg;*.wav;*.wma;*.telop|");
                // ビデオ(*.avi;*.wmv)|*.avi;*.wmv
                builder.Append(media_transporter2.Properties.Resources.FileFilter_VideoFile);
                builder.Append("(*.avi;*.wmv)|*.avi;*.wmv|");
                // 写真(*.bmp;*.jpeg;*.jpe;*.jpg;*.png)|*.bmp;*.jpeg;*.jpe;*.jpg;*.png
                builder.Append(media_transporter2.Properties.Resources.FileFilter_PictureFile);
                builder.Append("(*.bmp;*.png;*.jpeg;*.jpe;*.jpg)|*.bmp;*.png;*.jpeg;*.jpe;*.jpg|");
                // オーディオ(*.wav;*.wma)|*.wav;*.wma
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AudioFile);
                builder.Append("(*.wav;*.wma)|*.wav;*.wma|");
            }
            // テロップ(*.telop)|*.telop
            builder.Append(media_transporter2.Properties.Resources.FileFilter_TelopFile);
            builder.Append("(*.telop)|*.telop|");

            // The PowerPoint entry goes after telop and before "all files", and only when
            // PowerPoint is available.
            if (supporetdPpt)
            {
                // Powerpoint(*.ppt;*.pptx)|*.ppt;*.pptx
                builder.Append(media_transporter2.Properties.Resources.FileFilter_PowerPoint);
                builder.Append("(*.ppt;*.pptx)|*.ppt;*.pptx|");
            }
            // 全てのファイル(*.*)|*.*
            builder.Append(media_transporter2.Properties.Resources.FileFilter_AllFiles);
            builder.Append("|*.*");

            cacheOpenDialogFilterString = builder.ToString();
            return cacheOpenDialogFilterString;
        }

        /// <summary>
        /// サポートしているメディアファイルフィルタの文字列を返す
        /// </summary>
        /// <returns>サポートしているメディアファイルフィルタの文字列</returns>
        public static string GetOpenDialogFilterString_NotSupportMultiLayer()
        {
            if (cacheOpenDialogFilterString_NotSupportMultiLayer != null)
            {
                return cacheOpenDialogFilterString_NotSupportMultiLayer;
            }

            // Same format as GetOpenDialogFilterString but with no audio or telop entries, and the
            // PowerPoint entry sits between video and picture.
            StringBuilder builder = new StringBuilder();

            bool supporetdPpt = GetAvailability() == PptConv_Availability.Available;

            if (IsMediaFoundationSupportOperatingSystem())
            {
                // 全てのメディアファイル(*.avi;*.wmv;*.mp4;*.m4v;*.mov;*.ppt;*.pptx;*.bmp;*.png;*.jpeg;*.jpe;*.jpg)
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AllSupportedFiles);
                builder.Append("|*.avi;*.wmv;*.mp4;*.m4v;*.mov;");
                if (supporetdPpt)
                {
                    builder.Append("*.ppt;*.pptx;");
                }
                builder.Append("*.bmp;*.png;*.jpeg;*.jpe;*.jpg;|");
                // ビデオ(*.avi;*.wmv;*.mp4;*.m4v;*.mov)|*.avi;*.wmv;*.mp4;*.m4v;*.mov
                builder.Append(media_transporter2.Properties.Resources.FileFilter_VideoFile);
                builder.Append("(*.avi;*.wmv;*.mp4;*.m4v;*.mov)|*.avi;*.wmv;*.mp4;*.m4v;*.mov|");
                // Powerpoint(*.ppt;*.pptx)|*.ppt;*.pptx
                if (supporetdPpt)
                {
                    builder.Append(media_transporter2.Properties.Resources.FileFilter_PowerPoint);
                    builder.Append("(*.ppt;*.pptx)|*.ppt;*.pptx|");
                }
                // 写真(*.bmp;*.jpeg;*.jpe;*.jpg;*.png)|*.bmp;*.jpeg;*.jpe;*.jpg;*.png
                builder.Append(media_transporter2.Properties.Resources.FileFilter_PictureFile);
                builder.Append("(*.bmp;*.png;*.jpeg;*.jpe;*.jpg)|*.bmp;*.png;*.jpeg;*.jpe;*.jpg|");
            }
            else
            {
                // MediaFoundation非対応OS

                // 全てのメディアファイル(*.avi;*.wmv;*.ppt;*.pptx;*.bmp;*.png;*.jpeg;*.jpe;*.jpg)
                builder.Append(media_transporter2.Properties.Resources.FileFilter_AllSupportedFiles);
                builder.Append("|*.avi;*.wmv;");
                if (supporetdPpt)
                {
                    builder.Append("*.ppt;*.pptx;");
                }
                builder.Append("*.bmp;*.png;*.jpeg;*.jpe;*.jpg|");
                // ビデオ(*.avi;*.wmv)|*.avi;*.wmv
                builder.Append(media_transporter2.Properties.Resources.FileFilter_VideoFile);
                builder.Append("(*.avi;*.wmv)|*.avi;*.wmv|");
                // Powerpoint(*.ppt;*.pptx)|*.ppt;*.pptx
                if (supporetdPpt)
                {
                    builder.Append(media_transporter2.Properties.Resources.FileFilter_PowerPoint);
                    builder.Append("(*.ppt;*.pptx)|*.ppt;*.pptx|");
                }
                // 写真(*.bmp;*.jpeg;*.jpe;*.jpg;*.png)|*.bmp;*.jpeg;*.jpe;*.jpg;*.png
                builder.Append(media_transporter2.Properties.Resources.FileFilter_PictureFile);
                builder.Append("(*.bmp;*.png;*.jpeg;*.jpe;*.jpg)|*.bmp;*.png;*.jpeg;*.jpe;*.jpg|");
            }
            builder.Append(media_transporter2.Properties.Resources.FileFilter_AllFiles);
            builder.Append("|*.*");

            cacheOpenDialogFilterString_NotSupportMultiLayer = builder.ToString();
            return cacheOpenDialogFilterString_NotSupportMultiLayer;
        }

        #endregion

        #region ファイルタイプ判断用正規表現文字列取得メソッド

        private static string cacheFilterString = null;
        private static string cacheFilterString_NotSupportMultiLayer = null;

        /// <summary>
        /// Path判定用正規文字列を返す
        /// </summary>
        /// <returns>拡張子判定用の正規文字列(大文字と小文字は区別されない)</returns>
        public static string GetFilterString()
        {
            if (cacheFilterString != null)
            {
                return cacheFilterString;
            }

            StringBuilder builder = new StringBuilder();

            bool supporetdPpt = GetAvailability() == PptConv_Availability.Available;

            // Builds a pattern anchored at the end. For example, on 6.1 or later with PowerPoint
            // it ends in "telop|pptx?)$" and matches "a.mp4" but not "a.mp4.bak". "pptx?" covers
            // both .ppt and .pptx. The string carries no options, so matching ignores case only if
            // the caller builds the Regex with RegexOptions.IgnoreCase.
            builder.Append(@"\.(");
            if (IsMediaFoundationSupportOperatingSystem())
            {
                // WIndows7
                builder.Append(@"mp4|m4v|m4a|mov|mp3|aac|avi|wmv|bmp|png|jpeg|jpg|jpe|wav|wma|telop");
                if (supporetdPpt)
                {
                    // pptオプショナル
                    builder.Append(@"|pptx?");
                }
            }
            else
            {
                // WinXpSp2+
                builder.Append(@"mp3|avi|wmv|bmp|png|jpeg|jpg|jpe|wav|wma|telop");
                if (supporetdPpt)
                {
                    // pptオプショナル
                    builder.Append(@"|pptx?");
                }
            }
            builder.Append(@")$");

            cacheFilterString = builder.ToString();
            return cacheFilterString;
        }

        /// <summary>
        /// Path判定用正規文字列を返す
        /// </summary>
        /// <returns>拡張子判定用の正規文字列(大文字と小文字は区別されない)</returns>
        public static string GetFilterString_NotSupportMultiLayer()
        {
            if (cacheFilterString_NotSupportMultiLayer != null)
            {
                return cacheFilterString_NotSupportMultiLayer;
            }

            StringBuilder builder = new StringBuilder();

            bool supporetdPpt = GetAvailability() == PptConv_Availability.Available;

            // Same shape as GetFilterString, but only video, picture and optional PowerPoint
            // extensions.
            builder.Append(@"\.(");
            if (IsMediaFoundationSupportOperatingSystem())
            {
                // WIndows7
                builder.Append(@"mp4|m4v|mov|avi|wmv|bmp|png|jpeg|jpg|jpe");
                if (supporetdPpt)
                {
                    // pptオプショナル
                    builder.Append(@"|pptx?");
                }
            }
            else
            {
                // WinXpSp2+
                builder.Append(@"avi|wmv|bmp|png|jpeg|jpg|jpe");
                if (supporetdPpt)
                {
                    // pptオプショナル
                    builder.Append(@"|pptx?");
                }
            }
            builder.Append(@")$");

            cacheFilterString_NotSupportMultiLayer = builder.ToString();
            return cacheFilterString_NotSupportMultiLayer;
        }

        #endregion

        #region 種別判定処理をするための正規表現取得メソッド群

        /// <summary>
        /// サポートしているメディアファイルか判定するための正規表現文字列を返す
        /// </summary>
        /// <returns>サポートしているメディアファイル判定用の正規表現文字列</returns>
        public static string GetSupportedExtensionFilterRegexString()
        {
            // Not stored; each call reads the pattern from application settings and picks the one
            // for the OS.
            if (IsMediaFoundationSupportOperatingSystem())
            {
                return media_transporter2.Properties.Settings.Default.RegValidFile_win7;
            }
            else
            {
                return media_transporter2.Properties.Settings.Default.RegValidFile_old;
            }
        }

        /// <summary>
        /// サポートしているメディアファイルか判定するための正規表現文字列を返す(多レイヤー未サポート)
        /// </summary>
        /// <returns>サポートしているメディアファイル判定用の正規表現文字列</returns>
        public static string GetSupportedExtensionFilterRegexString_NotSupportMultiLayer()
        {
            // Same choice as above, using the settings that leave out multi-layer types.
            if (IsMediaFoundationSupportOperatingSystem())
            {
                return media_transporter2.Properties.Settings.Default.RegValidFile_win7_MultilayerNotSupport;
            }
            else
            {
                return media_transporter2.Properties.Settings.Default.RegValidFile_old_MultilayerNotSupport;
            }
        }

        /// <summary>
        /// All five regexes are built together on the first GetContentsType call. The flag is set
        /// only after all five are built, so an invalid pattern in settings throws there and is
        /// tried again on the next call.
        /// </summary>
        static bool contentsTypeRegexCached = false;
        static System.Text.RegularExpressions.Regex prvVideoReg;
        static System.Text.RegularExpressions.Regex prvPictureReg;
        static System.Text.RegularExpressions.Regex prvAudioReg;
        static System.Text.RegularExpressions.Regex prvTelopReg;
        static System.Text.RegularExpressions.Regex prvPptReg;

        /// <summary>
        /// 渡されたファイルのメディア種別判定を行い、その種別情報を返す
        /// </summary>
        /// <param name="file">種別判定を行うファイル</param>
        /// <returns>メディア種別</returns>
        public static media_transporter2.DataStructure.ContentsType GetContentsType(string file)
        {
            // The extension keeps its dot ("clip.MP4" gives ".MP4") and is an empty string when
            // the name has none; each pattern is matched against it, ignoring case.
            string ext = System.IO.Path.GetExtension(file);

            if (!contentsTypeRegexCached)
            {
                prvVideoReg = new System.Text.RegularExpressions.Regex(media_transporter2.Properties.Settings.Default.RegexVideoFile, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                prvPictureReg = new System.Text.RegularExpressions.Regex(media_transporter2.Properties.Settings.Default.RegexPictureFile, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                prvAudioReg = new System.Text.RegularExpressions.Regex(media_transporter2.Properties.Settings.Default.RegexAudioFile, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                prvTelopReg = new System.Text.RegularExpressions.Regex(media_transporter2.Properties.Settings.Default.RegexTelopFile, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                prvPptReg = new System.Text.RegularExpressions.Regex(media_transporter2.Properties.Settings.Default.RegexPowerPointFile, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                contentsTypeRegexCached = true;
            }

            // The first match wins, in the order video, picture, audio, PowerPoint, telop, so an
            // extension that two patterns accept gets the earlier type.
            if (prvVideoReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.Video;

            if (prvPictureReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.Picture;

            if (prvAudioReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.Audio;

            if (prvPptReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.PowerPoint;

            if (prvTelopReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.Telop;

            if (prvPptReg.IsMatch(ext))
                return media_transporter2.DataStructure.ContentsType.PowerPoint;

            // Returned when no settings pattern matches, including an empty extension that none of
            // them accepts.
            return media_transporter2.DataStructure.ContentsType.Unknown;
        }
        #endregion

        /// <summary>
        /// The first call probes through CheckApp, which activates COM; later calls return the
        /// stored result.
        /// </summary>
        public static PptConv_Availability GetAvailability()
        {
            if (myAvailability != PptConv_Availability.Unknown)
                return myAvailability;

            // check MS powerpoint Application
            if (CheckApp())
            {
                myAvailability = PptConv_Availability.Available;
            }
            else
            {
                myAvailability = PptConv_Availability.NotAvailable;
            }
            return myAvailability;
        }
        /// <summary>
        /// PowerPointのCOMがインストールされているか調べます
        /// </summary>
        /// <returns>true:インストールされている false:インストールされていない</returns>
        private static bool CheckApp()
        {
            // Any exception from finding the class, creating the instance or casting it counts as
            // PowerPoint being unavailable. Success needs only the creation; the object is not
            // used afterwards.
            try
            {
                // PowerPointオブジェクト作成テスト
                Microsoft.Office.Interop.PowerPoint.Application app =
                    (Microsoft.Office.Interop.PowerPoint.Application)
                    Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));

            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
