namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    #endregion

    #region クラスの定義
    partial class PropertyCtrl_Scroll
    {
        #region 定数
        #endregion

        #region 変数
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label ColorInfoTxt;
        private System.Windows.Forms.Button Color_Btn;
        private System.Windows.Forms.ComboBox ScrollSpeed_Combo;
        private System.Windows.Forms.Label label2;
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
        #region コンポーネント デザイナで生成されたコード 

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyCtrl_Scroll));
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ColorInfoTxt = new System.Windows.Forms.Label();
            this.Color_Btn = new System.Windows.Forms.Button();
            this.ScrollSpeed_Combo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ColorInfoTxt
            // 
            resources.ApplyResources(this.ColorInfoTxt, "ColorInfoTxt");
            this.ColorInfoTxt.Name = "ColorInfoTxt";
            // 
            // Color_Btn
            // 
            resources.ApplyResources(this.Color_Btn, "Color_Btn");
            this.Color_Btn.Name = "Color_Btn";
            this.Color_Btn.UseVisualStyleBackColor = true;
            this.Color_Btn.Click += new System.EventHandler(this.Color_Btn_Click);
            // 
            // ScrollSpeed_Combo
            // 
            resources.ApplyResources(this.ScrollSpeed_Combo, "ScrollSpeed_Combo");
            this.ScrollSpeed_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScrollSpeed_Combo.FormattingEnabled = true;
            this.ScrollSpeed_Combo.Items.AddRange(new object[] {
            resources.GetString("ScrollSpeed_Combo.Items"),
            resources.GetString("ScrollSpeed_Combo.Items1"),
            resources.GetString("ScrollSpeed_Combo.Items2")});
            this.ScrollSpeed_Combo.Name = "ScrollSpeed_Combo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Name = "label2";
            // 
            // PropertyCtrl_Scroll
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ColorInfoTxt);
            this.Controls.Add(this.Color_Btn);
            this.Controls.Add(this.ScrollSpeed_Combo);
            this.Name = "PropertyCtrl_Scroll";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
    #endregion
}
