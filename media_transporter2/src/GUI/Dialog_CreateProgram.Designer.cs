namespace media_transporter2.GUI
{
    partial class Dialog_CreateProgram
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_CreateProgram));
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Resolution_CBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.LeftDownColor = new System.Windows.Forms.Label();
            this.LeftUpColor = new System.Windows.Forms.Label();
            this.RightDownColor = new System.Windows.Forms.Label();
            this.RightUpColor = new System.Windows.Forms.Label();
            this.RightDown_CBox = new System.Windows.Forms.ComboBox();
            this.LeftDown_CBox = new System.Windows.Forms.ComboBox();
            this.RightUp_CBox = new System.Windows.Forms.ComboBox();
            this.LeftUp_CBox = new System.Windows.Forms.ComboBox();
            this.AudioCheck = new System.Windows.Forms.CheckBox();
            this.WarnLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.DirectionCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.LayoutListView = new media_transporter2.GUI.LayoutImageListView();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Cancel_Btn
            // 
            resources.ApplyResources(this.Cancel_Btn, "Cancel_Btn");
            this.Cancel_Btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            // 
            // OK_Btn
            // 
            resources.ApplyResources(this.OK_Btn, "OK_Btn");
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Resolution_CBox
            // 
            this.Resolution_CBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Resolution_CBox.FormattingEnabled = true;
            resources.ApplyResources(this.Resolution_CBox, "Resolution_CBox");
            this.Resolution_CBox.Name = "Resolution_CBox";
            this.Resolution_CBox.SelectedIndexChanged += new System.EventHandler(this.SelectedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // LeftDownColor
            // 
            this.LeftDownColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.LeftDownColor, "LeftDownColor");
            this.LeftDownColor.Name = "LeftDownColor";
            // 
            // LeftUpColor
            // 
            this.LeftUpColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.LeftUpColor, "LeftUpColor");
            this.LeftUpColor.Name = "LeftUpColor";
            // 
            // RightDownColor
            // 
            this.RightDownColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.RightDownColor, "RightDownColor");
            this.RightDownColor.Name = "RightDownColor";
            // 
            // RightUpColor
            // 
            this.RightUpColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.RightUpColor, "RightUpColor");
            this.RightUpColor.Name = "RightUpColor";
            // 
            // RightDown_CBox
            // 
            this.RightDown_CBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RightDown_CBox.FormattingEnabled = true;
            this.RightDown_CBox.Items.AddRange(new object[] {
            resources.GetString("RightDown_CBox.Items"),
            resources.GetString("RightDown_CBox.Items1")});
            resources.ApplyResources(this.RightDown_CBox, "RightDown_CBox");
            this.RightDown_CBox.Name = "RightDown_CBox";
            this.RightDown_CBox.SelectedIndexChanged += new System.EventHandler(this.RightDown_CBox_SelectedIndexChanged);
            // 
            // LeftDown_CBox
            // 
            this.LeftDown_CBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LeftDown_CBox.FormattingEnabled = true;
            this.LeftDown_CBox.Items.AddRange(new object[] {
            resources.GetString("LeftDown_CBox.Items"),
            resources.GetString("LeftDown_CBox.Items1")});
            resources.ApplyResources(this.LeftDown_CBox, "LeftDown_CBox");
            this.LeftDown_CBox.Name = "LeftDown_CBox";
            this.LeftDown_CBox.SelectedIndexChanged += new System.EventHandler(this.LeftDown_CBox_SelectedIndexChanged);
            // 
            // RightUp_CBox
            // 
            this.RightUp_CBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RightUp_CBox.FormattingEnabled = true;
            this.RightUp_CBox.Items.AddRange(new object[] {
            resources.GetString("RightUp_CBox.Items"),
            resources.GetString("RightUp_CBox.Items1")});
            resources.ApplyResources(this.RightUp_CBox, "RightUp_CBox");
            this.RightUp_CBox.Name = "RightUp_CBox";
            this.RightUp_CBox.SelectedIndexChanged += new System.EventHandler(this.RightUp_CBox_SelectedIndexChanged);
            // 
            // LeftUp_CBox
            // 
            this.LeftUp_CBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LeftUp_CBox.FormattingEnabled = true;
            this.LeftUp_CBox.Items.AddRange(new object[] {
            resources.GetString("LeftUp_CBox.Items"),
            resources.GetString("LeftUp_CBox.Items1")});
            resources.ApplyResources(this.LeftUp_CBox, "LeftUp_CBox");
            this.LeftUp_CBox.Name = "LeftUp_CBox";
            this.LeftUp_CBox.SelectedIndexChanged += new System.EventHandler(this.LeftUp_CBox_SelectedIndexChanged);
            // 
            // AudioCheck
            // 
            resources.ApplyResources(this.AudioCheck, "AudioCheck");
            this.AudioCheck.Name = "AudioCheck";
            this.AudioCheck.UseVisualStyleBackColor = true;
            this.AudioCheck.CheckedChanged += new System.EventHandler(this.AudioCheck_CheckedChanged);
            // 
            // WarnLabel
            // 
            resources.ApplyResources(this.WarnLabel, "WarnLabel");
            this.WarnLabel.ForeColor = System.Drawing.Color.Red;
            this.WarnLabel.Name = "WarnLabel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.DirectionCombo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.Resolution_CBox);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.LeftUp_CBox);
            this.panel1.Controls.Add(this.LeftDownColor);
            this.panel1.Controls.Add(this.LeftUpColor);
            this.panel1.Controls.Add(this.RightUp_CBox);
            this.panel1.Controls.Add(this.RightDownColor);
            this.panel1.Controls.Add(this.RightUpColor);
            this.panel1.Controls.Add(this.LeftDown_CBox);
            this.panel1.Controls.Add(this.RightDown_CBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // DirectionCombo
            // 
            this.DirectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DirectionCombo.DropDownWidth = 142;
            this.DirectionCombo.FormattingEnabled = true;
            resources.ApplyResources(this.DirectionCombo, "DirectionCombo");
            this.DirectionCombo.Name = "DirectionCombo";
            this.DirectionCombo.SelectedIndexChanged += new System.EventHandler(this.SelectedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 1000;
            // 
            // LayoutListView
            // 
            this.LayoutListView.HideSelection = false;
            resources.ApplyResources(this.LayoutListView, "LayoutListView");
            this.LayoutListView.MultiSelect = false;
            this.LayoutListView.Name = "LayoutListView";
            this.LayoutListView.OwnerDraw = true;
            this.LayoutListView.UseCompatibleStateImageBehavior = false;
            this.LayoutListView.SelectedIndexChanged += new System.EventHandler(this.LayoutListView_SelectedIndexChanged);
            this.LayoutListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LayoutListView_MouseMove);
            // 
            // Dialog_CreateProgram
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Btn;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.WarnLabel);
            this.Controls.Add(this.AudioCheck);
            this.Controls.Add(this.LayoutListView);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Dialog_CreateProgram";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Dialog_CreateProgram_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button Cancel_Btn;
        private System.Windows.Forms.Button OK_Btn;
        private System.Windows.Forms.ComboBox Resolution_CBox;
        private System.Windows.Forms.Label label4;
        private LayoutImageListView LayoutListView;
        private System.Windows.Forms.Label LeftDownColor;
        private System.Windows.Forms.Label LeftUpColor;
        private System.Windows.Forms.Label RightDownColor;
        private System.Windows.Forms.Label RightUpColor;
        private System.Windows.Forms.ComboBox RightDown_CBox;
        private System.Windows.Forms.ComboBox LeftDown_CBox;
        private System.Windows.Forms.ComboBox RightUp_CBox;
        private System.Windows.Forms.ComboBox LeftUp_CBox;
        private System.Windows.Forms.CheckBox AudioCheck;
        private System.Windows.Forms.Label WarnLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox DirectionCombo;
    }
}
