/*
 * Runs an external encoder on one source file on a thread-pool thread. EncodeStart queues
 * x5cEncode, which checks the source and builds the start info from Get_ProcessArg, which each
 * media type overrides. It then starts the encoder, turns each stdout line into a
 * ProgressUpdateEvent and ends by raising CompleteEvent through Process_Complete. EncodeStop sets
 * the shared _cancel flag that the read loop checks, and kills a running encoder. Subclasses
 * override EncodeStart(object) to run a preparation step before calling the base version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using ContentsFile = media_transporter2.DataStructure.ContentsFile;
using SourceFile = media_transporter2.DataStructure.SourceFile;

namespace media_transporter2.Converter.ConvertJob
{
    /// <summary>
    /// Progress is either text from GetProgressString or a status string passed by a subclass.
    /// </summary>
    public class ConvertProgressEventArgs : EventArgs
    {
        public string FileName;
        public string Progress;

        public ConvertProgressEventArgs(string fileName, string progress)
        {
            FileName = fileName;
            Progress = progress;
        }
    }

    /// <summary>
    /// resultCode is the raw exit code, or 0 where no encoder result applies, such as a cancel or a
    /// missing source.
    /// </summary>
    public class ConvertCompleteEventArgs : EventArgs
    {
        public global::media_transporter2.DataStructure.EncodeState status;
        public uint resultCode;
        public global::media_transporter2.DataStructure.ContentsFile contentsFile;

        public ConvertCompleteEventArgs(global::media_transporter2.DataStructure.EncodeState stat, uint code, global::media_transporter2.DataStructure.ContentsFile file)
        {
            status = stat;
            resultCode = code;
            contentsFile = file;
        }
    }

    public class ConvertJob
    {
        private int _priority;
        protected string _projectDirectory;
        private Process _encodeProcess;
        private string _sourceFileName;
        protected string _contentsFileName;

        protected SourceFile _sourceFile;
        public ContentsFile _contentsFile;
        protected Configuration _config;
        /// <summary>
        /// Written by the caller's thread in EncodeStop and read by the worker's read loops.
        /// </summary>
        protected bool _cancel;
        protected bool _running;

        public ConvertJob(global::media_transporter2.DataStructure.SourceFile source, 
            ContentsFile contents, int priority, Configuration config, string directory)
        {
            _encodeProcess = null;
            Priority = priority;

            _sourceFile = source;
            _contentsFile = contents;
            _config = config;
            _projectDirectory = directory;

            _contentsFileName = 
                System.IO.Path.Combine(_projectDirectory, _contentsFile.Filename);

            SetRegex();
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public string SourceFileName
        {
            get { return _sourceFileName; }
            set { _sourceFileName = value; }
        }

        public event EventHandler<ConvertProgressEventArgs> ProgressUpdateEvent;
        public event EventHandler<ConvertCompleteEventArgs> CompleteEvent;

        public bool Canceled
        {
            get { return _cancel; }
        }

        /// <summary>
        /// Clears _cancel before queuing, so a job that was stopped earlier can run again. The
        /// queued work item calls the virtual EncodeStart(object).
        /// </summary>
        public void EncodeStart()
        {
            _cancel = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(EncodeStart));
            _running = true;
        }

        protected virtual void EncodeStart(object stateInfo)
        {
            x5cEncode();
        }

        /// <summary>
        /// _cancel is set first, so the read loop exits and the job ends as Canceled. Killing the
        /// process closes its output, so a blocked ReadLine returns null.
        /// </summary>
        public virtual void EncodeStop()
        {
            _cancel = true;

            if (_encodeProcess != null &&
               !_encodeProcess.HasExited)
            {
                _encodeProcess.Kill();
            }

            _running = false;
        }

        protected void x5cEncode()
        {
            // A thread's name can be set only once, and pooled threads keep it across work items,
            // hence the null check.
            if (System.Threading.Thread.CurrentThread.Name == null)
                System.Threading.Thread.CurrentThread.Name = 
                    string.Format("TPSDK_Controller");

            try
            {
                if (!File.Exists(SourceFileName))
                {
                    Process_Complete(
                        EncodeState.SourceFileLost,
                        0,
                        _contentsFile);
                    return;
                }
            }
            catch (Exception)
            {
            }

            _encodeProcess = new Process();

            // This fails when no encoder path is found or the arguments are null or empty.
            // Process_Complete then disposes the unstarted process.
            if (!Set_x5cEncodeProcessInfo())
            {
                Process_Complete(EncodeState.Failed, 0, _contentsFile);
                return;
            }

            // Checked after setup, so a stop that arrives before this point never launches the
            // encoder.
            if (_cancel)
            {
                Process_Complete(EncodeState.Canceled, 0, _contentsFile);
                _running = false;
                return;
            }

            _encodeProcess.Start();
            StreamReader reader = _encodeProcess.StandardOutput;

            ProgressUpdate(_sourceFile.Name, "0");

            // Reading to the end of the stream also keeps the redirected stdout pipe from filling
            // and stalling the encoder.
            while (!_cancel)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;

                ProgressUpdate(
                    _sourceFile.Name,
                    GetProgressString(line));
            }

            // _encodeProcess is nulled after Close so that Process_Complete does not dispose it
            // again.
            _encodeProcess.WaitForExit();
            int resultInt = _encodeProcess.ExitCode;
            _encodeProcess.Close();
            _encodeProcess = null;

            if (!_cancel)
            {
                // ConvertContentsFileManager maps the exit code to a state, and the code itself is
                // passed on cast to uint, so -1 becomes 4294967295.
                EncodeState state =
                    ConvertContentsFileManager.ConvertEncodeStateFromSdkResult((uint)resultInt);

                Process_Complete(
                    state,
                    (uint)resultInt,
                    _contentsFile);
            }
            else
            {
                Process_Complete(
                    EncodeState.Canceled,
                    0,
                    _contentsFile);
            }

            _running = false;
        }

        /// <summary>
        /// Needs _encodeProcess to exist already. It returns false and leaves the process unstarted
        /// when the SDK path is null or the argument string is empty.
        /// </summary>
        protected bool Set_x5cEncodeProcessInfo()
        {
            string exePath = ConvertContentsFileManager.Get_SDKPath();
            if(exePath == null)
                return false;

            _encodeProcess.StartInfo.FileName = exePath;

            string arg = Get_ProcessArg();

            if (string.IsNullOrEmpty(arg))
                return false;

            _encodeProcess.StartInfo.Arguments = arg;

            _encodeProcess.StartInfo.RedirectStandardOutput = true;
            _encodeProcess.StartInfo.UseShellExecute = false;
            _encodeProcess.StartInfo.CreateNoWindow = true;

            return true;
        }

        protected string AddDoubleQuote(string str)
        {
            return string.Format("\"{0}\"", str);
        }

        /// <summary>
        /// The base version returns "", which Set_x5cEncodeProcessInfo treats as failure. Every job
        /// type must override it for the encoder to run.
        /// </summary>
        public virtual string Get_ProcessArg()
        {
            return "";
        }

        /// <summary>
        /// Maps a quality index from 0 to 10 to a table entry; for example, quality 3 gives 64. Any
        /// other index throws IndexOutOfRangeException.
        /// </summary>
        public int GetQuality(int quality)
        {
            int[] convert = new int[]
                                    {
                                        0,
                                        88,
                                        76,
                                        64,
                                        52,
                                        40,
                                        32,
                                        26,
                                        22,
                                        18,
                                        16
                                    };
            return convert[quality];
        }

        public string SizeString
        {
            get
            {
                return string.Format("{0}:{1}", _contentsFile.Width, _contentsFile.Height);
            }
        }

        /// <summary>
        /// KeepAspect yields "A"; FitToScreen and any other mode yield "F".
        /// </summary>
        public string ResizeString
        {
            get
            {
                switch (_contentsFile.ResizeMode)
                {
                    case ResizeMode.FitToScreen:
                        return "F";
                    case ResizeMode.KeepAspect:
                        return "A";
                    default:
                        return "F";
                }
            }
        }

        /// <summary>
        /// Static, so all jobs share them, and every constructor rebuilds them through SetRegex.
        /// </summary>
        private static Regex _percentReg;
        private static Regex _timeReg;

        private void SetRegex()
        {
            _percentReg = new Regex("[0-9]+\\.[0-9]+%",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

            _timeReg = new Regex("DstTime=[0-9]+:[0-9]+",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// A line with "%" yields the integer part of its first decimal percentage, so "42.7%"
        /// gives "42"; a plain "42%" does not match and gives "Unknown". A line containing
        /// "Unknown" yields the text after "DstTime=", so "DstTime=12:34" gives "12:34". Anything
        /// else gives "Unknown".
        /// </summary>
        protected string GetProgressString(string outputData)
        {
            if (outputData.Contains("%"))
            {
                Match percentMatch = _percentReg.Match(outputData);
                if (percentMatch.Length > 0)
                {
                    return percentMatch.ToString().Split('.')[0];
                }
                else
                    return "Unknown";
            }
            else if (outputData.Contains("Unknown"))
            {
                Match timeMatch = _timeReg.Match(outputData);
                if (timeMatch.Length > 0)
                {
                    return timeMatch.ToString().Split('=')[1];
                }
                else
                    return "Unknown";
            }
            return "Unknown";
        }

        protected void ProgressUpdate(string fileName, string progress)
        {
            if (ProgressUpdateEvent != null)
                ProgressUpdateEvent(this,
                    new ConvertProgressEventArgs(fileName, progress));
        }

        /// <summary>
        /// Disposes an encoder process left over from an early exit, then raises CompleteEvent on
        /// the calling thread. It does not reset _running.
        /// </summary>
        protected void Process_Complete(global::media_transporter2.DataStructure.EncodeState state, uint resultCode, global::media_transporter2.DataStructure.ContentsFile file)
        {
            if (_encodeProcess != null)
            {
                _encodeProcess.Dispose();
                _encodeProcess = null;
            }

            if (CompleteEvent != null)
                CompleteEvent(this, new ConvertCompleteEventArgs(state, resultCode, file));
        }
    }
}
