/*
 * Two custom WinForms controls. ORLabelButton is a Label drawn as a two-band tile: a top band one
 * tenth of its height and a lower body. Its selected look is a yellow band over the configured
 * main control color with black text, and its unselected look is two blue-grey shades with white
 * text. Its selection changes only through PerformClick_Fake and RemoveSelectStatus. ORButton is a
 * Button that switches among up to four caller-supplied images on enable changes and mouse events,
 * then paints the chosen image over its client area with its text at the bottom.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    class ORLabelButton : Label
    {

        /// <summary>
        /// Read only by OnPaint; OnClick leaves it alone, so the selected look appears only when a
        /// caller invokes PerformClick_Fake.
        /// </summary>
        protected bool  Selected;


        public ORLabelButton()
        {
        }

        public void RemoveSelectStatus()
        {
            this.Selected = false;
            // Refresh repaints at once, so the tile shows its new colors without waiting for
            // another invalidation.
            this.Refresh();
        }

        public void PerformClick_Fake()
        {
            this.Selected = true;
            this.Refresh();

        }

        protected override void OnClick(EventArgs e)
        {
            // 蛇足だろうけど。
            base.OnClick(e);
        }

        private void Paint_Selected( PaintEventArgs e)
        {
            // Truncating cast: Height 30 gives a 3-pixel top band, and any Height below 10 gives
            // 0, so no top band shows.
            int captHeight = (int)(this.Height * 0.1); // キャプションバーの太さHeightの1/10を確保

            SolidBrush   sb     = null;
            SolidBrush   sbHBar = null;
            try
            {
                sb      = new SolidBrush(Color.Yellow);
                sbHBar  = new SolidBrush(Settings.Default.MainControlColor);
                e.Graphics.FillRectangle(sb    , 0, 0        , this.Width, captHeight); // 上側
                e.Graphics.FillRectangle(sbHBar, 0, captHeight, this.Width, this.Height); // 下側
                
                // ForeColor is set here because base.OnPaint runs after this method and draws the
                // label text in that color during the same paint.
                this.ForeColor = Color.Black; // テキストは黒
            }
            finally
            {
                // Disposed in finally so both brush handles are released even if filling throws;
                // the null checks cover a brush constructor that failed.
                if (sb != null)
                {
                    sb.Dispose();
                }
                if (sbHBar != null)
                {
                    sbHBar.Dispose();
                }
            }
        }

        private void Paint_NotSelected(PaintEventArgs e)
        {
            int captHeight = (int)(this.Height * 0.1); // キャプションバーの太さHeightの1/10を確保

            SolidBrush   sb     = null;
            SolidBrush   sbHBar = null;
            try
            {
                sb      = new SolidBrush( Color.FromArgb(119, 166, 192) );
                sbHBar  = new SolidBrush( Color.FromArgb(44, 75, 92) );
                e.Graphics.FillRectangle(sb    , 0, 0        , this.Width, captHeight); // 上側
                e.Graphics.FillRectangle(sbHBar, 0, captHeight, this.Width, this.Height); // 下側
                
                this.ForeColor = Color.White; // テキストは白
            }
            finally
            {
                if (sb != null)
                {
                    sb.Dispose();
                }
                if (sbHBar != null)
                {
                    sbHBar.Dispose();
                }
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Selected)
            {
                this.Paint_Selected(e);
            }
            else
            {
                this.Paint_NotSelected(e);
            }

            // Called after the custom fills so the label text lands on top of the colored bands.
            base.OnPaint(e);
        }
    }



    internal class ORButton : Button
    {
        private Image _enable = null;
        private Image _disable = null;
        private Image _enter = null;
        private Image _click = null;
        /// <summary>
        /// The image OnPaint draws; the event overrides copy one of the four source images into it.
        /// </summary>
        private Image _current = null;

        public ORButton() : base()
        {
        }

        /// <summary>
        /// Setting this does not repaint the button by itself; the image shows at the next paint.
        /// </summary>
        public Image CurrentImage 
        {
            set { _current = value; }
            get { return _current; }
        }
        public Image EnableImage 
        { 
            set { _enable = value; } 
            get { return _enable; }
        }
        public Image DisableImage 
        {
            set { _disable = value; }
            get { return _disable; }
        }
        public Image EnterImage 
        {
            set { _enter = value; }
            get { return _enter; }
        }
        public Image ClickedImage 
        {
            set { _click = value; }
            get { return _click; }
        }
        /// <summary>
        /// A null target image leaves _current unchanged, so disabling with no DisableImage keeps
        /// showing the previous picture.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (this.Enabled == true)
            {
                if (_enable != null)
                {   _current = _enable; }
            }
            else
            {
                if (_disable != null)
                {   _current = _disable; }
            }
            base.OnEnabledChanged(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            // The hover and pressed images apply only while enabled; a disabled button keeps its
            // disabled image.
            if ((this.Enabled == true) && (_enter != null))
            {   _current = _enter; }
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            if (this.Enabled == true)
            {
                if (_enable != null)
                {   _current = _enable; }
            }
            else
            {
                if (_disable != null)
                {   _current = _disable; }
            }
            base.OnMouseLeave(e);
        }
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if ((this.Enabled == true) && (_click != null))
            {   _current = _click; }
            base.OnMouseDown(mevent);
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (this.Enabled == true)
            {
                // The bounds test includes both edges: with Width 80, a release at X 80 counts as
                // inside and returns the hover image, while X 81 falls back to the normal image.
                if ((mevent.X >= 0    ) && (mevent.X <= this.Width) && 
                    (mevent.Y >= 0    ) && (mevent.Y <= this.Height))
                {
                    if (_enter != null)
                    {   _current = _enter; }
                }
                else
                {
                    if (_enable != null)
                    {   _current = _enable; }
                }
            }
            base.OnMouseUp(mevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The standard button is drawn first; when an image is set, it covers the whole client
            // area, so the text must be drawn again afterwards.
            base.OnPaint(pevent);
            
            if (_current != null)
            {
                pevent.Graphics.DrawImage(_current, this.ClientRectangle);

                // Drawing Button text
                StringFormat sformat = new StringFormat();
                sformat.Alignment = StringAlignment.Center;
                // Far puts the text at the bottom of the rectangle, and Show draws an ampersand
                // mnemonic as an underlined letter.
                sformat.LineAlignment = StringAlignment.Far;
                sformat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                
                Brush brush;
                // Disabled buttons draw their text in gray, whatever ForeColor is.
                if (Enabled == false)
                {
                    brush = new SolidBrush(Color.Gray);
                }
                else
                {
                    brush = new SolidBrush(this.ForeColor);
                }

                pevent.Graphics.DrawString(this.Text, this.Font, brush, this.ClientRectangle, sformat);
                brush.Dispose();
            }
        }
    };
}
