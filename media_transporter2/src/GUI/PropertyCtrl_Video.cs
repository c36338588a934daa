/*
 * Shows and edits a contents item's playback time, where a time of zero or less means no time is
 * set. SetUI enables the controls only in multi-layer mode. SetValue loads the current time into
 * them, and PlayTime reads them back, giving 0 when the check box is cleared.
 */
namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Windows.Forms;
    using media_transporter2.DataStructure;
    using Properties;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		プロパティビューのビデオ設定のユーザーコントロールの実装クラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    public partial class PropertyCtrl_Video : UserControl
    {
        #region 定数
        #endregion

        #region 変数
        #endregion

        #region 構築
        ///------------------------------------------------------------------
        /// <summary>
        ///		デフォルトのコンストラクタです。
        /// </summary>
        ///------------------------------------------------------------------
        public PropertyCtrl_Video( ContentsMap contents, bool multiLayer )
        {
            InitializeComponent();
            SetUI( multiLayer );
            SetValue( contents );
        }
        #endregion

        #region プロパティ
        public int PlayTime
        {
            get
            {
                return GetPlayTime();
            }
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region メソッド
        private void SetUI( bool multiLayer )
        {
            Time_CBox.Enabled = multiLayer;
            Playtime_Numeric.Enabled = multiLayer;
        }

        private void SetValue( ContentsMap contents )
        {
            // Zero or negative means no time, so the check box stays cleared and the number box is
            // disabled even in multi-layer mode.
            if( contents.PlaybackTime <= 0 ) {
                Time_CBox.Checked = false;
                Playtime_Numeric.Enabled = false;
                return;
            }

            // Out-of-range times are clamped and written back into the passed contents, so the
            // caller's object changes; with the designer minimum of 10, a time of 5 becomes 10.
            if( contents.PlaybackTime > Playtime_Numeric.Maximum ) {
                contents.PlaybackTime = (int)Playtime_Numeric.Maximum;
            } else if( contents.PlaybackTime < Playtime_Numeric.Minimum ) {
                contents.PlaybackTime = (int)Playtime_Numeric.Minimum;
            }

            // Checking the box runs ChangeStatus, which enables the number box; the next line then
            // disables it again unless multi-layer mode enabled the check box.
            Time_CBox.Checked = true;
            Playtime_Numeric.Enabled = Time_CBox.Enabled;
            Playtime_Numeric.Value = contents.PlaybackTime;
        }

        private void ChangeStatus( object sender, EventArgs e )
        {
            // Keeps the number box usable only while the check box is set.
            Playtime_Numeric.Enabled = Time_CBox.Checked;
        }

        private int GetPlayTime()
        {
            if( Time_CBox.Checked ) {
                // Returns the box value whenever the check box is set, even if the box itself is
                // disabled.
                return (int)Playtime_Numeric.Value;
            }

            return 0;
        }
        #endregion
    }
    #endregion
}
