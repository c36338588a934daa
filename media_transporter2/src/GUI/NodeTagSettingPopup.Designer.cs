using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI {
	partial class NodeTagSettingPopup
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private NodeTagListView NodeTagListView;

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
            this.NodeTagListView = new media_transporter2.GUI.NodeTagListView();
            this.SuspendLayout();
            // 
            // NodeTagListView
            // 
            this.NodeTagListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NodeTagListView.Location = new System.Drawing.Point(0, 0);
            this.NodeTagListView.Margin = new System.Windows.Forms.Padding(0);
            this.NodeTagListView.MultiSelect = false;
            this.NodeTagListView.Name = "NodeTagListView";
            this.NodeTagListView.ShowGroups = false;
            this.NodeTagListView.ShowItemToolTips = true;
            this.NodeTagListView.Size = new System.Drawing.Size(156, 199);
            this.NodeTagListView.TabIndex = 1;
            this.NodeTagListView.UseCompatibleStateImageBehavior = false;
            this.NodeTagListView.View = System.Windows.Forms.View.List;
            // 
            // NodeTagSettingPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(156, 199);
            this.Controls.Add(this.NodeTagListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NodeTagSettingPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "NodeTagSettingPopup";
            this.ResumeLayout(false);

		}

		#endregion


	}
}
