/*
 * Writes a per-device transfer log, one file per MAC address, under the project's Log folder in a
 * subfolder named for the current year and month. During a transfer, callers register the planned
 * files with AddReservedFile, mark each success with SetFileTransferComplete and report a failure
 * with SetFailedJobInfo. WriteTransferEnded then builds a result block from that stored state and
 * appends it through WriteLog. Each reserved file starts as Failed, so a target file that is never
 * marked is reported as NG. RemoveOldLogs is a separate static cleanup that deletes month folders
 * older than one year.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace media_transporter2.DataStructure
{
    using MvdsRpc;
    using MvdsRpc.SxRpc;
    using MvdsRpc.Scheduler;
    using media_transporter2.DataStructure.SxsJobs;

    public class DeviceLog
    {
        /// <summary>
        /// ログレベル
        /// </summary>
        private enum DeviceLogLevel
        {
            Normal = 0,
            Debug = 1,
        };

        private const string LogFolder = "Log";

        private Log _transferLog;    // 送信ログ

        /// <summary>
        /// Keyed by file name. The first registration of a name wins, and later ones for the same
        /// name are ignored.
        /// </summary>
        private Dictionary<string, LogReservedFile> _reservedFileList; // 送信予定ファイル

        // 現在のジョブの情報
        private SxsJob _latestFailedJob;  // 送信が失敗した場合のジョブを保存
        /// <summary>
        /// Replaced on every SetFailedJobInfo call and read by WriteTransferEnded when the result
        /// is NG.
        /// </summary>
        private DeviceLogResultCode _latestResultCode;    // 送信エラーの内容
        private DeviceLogLevel _logLevel;    // ログレベル

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="macAddress"></param>
        /// <param name="project"></param>
        public DeviceLog(string macAddress, Project project)
        {
            // The month folder is chosen once, here at construction. Passing false makes Log
            // append to an existing file instead of truncating it.
            _transferLog = new Log(GetDeviceLogPath(macAddress, project), false);
            _reservedFileList = new Dictionary<string, LogReservedFile>();
            // The setting is cast without a range check. Any value other than 1 is not Debug, so
            // WriteRetryJob does nothing for it.
            _logLevel = (DeviceLogLevel)Properties.Settings.Default.DeviceLogLevel;
        }

        /// <summary>
        /// デバイスログのパスを返す
        /// </summary>
        /// <param name="macAddress"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        private string GetDeviceLogPath(string macAddress, Project project)
        {
            DateTime now = DateTime.Now;

            string filename = string.Format("{0}.log", macAddress);
            // The result has the form <project dir>\Log\<yyyyMM>\<mac>.log, with the month taken
            // from the local clock.
            return Path.Combine(project.ProjectDirectory, LogFolder, now.ToString("yyyyMM"), filename);
        }

        /// <summary>
        /// 送信ファイルのログを返す
        /// </summary>
        /// <returns></returns>
        private string GetTransferedFileList()
        {
            StringBuilder sb = new StringBuilder();

            // Writes one line per reserved file, in the dictionary's enumeration order: "
            // name,OK,reason", " name,NG,reason", or " name,-" for a file not selected for
            // sending.
            foreach (KeyValuePair<string, LogReservedFile> keyValue in _reservedFileList)
            {
                LogReservedFile reservedFile = keyValue.Value;

                sb.Append(" ");
                sb.Append(reservedFile.FileName);
                sb.Append(",");
                if (reservedFile.IsTarget)
                {
                    // A target is OK only when its code is Succeeded. The Failed default set by
                    // LogReservedFile makes an untouched target print NG.
                    if (reservedFile.ResultCode.SxRpcResultCode == SxRpcResultCode.Succeeded)
                    {
                        sb.Append("OK,");
                        sb.AppendLine(GetTargetReason(reservedFile.Reason));
                    }
                    else
                    {
                        sb.Append("NG,");
                        sb.AppendLine(GetFailedReason(reservedFile.ResultCode));
                        Console.WriteLine(sb.ToString());
                    }
                }
                else
                {
                    sb.AppendLine("-");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 転送されたファイルのログ用文字列を返す
        /// </summary>
        /// <param name="reason"></param>
        /// <returns></returns>
        private string GetTargetReason(LogReservedFile.TargetReason reason)
        {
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

        /// <summary>
        /// 送信に失敗したファイルのログ用文字列を返す
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetFailedReason(DeviceLogResultCode code)
        {
            // Plain Failed with no internal code means the transfer itself failed. A non-Failed
            // RPC code is reported by name. Failed with an internal code maps only CalcHashFailed,
            // and every other internal code gives an empty reason.
            if (code.SxRpcResultCode == SxRpcResultCode.Failed && code.InternalErrorCode == TransferInternalErrorCode.None)
            {
                return "Could not transfer";
            }
            else if (code.SxRpcResultCode != SxRpcResultCode.Failed)
            {
                switch (code.SxRpcResultCode)
                {
                    case SxRpcResultCode.Cancelled:
                        return "Canceled";
                    default:
                        // Here DeviceLogResultCode.ToString returns the RPC code name, because the
                        // code is not Failed.
                        return string.Format("Error ({0})", code.ToString());
                }
            }
            else
            {
                switch (code.InternalErrorCode)
                {
                    case TransferInternalErrorCode.CalcHashFailed:
                        return "Verify failed";
                    default:
                        break;
                }
            }

            return "";
        }

        /// <summary>
        /// i-16アプリ側の処理内部エラーのログ用文言を取得する
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetInternalErrorString(TransferInternalErrorCode code)
        {
            // None and any code not listed give an empty string.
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
                    break;
            }

            return "";
        }

        /// <summary>
        /// ファイルを解放する
        /// </summary>
        public void Dispose()
        {
            if (_transferLog != null)
            {
                _transferLog.Dispose();
            }
        }

        /// <summary>
        /// デバイスログを書く
        /// </summary>
        /// <param name="str">書き込む文字列</param>
        public void WriteLog(string str)
        {
            if (_transferLog == null)
            {
                return;
            }

            Console.WriteLine(str);
            _transferLog.WriteLog(str);
        }

        /// <summary>
        /// 転送予定のファイルを追加する
        /// </summary>
        /// <param name="fileName"></param>
        public void AddReservedFile(string fileName, bool isTarget, LogReservedFile.TargetReason reason)
        {
            // A name already present is ignored, keeping its first isTarget and reason.
            if (_reservedFileList.ContainsKey(fileName) == false)
            {
                _reservedFileList.Add(fileName, new LogReservedFile(fileName, isTarget, reason));
            }
        }

        /// <summary>
        /// ファイルの転送完了を記録する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public void SetFileTransferComplete(string fileName)
        {
            // A name that was never reserved is ignored, so it never appears in the file list.
            if (_reservedFileList.ContainsKey(fileName))
            {
                _reservedFileList[fileName].ResultCode = new DeviceLogResultCode(SxRpcResultCode.Succeeded);
            }
        }

        /// <summary>
        /// ジョブを送信したときに結果を設定する
        /// </summary>
        /// <param name="job"></param>
        public void SetFailedJobInfo(SxsJob job, DeviceLogResultCode code, string fileName)
        {
            // The job and code are stored for every kind of job. The branches below may then
            // replace the code or update one reserved file.
            _latestFailedJob = job;
            _latestResultCode = code;

            SxRpcJob sxrpcJob = job as SxRpcJob;
            SxTpJobBase tpJob = job as SxTpJobBase;

            // For a WriteAllFile RPC, the code is attached to the matching reserved file. When no
            // name is passed, the file name from the request's local path is used as the key.
            if (sxrpcJob != null && sxrpcJob.Request.CommandId == SxRpcCommand.WriteAllFile)
            {
                // ファイルを送信した場合
                WriteAllFile w = (WriteAllFile)sxrpcJob.Request;

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Path.GetFileName(w.GetLocalFilename());
                }

                LogReservedFile reservedFile;
                if (_reservedFileList.TryGetValue(fileName, out reservedFile))
                {
                    reservedFile.ResultCode = code;         // 結果が設定されたらOK
                }
            }
            else if (tpJob != null)
            {
                // 内部ジョブが失敗した場合
                Type jobType = tpJob.GetType();
                // Types are compared exactly, so a subclass of WaitEncodeJob or ExportPackageJob
                // keeps the code that was passed in.
                if (jobType == typeof(WaitEncodeJob))
                {
                    _latestResultCode = new DeviceLogResultCode(TransferInternalErrorCode.ConvertFailed);
                }
                else if (jobType == typeof(ExportPackageJob))
                {
                    _latestResultCode = new DeviceLogResultCode(TransferInternalErrorCode.ExportPackageFailed);
                }
            }
            else
            {
                // ハッシュチェック失敗の場合
                LogReservedFile reservedFile;
                // For a job that is neither an RPC job nor an internal job, only a CalcHashFailed
                // code with a reserved file name updates that file's result.
                if (code.InternalErrorCode == TransferInternalErrorCode.CalcHashFailed
                    && _reservedFileList.TryGetValue(fileName, out reservedFile))
                {
                    reservedFile.ResultCode = code;         // 結果が設定されたらOK
                }
            }
        }

        /// <summary>
        /// i-16機器への転送を開始したときに呼ぶ
        /// </summary>
        public void WriteTransferStarted()
        {
        }

        /// <summary>
        /// デバイスへのファイル送信を終了した時に呼ぶ
        /// </summary>
        public void WriteTransferEnded(bool result)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(DateTime.Now.ToString());
            sb.Append("  Result : ");
            if (result)
            {
                sb.AppendLine("OK");
            }
            else
            {
                // The stored failure decides the detail: an RPC job prints its command and code,
                // an internal error prints its text, and otherwise the bare code is printed.
                SxRpcJob sxJob = _latestFailedJob as SxRpcJob;

                sb.Append("NG ");
                if (sxJob != null)
                {
                    sb.AppendLine(string.Format("({0}, {1})", sxJob.Request.CommandId.ToString(), _latestResultCode.ToString()));
                    // Only WriteAllFile failures add the per-file list here. Hash failures add it
                    // in the branch below.
                    if (sxJob.Request.CommandId == SxRpcCommand.WriteAllFile)
                    {
                        // ファイル送信失敗ならファイルリストを付けとく
                        sb.Append(GetTransferedFileList());
                    }
                }
                else if (_latestResultCode.InternalErrorCode != TransferInternalErrorCode.None)
                {
                    sb.AppendLine(GetInternalErrorString(_latestResultCode.InternalErrorCode));
                    if (_latestResultCode.InternalErrorCode == TransferInternalErrorCode.CalcHashFailed)
                    {
                        // ハッシュ値検証失敗ならファイルリストを付けとく
                        sb.Append(GetTransferedFileList());
                    }
                }
                else
                {
                    sb.AppendLine(_latestResultCode.ToString());
                }
            }
            // A blank line and a dashed separator close each result block.
            sb.AppendLine();
            sb.AppendLine("------------------------------------");

            WriteLog(sb.ToString());
        }

        /// <summary>
        /// リトライ送信したときにログを書く
        /// </summary>
        /// <param name="job"></param>
        public void WriteRetryJob(SxsJob job)
        {
            // デバッグ用ログからの起動でなければ何もしない
            if (_logLevel != DeviceLogLevel.Debug) { return; }

            // Only SxRpc jobs are logged. Other kinds of job write nothing, even at Debug level.
            SxRpcJob sxJob = job as SxRpcJob;

            // とりあえずSxRpcだけ
            if (sxJob != null)
            {
                StringBuilder sb = new StringBuilder();

                string commandId = sxJob.Request.CommandId.ToString();
                string reason = string.Format("{0}({1})", sxJob.Request.ResultCode.ToString(), (int)sxJob.Request.ResultCode);
                // For example, ErrorCount 2 and RetryLimit 5 print "Retry : 2/5".
                string retry = string.Format("{0}/{1}", job.ErrorCount, job.RetryLimit);
                sb.AppendLine(string.Format("Retry command : {0} Reason : {1} Retry : {2}", commandId, reason, retry));

                WriteLog(sb.ToString());
            }
        }

        /// <summary>
        /// 古いデバイスログを削除する
        /// </summary>
        /// <param name="project"></param>
        public static void RemoveOldLogs(Project project)
        {
            // Note : ログフォルダ名（年月）から現在時刻の1年前以前のフォルダを削除するということ

            string logParentPath = Path.Combine(Path.GetDirectoryName(project.ProjectFilename), LogFolder);

            if (Directory.Exists(logParentPath) == false) { return; }

            // The cutoff is the yyyyMM value of the same month one year ago. A folder whose
            // six-digit name is numerically smaller is deleted, so the folder for exactly that
            // month is kept.
            DateTime expireDateTime = DateTime.Now;
            expireDateTime = expireDateTime.AddYears(-1);

            uint expireYearMonth = 0;
            if (uint.TryParse(expireDateTime.ToString("yyyyMM"), out expireYearMonth) == false)
            {
                return; //TryParse失敗時のuint型は0になるので、想定外の状態
            }

            DirectoryInfo parentDi = new DirectoryInfo(logParentPath);
            foreach (DirectoryInfo di in parentDi.GetDirectories("*"))
            {
                uint yearMonthNum = 0;
                // Names that are not numeric or not six characters long are skipped, so unrelated
                // folders under Log are left alone.
                if (di.Name.Length == 6 && uint.TryParse(di.Name, out yearMonthNum) && expireYearMonth > yearMonthNum)
                {
                    try
                    {
                        // The delete is recursive. A failure is written to the system log, and the
                        // loop moves on to the next folder.
                        Directory.Delete(di.FullName, true);
                    }
                    catch (Exception ex)
                    {
                        SystemLog.WriteLog("Delete device log is failed.", ex);
                    }
                }
            }
        }
    }
}
