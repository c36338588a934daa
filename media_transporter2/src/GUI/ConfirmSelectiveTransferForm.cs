using System;
using System.Windows.Forms;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 選択転送の前の確認ダイアログ。
    /// OK with "don't show again" ticked sets Settings.SkipConfirmSelectiveTransfer, so later
    /// transfers start without asking; Cancel changes nothing.
    /// </summary>
    public class ConfirmSelectiveTransferForm : Form
    {
        private Label Message_Label;
        private CheckBox Skip_Chk;
        private Button OK_Btn;
        private Button Cancel_Btn;

        public ConfirmSelectiveTransferForm()
        {
            InitializeComponent();

            BackColor = Settings.Default.MainControlColor;
            Text = Resources.MsgBox_Title_Confirm;
            OK_Btn.Text = Resources.Button_OK;
            Cancel_Btn.Text = Resources.Button_Cancel;
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            if (Skip_Chk.Checked)
            {
                Settings.Default.SkipConfirmSelectiveTransfer = true;
            }
        }

        private void InitializeComponent()
        {
            this.Message_Label = new System.Windows.Forms.Label();
            this.Skip_Chk = new System.Windows.Forms.CheckBox();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Message_Label
            // 
            this.Message_Label.Location = new System.Drawing.Point(12, 12);
            this.Message_Label.Name = "Message_Label";
            this.Message_Label.Size = new System.Drawing.Size(396, 60);
            this.Message_Label.Text = Resources.Transfer_Selective_Confirm;
            // 
            // Skip_Chk
            // 
            this.Skip_Chk.AutoSize = true;
            this.Skip_Chk.Location = new System.Drawing.Point(12, 80);
            this.Skip_Chk.Name = "Skip_Chk";
            this.Skip_Chk.Text = Resources.Check_DoNotShowAgain;
            // 
            // OK_Btn
            // 
            this.OK_Btn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_Btn.Location = new System.Drawing.Point(252, 112);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new System.Drawing.Size(75, 25);
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Btn.Location = new System.Drawing.Point(333, 112);
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.Size = new System.Drawing.Size(75, 25);
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // ConfirmSelectiveTransferForm
            // 
            this.AcceptButton = this.OK_Btn;
            this.CancelButton = this.Cancel_Btn;
            this.ClientSize = new System.Drawing.Size(420, 149);
            this.Controls.Add(this.Message_Label);
            this.Controls.Add(this.Skip_Chk);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmSelectiveTransferForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
