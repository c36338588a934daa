namespace media_transporter2.GUI
{
    partial class CalendarControl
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

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalendarControl));
            this.ControlPanel = new System.Windows.Forms.Panel();
            this.orTabPageButton12 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton10 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton11 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton9 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton7 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton8 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton6 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton5 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton4 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton3 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton2 = new media_transporter2.GUI.ORTabPageButton();
            this.orTabPageButton1 = new media_transporter2.GUI.ORTabPageButton();
            this.SuspendLayout();
            // 
            // ControlPanel
            // 
            resources.ApplyResources(this.ControlPanel, "ControlPanel");
            this.ControlPanel.Name = "ControlPanel";
            // 
            // orTabPageButton12
            // 
            resources.ApplyResources(this.orTabPageButton12, "orTabPageButton12");
            this.orTabPageButton12.IsSelected = false;
            this.orTabPageButton12.IsSpecial = false;
            this.orTabPageButton12.Name = "orTabPageButton12";
            this.orTabPageButton12.Tag = "12";
            this.orTabPageButton12.UseVisualStyleBackColor = true;
            this.orTabPageButton12.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton10
            // 
            resources.ApplyResources(this.orTabPageButton10, "orTabPageButton10");
            this.orTabPageButton10.IsSelected = false;
            this.orTabPageButton10.IsSpecial = false;
            this.orTabPageButton10.Name = "orTabPageButton10";
            this.orTabPageButton10.Tag = "10";
            this.orTabPageButton10.UseVisualStyleBackColor = true;
            this.orTabPageButton10.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton11
            // 
            resources.ApplyResources(this.orTabPageButton11, "orTabPageButton11");
            this.orTabPageButton11.IsSelected = false;
            this.orTabPageButton11.IsSpecial = false;
            this.orTabPageButton11.Name = "orTabPageButton11";
            this.orTabPageButton11.Tag = "11";
            this.orTabPageButton11.UseVisualStyleBackColor = true;
            this.orTabPageButton11.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton9
            // 
            resources.ApplyResources(this.orTabPageButton9, "orTabPageButton9");
            this.orTabPageButton9.IsSelected = false;
            this.orTabPageButton9.IsSpecial = false;
            this.orTabPageButton9.Name = "orTabPageButton9";
            this.orTabPageButton9.Tag = "9";
            this.orTabPageButton9.UseVisualStyleBackColor = true;
            this.orTabPageButton9.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton7
            // 
            resources.ApplyResources(this.orTabPageButton7, "orTabPageButton7");
            this.orTabPageButton7.IsSelected = false;
            this.orTabPageButton7.IsSpecial = false;
            this.orTabPageButton7.Name = "orTabPageButton7";
            this.orTabPageButton7.Tag = "7";
            this.orTabPageButton7.UseVisualStyleBackColor = true;
            this.orTabPageButton7.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton8
            // 
            resources.ApplyResources(this.orTabPageButton8, "orTabPageButton8");
            this.orTabPageButton8.IsSelected = false;
            this.orTabPageButton8.IsSpecial = false;
            this.orTabPageButton8.Name = "orTabPageButton8";
            this.orTabPageButton8.Tag = "8";
            this.orTabPageButton8.UseVisualStyleBackColor = true;
            this.orTabPageButton8.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton6
            // 
            resources.ApplyResources(this.orTabPageButton6, "orTabPageButton6");
            this.orTabPageButton6.IsSelected = false;
            this.orTabPageButton6.IsSpecial = false;
            this.orTabPageButton6.Name = "orTabPageButton6";
            this.orTabPageButton6.Tag = "6";
            this.orTabPageButton6.UseVisualStyleBackColor = true;
            this.orTabPageButton6.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton5
            // 
            resources.ApplyResources(this.orTabPageButton5, "orTabPageButton5");
            this.orTabPageButton5.IsSelected = false;
            this.orTabPageButton5.IsSpecial = false;
            this.orTabPageButton5.Name = "orTabPageButton5";
            this.orTabPageButton5.Tag = "5";
            this.orTabPageButton5.UseVisualStyleBackColor = true;
            this.orTabPageButton5.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton4
            // 
            resources.ApplyResources(this.orTabPageButton4, "orTabPageButton4");
            this.orTabPageButton4.IsSelected = false;
            this.orTabPageButton4.IsSpecial = false;
            this.orTabPageButton4.Name = "orTabPageButton4";
            this.orTabPageButton4.Tag = "4";
            this.orTabPageButton4.UseVisualStyleBackColor = true;
            this.orTabPageButton4.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton3
            // 
            resources.ApplyResources(this.orTabPageButton3, "orTabPageButton3");
            this.orTabPageButton3.IsSelected = false;
            this.orTabPageButton3.IsSpecial = false;
            this.orTabPageButton3.Name = "orTabPageButton3";
            this.orTabPageButton3.Tag = "3";
            this.orTabPageButton3.UseVisualStyleBackColor = true;
            this.orTabPageButton3.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton2
            // 
            resources.ApplyResources(this.orTabPageButton2, "orTabPageButton2");
            this.orTabPageButton2.IsSelected = false;
            this.orTabPageButton2.IsSpecial = false;
            this.orTabPageButton2.Name = "orTabPageButton2";
            this.orTabPageButton2.Tag = "2";
            this.orTabPageButton2.UseVisualStyleBackColor = true;
            this.orTabPageButton2.Click += new System.EventHandler(this.Page_Click);
            // 
            // orTabPageButton1
            // 
            resources.ApplyResources(this.orTabPageButton1, "orTabPageButton1");
            this.orTabPageButton1.IsSelected = false;
            this.orTabPageButton1.IsSpecial = false;
            this.orTabPageButton1.Name = "orTabPageButton1";
            this.orTabPageButton1.Tag = "1";
            this.orTabPageButton1.UseVisualStyleBackColor = true;
            this.orTabPageButton1.Click += new System.EventHandler(this.Page_Click);
            // 
            // CalendarControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.orTabPageButton12);
            this.Controls.Add(this.orTabPageButton10);
            this.Controls.Add(this.orTabPageButton11);
            this.Controls.Add(this.orTabPageButton9);
            this.Controls.Add(this.orTabPageButton7);
            this.Controls.Add(this.orTabPageButton8);
            this.Controls.Add(this.orTabPageButton6);
            this.Controls.Add(this.orTabPageButton5);
            this.Controls.Add(this.orTabPageButton4);
            this.Controls.Add(this.orTabPageButton3);
            this.Controls.Add(this.orTabPageButton2);
            this.Controls.Add(this.orTabPageButton1);
            this.Controls.Add(this.ControlPanel);
            this.Name = "CalendarControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel ControlPanel;
        private ORTabPageButton orTabPageButton1;
        private ORTabPageButton orTabPageButton2;
        private ORTabPageButton orTabPageButton3;
        private ORTabPageButton orTabPageButton4;
        private ORTabPageButton orTabPageButton5;
        private ORTabPageButton orTabPageButton6;
        private ORTabPageButton orTabPageButton7;
        private ORTabPageButton orTabPageButton8;
        private ORTabPageButton orTabPageButton9;
        private ORTabPageButton orTabPageButton10;
        private ORTabPageButton orTabPageButton11;
        private ORTabPageButton orTabPageButton12;
    }
}
