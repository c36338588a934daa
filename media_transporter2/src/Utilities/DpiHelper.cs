/*
 * Holds the display DPI the application sets and scales bitmaps by its ratio to 96.
 */
using System.Drawing;

namespace media_transporter2.Utilities
{
   public static class DpiHelper
    {
        private static int _dpi = 96;

        public static float DpiScale
        {
		    // Example: Dpi 144 gives 1.5; the default 96 gives 1.
		    get { return _dpi / 96f;}
	    }
        public static int Dpi
        {
            get { return _dpi; }
            set { _dpi = value; }
        }


        /// <summary>
        /// Returns a new bitmap owned by the caller and leaves the original untouched. Example at
        /// scale 1.5: 100×40 becomes 150×60, and the int casts drop fractions.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap bmpOrigin)
        {
            Bitmap img_orign = bmpOrigin;
            int width = (int)(img_orign.Width * DpiHelper.DpiScale);
            int height = (int)(img_orign.Height * DpiHelper.DpiScale);

            Bitmap resizeBmp = new Bitmap(width, height); //　リサイズ後のイメージ
            Graphics g = Graphics.FromImage(resizeBmp);

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(img_orign, 0, 0, width, height);
            g.Dispose();

            return resizeBmp;
        }
    }
}
