/*
 * Checks each candidate file by running the program at ConvertContentsFileManager.Get_SDKPath on
 * it, one process at a time, and sorts the files by that program's exit code. Load queues the
 * check on the thread pool, and when every file is done the worker closes the form through Invoke.
 * The caller reads SafeFiles and UselessFiles once the dialog has closed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using System;
using System.Threading;
using media_transporter2.Properties;
using System.Diagnostics;

namespace media_transporter2.GUI
{
    public class Dialog_Regist : Form
    {
        List<string> _safeFiles;
        List<RegistFailInfo> _uselessFiles;
        List<string> _targetFiles;
        bool _multi_layer_project;
        private IContainer components;
        private Label label1;

        public Dialog_Regist(List<string> fileList, Size parentSize, Point parentLoc, bool multiLayerProject)
        {
            SetMyLocation(parentSize, parentLoc);
            _safeFiles = new List<string>();
            _uselessFiles = new List<RegistFailInfo>();
            _targetFiles = fileList;
            _multi_layer_project = multiLayerProject;
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
        }

        /// <summary>
        /// Centres the dialog on the parent: an 800x600 parent at (100,100) with a 300x100 dialog
        /// puts it at (350,350).
        /// </summary>
        private void SetMyLocation(Size pSize, Point pLoc)
        {
            Point location = new System.Drawing.Point();
            location.X = pLoc.X + (pSize.Width / 2) - (Size.Width / 2);
            location.Y = pLoc.Y + (pSize.Height / 2) - (Size.Height / 2);
            this.Location = location;
        }

        private void ProgramCtrl_Dialog_Regist_Load(object sender, EventArgs e)
        {            
            // The check runs off the UI thread so the form can still paint its message while the
            // processes run.
            ThreadPool.QueueUserWorkItem(new WaitCallback(CheckRegFiles));
        }

        public List<string> SafeFiles
        {
            get { return _safeFiles; }
        }

        public List<RegistFailInfo> UselessFiles
        {
            get { return _uselessFiles; }
        }

        private void CheckRegFiles(Object stateInfo)
        {
            string file;
            string path = ConvertContentsFileManager.Get_SDKPath();

            foreach (string filePath in _targetFiles)
            {
                file = filePath;
                Process p = new Process();
                p.StartInfo.FileName = path;
                // The path is quoted so a name with spaces stays one argument; the rest of the
                // command line is the same for every file.
                p.StartInfo.Arguments =
                    string.Format("\"{0}\" -c -o{1} -s1920x1080",
                        file, 2);

                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Waiting here makes the files run strictly one after another and is needed before
                // ExitCode can be read.
                p.WaitForExit();
                // The cast keeps the bit pattern, so an exit code of -1 is stored as 4294967295.
                uint retv = (uint)(p.ExitCode);


                // Exit code 0 is the only success; any other code is kept together with its path.
                if (retv == 0)
                {
                    _safeFiles.Add(filePath);
                }
                else
                {
                    _uselessFiles.Add(new RegistFailInfo(filePath, retv));
                }
                p.Dispose();
            }
            FormClose();
        }

        private void FormClose()
        {
            try
            {
                // Invoke moves Close onto the UI thread; an exception, such as one from a form
                // whose handle is already gone, is swallowed so the pool thread ends quietly.
                this.Invoke((MethodInvoker)(() =>
                {
                    this.Close();
                }));
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Dialog_Regist));
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Dialog_Regist
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Dialog_Regist";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.ProgramCtrl_Dialog_Regist_Load);
            this.ResumeLayout(false);
        }
    }
}
