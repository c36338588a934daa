using System.Drawing;
using System.IO;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Previews one playlist item. Video, audio and pictures (a picture scroll's picture too) are
    /// played from the source file in the media player control; web pages and PowerPoint files
    /// have no source the player can show, so they get the "no preview" panel.
    /// </summary>
    public class Dialog_FilePreview : Form
    {
        private Control _previewCtrl;

        public Dialog_FilePreview(string projectDirectory, ContentsFile file, SourceFile source)
        {
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;

            switch (source.Type)
            {
                case ContentsType.Video:
                case ContentsType.Audio:
                case ContentsType.Picture:
                case ContentsType.ScrollPicture:
                    _previewCtrl = new PreviewCtrl_AV(source);
                    this.Text = Path.GetFileName(source.Name);
                    break;
                default:
                    _previewCtrl = new PreviewCtrl_NG(source.Type);
                    this.Text = string.IsNullOrEmpty(source.Title) ? source.Name : source.Title;
                    break;
            }
            _previewCtrl.Dock = DockStyle.Fill;
            this.Controls.Add(_previewCtrl);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Dialog_FilePreview
            // 
            this.ClientSize = new Size(480, 300);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_FilePreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
