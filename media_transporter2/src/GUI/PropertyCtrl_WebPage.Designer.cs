namespace media_transporter2.GUI
{
    partial class PropertyCtrl_WebPage
    {
        /// <summary>
        /// 必要なデザイナ変数です。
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

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyCtrl_WebPage));
            this.label2 = new System.Windows.Forms.Label();
            this.Playtime_Numeric = new System.Windows.Forms.NumericUpDown();
            this.autoRefreshEnable = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.refreshSpanNum = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.refreshSpanNum)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // Playtime_Numeric
            // 
            resources.ApplyResources(this.Playtime_Numeric, "Playtime_Numeric");
            this.Playtime_Numeric.Maximum = global::media_transporter2.Properties.Settings.Default.File_MaximumTime;
            this.Playtime_Numeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Playtime_Numeric.Name = "Playtime_Numeric";
            this.Playtime_Numeric.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // autoRefreshEnable
            // 
            resources.ApplyResources(this.autoRefreshEnable, "autoRefreshEnable");
            this.autoRefreshEnable.Name = "autoRefreshEnable";
            this.autoRefreshEnable.UseVisualStyleBackColor = true;
            this.autoRefreshEnable.CheckedChanged += new System.EventHandler(this.autoRefreshEnable_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // refreshSpanNum
            // 
            resources.ApplyResources(this.refreshSpanNum, "refreshSpanNum");
            this.refreshSpanNum.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.refreshSpanNum.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.refreshSpanNum.Name = "refreshSpanNum";
            this.refreshSpanNum.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // PropertyCtrl_WebPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.refreshSpanNum);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.autoRefreshEnable);
            this.Controls.Add(this.Playtime_Numeric);
            this.Controls.Add(this.label2);
            this.Name = "PropertyCtrl_WebPage";
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.refreshSpanNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.NumericUpDown Playtime_Numeric;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox autoRefreshEnable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown refreshSpanNum;
        private System.Windows.Forms.Label label3;
    }
}
