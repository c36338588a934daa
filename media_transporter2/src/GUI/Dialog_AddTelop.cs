/*
 * Shows a two-choice dialog and reports through createNewTelop whether the create option was
 * selected when OK was pressed; callers read the field after the dialog closes.
 */
namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Windows.Forms;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		テロップを追加するダイアログボックスです。
    /// </summary>
    ///----------------------------------------------------------------------
    public partial class Dialog_AddTelop : Form
    {
        #region 定数
        #endregion

        #region 変数
        #endregion

        #region 構築/消去
        ///------------------------------------------------------------------
        /// <summary>
        ///		デフォルトのコンストラクタです。
        /// </summary>
        ///------------------------------------------------------------------
        public Dialog_AddTelop()
        {
            // Cleared before the controls exist so that the field reads false after a cancel,
            // because only OK_Btn_Click sets it.
            createNewTelop = false;
            InitializeComponent();
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            // Create_Radio starts checked, so accepting without changing the selection yields
            // true.
            if (Create_Radio.Checked)
                createNewTelop = true;
            else
                createNewTelop = false;

            Close();
        }
        #endregion

        #region プロパティ
        public bool createNewTelop;
        #endregion

        #region 関数
        #endregion
    }
    #endregion
}
