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
    ///		新規プロジェクト作成ダイアログボックスの実装クラスです。
    /// </summary>
    ///----------------------------------------------------------------------
    partial class Dialog_CreateProject
    {
        #region 定数
        #endregion

        #region 変数
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ProjectPath_TBox;
        private System.Windows.Forms.TextBox ProjectName_TBox;
        private System.Windows.Forms.Button Refer_Btn;
        private System.Windows.Forms.Button Cancel_Btn;
        private System.Windows.Forms.Button OK_Btn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton MultiRadio;
        private System.Windows.Forms.RadioButton SingleRadio;
        private System.Windows.Forms.Label multi;
        private System.Windows.Forms.Label single;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region メソッド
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

        #region コンポーネント デザイナで生成されたコード 

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_CreateProject));
            this.label1 = new System.Windows.Forms.Label();
            this.ProjectPath_TBox = new System.Windows.Forms.TextBox();
            this.ProjectName_TBox = new System.Windows.Forms.TextBox();
            this.Refer_Btn = new System.Windows.Forms.Button();
            this.Cancel_Btn = new System.Windows.Forms.Button();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.MultiRadio = new System.Windows.Forms.RadioButton();
            this.SingleRadio = new System.Windows.Forms.RadioButton();
            this.multi = new System.Windows.Forms.Label();
            this.single = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ProjectPath_TBox
            // 
            resources.ApplyResources(this.ProjectPath_TBox, "ProjectPath_TBox");
            this.ProjectPath_TBox.Name = "ProjectPath_TBox";
            this.ProjectPath_TBox.TextChanged += new System.EventHandler(this.ChangeOKState);
            // 
            // ProjectName_TBox
            // 
            resources.ApplyResources(this.ProjectName_TBox, "ProjectName_TBox");
            this.ProjectName_TBox.Name = "ProjectName_TBox";
            this.ProjectName_TBox.TextChanged += new System.EventHandler(this.ChangeOKState);
            // 
            // Refer_Btn
            // 
            resources.ApplyResources(this.Refer_Btn, "Refer_Btn");
            this.Refer_Btn.Name = "Refer_Btn";
            this.Refer_Btn.UseVisualStyleBackColor = true;
            this.Refer_Btn.Click += new System.EventHandler(this.Refer_Btn_Click);
            // 
            // Cancel_Btn
            // 
            resources.ApplyResources(this.Cancel_Btn, "Cancel_Btn");
            this.Cancel_Btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Btn.Name = "Cancel_Btn";
            this.Cancel_Btn.UseVisualStyleBackColor = true;
            this.Cancel_Btn.Click += new System.EventHandler(this.Cancel_Btn_Click);
            // 
            // OK_Btn
            // 
            resources.ApplyResources(this.OK_Btn, "OK_Btn");
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // MultiRadio
            // 
            resources.ApplyResources(this.MultiRadio, "MultiRadio");
            this.MultiRadio.Name = "MultiRadio";
            this.MultiRadio.TabStop = true;
            this.MultiRadio.UseVisualStyleBackColor = true;
            this.MultiRadio.CheckedChanged += new System.EventHandler(this.ChangeOKState);
            // 
            // SingleRadio
            // 
            resources.ApplyResources(this.SingleRadio, "SingleRadio");
            this.SingleRadio.Name = "SingleRadio";
            this.SingleRadio.TabStop = true;
            this.SingleRadio.UseVisualStyleBackColor = true;
            this.SingleRadio.CheckedChanged += new System.EventHandler(this.ChangeOKState);
            // 
            // multi
            // 
            resources.ApplyResources(this.multi, "multi");
            this.multi.Name = "multi";
            // 
            // single
            // 
            resources.ApplyResources(this.single, "single");
            this.single.Name = "single";
            // 
            // Dialog_CreateProject
            // 
            this.AcceptButton = this.OK_Btn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Btn;
            this.ControlBox = false;
            this.Controls.Add(this.single);
            this.Controls.Add(this.multi);
            this.Controls.Add(this.SingleRadio);
            this.Controls.Add(this.MultiRadio);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Cancel_Btn);
            this.Controls.Add(this.Refer_Btn);
            this.Controls.Add(this.ProjectName_TBox);
            this.Controls.Add(this.ProjectPath_TBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Dialog_CreateProject";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
