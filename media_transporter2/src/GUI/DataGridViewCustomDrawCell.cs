using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
	/// <summary>
	/// 自前で描画するテキストセル。
	/// While IsCustomDraw is set, the owner paints the cell (icon and text) and its preferred size is
	/// the one the owner measured with SetPreferredSize, so auto-sizing fits the drawing.
	/// </summary>
	public class DataGridViewCustomDrawCell : DataGridViewTextBoxCell
	{
		private Size _preferredSize;

		public bool IsCustomDraw { get; set; }

		public void SetPreferredSize(Size size)
		{
			_preferredSize = size;
		}

		protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
		{
			if (IsCustomDraw)
			{
				return _preferredSize;
			}
			return base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
		}
	}
}
