using System.Drawing;
using System.Windows.Forms;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Tells that some layer of the layout preview has no thumbnail (its first item is not
    /// converted yet), with a box to stop showing this note.
    /// </summary>
    public class Dialog_ProgramPreviewConfirm : Form
    {
        private Label Message_Label;
        private CheckBox Skip_CBox;
        private Button OK_Btn;

        public Dialog_ProgramPreviewConfirm()
        {
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
        }

        /// <summary>
        /// true when the note is not to be shown again.
        /// </summary>
        public bool SkipConfirm
        {
            get { return Skip_CBox.Checked; }
        }

        private void InitializeComponent()
        {
            this.Message_Label = new Label();
            this.Skip_CBox = new CheckBox();
            this.OK_Btn = new Button();
            this.SuspendLayout();
            // 
            // Message_Label
            // 
            this.Message_Label.Location = new Point(12, 12);
            this.Message_Label.Name = "Message_Label";
            this.Message_Label.Size = new Size(306, 36);
            this.Message_Label.Text = Resources.ProgramPreview_x5cNotFound;
            // 
            // Skip_CBox
            // 
            this.Skip_CBox.Location = new Point(12, 52);
            this.Skip_CBox.Name = "Skip_CBox";
            this.Skip_CBox.Size = new Size(220, 20);
            this.Skip_CBox.Text = Resources.Check_DoNotShowAgain;
            this.Skip_CBox.UseVisualStyleBackColor = true;
            // 
            // OK_Btn
            // 
            this.OK_Btn.DialogResult = DialogResult.OK;
            this.OK_Btn.Location = new Point(243, 50);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new Size(75, 23);
            this.OK_Btn.Text = Resources.Button_OK;
            this.OK_Btn.UseVisualStyleBackColor = true;
            // 
            // Dialog_ProgramPreviewConfirm
            // 
            this.AcceptButton = this.OK_Btn;
            // The title comes before the size: Mono keeps room for the caption of a form without
            // a control box only if it has a title when its client size is set.
            this.Text = Resources.MsgBox_Title_Confirm;
            this.ClientSize = new Size(330, 85);
            this.ControlBox = false;
            this.Controls.Add(this.Message_Label);
            this.Controls.Add(this.Skip_CBox);
            this.Controls.Add(this.OK_Btn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_ProgramPreviewConfirm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
