/*
 * Shows a modal progress dialog that copies a list of files into one directory on a thread-pool
 * thread. It closes with OK when every byte is counted, or with Cancel on failure or when the user
 * cancels. Once the dialog is shown, the header label is set and the total source size is read.
 * The copy manager's progress events are added into a running byte total, which drives the percent
 * label and the progress bar. Failure and completion are posted back to the window's thread, and
 * the shared _exiting flag stops bar updates once the dialog is ending.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using System.Threading;

namespace media_transporter2.Converter
{
    public partial class Dialog_Copy : Form
    {
        /// <summary>
        /// ファイルサイズの合計値[b]
        /// </summary>
        private long _totalFileSizeBytes = 0;
        /// <summary>
        /// 完了ファイルサイズの合計値[b]
        /// </summary>
        private long _totalProceedBytes = 0;
        /// <summary>
        /// 作業中のファイルの完了ファイルサイズの合計値[b]
        /// </summary>
        private long _currentProceedBytes = 0;

        private string _directory;
        private string[] _fileList;
        private MultiFileCopy _copyMgr;
        /// <summary>
        /// Starts at -1 so the first progress event, whatever its file count, is treated as a move
        /// to a new file.
        /// </summary>
        private long _currentFileNumber = -1;
        /// <summary>
        /// Set before any DialogResult is assigned; Set_PercentLabel checks it to skip updates
        /// while the dialog closes.
        /// </summary>
        private bool _exiting;

        /// <summary>
        /// プロジェクト
        /// </summary>
        private Project _project;

        /// <param name="project">プロジェクト</param>
        /// <param name="directory">処理を行うフルパスのディレクトリ</param>
        /// <param name="list">処理を行うファイル名一覧</param>
        public Dialog_Copy(Project project, string directory, string[] list)
        {
            _project = project;
            _directory = directory;
            _fileList = list;

            InitializeComponent();

            // The copy starts once the dialog is shown: ShowDialog clears a DialogResult set
            // before it, so a copy finished earlier would leave the dialog open.
            Shown += (sender, e) => ProcessGetset();
        }

        private void ProcessGetset()
        {
            Set_InfoLabel();

            // ファイルサイズ取得
            _totalFileSizeBytes = x5cFileController.GetFileSize(_fileList);

            // With a zero total no copy is queued, so the dialog stays open until Cancel is
            // pressed.
            if (_totalFileSizeBytes == 0)
            {
                return;
            }

            BGStart();
        }

        private void BGStart()
        {
            ThreadPool.QueueUserWorkItem(CopyStart);
        }

        private void CopyStart(Object stateInfo)
        {
            try
            {
                _copyMgr = new MultiFileCopy();
                _copyMgr.PrefixForContentsFilename = _project.ShortId + "-";
                _copyMgr.CopyFailedEvent += _copyMgr_CopyFailedEvent;
                _copyMgr.SourceFiles = _fileList;
                _copyMgr.DestinationPath = _directory;
                _copyMgr.ProgressUpdate += copyProcess_ProgressUpdate;
                _copyMgr.StartCopy();
            }
            catch (Exception)
            {
                // A destination folder or source file that is gone by now fails the copy.
                _copyMgr_CopyFailedEvent(this, EventArgs.Empty);
            }
        }

        private void _copyMgr_CopyFailedEvent(object sender, EventArgs e)
        {
            // Reached from the pool thread via CopyStart's catch, so CopyFailed, which sets
            // DialogResult, is posted to the window's thread instead of run here.
            this.BeginInvoke(new MethodInvoker(CopyFailed));
        }

        private void copyProcess_ProgressUpdate(object sender, MultiFileCopyEventArg e)
        {
            // 次のファイルに進んだ時
            if (_currentFileNumber != e.ProceedFileCount)
            {
                // The first event seen for a file only records its number; its byte count is not
                // added to the total.
                _currentFileNumber = e.ProceedFileCount;
                return;
            }

            // ファイルのはじめ
            if (e.CurrentFileProceedBytes == 0)
            {
                _currentProceedBytes = 0;
                return;
            }

            // total：total - current + e.CurrentFileCopyBytes
            _totalProceedBytes += (e.CurrentFileProceedBytes - _currentProceedBytes);
            _currentProceedBytes = e.CurrentFileProceedBytes;

            Set_PercentLabel();

            if (_totalProceedBytes >= _totalFileSizeBytes)
            {
                _exiting = true;
                // Closed on the window's thread: a result set from the copy thread may not end
                // the dialog's message loop.
                this.BeginInvoke(new MethodInvoker(() => this.DialogResult = DialogResult.OK));
            }
        }

        private void Cancel_Btn_Click(object sender, EventArgs e)
        {
            CopyFailed();
        }

        private void CopyFailed()
        {
            if (_copyMgr != null)
            {
                _copyMgr.Cancel();
            }
            _exiting = true;
            // On a modal form this ends ShowDialog, which returns Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Info_Labelのラベルを設定
        /// </summary>
        private void Set_InfoLabel()
        {
            string dir = "";
            int overnum = StringChecker.Get_OverNum(_directory, Info_Label.Font, Info_Label.Size);

            //ラベルの大きさを超えているならオーバーした文字列を反映
            if (overnum > 0)
            {
                int showlength = Properties.Resources.Converter_CopyInfo.Count();

                // Cuts the overflow, the format string's length and three characters for "..."
                // from the end of the path. For example, a 60-character path with overnum 10 and a
                // 12-character format keeps 35 characters, then "..." is appended.
                dir = _directory.Substring(0, _directory.Length - overnum - showlength - 3);
                dir += "...";
            }
            else
            {
                dir = _directory;
            }

            // ツールチップを表示
            toolTip1.SetToolTip(Info_Label, _directory);

            Info_Label.Text = String.Format(media_transporter2.Properties.Resources.Converter_CopyInfo, dir);
        }

        /// <summary>
        /// Percent_Labelのパーセントと進むバーの設定
        /// </summary>
        private void Set_PercentLabel()
        {
            //  終了中は処理をすると進むバー変な動きするため終了
            if (_exiting)
            {
                return;
            }

            int percent = 0;

            if (_totalProceedBytes != 0)
            {
                // Decimal division keeps the fraction, so 1,234 of 10,000 bytes gives 0.1234,
                // which is shown as 12 percent.
                decimal dec = (decimal)_totalProceedBytes / _totalFileSizeBytes;

                percent = (int)Math.Round(dec * 100, 0);

                // Values above 100 are dropped rather than sent to the bar.
                if (percent > 100)
                {
                    return;
                }
            }
            try
            {
                // Invoke runs the update on the window's thread and waits for it. Any exception,
                // such as from a window already closed, is swallowed by the empty catch.
                this.Invoke(new MethodInvoker(() =>
                {
                    Progress.Value = percent;
                    Percent_Label.Text = String.Format(Resources.Convert_EncodeProgress_Percent, percent);
                }));
            }
            catch
            {
            }
        }
    }
}
