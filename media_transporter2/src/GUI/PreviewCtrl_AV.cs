/*
 * Plays one source file in an embedded Windows Media Player control that fills the whole user
 * control; the file is set once, right after the designer has built the player.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    public class PreviewCtrl_AV : UserControl
    {
        private IContainer components;
        private AxWMPLib.AxWindowsMediaPlayer Player;

        public PreviewCtrl_AV(SourceFile file)
        {
            InitializeComponent();
           
            SetFile(file);
        }

        /// <summary>
        /// The file's Name becomes the player URL, and stretchToFit scales the picture to the
        /// control's size.
        /// </summary>
        private void SetFile(SourceFile file)
        {
            Player.URL = file.Name;
            Player.stretchToFit = true;                
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewCtrl_AV));
            this.Player = new AxWMPLib.AxWindowsMediaPlayer();
            ((ISupportInitialize)(this.Player)).BeginInit();
            this.SuspendLayout();
            // 
            // Player
            // 
            this.Player.Dock = DockStyle.Fill;
            this.Player.Enabled = true;
            this.Player.Location = new Point(0, 0);
            this.Player.Name = "Player";
            this.Player.OcxState = ((AxHost.State)(resources.GetObject("Player.OcxState")));
            this.Player.Size = new Size(355, 269);
            this.Player.TabIndex = 0;
            // 
            // PreviewCtrl_AV
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.Player);
            this.Name = "PreviewCtrl_AV";
            this.Size = new Size(355, 269);
            ((ISupportInitialize)(this.Player)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
