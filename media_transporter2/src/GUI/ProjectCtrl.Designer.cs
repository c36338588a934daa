using System;
namespace media_transporter2.GUI
{
	partial class ProjectCtrl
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectCtrl));
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.HistoryDetail = new System.Windows.Forms.ToolTip(this.components);
			this.History_Panel = new System.Windows.Forms.Panel();
			this.label11 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.OpenProject_Btn = new System.Windows.Forms.Button();
			this.CreateProject_Btn = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// HistoryDetail
			// 
			this.HistoryDetail.AutoPopDelay = 5000;
			this.HistoryDetail.InitialDelay = 1000;
			this.HistoryDetail.ReshowDelay = 100;
			// 
			// History_Panel
			// 
			resources.ApplyResources(this.History_Panel, "History_Panel");
			this.History_Panel.Name = "History_Panel";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.Gray;
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// OpenProject_Btn
			// 
			resources.ApplyResources(this.OpenProject_Btn, "OpenProject_Btn");
			this.OpenProject_Btn.Name = "OpenProject_Btn";
			this.OpenProject_Btn.UseVisualStyleBackColor = true;
			this.OpenProject_Btn.Click += new System.EventHandler(this.OpenProject_Btn_Click);
			// 
			// CreateProject_Btn
			// 
			resources.ApplyResources(this.CreateProject_Btn, "CreateProject_Btn");
			this.CreateProject_Btn.Name = "CreateProject_Btn";
			this.CreateProject_Btn.UseVisualStyleBackColor = true;
			this.CreateProject_Btn.Click += new System.EventHandler(this.CreateProject_Btn_Click);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ProjectCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.History_Panel);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.OpenProject_Btn);
			this.Controls.Add(this.CreateProject_Btn);
			this.Name = "ProjectCtrl";
			this.Load += new System.EventHandler(this.ProjectCtrl_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.Button CreateProject_Btn;
		private System.Windows.Forms.Button OpenProject_Btn;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Panel History_Panel;
		private System.Windows.Forms.ToolTip HistoryDetail;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
	}
}
