/*
 * Reports the files that could not be registered to one layer of a program. The message lists the
 * content types that layer accepts, and the list view shows one row per failed path. Everything is
 * filled in by the constructor, and the OK button only closes the form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    public class Dialog_RegistCheckFail_PL : Form
    {
        private ContentsProgram _program;
        private int _layerIdx;
        private System.ComponentModel.IContainer components;
        private Label ErrorMessage;
        private ListView FailList;
        private ColumnHeader columnHeader1;
        private Button OK_Btn;
        private Label label1;

        public Dialog_RegistCheckFail_PL(ContentsProgram program, int layerIdx, List<string> fileList)
        {
            _program = program;
            _layerIdx = layerIdx;
            InitializeComponent();
            this.BackColor = Settings.Default.MainControlColor;
            ErrorMessage.Text = GetErrMsg();
            SetListviewItems(fileList);
        }

        /// <summary>
        /// Builds the message from the layer's type flags in a fixed order: video, picture, telop,
        /// audio. For example, Video|Picture with layer 4 enabled gives the fail message, then the
        /// PictureScroll, Picture and WebPage lines.
        /// </summary>
        private string GetErrMsg()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Resources.ProgramCtrl_RegFailMsg);

            ContentsLayerTypeFlags types = _program.Layout.Layers[_layerIdx].SupportedContentsTypes;

            if ((types & ContentsLayerTypeFlags.Video) != 0)
            {
                // Video and PowerPoint are listed only while the layer at index 4 is disabled, so
                // a Video-flagged layer needs a layout with at least five layers.
                if (_program.Layout.Layers[4].Enabled == false)
                {
                    sb.AppendLine(Resources.ProgramCtrl_Type_Video);
                    sb.AppendLine(Resources.ProgramCtrl_Type_Powerpoint);
                }
                sb.AppendLine(Resources.ProgramCtrl_Type_PictureScroll);
            }

            if ((types & ContentsLayerTypeFlags.Picture) != 0)
            {
                sb.AppendLine(Resources.ProgramCtrl_Type_Picture);
                sb.AppendLine(Resources.ProgramCtrl_Type_WebPage);
            }

            if ((types & ContentsLayerTypeFlags.Telop) != 0)
            {
                sb.AppendLine(Resources.ProgramCtrl_Type_TextScroll);
            }

            if ((types & ContentsLayerTypeFlags.Audio) != 0)
            {
                sb.AppendLine(Resources.ProgramCtrl_Type_Audio);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Clearing first means a second call replaces the rows rather than appending to them.
        /// </summary>
        private void SetListviewItems(List<string> fileList)
        {
            FailList.Items.Clear();
            foreach (string item in fileList)
            {
                ListViewItem lvItem = new ListViewItem();
                lvItem.Text = item;
                FailList.Items.Add(lvItem);
            }
        }

        private void OK_Btn_Click(object sender, System.EventArgs e)
        {
            this.Close();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_RegistCheckFail_PL));
            this.ErrorMessage = new Label();
            this.FailList = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.OK_Btn = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // ErrorMessage
            // 
            resources.ApplyResources(this.ErrorMessage, "ErrorMessage");
            this.ErrorMessage.Name = "ErrorMessage";
            // 
            // FailList
            // 
            this.FailList.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1});
            this.FailList.HeaderStyle = ColumnHeaderStyle.None;
            resources.ApplyResources(this.FailList, "FailList");
            this.FailList.Name = "FailList";
            this.FailList.UseCompatibleStateImageBehavior = false;
            this.FailList.View = View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // OK_Btn
            // 
            resources.ApplyResources(this.OK_Btn, "OK_Btn");
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new EventHandler(this.OK_Btn_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Dialog_RegistCheckFail_PL
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.FailList);
            this.Controls.Add(this.ErrorMessage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Dialog_RegistCheckFail_PL";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
