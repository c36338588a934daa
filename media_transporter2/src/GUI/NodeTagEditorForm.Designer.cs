using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI {
	partial class NodeTagEditorForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private NodeTagListView nodeTagListView1;
		private System.Windows.Forms.Button newTagBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button renameBtn;
		private System.Windows.Forms.Button removeTagBtn;
		private System.Windows.Forms.Label TagList_Lb;
		private System.Windows.Forms.ColumnHeader columnHeader1;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NodeTagEditorForm));
            this.newTagBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.renameBtn = new System.Windows.Forms.Button();
            this.removeTagBtn = new System.Windows.Forms.Button();
            this.nodeTagListView1 = new media_transporter2.GUI.NodeTagListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.TagList_Lb = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // newTagBtn
            // 
            resources.ApplyResources(this.newTagBtn, "newTagBtn");
            this.newTagBtn.Name = "newTagBtn";
            this.newTagBtn.UseVisualStyleBackColor = true;
            this.newTagBtn.Click += new System.EventHandler(this.newTagBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okBtn, "okBtn");
            this.okBtn.Name = "okBtn";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // renameBtn
            // 
            resources.ApplyResources(this.renameBtn, "renameBtn");
            this.renameBtn.Name = "renameBtn";
            this.renameBtn.UseVisualStyleBackColor = true;
            this.renameBtn.Click += new System.EventHandler(this.renameBtn_Click);
            // 
            // removeTagBtn
            // 
            resources.ApplyResources(this.removeTagBtn, "removeTagBtn");
            this.removeTagBtn.Name = "removeTagBtn";
            this.removeTagBtn.UseVisualStyleBackColor = true;
            this.removeTagBtn.Click += new System.EventHandler(this.removeTagBtn_Click);
            // 
            // nodeTagListView1
            // 
            this.nodeTagListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.nodeTagListView1.LabelEdit = true;
            resources.ApplyResources(this.nodeTagListView1, "nodeTagListView1");
            this.nodeTagListView1.MultiSelect = false;
            this.nodeTagListView1.Name = "nodeTagListView1";
            this.nodeTagListView1.ShowGroups = false;
            this.nodeTagListView1.ShowItemToolTips = true;
            this.nodeTagListView1.UseCompatibleStateImageBehavior = false;
            this.nodeTagListView1.View = System.Windows.Forms.View.List;
            this.nodeTagListView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.nodeTagListView1_AfterLabelEdit);
            this.nodeTagListView1.SelectedIndexChanged += new System.EventHandler(this.nodeTagListView1_SelectedIndexChanged);
            this.nodeTagListView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nodeTagListView1_KeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // TagList_Lb
            // 
            resources.ApplyResources(this.TagList_Lb, "TagList_Lb");
            this.TagList_Lb.Name = "TagList_Lb";
            // 
            // NodeTagEditorForm
            // 
            this.AcceptButton = this.okBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::media_transporter2.Properties.Settings.Default.MainControlColor;
            this.CancelButton = this.cancelBtn;
            this.Controls.Add(this.TagList_Lb);
            this.Controls.Add(this.removeTagBtn);
            this.Controls.Add(this.renameBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.newTagBtn);
            this.Controls.Add(this.nodeTagListView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodeTagEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}

		#endregion
	}
}
