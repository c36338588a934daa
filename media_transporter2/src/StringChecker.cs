/*
 * Measures text against a pixel box. Get_OverNum removes characters from the end until the GDI+
 * MeasureString width fits, and returns how many it removed. GetMaximumFontSize raises the font
 * size in 2-point steps from 12 until the height from TextRenderer reaches the box height. Each
 * method makes its own scratch bitmap and Graphics and disposes them before returning.
 */
using System.Drawing;
using System.Windows.Forms;

namespace media_transporter2
{
    class StringChecker
    {
        //文字列が制限範囲を超えているかチェックし
        //超過文字数を返す
        public static int  Get_OverNum(string text, Font font, Size targetSize)
        {
            int overnum = 0;
            Bitmap bitmap = new Bitmap(targetSize.Width, targetSize.Height);
            Graphics g = Graphics.FromImage(bitmap);
            SizeF size = g.MeasureString(text, font);

            // For example, if a 10-character text is too wide, the loop measures the first 9
            // characters, then the first 8, and so on until one fits, and returns that count.
            while (size.Width > targetSize.Width)
            {
                overnum++;
                // Each pass cuts from the original text, not from the previous shortened string.
                string removetext = text.Substring(0, text.Length - overnum);
                size = g.MeasureString(removetext, font);
            }
            g.Dispose();
            bitmap.Dispose();
            return overnum;
        }

        public static Size GetFontImageSize(string txt, Font font)
        {
            // TextRenderer measurement (GDI) can differ from the GDI+ MeasureString used by
            // Get_OverNum.
            return TextRenderer.MeasureText(txt, font);
        }

        //文字列表示に最良のフォントサイズを取得する。
        public static int GetMaximumFontSize(string fontStyle, Size size, string str)
        {
            int fontHeihgt = 12;

            Graphics graphics = null;
            Bitmap bitmap = null;

            try
            {
                bitmap = new Bitmap(size.Width, size.Height);
                graphics = Graphics.FromImage(bitmap);

                if (graphics != null)
                {
                    while (true)
                    {
                        Font font = new Font(fontStyle, fontHeihgt);
                        System.Windows.Forms.TextRenderer.DrawText(graphics, str, font, new Point(0, 0), Color.Black);
                        Size textSize = System.Windows.Forms.TextRenderer.MeasureText(graphics, str, font);

                        // The loop exits at the first size whose measured height is at least the
                        // box height, and that size is returned.
                        if (textSize.Height >= size.Height)
                        {
                            break;
                        }

                        fontHeihgt += 2;
                    }
                }

            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }

                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }

            return fontHeihgt;
        }


    }
}
