namespace media_transporter2.Converter
{
    partial class Dialog_Copy
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_Copy));
            this.Info_Label = new System.Windows.Forms.Label();
            this.Progress = new System.Windows.Forms.ProgressBar();
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.Percent_Label = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // Info_Label
            // 
            resources.ApplyResources(this.Info_Label, "Info_Label");
            this.Info_Label.Name = "Info_Label";
            //
            // Progress
            // 
            resources.ApplyResources(this.Progress, "Progress");
            this.Progress.Name = "Progress";
            this.Progress.Step = 1;
            // 
            // Cancel_Btn
            // 
            resources.ApplyResources(this.Cancel_Btn, "Cancel_Btn");
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            this.Cancel_Btn.Click += new System.EventHandler(this.Cancel_Btn_Click);
            // 
            // Percent_Label
            // 
            resources.ApplyResources(this.Percent_Label, "Percent_Label");
            this.Percent_Label.Name = "Percent_Label";
            // 
            // Dialog_Copy
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.Percent_Label);
            this.Controls.Add(this.Cancel_Btn);
            this.Controls.Add(this.Progress);
            this.Controls.Add(this.Info_Label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Dialog_Copy";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label Info_Label;
        private System.Windows.Forms.ProgressBar Progress;
        private System.Windows.Forms.Button Cancel_Btn;
        private System.Windows.Forms.Label Percent_Label;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
