using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI {
	partial class NodeTagFilterPopup
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private NodeTagListView nodeTagListView1;
		private System.Windows.Forms.ComboBox searchConditionCb;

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
            this.searchConditionCb = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.nodeTagListView1 = new media_transporter2.GUI.NodeTagListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchConditionCb
            // 
            this.searchConditionCb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchConditionCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.searchConditionCb.FormattingEnabled = true;
            this.searchConditionCb.Location = new System.Drawing.Point(0, 0);
            this.searchConditionCb.Margin = new System.Windows.Forms.Padding(0);
            this.searchConditionCb.Name = "searchConditionCb";
            this.searchConditionCb.Size = new System.Drawing.Size(409, 20);
            this.searchConditionCb.TabIndex = 1;
            this.searchConditionCb.SelectedIndexChanged += new System.EventHandler(this.searchConditionCb_SelectedIndexChanged);
            this.searchConditionCb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.common_KeyDown);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.nodeTagListView1);
            this.panel1.Controls.Add(this.searchConditionCb);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(411, 245);
            this.panel1.TabIndex = 2;
            // 
            // nodeTagListView1
            // 
            this.nodeTagListView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nodeTagListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.nodeTagListView1.Location = new System.Drawing.Point(0, 20);
            this.nodeTagListView1.Margin = new System.Windows.Forms.Padding(0);
            this.nodeTagListView1.MultiSelect = false;
            this.nodeTagListView1.Name = "nodeTagListView1";
            this.nodeTagListView1.ShowGroups = false;
            this.nodeTagListView1.ShowItemToolTips = true;
            this.nodeTagListView1.Size = new System.Drawing.Size(409, 225);
            this.nodeTagListView1.TabIndex = 0;
            this.nodeTagListView1.UseCompatibleStateImageBehavior = false;
            this.nodeTagListView1.View = System.Windows.Forms.View.List;
            this.nodeTagListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.nodeTagListView1_ItemChecked);
            this.nodeTagListView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.common_KeyDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 135;
            // 
            // NodeTagFilterPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(411, 245);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodeTagFilterPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "NodeTagFilterPopup";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private Panel panel1;
		private ColumnHeader columnHeader1;
	}
}
