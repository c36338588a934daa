/*
 * Reads a media file's length from the Windows Shell's folder details and turns it into seconds.
 * GetFileDuration_String opens the Shell namespace of the file's directory and returns one detail
 * column's text for the file. GetFileDuration_Int parses that text as hours:minutes:seconds. On
 * failure the first gives null and the second gives 0.
 */
using System;
using System.Linq;

using System.IO;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Interop;

namespace media_transporter2.SourceMedia
{
    /// <summary>
    /// ソースメディアの再生時間を取得するクラス
    /// </summary>
    public class SourceMediaController
    {
        /// <summary>
        /// 引数で指定したファイルの再生時間を秒数で返す
        /// </summary>
        /// <param name="fileName">時間を求めるファイルへのパス</param>
        /// <returns>再生時間(秒数)</returns>
        public static int GetFileDuration_Int(string fileName)
        {
            int duration = 0;

            string time = GetFileDuration_String(fileName);

            if (String.IsNullOrWhiteSpace(time))
            {
                return duration;
            }

            int hour = 0;
            int min = 0;
            int sec = 0;

            // Example: "01:02:03" splits into 1, 2 and 3, giving 3600 + 120 + 3 = 3723 seconds.
            // Text without exactly three colon-separated parts gives 0, and a part that does not
            // parse counts as 0.
            string[] timeArray = time.Split(':');
            if (timeArray.Count() == 3)
            {
                int.TryParse(timeArray[0], out hour);
                int.TryParse(timeArray[1], out min);
                int.TryParse(timeArray[2], out sec);

                duration = hour * 3600 + min * 60 + sec;
            }

            // A negative result, from negative parts, is clamped to 0.
            if (duration < 0)
            {
                duration = 0;
            }

            return duration;
        }

        /// <summary>
        /// 引数で指定したファイルの再生時間を時間形式(xx:xx:xx)で返す
        /// </summary>
        /// <param name="fileName">時間を求めるファイルへのパス</param>
        /// <returns>時間形式の再生時間</returns>
        public static string GetFileDuration_String(string fileName)
        {
            try
            {
                string filepath = Path.GetDirectoryName(fileName);
                string filename = Path.GetFileName(fileName);

                // The Shell object is created from its ProgID and NameSpace is called by
                // reflection; the returned folder and item are then used through the Shell32
                // interfaces.
                Type type = Type.GetTypeFromProgID("Shell.Application");
                object objShell = Activator.CreateInstance(type);
                Shell32.Folder folder = (Shell32.Folder)type.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, objShell, new object[] { filepath });
                Shell32.FolderItem item = folder.ParseName(filename);
                // Returns the Shell's display text for detail column 27, which GetFileDuration_Int
                // expects in h:m:s form.
                return folder.GetDetailsOf(item, 27);
            }
            catch
            {
                // Any failure gives null, which GetFileDuration_Int turns into 0.
                return null;
            }
        }
    }
}
