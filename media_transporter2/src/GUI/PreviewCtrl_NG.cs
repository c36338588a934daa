/*
 * Shows a fallback panel, coloured from the MainControlColor setting, whose label says that a
 * thumbnail could not be loaded for the given content type.
 */
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// サムネイルが読み込めなかった時に表示するコントローラ
    /// </summary>
    public partial class PreviewCtrl_NG : UserControl
    {
        /// <summary>
        /// サムネイルが読み込めなかった時に表示するコントローラ
        /// </summary>
        /// <param name="type">コンテンツタイプ</param>
        public PreviewCtrl_NG(ContentsType type)
        {
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor ;
            // SetLabelText writes to label1, so it must run after InitializeComponent has created
            // that label.
            SetLabelText(type);
        }

        /// <summary>
        /// ラベルのテキストをセットする
        /// </summary>
        /// <param name="type">番組のタイプ</param>
        private void SetLabelText(ContentsType type)
        {
            // Only WebPage and PowerPoint get a display name here; any other type leaves this
            // empty, so the formatted message is built with an empty name.
            string tiitle = "";
            switch (type)
            {
                case ContentsType.WebPage:
                    {
                        tiitle = Resources.WebPage;
                        break;
                    }
                case ContentsType.PowerPoint:
                    {
                        tiitle = Resources.PowerPoint;
                        break;
                    }
            }

            label1.Text = string.Format(Resources.ProgramCtrl_ThumbnailNG, tiitle);
        }
    }
}
