namespace media_transporter2.GUI
{
	partial class Dialog_ConvertProject
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_ConvertProject));
			this.Cancel_Btn = new System.Windows.Forms.Button();
			this.OK_Btn = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.Refer_Btn = new System.Windows.Forms.Button();
			this.ProjectName_TBox = new System.Windows.Forms.TextBox();
			this.ProjectPath_TBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.Resolution_Combo = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.Resize_Combo = new System.Windows.Forms.ComboBox();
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
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// Refer_Btn
			// 
			resources.ApplyResources(this.Refer_Btn, "Refer_Btn");
			this.Refer_Btn.Name = "Refer_Btn";
			this.Refer_Btn.UseVisualStyleBackColor = true;
			this.Refer_Btn.Click += new System.EventHandler(this.Refer_Btn_Click);
			// 
			// ProjectName_TBox
			// 
			resources.ApplyResources(this.ProjectName_TBox, "ProjectName_TBox");
			this.ProjectName_TBox.Name = "ProjectName_TBox";
			this.ProjectName_TBox.TextChanged += new System.EventHandler(this.TBox_TextChanged);
			// 
			// ProjectPath_TBox
			// 
			resources.ApplyResources(this.ProjectPath_TBox, "ProjectPath_TBox");
			this.ProjectPath_TBox.Name = "ProjectPath_TBox";
			this.ProjectPath_TBox.TextChanged += new System.EventHandler(this.TBox_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// Resolution_Combo
			// 
			this.Resolution_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Resolution_Combo.FormattingEnabled = true;
			this.Resolution_Combo.Items.AddRange(new object[] {
									resources.GetString("Resolution_Combo.Items"),
									resources.GetString("Resolution_Combo.Items1")});
			resources.ApplyResources(this.Resolution_Combo, "Resolution_Combo");
			this.Resolution_Combo.Name = "Resolution_Combo";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// Resize_Combo
			// 
			this.Resize_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Resize_Combo.FormattingEnabled = true;
			this.Resize_Combo.Items.AddRange(new object[] {
									resources.GetString("Resize_Combo.Items"),
									resources.GetString("Resize_Combo.Items1")});
			resources.ApplyResources(this.Resize_Combo, "Resize_Combo");
			this.Resize_Combo.Name = "Resize_Combo";
			// 
			// Dialog_ConvertProject
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.Cancel_Btn;
			this.ControlBox = false;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.Resize_Combo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Refer_Btn);
			this.Controls.Add(this.ProjectName_TBox);
			this.Controls.Add(this.ProjectPath_TBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Resolution_Combo);
			this.Controls.Add(this.OK_Btn);
			this.Controls.Add(this.Cancel_Btn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Dialog_ConvertProject";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.Button Cancel_Btn;
		private System.Windows.Forms.Button OK_Btn;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button Refer_Btn;
		private System.Windows.Forms.TextBox ProjectName_TBox;
		private System.Windows.Forms.TextBox ProjectPath_TBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox Resolution_Combo;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox Resize_Combo;
	}
}
