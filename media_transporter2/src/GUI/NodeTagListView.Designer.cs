using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace media_transporter2.GUI {
	partial class NodeTagListView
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
			this.SuspendLayout();
			// 
			// NodeTagListView
			// 
			this.MultiSelect = false;
			this.ShowGroups = false;
			this.ShowItemToolTips = true;
			this.View = System.Windows.Forms.View.List;
			this.ResumeLayout(false);

		}

		#endregion
	}
}
