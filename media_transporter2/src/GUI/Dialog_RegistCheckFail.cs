using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Lists the files that the registration check refused, each with the reason its result code
    /// stands for and, where there is one, a hint.
    /// </summary>
    public class Dialog_RegistCheckFail : Form
    {
        private Project _myProject;
        private Label ErrorMessage;
        private ListView FailList;
        private ColumnHeader FileColumn;
        private ColumnHeader StateColumn;
        private ColumnHeader HintColumn;
        private Button OK_Btn;

        public Dialog_RegistCheckFail(Project project, List<RegistFailInfo> failList)
        {
            _myProject = project;
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            SetListviewItems(failList);
        }

        /// <summary>
        /// 変換状態と変換結果コードから表示する文字列を返す
        /// Codes are shown in hex, as the converter reports them, e.g. 0x80070005.
        /// </summary>
        public static string GetErrorMessage(EncodeState state, uint result)
        {
            string code = string.Format("0x{0:X8}", result);
            switch (state)
            {
                case EncodeState.SourceUpdated:
                    return Resources.Converter_StateSourceFileChanged;
                case EncodeState.Encoding:
                    return Resources.Converter_StateEncoding;
                case EncodeState.Encoded:
                    return Resources.Converter_StateEncoded;
                case EncodeState.Failed:
                    return Resources.Converter_StateFail;
                case EncodeState.VideoNotSupport:
                    return Resources.Converter_StateVideoNotSupport;
                case EncodeState.VideoFpsOver:
                    return Resources.Converter_StateVideoFpsOver;
                case EncodeState.AudioNsSampleRate:
                    return Resources.Converter_StateAudioNsSampleRate;
                case EncodeState.AudioNsSampleBits:
                    return Resources.Converter_StateAudioNsSampleBits;
                case EncodeState.AudioNsChannels:
                    return Resources.Converter_StateAudioNsSampleChannels;
                case EncodeState.DRMError:
                    return string.Format(Resources.Converter_StateDrmFailedWithErrorCode, code);
                case EncodeState.Timeout:
                    return Resources.Converter_StateConvertTimeout;
                case EncodeState.FileSizeOver:
                    return Resources.Converter_StateFileSizeError;
                case EncodeState.SourceFileLost:
                    return Resources.Converter_StateSourceFileLost;
                case EncodeState.NetworkConnectError:
                    // The low word of a Windows HRESULT is the system error number.
                    return string.Format(Resources.Converter_StateFileOpenFailedWithOsMsgErrorCode,
                        new Win32Exception((int)(result & 0xFFFF)).Message, code);
                case EncodeState.AccessError:
                    return string.Format(Resources.Converter_StateFileOpenFailedWithErrorCode, code);
                case EncodeState.DiskFull:
                    return Resources.Converter_StateDiskFull;
                case EncodeState.NotSupport:
                    return string.Format(Resources.Converter_StateFailedUnsupportWithErrorCode, code);
                case EncodeState.WebCaptureFail:
                    return Resources.Converter_WebCaptureFail;
                default:
                    // None and Canceled: the file waits for its (next) conversion.
                    return Resources.Converter_StateNone;
            }
        }

        private string GetHint(EncodeState state)
        {
            bool multi = _myProject.Config.MultiLayerSupport;
            switch (state)
            {
                case EncodeState.VideoFpsOver:
                    return Resources.Hint_StateVideoFpsOver;
                case EncodeState.AudioNsSampleRate:
                    return multi ? Resources.Hint_StateAudioNsSampleRate_Multi : Resources.Hint_StateAudioNsSampleRate;
                case EncodeState.AudioNsSampleBits:
                    return Resources.Hint_AudioNsSampleBits;
                case EncodeState.AudioNsChannels:
                    return multi ? Resources.Hint_AudioNsSampleChannels_Multi : Resources.Hint_AudioNsSampleChannels;
                case EncodeState.DRMError:
                    return Resources.Hint_StateDRMError;
                case EncodeState.FileSizeOver:
                    return Resources.Hint_StateFileSizeError;
                case EncodeState.SourceFileLost:
                    return Resources.Hint_StateSourceFileLost;
                case EncodeState.DiskFull:
                    return Resources.Hint_StateDiskFull;
                case EncodeState.AccessError:
                case EncodeState.NetworkConnectError:
                    return Resources.Hint_StateFileOpenFailedWithErrorCode;
                default:
                    return "";
            }
        }

        private void SetListviewItems(List<RegistFailInfo> failList)
        {
            FailList.Items.Clear();
            foreach (RegistFailInfo info in failList)
            {
                ListViewItem lvItem = new ListViewItem(info.FileName);
                // uint.MaxValue is what ProgramCtrl gives a text-scroll file that does not load;
                // every other code is the converter's check result.
                if (info.ResultCode == uint.MaxValue)
                {
                    lvItem.SubItems.Add(Resources.Converter_StateErrTelopFile);
                    lvItem.SubItems.Add(Resources.Hint_StateErrTelopFile);
                }
                else
                {
                    EncodeState state = ConvertContentsFileManager.ConvertEncodeStateFromSdkResult(info.ResultCode);
                    lvItem.SubItems.Add(GetErrorMessage(state, info.ResultCode));
                    lvItem.SubItems.Add(GetHint(state));
                }
                FailList.Items.Add(lvItem);
            }
        }

        private void OK_Btn_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.ErrorMessage = new Label();
            this.FailList = new ListView();
            this.FileColumn = new ColumnHeader();
            this.StateColumn = new ColumnHeader();
            this.HintColumn = new ColumnHeader();
            this.OK_Btn = new Button();
            this.SuspendLayout();
            // 
            // ErrorMessage
            // 
            this.ErrorMessage.Location = new Point(12, 9);
            this.ErrorMessage.Name = "ErrorMessage";
            this.ErrorMessage.Size = new Size(560, 20);
            this.ErrorMessage.Text = Resources.RegistCheckFail_Message;
            // 
            // FailList
            // 
            this.FailList.Columns.AddRange(new ColumnHeader[] {
            this.FileColumn,
            this.StateColumn,
            this.HintColumn});
            this.FailList.FullRowSelect = true;
            this.FailList.Location = new Point(12, 32);
            this.FailList.Name = "FailList";
            this.FailList.Size = new Size(560, 200);
            this.FailList.UseCompatibleStateImageBehavior = false;
            this.FailList.View = View.Details;
            // 
            // FileColumn
            // 
            this.FileColumn.Text = Resources.ProgramCtrl_ListViewColumns_FilePath;
            this.FileColumn.Width = 250;
            // 
            // StateColumn
            // 
            this.StateColumn.Text = Resources.ProgramCtrl_ListViewColumns_FileState;
            this.StateColumn.Width = 150;
            // 
            // HintColumn
            // 
            this.HintColumn.Text = Resources.RegistCheckFail_HintColumn;
            this.HintColumn.Width = 150;
            // 
            // OK_Btn
            // 
            this.OK_Btn.Location = new Point(497, 240);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new Size(75, 23);
            this.OK_Btn.Text = Resources.Button_OK;
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Dialog_RegistCheckFail
            // 
            this.AcceptButton = this.OK_Btn;
            // The title comes before the size: Mono keeps room for the caption of a form without
            // a control box only if it has a title when its client size is set.
            this.Text = Resources.MsgBox_Title_Error;
            this.ClientSize = new Size(584, 275);
            this.ControlBox = false;
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.FailList);
            this.Controls.Add(this.ErrorMessage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Dialog_RegistCheckFail";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
