using media_transporter2.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// About window.コピーライト情報やCUIのバージョン情報も表示する
    /// バージョン情報はVersionInfoクラスから取得する
    /// CUIのバージョンはCUIをRedirectしてコンソール実行する
    /// </summary>
    public class VersionInfoDialog : Form
    {
        private IContainer components;
        private Button OK_Btn;
        private Label TitleLabel;
        private Label VersionText;
        private Label Copyright;
        private PictureBox pictureBox1;
        private Label CuiVersion;
        private Label label2;

        #region Constructor
        public VersionInfoDialog()
        {
            InitializeComponent();
            this.Text = VersionInfo.ApplicationTitle;
            TitleLabel.Text = VersionInfo.ApplicationTitle;
            Copyright.Text = VersionInfo.Copyright;
            VersionText.Text = Resources.Version + " " + VersionInfo.ApplicationVersion;
            // Runs synchronously, so constructing the dialog waits for the child process's output.
            CuiVersion.Text = GetEncoderCoreVersion();
            this.BackColor = Settings.Default.MainControlColor;
        }

        protected string GetEncoderCoreVersion()
        {
            try
            {
                // The executable is looked for in the same folder as the entry assembly.
                ProcessStartInfo psInfo = new ProcessStartInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\XrtCui.exe", "-v")
                {
                    // Redirection requires UseShellExecute to be false.
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                var p = Process.Start(psInfo);
                // ReadToEnd blocks until the child closes its standard output; the whole text,
                // trailing newline included, becomes the label text.
                return p.StandardOutput.ReadToEnd();

            }
            catch (Exception e)
            {
                // The message is returned instead of thrown, so the dialog still opens when
                // XrtCui.exe is missing.
                return e.Message;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ControlBox is false, so OK_Btn is the way to close; its DialogResult closes the form
        /// without a click handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VersionInfoDialog));
            this.OK_Btn = new Button();
            this.TitleLabel = new Label();
            this.VersionText = new Label();
            this.Copyright = new Label();
            this.pictureBox1 = new PictureBox();
            this.CuiVersion = new Label();
            this.label2 = new Label();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.SuspendLayout();
            // 
            // OK_Btn
            // 
            resources.ApplyResources(this.OK_Btn, "OK_Btn");
            this.OK_Btn.DialogResult = DialogResult.OK;
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.UseVisualStyleBackColor = true;
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            // 
            // VersionText
            // 
            resources.ApplyResources(this.VersionText, "VersionText");
            this.VersionText.Name = "VersionText";
            // 
            // Copyright
            // 
            resources.ApplyResources(this.Copyright, "Copyright");
            this.Copyright.Name = "Copyright";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = (Image)Resources.MainIcon140827_128;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // CuiVersion
            // 
            resources.ApplyResources(this.CuiVersion, "CuiVersion");
            this.CuiVersion.Name = "CuiVersion";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // VersionInfoDialog
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CuiVersion);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.Copyright);
            this.Controls.Add(this.VersionText);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.OK_Btn);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "VersionInfoDialog";
            this.ShowInTaskbar = false;
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
