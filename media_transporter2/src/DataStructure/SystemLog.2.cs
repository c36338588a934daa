/*
 * Keeps an application-wide log in one file under the user's application data folder.
 * ApplicationStart must run first: before it, every WriteLog call is silently dropped. At start it
 * records the application version, the OS version with its bitness, and the availability result
 * from the media type helper. ApplicationExit writes a closing line and closes the file.
 */
using System;
using System.IO;
namespace media_transporter2.DataStructure
{
	public class SystemLog
	{
		private const string GarlatixFolder = "garlatix_technology,_Inc";

		private const string SyslogName = "MediaTransporterEmodel.log";

		private static Log _log;

		private static string GetSystemLogPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SystemLog.GarlatixFolder, SystemLog.SyslogName);
		}

		public static void ApplicationStart()
		{
			// true overwrites the file, so each run starts a fresh log.
			SystemLog._log = new Log(SystemLog.GetSystemLogPath(), true);
			SystemLog.WriteLog(string.Format("Starting {0} Version {1}", VersionInfo.ApplicationTitle, VersionInfo.ApplicationVersion));
			string text = "";
			if (Environment.Is64BitOperatingSystem)
			{
				text = "64bit";
			}
			else
			{
				text = "32bit";
			}
			SystemLog.WriteLog(string.Format("{0} {1}", Environment.OSVersion.ToString(), text));
			SystemLog.WriteLog(string.Format("PowerPoint = {0}", media_transporter2.SourceMedia.MediaTypeHelper.GetAvailability().ToString()));
		}

		public static void ApplicationExit()
		{
			SystemLog.WriteLog("Closing the application.");
			SystemLog.Dispose();
		}

		public static void Dispose()
		{
			SystemLog._log.Dispose();
		}

		public static void WriteLog(string str)
		{
			if (SystemLog._log == null)
			{
				return;
			}
			// Each line is prefixed with the local time.
			SystemLog._log.WriteLog(string.Format("{0} : {1}", DateTime.Now, str));
		}

		public static void WriteLog(string str, Exception ex)
		{
			if (SystemLog._log == null)
			{
				return;
			}
			// The exception message and stack trace follow the text, wrapped between --> and <--
			// markers.
			SystemLog._log.WriteLog(string.Format("{0} : {1} -->\r\n{2}\r\n{3}\r\n<--", new object[]
			{
				DateTime.Now,
				str,
				ex.Message,
				ex.StackTrace
			}));
		}
	}
}
