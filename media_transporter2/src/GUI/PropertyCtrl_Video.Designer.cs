namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using media_transporter2.Properties;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		プロパティビューのビデオ設定のユーザーコントロールの実装クラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    partial class PropertyCtrl_Video
    {
        #region 定数
        #endregion

        #region 変数
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown Playtime_Numeric;
        private System.Windows.Forms.CheckBox Time_CBox;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region メソッド
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion


        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyCtrl_Video));
            this.label2 = new System.Windows.Forms.Label();
            this.Playtime_Numeric = new System.Windows.Forms.NumericUpDown();
            this.Time_CBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).BeginInit();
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
            10,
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
            // Time_CBox
            // 
            resources.ApplyResources(this.Time_CBox, "Time_CBox");
            this.Time_CBox.Name = "Time_CBox";
            this.Time_CBox.UseVisualStyleBackColor = true;
            this.Time_CBox.CheckedChanged += new System.EventHandler(this.ChangeStatus);
            // 
            // PropertyCtrl_Video
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Time_CBox);
            this.Controls.Add(this.Playtime_Numeric);
            this.Controls.Add(this.label2);
            this.Name = "PropertyCtrl_Video";
            ((System.ComponentModel.ISupportInitialize)(this.Playtime_Numeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
