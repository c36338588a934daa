/*
 * Stand-in for AxWMPLib.AxWindowsMediaPlayer, the Windows Media Player ActiveX control that
 * GUI/PreviewCtrl_AV.cs embeds, which is not here. It is a plain control with only the members
 * PreviewCtrl_AV uses: it plays nothing (no media player is rebuilt here); it shows the name of
 * the file it was given on a black screen, so that the preview dialog opens and closes as it does
 * with the real control.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private string url = "";

        public AxWindowsMediaPlayer()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        /// <summary>The file to play.</summary>
        public string URL
        {
            get { return url; }
            set { url = value ?? ""; Invalidate(); }
        }

        /// <summary>Whether video is scaled to the control's size.</summary>
        public bool stretchToFit { get; set; }

        /// <summary>The control's saved state from the form's resources; kept, not read.</summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Path.GetFileName(url), Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
