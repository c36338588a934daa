/*
 * Reads screen layouts from a file and pairs each one with the image the project's layout image
 * manager holds for it, adding the pairs to a list the caller supplies. It also draws preview
 * bitmaps at one tenth of a layout's size, with one colored rectangle per drawn layer. Colors come
 * from a shared 1-based layer number through GetLayoutColor, so each layer's preview rectangle and
 * its icon get the same color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
	/// <summary>
	/// Imageì«Ç›çûÇ›ÉNÉâÉX
	/// </summary>
	public  class CreateImage {
		
		/// <summary>
		/// ZbgFBĤíÔ
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="infoList"></param>
		/// <param name="project"></param>
		public static void SetImageList( string fileName, List<LayerLayoutInfo> infoList, Project project ) {
			// BMPâÊëúê∂ê¨
			CreateBMPImageList( fileName, infoList, project );
		}
		
		/// <summary>
		/// BMPâÊëúê∂ê¨
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="infoList"></param>
		/// <param name="project"></param>
		private static void CreateBMPImageList( string fileName, List<LayerLayoutInfo> infoList, Project project)
		{
			// Layouts are appended in the order they are read, after any entries the list already
			// has.
			foreach(var sl in LayerLayoutDataMgr.ReadLayoutData( fileName )) {
				var info = new LayerLayoutInfo();
				info.layout = sl;
				info.image	= project.LayoutImageMgr.GetImage(sl);
				
				infoList.Add(info);
				// The break comes after Add, so without multi-layer support exactly the first
				// layout is kept.
				if(!project.Config.MultiLayerSupport) break;
			}
		}
		
		/// <summary>
		/// îâÊëúê∂ê¨
		/// </summary>
		/// <param name="sl"></param>
		/// <param name="isPreview"></param>
		/// <returns></returns>
		public static Bitmap CreateBMPImage( ScreenLayout sl, bool isPreview ) {
			// The layer number starts at 1. Disabled layers still use up a number, but audio
			// layers do not.
			int colorNum = 1;
			// Integer division scales the canvas down, so a 1920x1080 layout gives a 192x108
			// bitmap.
			Bitmap layerImage = new Bitmap(sl.Width / 10, sl.Height / 10);
			foreach(var layer in sl.Layers) {
				if (!layer.Enabled) {
					++colorNum;
					continue;
				}
				
				if((layer.SupportedContentsTypes & ContentsLayerTypeFlags.Audio)!=0) {
					continue;
				}
				
				decimal X32 = (decimal)layer.StartPosX;
				decimal Y32 = (decimal)layer.StartPosY;
				decimal W32 = (decimal)layer.Width;
				decimal H32 = (decimal)layer.Height;
				// Positive coordinates are divided by ten and rounded to even, so 1925 becomes
				// 192.5 and then 192. Zero or smaller values are used unscaled.
				decimal X = X32>0 ? Math.Round(X32 / 10) : X32;
				decimal Y = Y32>0 ? Math.Round(Y32 / 10) : Y32;
				decimal W = Math.Round(W32 / 10);
				decimal H = Math.Round(H32 / 10);
				Brush brush  = null;
				Graphics g = null;
				try {
					brush = new SolidBrush(GetLayoutColor(colorNum));
					g = Graphics.FromImage(layerImage);
					// ëSîwåiìhÇËÇ¬Ç‘Çµ
					g.FillRectangle(brush, (int)X, (int)Y, (int)W, (int)H);
					
					// OBåüèoÇ≈è¡Ç¶ÇƒÇ¢ÇÈÇÃÇ≈ÉvÉåÉrÉÖÅ[éûÇ…ï`âÊ
					if(isPreview) {
						// ï∂éöêF1
						string layerText = string.Format( Resources.ProgramCtrl_Layer, colorNum.ToString() );
						// ÉtÉHÉìÉg1
						Font font1 = new Font("MS UI Gothic", 48);
	
						//ï∂éöÇÃïùÇ∆çÇÇ≥ÇïÑ®å†ÇÃå¸è„ÇÃÇΩÇﬂÇåvë™ÇµÇƒÇ®Ç≠
						var strSize = TextRenderer.MeasureText(layerText, font1);
	
						//ï∂éöÅ©ÇíÜâõê^íÜÇ…ï`âÊÇ∑ÇÈÇΩÇﬂÇÃç¿ïWåvë™
						int layer_sx = (int)X + (int)W / 2 - strSize.Width / 2;
						// The label is centered in the rectangle. With X=10, W=100 and a text
						// width of 80, the label starts at 10+50-40=20.
						int layer_sy = (int)Y + (int)H / 2 - strSize.Height / 2;
						//ëSîwåi≤OdÏâÊ
						g.DrawString( layerText, font1, Brushes.Black, layer_sx, layer_sy);
					}
				} finally {
					// The finally block disposes the brush and graphics even if drawing throws.
					// The null checks cover a failure before they were assigned.
					if (brush != null) {
						brush.Dispose();
					}
					if (g != null) {
						g.Dispose();
					}
				}
				
				++colorNum;
			}
			
			return layerImage;
		}

		/// <summary>
		/// Returns a 10x10 square filled with the layer's preview color.
		/// </summary>
		public static Bitmap CreateLayouIcon( int colorNum ) {
			int sz = 10;
			// sz x sz px
			Bitmap layerImage = new Bitmap(sz,sz);
			
			Brush brush = new SolidBrush(GetLayoutColor(colorNum));
			
			//BackColorì«Ç›çûÇ›
			Graphics g = Graphics.FromImage(layerImage);
			
			//ëSîwåi≤Ç≈ìhÇËÇ¬Ç‘Çµ
			g.FillRectangle(brush , 0, 0, sz,sz);
			
			//è¡ãé
			brush.Dispose();
			g.Dispose();
			return layerImage;
		}
		/// <summary>
		/// Numbers 1 to 4 give distinct colors. Any other number, including 0, gives gray.
		/// </summary>
		public static Color GetLayoutColor(int num) {
			switch(num) {
				case 1:
					return Color.LightSkyBlue;
				case 2:
					return Color.Violet;
				case 3:
					return Color.GreenYellow;
				case 4:
					return Color.SandyBrown;
				default:
					return Color.Gray;
			}
		}
	}
}
