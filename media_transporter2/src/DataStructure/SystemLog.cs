/*
 * A static application log written to a fixed file under the current user's roaming application
 * data folder. ApplicationStart must run first: it opens the file in overwrite mode, so each run
 * starts a fresh log, and records the version, OS and availability lines. Until then, WriteLog
 * calls are silently dropped. ApplicationExit writes a closing line and releases the file, and
 * every entry is prefixed with the local time.
 */
using System;
using System.IO;
using media_transporter2.SourceMedia;

namespace media_transporter2.DataStructure
{
    public class SystemLog
    {
        private const string GarlatixFolder
            = @"garlatix\garlatix Media Transporter E model";
        private const string SyslogName
            = @"MediaTransporterEmodel.log";

        private static Log _log;

        // Note that this value is CurrentUser AppData path.
        private static string GetSystemLogPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GarlatixFolder, SyslogName);
        }

        /// <summary>
        /// アプリケーションを開始する
        /// </summary>
        public static void ApplicationStart()
        {
            // Passing true truncates the previous run's log.
            _log = new Log(GetSystemLogPath(), true);
            WriteLog(String.Format("Starting {0} Version {1}",
                VersionInfo.ApplicationTitle, VersionInfo.ApplicationVersion));

            string bit = "";
            // Reports the bitness of the operating system, not of the running process.
            if (Environment.Is64BitOperatingSystem)
            {
                bit = "64bit";
            }
            else
            {
                bit = "32bit";
            }
            WriteLog(String.Format("{0} {1}", Environment.OSVersion.ToString(), bit));
            WriteLog(String.Format("PowerPoint = {0}", MediaTypeHelper.GetAvailability().ToString()));
        }

        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        public static void ApplicationExit()
        {
            WriteLog("Closing the application.");
            Dispose();
        }

        /// <summary>
        /// Log ファイルを解放する
        /// </summary>
        public static void Dispose()
        {
            _log.Dispose();
        }

        /// <summary>
        /// ログを書く
        /// </summary>
        /// <param name="str">書き込む文字列</param>
        public static void WriteLog(string str)
        {
            if (_log == null)
            {
                return;
            }
            _log.WriteLog(String.Format("{0} : {1}", DateTime.Now, str));
        }

        /// <summary>
        /// Exceptionの情報を含めてログを書く
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ex"></param>
        public static void WriteLog(string str, Exception ex)
        {
            if (_log == null)
            {
                return;
            }
            // The entry reads "<time> : msg -->", followed by the exception message, the stack
            // trace and a closing "<--", each on its own line.
            _log.WriteLog(String.Format("{0} : {1} -->\r\n{2}\r\n{3}\r\n<--",
                DateTime.Now, str, ex.Message, ex.StackTrace));
        }
    }
}
