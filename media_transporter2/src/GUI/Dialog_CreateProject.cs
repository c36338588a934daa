/*
 * Collects a parent folder and a project name, and keeps OK disabled until both are non-empty. On
 * OK it runs four checks in turn; each failure shows its own error box and keeps the dialog open.
 * ProjectName builds the resulting file path from the same two text boxes through GetProjectName.
 * The project passed to the constructor is used only to reject a path equal to its current project
 * file. A successful OK stores the chosen folder as the default for the next time the dialog
 * opens.
 */
namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Windows.Forms;
    using media_transporter2.DataStructure;
    using media_transporter2.Properties;
    using System.IO;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		新規プロジェクト作成ダイアログボックスのクラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    public partial class Dialog_CreateProject : Form
    {
        #region 定数
        #endregion

        #region 変数
        /// <summary>
        /// May be null, in which case CheckProjectName skips the duplicate check.
        /// </summary>
        private Project _myProject;
        #endregion

        #region コンストラクタ
        ///------------------------------------------------------------------
        /// <summary>
        ///		デフォルトのコンストラクタです。
        /// </summary>
        ///------------------------------------------------------------------
        public Dialog_CreateProject(Project project)
        {
            _myProject = project;
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            // Assigning the path raises TextChanged, so ChangeOKState runs while the name box is
            // still empty; OK therefore starts disabled whenever the default path is not empty.
            ProjectPath_TBox.Text = GetDefaultPath();

            multi.Text = Resources.Product_Multi;
            single.Text = Resources.Product_Single;
        }
        #endregion

        #region プロパティ
        ///------------------------------------------------------------------
        /// <summary>
        ///		新規作成したプロジェクトのプロジェクトファイル名を取得します。
        /// </summary>
        ///------------------------------------------------------------------
        public string ProjectName
        {
            get
            {
                return this.GetProjectName();
            }
        }

        /// <summary>
        /// Returns false whichever radio button is selected.
        /// </summary>
        public bool MultiLayer
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region イベントハンドラ
        private string GetProjectName()
        {
            // The project file sits in a folder named after the project: path "C:\Work" and name
            // "Show" give "C:\Work\Show\Show" plus the configured extension.
            return Path.Combine(ProjectPath_TBox.Text, ProjectName_TBox.Text, ProjectName_TBox.Text + Settings.Default.ProjectFile_Extension);
        }

        private string GetDefaultPath()
        {
            string defaultPath = "";
            // The last folder accepted by OK_Btn_Click is reused; an unset or empty setting falls
            // back to the user's documents folder.
            defaultPath = Settings.Default.Project_DefaultPath;
            if (string.IsNullOrEmpty(defaultPath))
            {
                defaultPath = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
            }
            return defaultPath;
        }

        /// <summary>
        /// Shared handler for both text boxes and both radio buttons, but only the text boxes
        /// affect the outcome; whitespace-only text still counts as filled in.
        /// </summary>
        private void ChangeOKState(object sender, EventArgs e)
        {
            if( string.IsNullOrEmpty(ProjectPath_TBox.Text) ||
                string.IsNullOrEmpty(ProjectName_TBox.Text))
            {
                OK_Btn.Enabled = false;
                return;
            }

            OK_Btn.Enabled = true;
        }

        private bool CheckPathString()
        {
            string path = ProjectPath_TBox.Text;
            // Only a folder that already exists passes; nothing here creates it.
            if( !Directory.Exists( path ) )
            {
                MessageBox.Show(string.Format(Resources.ProjectCtrl_InvalidDirectoryMsg, path), Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private bool CheckNameString()
        {
            // Rejects any character that is not allowed in a file name, such as a slash, because
            // GetProjectName uses the name both as a folder name and as a file name.
            if( ProjectName_TBox.Text.IndexOfAny( Path.GetInvalidFileNameChars() ) >= 0)
            {
                MessageBox.Show(Resources.InvalidFileName, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private bool CheckLength()
        {
            // First limits the bare name, then the combined length. For example, path "C:\Work"
            // and name "Show" give a 12-character folder, and a four-character extension gives an
            // 8-character file name, so the sum of 20 fails whenever ProjectPathLength is 20 or
            // less.
            if (ProjectName_TBox.Text.Length > Settings.Default.Common_NameLength)
            {
                MessageBox.Show(Resources.ProjectCtrl_NameLengthError, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            string path = ProjectPath_TBox.Text + "\\" + ProjectName_TBox.Text;
            string file = ProjectName_TBox.Text + Settings.Default.ProjectFile_Extension;
            if (path.Length + file.Length >= Settings.Default.ProjectPathLength)
            {
                MessageBox.Show(Resources.ProjectFileLengthOver, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private bool CheckProjectName()
        {
            if ( _myProject == null )
                return true;

            // Compares the full new file path with the open project's file path, case-sensitively,
            // so paths that differ only in case do not match.
            if ( 0 == string.Compare( _myProject.ProjectFilename, GetProjectName() ) )
            {
                MessageBox.Show(Resources.ProjectCtrl_DuplicateNewProjectName, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void Refer_Btn_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure while browsing clears the path, which through TextChanged disables
                // OK again.
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    ProjectPath_TBox.Text = folderBrowserDialog1.SelectedPath;
                }
            }
            catch (PathTooLongException)
            {
                MessageBox.Show(Resources.ProjectFileLengthOver, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProjectPath_TBox.Text = String.Empty;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProjectPath_TBox.Text = String.Empty;
            }
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            // Checks run in order: folder existence, name characters, lengths, then duplication.
            // The first failure stops the rest, so at most one error box appears per press.
            if (!CheckPathString())
            {
                return;
            }

            if (!CheckNameString())
            {
                return;
            }

            if (!CheckLength())
            {
                return;
            }

            if (!CheckProjectName())
            {
                return;
            }

            // Saved only after every check passes, so a rejected folder never becomes the next
            // default.
            Settings.Default.Project_DefaultPath = ProjectPath_TBox.Text;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Btn_Click(object sender, EventArgs e)
        {
            // The designer also sets this result on the button; closing here returns Cancel to
            // ShowDialog.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
    }
    #endregion
}
