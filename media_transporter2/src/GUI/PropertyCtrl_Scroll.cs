/*
 * Edits the scroll speed and background colour of a scrolling picture source without writing back
 * to it; the owner reads Scrollspeed and BackgroundColor after editing. The constructor copies the
 * source's current values into the combo box and _backColor. SetColor keeps the button and the hex
 * label in step with that field.
 */
namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using media_transporter2.DataStructure;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		プロパティのテロップ表示のユーザーコントロールを表すクラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    public partial class PropertyCtrl_Scroll : UserControl
    {
        #region 定数
        #endregion

        #region 変数
        private ScrollPictureSource _source;
        private Color _backColor;
        #endregion

        #region コンストラクタ
        ///------------------------------------------------------------------
        /// <summary>
        ///		デフォルトのコンストラクタです。
        /// </summary>
        ///------------------------------------------------------------------
        public PropertyCtrl_Scroll(SourceFile file)
        {
            InitializeComponent();
            // The file must be a ScrollPictureSource; any other SourceFile type makes the cast
            // throw.
            _source = (ScrollPictureSource)file;
            _backColor = this._source.BackgroundColor;
            // TelopInfo maps pixels per frame to one of the three combo entries, and Scrollspeed
            // maps the selected index back.
            ScrollSpeed_Combo.SelectedIndex = TelopInfo.GetScrollComboIndex(_source.MovingPixelsPerFrame);
            SetColor();
        }
        #endregion

        #region プロパティ
        public int Scrollspeed
        {
            get
            {
                return TelopInfo.GetScrollSpeed( ScrollSpeed_Combo.SelectedIndex );
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return _backColor;
            }
        }
        #endregion

        #region イベントハンドラ
        private void SetColor()
        {
            this.Color_Btn.BackColor = this._backColor;
            // Only red, green and blue are shown, each as two hex digits, and alpha is dropped: R
            // 255, G 128, B 0 gives "#FF8000".
            ColorInfoTxt.Text = string.Format("#{0:X2}{1:X2}{2:X2}", _backColor.R, _backColor.G, _backColor.B);
        }

        private void Color_Btn_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                // Cancelling the colour dialog leaves the previous colour in place.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _backColor = dlg.Color;
                    SetColor();
                }
            }
        }
        #endregion
    }
    #endregion
}
