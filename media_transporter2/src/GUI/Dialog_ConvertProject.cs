/*
 * Collects where and how an older project is converted: a parent folder, a project name, an output
 * resolution and a resize mode. Pressing OK runs three checks in order: the parent folder exists
 * and differs from the old project's folder, the name has no invalid file-name characters, and the
 * name and path lengths fit the configured limits. Only when all pass does it store the folder as
 * the next default path and close with DialogResult.OK. Callers then read ProjectName, Resolution
 * and ResizeMode, which are recomputed from the controls on each read, not cached.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace media_transporter2.GUI
{
    public partial class Dialog_ConvertProject : Form
    {
        /// <summary>
        /// Path of the project being converted; only its directory is used, to refuse writing the
        /// new project into that same folder.
        /// </summary>
        string _oldProject;

        public Dialog_ConvertProject(string oldProject)
        {
            _oldProject = oldProject;

            InitializeComponent();

			BackColor = Properties.Settings.Default.MainControlColor;

            // Set after InitializeComponent because each combo's two items are added there;
            // setting index 0 on an empty item list throws.
            Resolution_Combo.SelectedIndex = 0;
            Resize_Combo.SelectedIndex = 0;

            // デフォルトのパスを設定する。
            ProjectPath_TBox.Text = GetDefaultPath();
        }

        #region プロパティ

        /// <summary>生成するプロジェクトファイルの絶対パス</summary>
        public string ProjectName
        {
            get { return GetFileName(); }
        }

        /// <summary>プロジェクト作成時の全体の解像度</summary>
        public System.Drawing.Size Resolution
        {
            get { return GetResolution(); }
        }

        /// <summary>画像挿入時の拡張モード</summary>
        public DataStructure.ResizeMode ResizeMode
        {
            get { return GetResizeMode(); }
        }

        #endregion

        #region フォームの操作に関するメソッド

        string GetFileName()
        {
            string path = ProjectPath_TBox.Text;
            string name = ProjectName_TBox.Text;
            // The project gets its own folder named after it, and the file inside repeats the
            // name: folder C:\Work and name Demo give C:\Work\Demo\Demo plus the configured
            // extension. No trimming or validation happens here.
            return path + @"\" + name + @"\" + name + Properties.Settings.Default.ProjectFile_Extension;  // 拡張子も付与する。
        }

        System.Drawing.Size GetResolution()
        {
            // Index 0 gives 1920x1080 and index 1 gives 1280x720; any other index, including -1
            // for no selection, falls back to 1920x1080.
            switch (Resolution_Combo.SelectedIndex)
            {
                case 0:
                    return new System.Drawing.Size(1920, 1080);
                case 1:
                    return new System.Drawing.Size(1280, 720);
                default:
                    return new System.Drawing.Size(1920, 1080);
            }
        }

        DataStructure.ResizeMode GetResizeMode()
        {
            // Only index 0 means KeepAspect; every other index, including -1, yields FitToScreen.
            if (Resize_Combo.SelectedIndex == 0)
                return DataStructure.ResizeMode.KeepAspect;
            else
                return DataStructure.ResizeMode.FitToScreen;
        }

        #endregion

        #region デフォルトのプロジェクトコンバートパス取得

        string GetDefaultPath()
        {
            string path = "";
            path = Properties.Settings.Default.Project_DefaultPath;
            // A null or empty setting, as before any conversion has been confirmed, falls back to
            // the user's Personal (Documents) folder.
            if (string.IsNullOrEmpty(path))
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return path;
        }

        #endregion

        #region フォルダパスの存在チェック

        /// <summary>ファイル出力先の存在チェック</summary>
        bool CheckPathString()
        {
            string rootpath = ProjectPath_TBox.Text;
            string path = rootpath + @"\" + ProjectName_TBox.Text;

            // The parent folder must already exist; only the project subfolder below it is created
            // later by the caller.
            if (!System.IO.Directory.Exists(rootpath))
            {
                MessageBox.Show(string.Format(Properties.Resources.ProjectCtrl_InvalidDirectoryMsg, rootpath),
                                Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // string.Compare here is case- and culture-sensitive: with an old project in
            // C:\Work\Demo, root C:\Work and name Demo build C:\Work\Demo and are rejected, but a
            // different letter case or a trailing separator would not match.
            if (string.Compare(path, Path.GetDirectoryName(_oldProject)) == 0)
            {
                MessageBox.Show(Properties.Resources.ProjectCtrl_DuplicateOrigin,
                                Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        bool CheckNameString()
        {
            // The invalid file-name set includes path separators, so the name cannot introduce
            // nested folders.
            if (ProjectName_TBox.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(Properties.Resources.InvalidFileName,
                                Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>長さの制約条件チェック</summary>
        bool CheckLength()
        {
            // The name alone is checked first, and only exceeding the limit fails; a name exactly
            // at the limit passes.
            if (ProjectName_TBox.Text.Length > Properties.Settings.Default.Common_NameLength)
            {
                MessageBox.Show(Properties.Resources.ProjectCtrl_NameLengthError,
                                Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            string rootpath = ProjectPath_TBox.Text;
            string path = rootpath + @"\" + ProjectName_TBox.Text;
            string file = ProjectName_TBox.Text + Properties.Settings.Default.ProjectFile_Extension;

            // The folder path and file name lengths are summed and must stay below
            // ProjectPathLength. C:\Work\Demo (12) plus Demo with a 5-character extension (9) sums
            // to 21.
            if ((path.Length + file.Length) >= Properties.Settings.Default.ProjectPathLength)
            {
                MessageBox.Show(Properties.Resources.ProjectFileLengthOver,
                                Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        #endregion

        #region イベントの処理

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            // Checks stop at the first failure, which has already shown its own message; the
            // dialog stays open so the user can correct the input.
            if (!CheckPathString())
                return;              // パスの存在確認
            if (!CheckNameString())  // ファイル名をチェック
                return;
            if (!CheckLength())      // 長さチェック
                return;

            // 選択されたプロジェクトパスを保存する
            Properties.Settings.Default.Project_DefaultPath = ProjectPath_TBox.Text;
            DialogResult = DialogResult.OK;
            // DialogResult is set before Close so ShowDialog returns OK to the caller.
            Close();
        }

        private void Refer_Btn_Click(object sender, EventArgs e)
        {
            // Cancelling the folder browser leaves the path box unchanged.
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                try
                {
                    if (fbd.ShowDialog() == DialogResult.OK)
                        ProjectPath_TBox.Text = fbd.SelectedPath;
                }
                catch (PathTooLongException)
                {
                    // パスが長い場合の例外
                    MessageBox.Show(Properties.Resources.ProjectFileLengthOver,
                                    Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Clearing the text fires TextChanged, which disables OK until a path is
                    // entered again.
                    ProjectPath_TBox.Text = string.Empty;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Properties.Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ProjectPath_TBox.Text = string.Empty;
                }
             }
        }

        private void TBox_TextChanged(object sender, EventArgs e)
        {
            // Handles both text boxes; OK is enabled only when both are non-empty, so
            // whitespace-only text still enables it and is left to the OK checks.
            if (string.IsNullOrEmpty(ProjectPath_TBox.Text) ||
                string.IsNullOrEmpty(ProjectName_TBox.Text))
            {
                OK_Btn.Enabled = false;
            }
            else
            {
                OK_Btn.Enabled = true;
            }
        }
		#endregion
    }
}
