/*
 * Two-stage job for web pages. WebCapture.exe, found next to the entry assembly, saves the page as
 * a .png in the project directory, and the base encoder then turns that image into contents.
 * During the capture it reads the tool's output for a DocumentTitle line and stores the title on
 * the source file before encoding. A nonzero capture exit code ends the job as WebCaptureFail with
 * that code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using SourceFile=media_transporter2.DataStructure.SourceFile;
using ContentsFile=media_transporter2.DataStructure.ContentsFile;

namespace media_transporter2.Converter.ConvertJob
{
    public class WebCaptureConvertJob : ConvertJob
    {
        private Process _webCaptureProcess;
        private string _pageTitle;

        public WebCaptureConvertJob(SourceFile source, ContentsFile contents, 
            int priority, Configuration config, string directory)
            : base(source, contents, priority, config, directory)
        {
            // This path is both the capture output and the encoder input, named after the contents
            // file with a .png extension.
            SourceFileName =
                Path.Combine(_projectDirectory, System.IO.Path.ChangeExtension(_contentsFile.Filename, ".png"));
        }

        protected override void EncodeStart(object stateInfo)
        {
            int captureResult = WebCapture();
            if (captureResult != 0)
            {
                Process_Complete(
                    EncodeState.WebCaptureFail,
                    (uint)captureResult,
                    _contentsFile);
                return;
            }

            // This runs even when no DocumentTitle line arrived, in which case _pageTitle holds
            // null or a value left by an earlier run.
            _sourceFile.Title = _pageTitle;

            base.EncodeStart(stateInfo);
        }

        public override void EncodeStop()
        {
            _cancel = true;

            if (_webCaptureProcess != null)
                _webCaptureProcess.Kill();

            base.EncodeStop();
        }

        private int WebCapture()
        {
            // The progress name here is the title from before this capture.
            ProgressUpdate(_sourceFile.Title, Resources.Convert_WebLoading);

            _webCaptureProcess = new Process();
            _webCaptureProcess.StartInfo = Get_WebCaptureInfo();

            _webCaptureProcess.Start();
            StreamReader reader = _webCaptureProcess.StandardOutput;

            while (!_cancel)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;

                // The prefix is 15 characters, so "DocumentTitle: Home" sets "Home". A line with
                // nothing after the prefix is skipped, and the last titled line wins.
                if (line.StartsWith("DocumentTitle: "))
                {
                    if (line.Length <= 15)
                        continue;

                    _pageTitle = line.Substring(15);
                }
            }

            _webCaptureProcess.WaitForExit();
            int resultInt = _webCaptureProcess.ExitCode;
            _webCaptureProcess.Close();

            _webCaptureProcess = null;

            return resultInt;
        }

        private ProcessStartInfo Get_WebCaptureInfo()
        {
            ProcessStartInfo info = new ProcessStartInfo();

            info.FileName = GetCapretureSDK();
            // The arguments are the quoted source name, the quoted .png path, -s with width:height
            // and -t with the configured transfer timeout.
            info.Arguments = string.Format(
                "\"{0}\" \"{1}\" -s{2}:{3} -t{4}",
                _sourceFile.Name,
                SourceFileName,
                _contentsFile.Width,
                _contentsFile.Height,
                _config.TransferTimeout);

            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;

            return info;
        }
        private static string captureSDKpath = null;
        /// <summary>
        /// Finds WebCapture.exe next to the entry assembly and caches it in a static field. When
        /// the file is missing it returns null without caching.
        /// </summary>
        private string GetCapretureSDK()
        {
            if (captureSDKpath != null)
                return captureSDKpath;

            string exe = Assembly.GetEntryAssembly().Location;

            string path = Path.Combine(
                    Path.GetDirectoryName(exe),
                    "WebCapture.exe");

            if (!File.Exists(path))
                return null;

            captureSDKpath = path;
            return path;
        }

        /// <summary>
        /// Adds picture quality and rotation only; no size flag is added.
        /// </summary>
        public override string Get_ProcessArg()
        {
            string str = string.Format("{0} {1} -t{2} --flush-message -o{3} ",
                AddDoubleQuote(SourceFileName),
                AddDoubleQuote(_contentsFileName),
                _config.MaxEncodingThreads,
                (int)x5cOutputType.XML);

            str += string.Format("-q{0} ", GetQuality(_config.PictureEncodeQuality));

            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            return str;
        }
    }
}
