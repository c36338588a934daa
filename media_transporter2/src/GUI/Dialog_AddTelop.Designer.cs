namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    #endregion

    #region クラスの定義
    partial class Dialog_AddTelop
    {
        #region 定数
        #endregion

        #region 変数
        private System.Windows.Forms.Button Cancel_Btn;
        private System.Windows.Forms.Button OK_Btn;
        private System.Windows.Forms.RadioButton Create_Radio;
        private System.Windows.Forms.RadioButton Open_Radio;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region 構築/消去
        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region プロパティ
        #endregion

        #region 関数
        #region Windows フォーム デザイナで生成されたコード 

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_AddTelop));
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Create_Radio = new System.Windows.Forms.RadioButton();
            this.Open_Radio = new System.Windows.Forms.RadioButton();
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
            // Create_Radio
            // 
            resources.ApplyResources(this.Create_Radio, "Create_Radio");
            this.Create_Radio.Checked = true;
            this.Create_Radio.Name = "Create_Radio";
            this.Create_Radio.TabStop = true;
            this.Create_Radio.UseVisualStyleBackColor = true;
            // 
            // Open_Radio
            // 
            resources.ApplyResources(this.Open_Radio, "Open_Radio");
            this.Open_Radio.Name = "Open_Radio";
            this.Open_Radio.TabStop = true;
            this.Open_Radio.UseVisualStyleBackColor = true;
            // 
            // Dialog_AddTelop
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Btn;
            this.ControlBox = false;
            this.Controls.Add(this.Open_Radio);
            this.Controls.Add(this.Create_Radio);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Dialog_AddTelop";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
    #endregion
}
