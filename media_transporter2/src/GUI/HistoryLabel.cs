/*
 * Label shown as a clickable link for one history entry: hand cursor, blue underlined text, fixed
 * size with ellipsis until its creator turns AutoSize back on.
 */
using System.Windows.Forms;
using System.Drawing;

namespace media_transporter2.GUI
{
    internal class HistoryLabel : System.Windows.Forms.Label
    {
        #region コンストラクタ

        public HistoryLabel(string text)
        {
            this.Text = text;
            this.Cursor = Cursors.Hand; // マウスポインタの見た目を変更
            this.ForeColor = Color.Blue;
            this.AutoSize = false;
            this.AutoEllipsis = true;
            this.Font = new Font("MS UI Gothic", 9f, FontStyle.Underline);
        }
        #endregion
    }
}
