/*
 * Shows a fixed-size modal prompt with a caller-supplied message and Yes, No and Cancel buttons.
 * Each button's DialogResult closes the form, Enter picks Yes and Escape picks Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 未保存の変更を保存するか確認するダイアログ
    /// ShowDialog returns Yes (save), No (discard the changes) or Cancel (stay and keep them).
    /// </summary>
    public class Dialog_SaveConfirm : Form
    {
        private Label Message_Label;
        private Button Yes_Btn;
        private Button No_Btn;
        private Button Cancel_Btn;

        public Dialog_SaveConfirm(string message)
        {
            InitializeComponent();
            // The colour from user settings is applied after InitializeComponent, so it replaces
            // any background colour set there.
            this.BackColor = Settings.Default.MainControlColor;
            Message_Label.Text = message;
        }

        private void InitializeComponent()
        {
            this.Message_Label = new Label();
            this.Yes_Btn = new Button();
            this.No_Btn = new Button();
            this.Cancel_Btn = new Button();
            this.SuspendLayout();
            // 
            // Message_Label
            // 
            this.Message_Label.Location = new Point(12, 12);
            this.Message_Label.Name = "Message_Label";
            this.Message_Label.Size = new Size(306, 48);
            // 
            // Yes_Btn
            // 
            this.Yes_Btn.DialogResult = DialogResult.Yes;
            this.Yes_Btn.Location = new Point(81, 68);
            this.Yes_Btn.Name = "Yes_Btn";
            this.Yes_Btn.Size = new Size(75, 23);
            this.Yes_Btn.Text = Resources.Button_Yes;
            this.Yes_Btn.UseVisualStyleBackColor = true;
            // 
            // No_Btn
            // 
            this.No_Btn.DialogResult = DialogResult.No;
            this.No_Btn.Location = new Point(162, 68);
            this.No_Btn.Name = "No_Btn";
            this.No_Btn.Size = new Size(75, 23);
            this.No_Btn.Text = Resources.Button_No;
            this.No_Btn.UseVisualStyleBackColor = true;
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.DialogResult = DialogResult.Cancel;
            this.Cancel_Btn.Location = new Point(243, 68);
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.Size = new Size(75, 23);
            this.Cancel_Btn.Text = Resources.Button_Cancel;
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // Dialog_SaveConfirm
            // 
            this.AcceptButton = this.Yes_Btn;
            this.CancelButton = this.Cancel_Btn;
            // The title comes before the size: Mono keeps room for the caption of a form without
            // a control box only if it has a title when its client size is set.
            this.Text = Resources.MsgBox_Title_Confirm;
            this.ClientSize = new Size(330, 103);
            this.ControlBox = false;
            this.Controls.Add(this.Message_Label);
            this.Controls.Add(this.Yes_Btn);
            this.Controls.Add(this.No_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_SaveConfirm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
