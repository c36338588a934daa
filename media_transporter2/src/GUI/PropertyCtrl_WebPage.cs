using System;
using System.Windows.Forms;

using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Webページプロパティの入力用コントローラ
    /// </summary>
    public partial class PropertyCtrl_WebPage : UserControl
    {
        /// <summary>
        /// Webページプロパティの入力用コントローラ
        /// </summary>
        /// <param name="contents">番組情報</param>
        public PropertyCtrl_WebPage(ContentsMap contents , SourceFile src)
        {
            InitializeComponent();
            SetValue(contents, src);
        }

        /// <summary>
        /// 再生時間を取得する
        /// </summary>
        public int PlayTime
        {
            get
            {
                return (int)Playtime_Numeric.Value;
            }
        }

        /// <summary>
        /// リフレッシュの間隔を取得
        /// 0を返したら、なし
        /// </summary>
        public uint RefreshSpan
        {
            get
            {
                // 0 means auto-refresh is off. When it is on, the spinner's limits keep the result
                // between 10 and 86400.
                if (autoRefreshEnable.Checked == false) return 0;
                return (uint)refreshSpanNum.Value;
            }
        }
        
        /// <summary>
        /// 番組情報を基に画面にセットする
        /// </summary>
        /// <param name="cm"></param>
        private void SetValue(ContentsMap cm , SourceFile src)
        {
            // The default of 10 is also written back into the caller's ContentsMap. Assigning a
            // value below the spinner's minimum of 1 would throw; one above File_MaximumTime is
            // shown as that maximum.
            if (cm.PlaybackTime <= 0)
            {
                cm.PlaybackTime = 10;
            }
            Playtime_Numeric.Value = System.Math.Min(cm.PlaybackTime, Playtime_Numeric.Maximum);

            // For any other source, the checkbox and the interval spinner keep the state the
            // designer gave them.
            WebPageSource wps = src as WebPageSource;
            if (wps != null)
            {
                if (wps.UpdateInterval <= 0)
                {
                    autoRefreshEnable.Checked = false;
                    refreshSpanNum.Enabled = false;
                    return;
                }

                autoRefreshEnable.Checked = true;
                refreshSpanNum.Enabled = true;
                // This assignment throws unless the interval lies between the spinner's limits of
                // 10 and 86400.
                refreshSpanNum.Value = wps.UpdateInterval;
            }
            
        }

        /// <summary>
        /// 「自動更新する」チェックボックスのステータス確認
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void autoRefreshEnable_CheckedChanged(object sender, EventArgs e)
        {
            refreshSpanNum.Enabled = autoRefreshEnable.Checked;
        }
    }
}
