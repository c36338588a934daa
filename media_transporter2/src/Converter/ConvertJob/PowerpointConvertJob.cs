/*
 * Two-stage job for slide shows. PptConv.exe, found next to the entry assembly, first renders the
 * source into a .wmv in the project directory. Only if it exits with 0 does the base encoder run,
 * taking that .wmv as its input. Both stages share the _cancel flag, and EncodeStop kills
 * whichever process is running. The encoder arguments use the video quality setting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.Converter.ConvertJob
{
    class PowerpointConvertJob : ConvertJob
    {
        private Process _pptConvertProcess;

        public PowerpointConvertJob(SourceFile source, ContentsFile contents, 
            int priority, Configuration config, string directory)
            : base(source, contents, priority, config, directory)
        {
            // The encoder's input is the intermediate video, named after the contents file with
            // its extension changed: A.xyz becomes A.wmv under the project directory.
            SourceFileName = Path.Combine(_projectDirectory, System.IO.Path.ChangeExtension(_contentsFile.Filename, ".wmv"));
        }

        protected override void EncodeStart(object stateInfo)
        {
            // A nonzero exit code from the slide show converter stops the job as Failed with that
            // code, or as Canceled with code 0 when the job was stopped.
            int pptConvertResult = PptConvert();
            if (pptConvertResult != 0)
            {
                Process_Complete(
                    _cancel ? EncodeState.Canceled : EncodeState.Failed,
                    _cancel ? 0 : (uint)pptConvertResult,
                    _contentsFile);
                return;
            }

            // Runs x5cEncode on the same worker thread, which first checks that the .wmv exists.
            base.EncodeStart(stateInfo);
        }

        public override void EncodeStop()
        {
            // Set before any kill, so PptConvert's read loop stops and EncodeStart reports
            // Canceled rather than Failed.
            _cancel = true;

            if( _pptConvertProcess != null )
                _pptConvertProcess.Kill();

            base.EncodeStop();
        }

        /// <summary>
        /// Reports the conversion status and runs the converter. Its output is read only to drain
        /// the pipe and the lines are discarded; the method returns the exit code.
        /// </summary>
        private int PptConvert()
        {
            ProgressUpdate(_sourceFile.Name, Resources.Convert_PptConvert);

            _pptConvertProcess = new Process();

            _pptConvertProcess.StartInfo = Get_PptConvertInfo();
            _pptConvertProcess.Start();
            StreamReader reader = _pptConvertProcess.StandardOutput;

            while (!_cancel)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;
            }

            // After a cancel the loop exits early, so WaitForExit returns once EncodeStop has
            // killed the process.
            _pptConvertProcess.WaitForExit();
            int resultInt = _pptConvertProcess.ExitCode;
            _pptConvertProcess.Close();

            _pptConvertProcess = null;

            return resultInt;
        }

        private ProcessStartInfo Get_PptConvertInfo()
        {
            ProcessStartInfo info = new ProcessStartInfo();

            info.FileName = GetConvertSDK();
            // The arguments are the quoted source path, the quoted .wmv output path, -h with the
            // contents height and -t with the default picture play time.
            info.Arguments = string.Format(
                "\"{0}\" \"{1}\" -h{2} -t{3}",
                _sourceFile.Name,
                SourceFileName,
                _contentsFile.Height,
                _config.PictureDefaultPlayTime);

            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;

            return info;
        }
        private static string convertSDKpath = null;
        /// <summary>
        /// Caches the path in a static field once found. When PptConv.exe is missing it returns
        /// null without caching, so later calls look again.
        /// </summary>
        private static string GetConvertSDK()
        {
            if (convertSDKpath != null)
                return convertSDKpath;

            string exe = Assembly.GetEntryAssembly().Location;

            string path = Path.Combine(Path.GetDirectoryName(exe), "PptConv.exe");


            if (!File.Exists(path))
                return null;

            convertSDKpath = path;
            return path;
        }

        /// <summary>
        /// Same layout as the picture job, but using VideoEncodeQuality.
        /// </summary>
        public override string Get_ProcessArg()
        {
            string str = string.Format("{0} {1} -t{2} --flush-message -o{3} ",
                AddDoubleQuote(SourceFileName),
                AddDoubleQuote(_contentsFileName),
                _config.MaxEncodingThreads,
                (int)x5cOutputType.XML);

            str += string.Format("-q{0} ", GetQuality(_config.VideoEncodeQuality));

            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            str += string.Format("-s{0},{1}", SizeString, ResizeString);

            return str;
        }
    }
}
