/*
 * Edits a Configuration's automatic transfer time window. LoadConfig puts the saved flag and times
 * into the controls, and SaveConfig writes them back, typically after the dialog closes with OK.
 * The pickers show only HH:mm, and the checkbox handler enables them only while the window is on.
 */
using System;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 自動転送の時間帯を設定するダイアログ。
    /// With the time window on, transfers run only between the start and end times (an end before
    /// the start runs past midnight); with it off, they run at any time.
    /// </summary>
    public class TransferScheduleForm : Form
    {
        private CheckBox Enable_Chk;
        private Label Start_Label;
        private DateTimePicker Start_Picker;
        private Label End_Label;
        private DateTimePicker End_Picker;
        private Button OK_Btn;
        private Button Cancel_Btn;

        public TransferScheduleForm()
        {
            InitializeComponent();

            BackColor = Settings.Default.MainControlColor;
            Start_Label.Text = Resources.Timetable_StartTime_Label;
            End_Label.Text = Resources.Timetable_EndTime_Label;
            OK_Btn.Text = Resources.Button_OK;
            Cancel_Btn.Text = Resources.Button_Cancel;
        }

        public void LoadConfig(Configuration config)
        {
            Enable_Chk.Checked = config.ScheduleTransferEnable;
            // The serial value is added as seconds to today's midnight, so 5400 shows as 01:30.
            Start_Picker.Value = DateTime.Today.AddSeconds(config.ScheduleTransferStart.ToSerialTime());
            End_Picker.Value = DateTime.Today.AddSeconds(config.ScheduleTransferEnd.ToSerialTime());
            // Called directly because setting Checked to the value it already has raises no
            // CheckedChanged, which would leave the pickers' enabled state stale.
            Enable_Chk_CheckedChanged(Enable_Chk, EventArgs.Empty);
        }

        public void SaveConfig(Configuration config)
        {
            config.ScheduleTransferEnable = Enable_Chk.Checked;
            // Only hour and minute are kept; the picker's date and seconds are dropped.
            config.ScheduleTransferStart = new Time(Start_Picker.Value.Hour, Start_Picker.Value.Minute);
            // Times are saved even when the window is off, so they survive toggling.
            config.ScheduleTransferEnd = new Time(End_Picker.Value.Hour, End_Picker.Value.Minute);
        }

        private void Enable_Chk_CheckedChanged(object sender, EventArgs e)
        {
            Start_Picker.Enabled = Enable_Chk.Checked;
            End_Picker.Enabled = Enable_Chk.Checked;
        }

        private void InitializeComponent()
        {
            this.Enable_Chk = new System.Windows.Forms.CheckBox();
            this.Start_Label = new System.Windows.Forms.Label();
            this.Start_Picker = new System.Windows.Forms.DateTimePicker();
            this.End_Label = new System.Windows.Forms.Label();
            this.End_Picker = new System.Windows.Forms.DateTimePicker();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Enable_Chk
            // 
            this.Enable_Chk.AutoSize = true;
            this.Enable_Chk.Location = new System.Drawing.Point(12, 12);
            this.Enable_Chk.Name = "Enable_Chk";
            this.Enable_Chk.Text = Resources.TransferSchedule_Enable;
            this.Enable_Chk.CheckedChanged += new System.EventHandler(this.Enable_Chk_CheckedChanged);
            // 
            // Start_Label
            // 
            this.Start_Label.Location = new System.Drawing.Point(28, 44);
            this.Start_Label.Name = "Start_Label";
            this.Start_Label.Size = new System.Drawing.Size(60, 20);
            this.Start_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Start_Picker
            // 
            this.Start_Picker.CustomFormat = "HH:mm";
            this.Start_Picker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Start_Picker.Location = new System.Drawing.Point(94, 44);
            this.Start_Picker.Name = "Start_Picker";
            this.Start_Picker.ShowUpDown = true;
            this.Start_Picker.Size = new System.Drawing.Size(80, 20);
            // 
            // End_Label
            // 
            this.End_Label.Location = new System.Drawing.Point(28, 72);
            this.End_Label.Name = "End_Label";
            this.End_Label.Size = new System.Drawing.Size(60, 20);
            this.End_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // End_Picker
            // 
            this.End_Picker.CustomFormat = "HH:mm";
            this.End_Picker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.End_Picker.Location = new System.Drawing.Point(94, 72);
            this.End_Picker.Name = "End_Picker";
            this.End_Picker.ShowUpDown = true;
            this.End_Picker.Size = new System.Drawing.Size(80, 20);
            // 
            // OK_Btn
            // 
            this.OK_Btn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_Btn.Location = new System.Drawing.Point(116, 108);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new System.Drawing.Size(75, 25);
            this.OK_Btn.UseVisualStyleBackColor = true;
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Btn.Location = new System.Drawing.Point(197, 108);
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.Size = new System.Drawing.Size(75, 25);
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // TransferScheduleForm
            // 
            this.AcceptButton = this.OK_Btn;
            this.CancelButton = this.Cancel_Btn;
            this.ClientSize = new System.Drawing.Size(284, 145);
            this.Controls.Add(this.Enable_Chk);
            this.Controls.Add(this.Start_Label);
            this.Controls.Add(this.Start_Picker);
            this.Controls.Add(this.End_Label);
            this.Controls.Add(this.End_Picker);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransferScheduleForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resources.TransferSchedule_Title;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
