using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2.GUI
{
	/// <summary>
	/// 進捗をプログレスバーで表示するカラム。
	/// The bound value is an int between Mimimum and Maximum; Format, when set, is a composite
	/// format for its text, e.g. "{0:F0} %".
	/// </summary>
	public class DataGridViewProgressBarColumn : DataGridViewColumn
	{
		public string Format { get; set; }
		public int Maximum { get; set; }
		public int Mimimum { get; set; }

		public DataGridViewProgressBarColumn()
			: base(new DataGridViewProgressBarCell())
		{
			Maximum = 100;
			Mimimum = 0;
		}

		public override object Clone()
		{
			var column = (DataGridViewProgressBarColumn)base.Clone();
			column.Format = Format;
			column.Maximum = Maximum;
			column.Mimimum = Mimimum;
			return column;
		}
	}

	/// <summary>
	/// プログレスバーのセル。
	/// The bar is drawn as the content of the cell while its Tag is true (the row is a transfer
	/// target); otherwise the cell is drawn as text.
	/// </summary>
	public class DataGridViewProgressBarCell : DataGridViewTextBoxCell
	{
		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			var column = OwningColumn as DataGridViewProgressBarColumn;
			if (column != null && column.Format != null && value != null)
			{
				return string.Format(column.Format, value);
			}
			return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			var column = OwningColumn as DataGridViewProgressBarColumn;
			if (column == null || !(value is int) || !(Tag is bool) || !(bool)Tag
				|| (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}

			// Background and border as usual, then the bar and the text over it.
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
				paintParts & ~(DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ContentBackground));

			var range = Math.Max(1, column.Maximum - column.Mimimum);
			var ratio = Math.Min(1.0, Math.Max(0.0, (double)((int)value - column.Mimimum) / range));

			var frame = new Rectangle(cellBounds.X + 3, cellBounds.Y + 3, cellBounds.Width - 7, cellBounds.Height - 7);
			if (frame.Width <= 0 || frame.Height <= 0)
			{
				return;
			}

			graphics.FillRectangle(SystemBrushes.Window, frame);
			var bar = new Rectangle(frame.X, frame.Y, (int)(frame.Width * ratio), frame.Height);
			if (bar.Width > 0)
			{
				using (var brush = new SolidBrush(Color.FromArgb(6, 176, 37)))
				{
					graphics.FillRectangle(brush, bar);
				}
			}
			graphics.DrawRectangle(SystemPens.ControlDark, frame);

			if (formattedValue != null)
			{
				TextRenderer.DrawText(graphics, formattedValue.ToString(), cellStyle.Font, frame, Color.Black,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
		}
	}
}
