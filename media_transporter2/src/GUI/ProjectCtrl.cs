/*
 * Start panel that offers creating or opening a project and lists recently used project files. It
 * never loads a project itself: every route ends in LoadProjectRequest carrying a filename plus a
 * flag telling whether to switch panels. The held project is used to refuse reopening the same
 * file, to reload it after a cancelled or failed attempt, and to stop a running conversion before
 * switching, raising EncodeCanceled. History lives in Settings.Default.ProjectHistory, oldest
 * first, and LoadHistory rebuilds the newest-first list of labels after every change to it.
 */
using System;
using System.IO;
using System.Windows.Forms;

using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Converter.V100_Converter;
using media_transporter2.Utilities;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    public partial class ProjectCtrl : PanelBase
    {
        #region インスタンス変数

        /// <summary>
        /// Currently open project, or null; ProjectReload and the V100 conversion dispose and clear
        /// it, while ClearProject only drops the reference.
        /// </summary>
        Project _myProject;
        ContextMenuStrip _rightMenu;
        /// <summary>
        /// Path of the history label last clicked; DeleteHistory, reached from the context menu or
        /// the missing-file prompt, removes this entry.
        /// </summary>
        string _targetHistory;

        ToolTip _tips1, _tips2, _tips3, _tips4, _tips5;
        /// <summary>
        /// These tooltips are created without the designer container, so its Dispose does not
        /// release them; ResouceRelease does.
        /// </summary>
        ToolTip[] _toolTipArray; // 参照剥し

        #endregion

        #region コンストラクタ

        /// <summary>デフォルトコンストラクタ（デザイナー用）</summary>
        private ProjectCtrl()
        {
        }

        public ProjectCtrl(Project project)
        {
            _myProject = project;

            // True exactly when a project was passed in.
            SettingEnable = (project != null);

            _tips1 = new ToolTip();
            _tips2 = new ToolTip();
            _tips3 = new ToolTip();
            _tips4 = new ToolTip();
            _tips5 = new ToolTip();
            _toolTipArray = new ToolTip[] { _tips1, _tips2, _tips3, _tips4, _tips5 };

            // Must come before CreateRightMenu and LoadHistory, since LoadHistory touches panel1,
            // label1 and History_Panel created here.
            InitializeComponent();

            CreateRightMenu();
            LoadHistory();

            CreateProject_Btn.Image = DpiHelper.ResizeImage(Resources.Project_Create);
            OpenProject_Btn.Image = DpiHelper.ResizeImage(Resources.Project_Open);
        }
        #endregion

        private void ProjectCtrl_Load(object sender, EventArgs e)
        {

        }

        public void ClearProject()
        {
            // Drops the reference without disposing it; afterwards ProjectReload, CheckProjectFile
            // and CheckConvertStatus all behave as if no project is open.
            _myProject = null;
        }

        #region 右クリック項目の作成

        void CreateRightMenu()
        {
            _rightMenu = new ContextMenuStrip();
            // The menu has a single item, and a click on any item deletes _targetHistory.
            _rightMenu.Items.Add(Resources.ProjectCtrl_DeleteHistory);
            _rightMenu.ItemClicked += rightMenu_ItemClicked;
        }

        #endregion

        #region ボタンのクリックイベント

        private void CreateProject_Btn_Click(object sender, EventArgs e)
        {
            if (!CheckConvertStatus())
                return;
            CreateNewProject();
        }

        private void OpenProject_Btn_Click(object sender, EventArgs e)
        {
            if (!CheckConvertStatus())
                return;

            OpenProject();
        }

        #endregion

        #region 右クリック項目のクリックイベント

        private void rightMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DeleteHistory();
        }

        #endregion

        #region コマンドラインからの起動

        public void CommandLine_Check()
        {
            // The first element is normally the executable path; the loop takes the first argument
            // ending in .mtep, case-insensitively, without checking that the file exists.
            string[] args = Environment.GetCommandLineArgs();

            if (args == null)
                return;

            foreach (string arg in args)
            {
                if (arg.EndsWith(".mtep", StringComparison.OrdinalIgnoreCase))
                {
                    // Panel change is requested, as for a user-initiated open; later arguments are
                    // ignored.
                    OnProjectLoadRequest(arg, true);   // 画面遷移を依頼
                    return;  // 見つかったプロジェクトファイルを読み込む
                }
            }
        }
        #endregion

        #region プロジェクトの作成
        /// <summary>プロジェクトを新規に作成するメニューの"OK"ボタン押下時</summary>
        private void CreateNewProject()
        {
            using (Dialog_CreateProject dlg = new Dialog_CreateProject(_myProject))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // 途中でキャンセルしない限りはこの処理が必ず呼ばれる（期待値符合確認済み）
                    string fileName = dlg.ProjectName;
                    // The project file's folder is the one created or cleared; CreateDirectory
                    // asks before emptying an existing one.
                    string path = Path.GetDirectoryName(fileName);

                    if (!CreateDirectory(path))
                    {
                        // On refusal or failure the current project, if any, is reloaded without a
                        // panel change.
                        ProjectReload();
                        return;
                    }

                    // The new file is written and the object disposed right away; the load handler
                    // reopens it from the filename alone.
                    using (Project p = Project.CreateNewProjectFile(fileName))
                    {
                        p.Config.MultiLayerSupport = dlg.MultiLayer;
                        p.SaveToFile();
                    }

                    // プロジェクトをロードするイベントを投げるだけ
                    OnProjectLoadRequest(fileName, true);
                }
                else
                {
                    // キャンセルボタン押下時（戻るボタン含む）
                    ProjectReload();
                }
            }
        }
        #endregion

        #region プロジェクトを開く
        /// <summary>プロジェクトを開くメニューの"OK"ボタン押下時</summary>
        private void OpenProject()
        {
            //Fileフィルターを作成
            openFileDialog1.Filter = ProjectFileFilter();

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // 途中でキャンセルしない限りはこの処理が必ず呼ばれる（期待値符合確認済み）
                string fileName = openFileDialog1.FileName;

                // Refuses the file that is already open, after warning the user.
                if (!CheckProjectFile(fileName))
                {
                    ProjectReload();
                    return;
                }

                // プロジェクトをロードするイベントを投げるだけ
                OnProjectLoadRequest(fileName, true);
            }
            else
            {
                // キャンセルボタン押下時（戻るボタン含む）
                ProjectReload();
            }
        }
        #endregion

        #region プロジェクトのリロード

        /// <summary>プロジェクトが既に読み込まれてたらそれを再読込する</summary>
        public void ProjectReload()
        {
            if (_myProject == null)
            {
                return;
            }

            // The filename is captured before Dispose because the object is not touched
            // afterwards.
            string path = _myProject.ProjectFilename;
            _myProject.Dispose();
            _myProject = null;

            // プロジェクトをロードするイベントを投げるだけ
            OnProjectLoadRequest(path, false);
        }
        #endregion

        #region プロジェクトの読込要求イベント

        public event EventHandler<LoadProjectRequestEventArgs> LoadProjectRequest;

        protected void OnProjectLoadRequest(string filename, bool panelChange)
        {
            // With no subscribers the request is silently dropped.
            if (LoadProjectRequest != null)
                LoadProjectRequest(this, new LoadProjectRequestEventArgs(filename, panelChange));
        }
        #endregion

        #region 過去バージョンのプロジェクトの読込

        /// <summary>
        /// Converts an older project after a confirm prompt and the conversion dialog; returns
        /// false on Cancel at either step, on a folder that could not be prepared, or on a failed
        /// conversion.
        /// </summary>
        private bool OpenProjectFile_V100(string oldfileName)
        {
            if (MessageBox.Show(Resources.ProjectCtrl_ConvertV100,
                Resources.MsgBox_Title_Confirm,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return false;
            }

            // v1.0.0.0系のプロジェクトファイルをload後にv1.1.0.0系のプロジェクトファイルへ変換する
            using (Dialog_ConvertProject ccndlg = new Dialog_ConvertProject(oldfileName))
            {
                if (ccndlg.ShowDialog() == DialogResult.OK)
                {
                    if (!CreateDirectory(Path.GetDirectoryName(ccndlg.ProjectName)))
                    {
                        return false;
                    }

                    // A null result means the old file could not be converted and is reported with
                    // its path.
                    _myProject = V100_ProjectFileMgr.Convert_v100tov200(ccndlg.Resolution, ccndlg.ResizeMode, oldfileName, ccndlg.ProjectName);

                    if (_myProject == null)
                    {
                        MessageBox.Show(string.Format(Resources.ProjectCtrl_ReadOldProjectError, oldfileName),
                            Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    string path = _myProject.ProjectFilename;
                    // The converted project is saved, disposed and cleared here, so only its path
                    // goes to the load handler, as with a newly created project.
                    _myProject.SaveToFile();
                    _myProject.Dispose();
                    _myProject = null;

                    // プロジェクトをロードするイベントを投げるだけ
                    OnProjectLoadRequest(path, true);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region 新規プロジェクトのチェック

        private bool CheckProjectFile(string fileName)
        {
            if (_myProject == null)
                return true;

            // Path.Combine returns the second part unchanged when it is already rooted; the
            // comparison is case-sensitive, so C:\a\p and c:\a\p count as different projects.
            if (String.Compare(fileName, Path.Combine(_myProject.ProjectDirectory, _myProject.ProjectFilename)) == 0)
            {
                MessageBox.Show(string.Format(Resources.ProjectCtrl_SameProject, fileName),
                    Resources.MsgBox_Title_Confirm, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }
        #endregion

        #region プロジェクト履歴表示

        /// <summary>履歴を保存する</summary>
        /// <param name="fileName">プロジェクトのファイル名</param>
        public void SaveHistory(string fileName)
        {
            // Keeps at most five paths, oldest at index 0. Adding F to A,B,C,D,E gives B,C,D,E,F;
            // adding C to A,B,C,D,E moves it to the end: A,B,D,E,C.
            System.Collections.Specialized.StringCollection history = Settings.Default.ProjectHistory;

            // 履歴に含まれているか
            if (history.Contains(fileName))
            {
                // 履歴を削除する
                history.Remove(fileName);
                // リストの最後に保存
                history.Add(fileName);
                // 表示を更新する
                LoadHistory();
                // Both branches refresh the display; this one only reorders.
                return;
            }
            else
            {
                // 履歴の最大登録数を超えているかチェック
                if (history.Count >= 5)
                {
                    // リストの先頭を削除
                    history.RemoveAt(0);
                }

                // リストの最後に保存
                history.Add(fileName);
                // 表示を更新する
                LoadHistory();
            }
        }

        /// <summary>履歴を表示する</summary>
        private void LoadHistory()
        {
            System.Collections.Specialized.StringCollection history = Settings.Default.ProjectHistory;
            // Assigned back so that Save keeps what SaveHistory and DeleteHistory changed in place
            // (Mono saves a collection setting only when it has been assigned).
            Settings.Default.ProjectHistory = history;
            
            // 履歴が0件なら表示しない
            if (history.Count <= 0)
            {
                // With no history, the whole history area including its frame and caption is
                // hidden.
                panel1.Visible = false;
                label1.Visible = false;
                History_Panel.Visible = false;
                return;
            }

            panel1.Visible = true;
            label1.Visible = true;
            History_Panel.Visible = true;

            // Rebuilt from scratch on every call, so earlier labels and their handlers are
            // removed.
            History_Panel.Controls.Clear();

            // top is the pixel offset of the next label and j the next tooltip slot; with 12-pixel
            // labels the newest three entries sit at 0, 12 and 24.
            int top = 0;
            int j = 0;

            // Walks from the end so the most recent entry appears at the top.
            for (int i = history.Count - 1; i >= 0; --i)
            {
                string hs = history[i];
                // プロジェクトファイル名と作成元動画ファイル名をコントロールに登録
                HistoryLabel label = new HistoryLabel(hs);
                // マウスボタンを押したイベント
                label.MouseClick += label_MouseClick;
                // パネルにコントロールを配置
                History_Panel.Controls.Add(label);
                label.Location = new System.Drawing.Point(0, top);
                label.Width = Math.Min(History_Panel.Width, TextRenderer.MeasureText(hs, label.Font).Width);
                label.AutoSize = true;
                // top is the running top edge, so each label sits directly below the previous
                // one.
                top += label.Height;

                // Only the first five labels listed, the newest ones, get a tooltip showing the
                // full path.
                if (j < _toolTipArray.Length)
                {
                    _toolTipArray[j].SetToolTip(label, label.Text);
                    ++j;
                }
            }
        }

        private void label_MouseClick(object sender, MouseEventArgs e)
        {
            // This handler is attached only to HistoryLabel instances, so the cast holds.
            Label label = (Label)sender;
            _targetHistory = label.Text;

            if (string.IsNullOrEmpty(_targetHistory))
                return;

            if (e.Button == MouseButtons.Right)
            {
                // The menu opens at the click point, which is relative to the label.
                _rightMenu.Show(label, new System.Drawing.Point(e.X, e.Y));
            }
            else if (e.Button == MouseButtons.Left)
            {
                // A missing file is not opened; the user may remove it from the history or leave
                // it.
                if (!File.Exists(_targetHistory))
                {
                    // 存在しない場合は削除する

                    if (MessageBox.Show(Resources.ProjectCtrl_ConfirmDeleteHistory,
                        Resources.MsgBox_Title_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                        == DialogResult.OK)
                    {
                        DeleteHistory();
                    }
                    return;
                }

                // Order matters: reopening the current project is refused before any running
                // conversion is stopped.
                if (!CheckProjectFile(_targetHistory))
                    return;

                if (!CheckConvertStatus())
                    return;

                //プロジェクトをロードするイベントを投げるだけ
                OnProjectLoadRequest(_targetHistory, true);
            }
        }

        /// <summary>右クリックメニュー：履歴の削除で呼ばれる</summary>
        private void DeleteHistory()
        {
            // An entry that is absent from the history causes no change and no redraw.
            if (string.IsNullOrEmpty(_targetHistory))
                return;

            System.Collections.Specialized.StringCollection history = Settings.Default.ProjectHistory;

            // 履歴内に含まれているだけ削除する
            if (!history.Contains(_targetHistory))
                return;
            // 履歴を削除する
            history.Remove(_targetHistory);
            // 表示を更新する
            LoadHistory();
        }
        #endregion

        #region ディレクトリ操作

        /// <summary>ディレクトリ作成</summary>
        public static bool CreateDirectory(string directory)
        {
            // すでに存在している場合は上書きするか確認
            if (Directory.Exists(directory))
            {
                // An existing folder is reused only after confirmation, and then only the files
                // directly inside it are deleted; subfolders stay. Cancel or any deletion error
                // returns false.
                DialogResult ret = MessageBox.Show(string.Format(Resources.ProjectCtrl_ConfirmOverwrite, directory),
                    Resources.MsgBox_Title_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (ret == DialogResult.Cancel)
                    return false;

                try
                {
                    foreach (var fileName in Directory.GetFiles(directory))
                        File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                // A missing folder is created, including missing parents; any error is shown and
                // returns false.
                try { Directory.CreateDirectory(directory); }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }
        #endregion

        private string ProjectFileFilter()
        {
            string ext = Settings.Default.ProjectFile_Extension;
            // With extension .x this yields "<caption>(*.x)|*.x", the single filter of the open
            // dialog.
            return Resources.ProjectCtrl_Filter_TP2 + "(*" + ext + ")|*" + ext;
        }

        /// <summary>
        /// Returns true when no project is open or no conversion is running; otherwise asks, and on
        /// OK stops the conversion and raises EncodeCanceled before returning true, while Cancel
        /// returns false.
        /// </summary>
        private bool CheckConvertStatus()
        {
            if (_myProject == null)
            {
                return true;
            }
            if (!_myProject.ConvertCFMgr.IsProcessing)
            {
                return true;
            }

            if (MessageBox.Show(Resources.Converter_ConvertStop_Confirm, Resources.MsgBox_Title_Confirm,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                _myProject.ConvertCFMgr.EncodeStop();
                ThrowEncodeCanceled();
                return true;
            }
        }

        public void ResouceRelease()
        {
            // Disposes the five tooltips created in the constructor.
            foreach (var tip in _toolTipArray)
            {
                if (tip != null)
                    tip.Dispose();
            }
        }

        #region 変換停止

        /// <summary>エンコード処理の中断時</summary>
        public event EventHandler<EventArgs> EncodeCanceled;

        private void ThrowEncodeCanceled()
        {
            // エンコード処理の中断イベント
            if (EncodeCanceled != null)
                EncodeCanceled(this, new EventArgs());
        }
        #endregion
    }

    /// <summary>
    /// PanelChange is true for user-initiated loads and false when ProjectReload reopens the
    /// current project in place.
    /// </summary>
    public class LoadProjectRequestEventArgs : EventArgs
    {
        public string ProjectFilename;
        public bool PanelChange;

        public LoadProjectRequestEventArgs(string filename, bool panelChange)
        {
            ProjectFilename = filename;
            PanelChange = panelChange;
        }
    }
}
