/*
 * Shows a read-only preview of a telop read from its source file and lets the user reopen that
 * file in CreateTelopDialog. ReloadInfo fills the speed label and the preview's colours and text
 * from TelopInfo.LoadFromFile. It runs at construction and again after each accepted edit. Result
 * reports whether the latest edit was accepted.
 */
namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.IO;
    using System.Windows.Forms;
    using media_transporter2.DataStructure;
    using media_transporter2.Properties;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		プロパティウィンドウ上に表示されるテロップスクロール表示の
    ///		ユーザーコントロールの実装クラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    public partial class PropertyCtrl_TextScroll : UserControl
    {
        #region 変数
		private Project _myProject;
        private SourceFile _sourceFile;
        private DialogResult _result;
		#endregion

		#region コンストラクタ
		///------------------------------------------------------------------
		/// <summary>
		///		デフォルトのコンストラクタです。
		/// </summary>
		///------------------------------------------------------------------
		public PropertyCtrl_TextScroll(Project project, SourceFile file)
		{
            _myProject = project;
            _sourceFile = file;
            // Stays Cancel until an edit is accepted, so a caller reads Cancel if the button was
            // never used.
            _result = DialogResult.Cancel;

            InitializeComponent();
            ReloadInfo();
		}
		#endregion

        #region プロパティ
        public DialogResult Result
        {
            get
            {
                return _result;
            }
        }
        #endregion

        #region メソッド
        private void ReloadInfo()
        {
            TelopInfo telopInfo = TelopInfo.LoadFromFile( _sourceFile.Name );
            // When the file cannot be loaded, the label and preview keep their designer values.
            if (telopInfo == null)
            {
                return;
            }

            SpeedLabel.Text = TelopInfo.GetScrollSpeedText(telopInfo.MovingPixelsPerFrame);
            PreviewTxt.ForeColor = telopInfo.ForegroundColor;
            PreviewTxt.BackColor = telopInfo.BackgroundColor;
            PreviewTxt.Text = telopInfo.Text;
        }
        #endregion

        #region イベントハンドラ
        private void button1_Click(object sender, EventArgs e)
        {
            // A missing file shows an error and leaves Result unchanged.
            if( !File.Exists(_sourceFile.Name) )
            {
                MessageBox.Show(Resources.ProgramCtrl_Preview_ContentsNotFound, Resources.MsgBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CreateTelopDialog dlg = new CreateTelopDialog( _myProject, _sourceFile.Name );
            if( dlg.ShowDialog() == DialogResult.OK)
            {
                // The preview is refreshed from the same file the editor was opened on.
                ReloadInfo();
                this._result = DialogResult.OK;
                return;
            }

            // A later cancelled edit overwrites an earlier OK, so Result reflects only the last
            // press.
            this._result = DialogResult.Cancel;
        }
        #endregion
    }
    #endregion
}
