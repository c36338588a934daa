/*
 * Records one device's transfers in a per-month log file under the project folder and summarizes
 * the outcome. Callers register each file with AddReservedFile. They record results through
 * SetFileTransferComplete or SetFailedJobInfo, then call WriteTransferEnded, which turns the last
 * failed job and the per-file results into an OK or NG block. Retry details are written only when
 * the configured level is Debug. RemoveOldLogs is a static cleanup that deletes month folders
 * older than one year.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace media_transporter2.DataStructure
{
	public class DeviceLog
	{
		private enum DeviceLogLevel
		{
			Normal,
			Debug
		}

		private const string LogFolder = "Log";

		private Log _transferLog;

		/// <summary>
		/// Keyed by file name. AddReservedFile keeps the first entry for a name, and the result
		/// setters only update names already present.
		/// </summary>
		private Dictionary<string, LogReservedFile> _reservedFileList;

		/// <summary>
		/// Set by SetFailedJobInfo and read by WriteTransferEnded to explain an NG result.
		/// </summary>
		private MvdsRpc.Scheduler.SxsJob _latestFailedJob;

		private DeviceLogResultCode _latestResultCode;

		/// <summary>
		/// Read once from settings in the constructor. Only Debug enables WriteRetryJob.
		/// </summary>
		private DeviceLog.DeviceLogLevel _logLevel;

		public DeviceLog(string macAddress, Project project)
		{
			// Passing false opens the file in append mode, so later runs in the same month add to
			// the same device file.
			this._transferLog = new Log(this.GetDeviceLogPath(macAddress, project), false);
			this._reservedFileList = new Dictionary<string, LogReservedFile>();
			this._logLevel = (DeviceLog.DeviceLogLevel)Properties.Settings.Default.DeviceLogLevel;
		}

		private string GetDeviceLogPath(string macAddress, Project project)
		{
			DateTime now = DateTime.Now;
			string path = string.Format("{0}.log", macAddress);
			// The path is Log, then a six-digit year-and-month folder, then the MAC-named file.
			// RemoveOldLogs later parses that folder name as a number.
			return Path.Combine(project.ProjectDirectory, DeviceLog.LogFolder, now.ToString("yyyyMM"), path);
		}

		private string GetTransferedFileList()
		{
			// Builds one line per registered file: the name, then OK with the target reason, NG
			// with the failure reason, or a dash for files that were not transfer targets.
			StringBuilder stringBuilder = new StringBuilder();
			foreach (KeyValuePair<string, LogReservedFile> current in this._reservedFileList)
			{
				LogReservedFile value = current.Value;
				stringBuilder.Append(" ");
				stringBuilder.Append(value.FileName);
				stringBuilder.Append(",");
				if (value.IsTarget)
				{
					// A target counts as OK only when its result was set to Ok. An entry never
					// updated still holds Unknown from LogReservedFile, so it is listed as NG with
					// Could not transfer.
					if (value.ResultCode.SxRpcResultCode == MvdsRpc.SxRpcResultCode.Ok)
					{
						stringBuilder.Append("OK,");
						stringBuilder.AppendLine(this.GetTargetReason(value.Reason));
					}
					else
					{
						stringBuilder.Append("NG,");
						stringBuilder.AppendLine(this.GetFailedReason(value.ResultCode));
						Console.WriteLine(stringBuilder.ToString());
					}
				}
				else
				{
					stringBuilder.AppendLine("-");
				}
			}
			return stringBuilder.ToString();
		}

		private string GetTargetReason(LogReservedFile.TargetReason reason)
		{
			// None and TextFile fall to the default and print nothing after OK.
			switch (reason)
			{
			case LogReservedFile.TargetReason.NewFile:
				return "New file";
			case LogReservedFile.TargetReason.DifferentSize:
				return "Different size";
			case LogReservedFile.TargetReason.DifferentTimestamp:
				return "Different timestamp";
			case LogReservedFile.TargetReason.DifferentHashValue:
				return "Different hash value";
			default:
				return "";
			}
		}

		private string GetFailedReason(DeviceLogResultCode code)
		{
			// Checks in order. Nothing recorded gives Could not transfer; any RPC code wins over
			// the internal code; among internal codes, only CalcHashFailed has text here.
			if (code.SxRpcResultCode == MvdsRpc.SxRpcResultCode.Unknown && code.InternalErrorCode == TransferInternalErrorCode.None)
			{
				return "Could not transfer";
			}
			if (code.SxRpcResultCode != MvdsRpc.SxRpcResultCode.Unknown)
			{
				if (code.SxRpcResultCode == MvdsRpc.SxRpcResultCode.Cancelled)
				{
					return "Canceled";
				}
				return string.Format("Error ({0})", code.ToString());
			}
			else
			{
				if (code.InternalErrorCode != TransferInternalErrorCode.None && code.InternalErrorCode == TransferInternalErrorCode.CalcHashFailed)
				{
					return "Verify failed";
				}
				return "";
			}
		}

		/// <summary>
		/// Used for NG results from a non-RPC job, where only the internal code is known.
		/// </summary>
		private string GetInternalErrorString(TransferInternalErrorCode code)
		{
			switch (code)
			{
			case TransferInternalErrorCode.ConvertFailed:
				return "(Encode error)";
			case TransferInternalErrorCode.ExportPackageFailed:
				return "(Export package error)";
			case TransferInternalErrorCode.CalcHashFailed:
				return "(File verify failed)";
			case TransferInternalErrorCode.StorageFull:
				return "(Remote storage is full)";
			default:
				return "";
			}
		}

		/// <summary>
		/// The class declares no interface here, so the owner has to call this to close the
		/// underlying writer.
		/// </summary>
		public void Dispose()
		{
			if (this._transferLog != null)
			{
				this._transferLog.Dispose();
			}
		}

		public void WriteLog(string str)
		{
			if (this._transferLog == null)
			{
				return;
			}
			// Each entry is echoed to the console before it is appended to the file.
			Console.WriteLine(str);
			this._transferLog.WriteLog(str);
		}

		public void AddReservedFile(string fileName, bool isTarget, LogReservedFile.TargetReason reason)
		{
			// A name already registered is ignored, so its first target flag and reason stay.
			if (!this._reservedFileList.ContainsKey(fileName))
			{
				this._reservedFileList.Add(fileName, new LogReservedFile(fileName, isTarget, reason));
			}
		}

		public void SetFileTransferComplete(string fileName)
		{
			// Unregistered names are ignored.
			if (this._reservedFileList.ContainsKey(fileName))
			{
				this._reservedFileList[fileName].ResultCode = new DeviceLogResultCode(MvdsRpc.SxRpcResultCode.Ok);
			}
		}

		public void SetFailedJobInfo(MvdsRpc.Scheduler.SxsJob job, DeviceLogResultCode code, string fileName)
		{
			// Stores the job and code for WriteTransferEnded, then routes the code by job kind. A
			// WriteAllFile RPC job attaches it to the named file. An encode-wait or package-export
			// job replaces the stored code with a matching internal error. Any other job attaches
			// only a hash failure to the named file.
			this._latestFailedJob = job;
			this._latestResultCode = code;
			MvdsRpc.Scheduler.SxRpcJob sxRpcJob = job as MvdsRpc.Scheduler.SxRpcJob;
			media_transporter2.DataStructure.SxsJobs.SxTpJobBase sxTpJobBase = job as media_transporter2.DataStructure.SxsJobs.SxTpJobBase;
			if (sxRpcJob != null && sxRpcJob.Request.CommandId == MvdsRpc.SxRpcCommand.WriteAllFile)
			{
				MvdsRpc.SxRpc.WriteAllFile writeAllFile = (MvdsRpc.SxRpc.WriteAllFile)sxRpcJob.Request;
				if (string.IsNullOrEmpty(fileName))
				{
					// Without an explicit name, it falls back to the file-name part of the
					// request's local path.
					fileName = System.IO.Path.GetFileName(writeAllFile.GetLocalFilename());
				}
				LogReservedFile logReservedFile;
				if (this._reservedFileList.TryGetValue(fileName, out logReservedFile))
				{
					logReservedFile.ResultCode = code;
					return;
				}
			}
			else
			{
				if (sxTpJobBase != null)
				{
					Type type = sxTpJobBase.GetType();
					// Exact type comparison, so a subclass of these job types does not match and
					// keeps the original code.
					if (type == typeof(media_transporter2.DataStructure.SxsJobs.WaitEncodeJob))
					{
						this._latestResultCode = new DeviceLogResultCode(TransferInternalErrorCode.ConvertFailed);
						return;
					}
					if (type == typeof(media_transporter2.DataStructure.SxsJobs.ExportPackageJob))
					{
						this._latestResultCode = new DeviceLogResultCode(TransferInternalErrorCode.ExportPackageFailed);
						return;
					}
				}
				else
				{
					LogReservedFile logReservedFile2;
					if (code.InternalErrorCode == TransferInternalErrorCode.CalcHashFailed && this._reservedFileList.TryGetValue(fileName, out logReservedFile2))
					{
						logReservedFile2.ResultCode = code;
					}
				}
			}
		}

		public void WriteTransferStarted()
		{
		}

		public void WriteTransferEnded(bool result)
		{
			// Writes a timestamped Result line followed by a separator. On failure, the detail
			// depends on what SetFailedJobInfo stored.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(DateTime.Now.ToString());
			stringBuilder.Append("  Result : ");
			if (result)
			{
				stringBuilder.AppendLine("OK");
			}
			else
			{
				MvdsRpc.Scheduler.SxRpcJob sxRpcJob = this._latestFailedJob as MvdsRpc.Scheduler.SxRpcJob;
				stringBuilder.Append("NG ");
				// An RPC job prints its command and code, and a WriteAllFile failure adds the
				// per-file list.
				if (sxRpcJob != null)
				{
					stringBuilder.AppendLine(string.Format("({0}, {1})", sxRpcJob.Request.CommandId.ToString(), this._latestResultCode.ToString()));
					if (sxRpcJob.Request.CommandId == MvdsRpc.SxRpcCommand.WriteAllFile)
					{
						stringBuilder.Append(this.GetTransferedFileList());
					}
				}
				else if (this._latestResultCode.InternalErrorCode != TransferInternalErrorCode.None)
				{
					stringBuilder.AppendLine(this.GetInternalErrorString(this._latestResultCode.InternalErrorCode));
					if (this._latestResultCode.InternalErrorCode == TransferInternalErrorCode.CalcHashFailed)
					{
						stringBuilder.Append(this.GetTransferedFileList());
					}
				}
				else
				{
					// Otherwise the code's own text is printed: the RPC code name unless it is
					// Unknown.
					stringBuilder.AppendLine(this._latestResultCode.ToString());
				}
			}
			stringBuilder.AppendLine();
			stringBuilder.AppendLine("------------------------------------");
			this.WriteLog(stringBuilder.ToString());
		}

		public void WriteRetryJob(MvdsRpc.Scheduler.SxsJob job)
		{
			// Only the Debug level writes retry entries.
			if (this._logLevel != DeviceLog.DeviceLogLevel.Debug)
			{
				return;
			}
			MvdsRpc.Scheduler.SxRpcJob sxRpcJob = job as MvdsRpc.Scheduler.SxRpcJob;
			if (sxRpcJob != null)
			{
				StringBuilder stringBuilder = new StringBuilder();
				string arg = sxRpcJob.Request.CommandId.ToString();
				// The reason shows the result name followed by its numeric value. The retry part
				// shows error count over limit, such as 2/3.
				string arg2 = string.Format("{0}({1})", sxRpcJob.Request.ResultCode.ToString(), (int)sxRpcJob.Request.ResultCode);
				string arg3 = string.Format("{0}/{1}", job.ErrorCount, job.RetryLimit);
				stringBuilder.AppendLine(string.Format("Retry command : {0} Reason : {1} Retry : {2}", arg, arg2, arg3));
				this.WriteLog(stringBuilder.ToString());
			}
		}

		public static void RemoveOldLogs(Project project)
		{
			// Looks in the Log folder beside the project file.
			string text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.ProjectFilename), DeviceLog.LogFolder);
			if (!System.IO.Directory.Exists(text))
			{
				return;
			}
			DateTime dateTime = DateTime.Now;
			dateTime = dateTime.AddYears(-1);
			uint num = 0u;
			// Year and month compare correctly as six-digit numbers because the year comes first.
			// Any folder whose number is below the cutoff from one year ago is older.
			if (!uint.TryParse(dateTime.ToString("yyyyMM"), out num))
			{
				return;
			}
			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(text);
			System.IO.DirectoryInfo[] directories = directoryInfo.GetDirectories("*");
			for (int i = 0; i < directories.Length; i++)
			{
				System.IO.DirectoryInfo directoryInfo2 = directories[i];
				uint num2 = 0u;
				// Only six-digit numeric names are touched. The folder for exactly one year ago is
				// kept because the test is strictly greater.
				if (directoryInfo2.Name.Length == 6 && uint.TryParse(directoryInfo2.Name, out num2) && num > num2)
				{
					try
					{
						System.IO.Directory.Delete(directoryInfo2.FullName, true);
					}
					catch (Exception ex)
					{
						// A failed delete is written to the system log, and the loop moves on.
						SystemLog.WriteLog("Delete device log is failed.", ex);
					}
				}
			}
		}
	}
}
