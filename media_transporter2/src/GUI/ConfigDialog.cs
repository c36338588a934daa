/*
 * Edits a project's Configuration in a dialog built in code. InitializeComponent fills a
 * two-column table through AddCheck, AddNumber and AddRow, each row holding an optional label and
 * a flow panel of controls. LoadConfig copies the configuration into the controls, clamping
 * numbers through SetValue. SaveConfig copies the controls back, and only OK_Btn_Click calls it,
 * so Cancel and Default leave the project untouched. Each colour is held in the BackColor of its
 * button, which is both what is shown and what is saved.
 */
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
    /// <summary>
    /// プロジェクト設定ダイアログ
    /// Shows every value of the project's Configuration; OK writes them back, Cancel leaves the
    /// project as it was. The caller saves the project file after OK.
    /// </summary>
    public class ConfigDialog : Form
    {
        /// <summary>
        /// The project whose Config is read when the dialog is built and written only on OK.
        /// </summary>
        private Project myProject;

        private TableLayoutPanel SettingTable;
        private CheckBox MultiLayer_Chk;
        private CheckBox BackgroundEncode_Chk;
        private NumericUpDown PlayTime_Num;
        private NumericUpDown VideoQuality_Num;
        private NumericUpDown PictureQuality_Num;
        private NumericUpDown TelopQuality_Num;
        private NumericUpDown EncodingThreads_Num;
        private CheckBox ScheduleTransfer_Chk;
        private NumericUpDown StartHour_Num;
        private NumericUpDown StartMinute_Num;
        private NumericUpDown EndHour_Num;
        private NumericUpDown EndMinute_Num;
        private NumericUpDown Timeout_Num;
        private NumericUpDown RetrySeconds_Num;
        private NumericUpDown RetryTimes_Num;
        private NumericUpDown Sessions_Num;
        private CheckBox BandwidthLimit_Chk;
        private NumericUpDown Bandwidth_Num;
        private Button TextColor_Btn;
        private Button BGColor_Btn;
        private CheckBox AutoRefresh_Chk;
        private FlowLayoutPanel ButtonPanel;
        private Button Default_Btn;
        private Button OK_Btn;
        private Button Cancel_Btn;

        public ConfigDialog(Project project)
        {
            myProject = project;
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            // The thread count is passed apart from the configuration so that Default can show the
            // machine's default count instead of the stored one.
            LoadConfig(myProject.Config, myProject.Config.MaxEncodingThreads);
        }

        private void LoadConfig(Configuration config, int encodingThreads)
        {
            MultiLayer_Chk.Checked = config.MultiLayerSupport;
            BackgroundEncode_Chk.Checked = config.BackgroundEncode;
            SetValue(PlayTime_Num, config.PictureDefaultPlayTime);
            SetValue(VideoQuality_Num, config.VideoEncodeQuality);
            SetValue(PictureQuality_Num, config.PictureEncodeQuality);
            SetValue(TelopQuality_Num, config.TelopEncodeQuality);
            SetValue(EncodingThreads_Num, encodingThreads);
            ScheduleTransfer_Chk.Checked = config.ScheduleTransferEnable;
            SetValue(StartHour_Num, config.ScheduleTransferStart.hours);
            SetValue(StartMinute_Num, config.ScheduleTransferStart.minutes);
            SetValue(EndHour_Num, config.ScheduleTransferEnd.hours);
            SetValue(EndMinute_Num, config.ScheduleTransferEnd.minutes);
            SetValue(Timeout_Num, config.TransferTimeout);
            SetValue(RetrySeconds_Num, config.TransferRetrySeconds);
            SetValue(RetryTimes_Num, config.TransferRetryTimes);
            SetValue(Sessions_Num, config.MaxTransferSessions);
            BandwidthLimit_Chk.Checked = config.BandwidthLimitEnable;
            SetValue(Bandwidth_Num, config.BandwidthLimitKiloBytesPerSec);
            ShowColor(TextColor_Btn, config.TextScrollTextColor);
            ShowColor(BGColor_Btn, config.TextScrollBGColor);
            AutoRefresh_Chk.Checked = config.AutoRefreshNodeStatus;
        }

        /// <summary>
        /// A stored value outside the control's range is shown at the nearest end of the range.
        /// </summary>
        private static void SetValue(NumericUpDown number, decimal value)
        {
            // NumericUpDown throws for a value outside its range, so the value is clamped first.
            // For example, a stored play time of 0 with a minimum of 1 is shown as 1, and OK then
            // saves 1.
            number.Value = Math.Min(Math.Max(value, number.Minimum), number.Maximum);
        }

        /// <summary>
        /// MultiLayerSupport is never written back; its check box is disabled in
        /// InitializeComponent.
        /// </summary>
        private void SaveConfig(Configuration config)
        {
            config.BackgroundEncode = BackgroundEncode_Chk.Checked;
            config.PictureDefaultPlayTime = (int)PlayTime_Num.Value;
            config.VideoEncodeQuality = (int)VideoQuality_Num.Value;
            config.PictureEncodeQuality = (int)PictureQuality_Num.Value;
            config.TelopEncodeQuality = (int)TelopQuality_Num.Value;
            // This control's maximum is this machine's processor count, so a larger stored count
            // is shown lowered and saved lowered after OK.
            config.MaxEncodingThreads = (int)EncodingThreads_Num.Value;
            config.ScheduleTransferEnable = ScheduleTransfer_Chk.Checked;
            // The control ranges keep hours within 0–23 and minutes within 0–59.
            config.ScheduleTransferStart = new Time((int)StartHour_Num.Value, (int)StartMinute_Num.Value);
            config.ScheduleTransferEnd = new Time((int)EndHour_Num.Value, (int)EndMinute_Num.Value);
            config.TransferTimeout = (int)Timeout_Num.Value;
            config.TransferRetrySeconds = (int)RetrySeconds_Num.Value;
            config.TransferRetryTimes = (int)RetryTimes_Num.Value;
            config.MaxTransferSessions = (int)Sessions_Num.Value;
            config.BandwidthLimitEnable = BandwidthLimit_Chk.Checked;
            config.BandwidthLimitKiloBytesPerSec = (int)Bandwidth_Num.Value;
            config.TextScrollTextColor = TextColor_Btn.BackColor;
            config.TextScrollBGColor = BGColor_Btn.BackColor;
            config.AutoRefreshNodeStatus = AutoRefresh_Chk.Checked;
        }

        private void Default_Btn_Click(object sender, EventArgs e)
        {
            // The defaults are only shown; they reach the project with OK.
            if (MessageBox.Show(Resources.ConfigCtrl_ConfirmDefault, Resources.MsgBox_Title_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // A new Configuration holds the values of ResetToDefault.
                var defaults = new Configuration();
                // Multi-layer support is kept from the project, since the disabled check box
                // cannot change it.
                defaults.MultiLayerSupport = myProject.Config.MultiLayerSupport;
                // SetValue clamps these defaults into the control ranges just as it does for
                // stored values.
                LoadConfig(defaults, Configuration.GetDefaultEncodeThreads());
            }
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            SaveConfig(myProject.Config);
            // Setting DialogResult closes the modal dialog with OK; saving the project file is
            // left to the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void Color_Btn_Click(object sender, EventArgs e)
        {
            // Both colour buttons share this handler, and the sender tells which colour is being
            // picked.
            var button = (Button)sender;
            using (var dialog = new ColorDialog())
            {
                // The picker opens at the current colour; if it is cancelled, the button and its
                // colour stay as they were.
                dialog.Color = button.BackColor;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ShowColor(button, dialog.Color);
                }
            }
        }

        /// <summary>
        /// The button shows the colour, its text kept readable on it.
        /// </summary>
        private static void ShowColor(Button button, Color color)
        {
            button.BackColor = color;
            // GetBrightness is the HSL lightness from 0 to 1. Navy (0,0,128) gives 0.25 and gets
            // white text; yellow (255,255,0) gives 0.5, which is not below 0.5, and gets black
            // text.
            button.ForeColor = (color.GetBrightness() < 0.5f) ? Color.White : Color.Black;
        }

        private NumericUpDown AddNumber(string label, decimal minimum, decimal maximum)
        {
            var number = new NumericUpDown();
            number.Minimum = minimum;
            number.Maximum = maximum;
            number.Width = 70;
            AddRow(label, number);
            return number;
        }

        private CheckBox AddCheck(string label)
        {
            var check = new CheckBox();
            check.Text = label;
            check.AutoSize = true;
            AddRow(null, check);
            return check;
        }

        private void AddRow(string label, params Control[] controls)
        {
            // RowCount++ yields the old count as the new row's index: on an empty table the first
            // call gets row 0 and sets RowCount to 1.
            int row = SettingTable.RowCount++;
            SettingTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Check boxes pass a null label: column 0 stays empty and the check box shows its own
            // text in column 1.
            if (label != null)
            {
                SettingTable.Controls.Add(new Label() { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            }
            // The flow panel lets one cell hold several controls, such as the hour and minute
            // boxes.
            var cell = new FlowLayoutPanel() { AutoSize = true, Margin = Padding.Empty };
            cell.Controls.AddRange(controls);
            SettingTable.Controls.Add(cell, 1, row);
        }

        /// <summary>
        /// Rows appear in the order of the Add calls below; LoadConfig and SaveConfig reach
        /// controls through their fields, so reordering rows does not affect them.
        /// </summary>
        private void InitializeComponent()
        {
            this.SettingTable = new TableLayoutPanel();
            this.ButtonPanel = new FlowLayoutPanel();
            this.Default_Btn = new Button();
            this.OK_Btn = new Button();
            this.Cancel_Btn = new Button();
            this.SuspendLayout();
            // 
            // SettingTable
            // 
            this.SettingTable.AutoSize = true;
            this.SettingTable.ColumnCount = 2;
            this.SettingTable.Dock = DockStyle.Fill;
            this.SettingTable.Padding = new Padding(8);
            this.MultiLayer_Chk = AddCheck(Resources.ConfigCtrl_MultiLayer);
            // Multi-layer is chosen when the project is made; the programs depend on it.
            this.MultiLayer_Chk.Enabled = false;
            this.BackgroundEncode_Chk = AddCheck(Resources.ConfigCtrl_BackgroundEncode);
            this.PlayTime_Num = AddNumber(Resources.ConfigCtrl_PictureDefaultPlayTime, 1, Settings.Default.File_MaximumTime);
            this.VideoQuality_Num = AddNumber(Resources.ConfigCtrl_VideoQuality, 0, 10);
            this.PictureQuality_Num = AddNumber(Resources.ConfigCtrl_PictureQuality, 0, 10);
            this.TelopQuality_Num = AddNumber(Resources.ConfigCtrl_TelopQuality, 0, 10);
            this.EncodingThreads_Num = AddNumber(Resources.ConfigCtrl_MaxEncodingThreads, 1, Configuration.GetNumberOfProcessors());
            this.ScheduleTransfer_Chk = AddCheck(Resources.ConfigCtrl_ScheduleTransfer);
            this.StartHour_Num = new NumericUpDown() { Maximum = 23, Width = 50 };
            this.StartMinute_Num = new NumericUpDown() { Maximum = 59, Width = 50 };
            AddRow(Resources.ConfigCtrl_ScheduleTransferStart, this.StartHour_Num, this.StartMinute_Num);
            this.EndHour_Num = new NumericUpDown() { Maximum = 23, Width = 50 };
            this.EndMinute_Num = new NumericUpDown() { Maximum = 59, Width = 50 };
            AddRow(Resources.ConfigCtrl_ScheduleTransferEnd, this.EndHour_Num, this.EndMinute_Num);
            this.Timeout_Num = AddNumber(Resources.ConfigCtrl_TransferTimeout, 1, 3600);
            this.RetrySeconds_Num = AddNumber(Resources.ConfigCtrl_TransferRetrySeconds, 0, 3600);
            this.RetryTimes_Num = AddNumber(Resources.ConfigCtrl_TransferRetryTimes, 0, 100);
            this.Sessions_Num = AddNumber(Resources.ConfigCtrl_MaxTransferSessions, 1, 32);
            this.BandwidthLimit_Chk = AddCheck(Resources.ConfigCtrl_BandwidthLimit);
            this.Bandwidth_Num = AddNumber(Resources.ConfigCtrl_BandwidthLimitValue, 1, 102400);
            this.TextColor_Btn = new Button() { Text = Resources.Telop_Text_Color, Width = 90, AutoSize = true };
            this.BGColor_Btn = new Button() { Text = Resources.Telop_Back_Color, Width = 90, AutoSize = true };
            this.TextColor_Btn.Click += new EventHandler(this.Color_Btn_Click);
            this.BGColor_Btn.Click += new EventHandler(this.Color_Btn_Click);
            AddRow(Resources.TextScroll, this.TextColor_Btn, this.BGColor_Btn);
            this.AutoRefresh_Chk = AddCheck(Resources.ConfigCtrl_AutoRefreshNodeStatus);
            // 
            // Default_Btn
            // 
            this.Default_Btn.AutoSize = true;
            this.Default_Btn.Text = Resources.Button_Default;
            this.Default_Btn.Click += new EventHandler(this.Default_Btn_Click);
            // 
            // OK_Btn
            // 
            this.OK_Btn.Text = Resources.Button_OK;
            this.OK_Btn.Click += new EventHandler(this.OK_Btn_Click);
            // 
            // Cancel_Btn
            // 
            this.Cancel_Btn.DialogResult = DialogResult.Cancel;
            this.Cancel_Btn.Text = Resources.Button_Cancel;
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.AutoSize = true;
            this.ButtonPanel.Dock = DockStyle.Bottom;
            this.ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            this.ButtonPanel.Padding = new Padding(8);
            this.ButtonPanel.Controls.AddRange(new Control[] { this.Cancel_Btn, this.OK_Btn, this.Default_Btn });
            // 
            // ConfigDialog
            // 
            this.AcceptButton = this.OK_Btn;
            this.CancelButton = this.Cancel_Btn;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.SettingTable);
            this.Controls.Add(this.ButtonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.ConfigCtrl_Title;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
