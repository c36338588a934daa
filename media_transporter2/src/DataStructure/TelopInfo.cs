/*
 * Describes moving text: its content, font, pixels-per-frame speed, direction and colours, saved
 * to and loaded from indented XML through DataContractSerializer. CreateBitmap ties the parts
 * together. It loads the XML, measures the text at the requested height, fills a bitmap of that
 * width with the background colour, draws the text, and saves the bitmap next to the source file.
 * The scroll helpers map speeds to and from three preset levels read from application settings.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace media_transporter2.DataStructure
{
    //! Telop information.
    [DataContract]
    class TelopInfo
    {
        [DataMember(Order=10)]
        public string Text;

        [DataMember(Order = 20)]
        public string FontName;

        [DataMember(Order = 21)]
        public int MovingPixelsPerFrame;

        [DataMember(Order = 22)]
        public ScrollDirection Direction;

        [DataMember(Order = 23)]
        public System.Drawing.Color ForegroundColor;

        [DataMember(Order = 24)]
        public System.Drawing.Color BackgroundColor;

        //! Initialize constructor
        public TelopInfo()
        {
            Text = string.Empty;
            FontName = string.Empty;
            // A new instance starts at the middle preset, which GetScrollComboIndex maps to index
            // 1 when the settings keep low below middle and middle below high.
            MovingPixelsPerFrame = Properties.Settings.Default.ScrollSpeed_Middle; // default scroll value
            Direction = ScrollDirection.RightToLeft;
            ForegroundColor = System.Drawing.Color.White;
            BackgroundColor = System.Drawing.Color.Black;
        }

        //! Get filename of telop file by source id.
        /*!
         * \par It should not be managed strictly because source file is merged telop file eventually.
         * \return filename of telop file.
         */
        public static string GetTeropFilenameBySourceId(int sfid)
        {
            // Pads the id to six digits, so 42 gives telop000042.xml, while ids above 999999
            // simply use more digits.
            return string.Format("telop{0:D6}.xml", sfid);
        }

        //! Load telop information from xml file.
        /*!
         * \param filename The filename of telop xml file.
         * \return TelopInfo instance.
         */
        public static TelopInfo LoadFromFile(string filename)
        {
            // Any failure, such as a missing file or unreadable XML, is written to the console and
            // returned as null, so callers must test for null as CreateBitmap does.
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(TelopInfo));
                    return (TelopInfo)serializer.ReadObject(fs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.ToString());
                return null;
            }
        }

        //! Save this telop info to an xml file.
        /*!
         * \param filename filename
         */
        public void SaveToFile(string filename)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(TelopInfo));
            using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate))
            {
                // OpenOrCreate does not truncate, so without this a shorter new XML would leave
                // bytes of an older, longer file after it.
                fs.SetLength(0);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(fs, settings))
                {
                    serializer.WriteObject(writer, this);
                    writer.Flush();
                }
            }
        }


        /// <summary>
        /// Makes a pixel-sized font whose line spacing, rather than em size, fills iHeight, using
        /// em size = iHeight × em height / line spacing. It returns null when the family or the
        /// font cannot be created.
        /// </summary>
        private static System.Drawing.Font GetFont(TelopInfo telpInfo, int iHeight)
        {
            System.Drawing.Font font = null;
            System.Drawing.FontFamily fontFamily = null;

            try
            {
                fontFamily = new System.Drawing.FontFamily(telpInfo.FontName);
                // A zero line spacing would divide by zero, so in that case the height is used as
                // the em size unchanged.
                if (fontFamily.GetLineSpacing(System.Drawing.FontStyle.Regular) != 0)
                {
                    // This is integer division: height 100, em height 2048 and line spacing 2355
                    // give 204800 / 2355 = 86 pixels.
                    int iFontHeight = iHeight * fontFamily.GetEmHeight(System.Drawing.FontStyle.Regular) / fontFamily.GetLineSpacing(System.Drawing.FontStyle.Regular);
                    font = new System.Drawing.Font(telpInfo.FontName, iFontHeight, System.Drawing.GraphicsUnit.Pixel);
                }
                else
                {
                    font = new System.Drawing.Font(telpInfo.FontName, iHeight, System.Drawing.GraphicsUnit.Pixel);
                }
            }
            catch (Exception) { }

            // The family is disposed whether or not a font was built.
            if (fontFamily != null)
            {
                fontFamily.Dispose();
                fontFamily = null;
            }
            return font;
        }

        /// <summary>
        /// Returns the pixel width the text needs at this height, or -1 when no font can be made.
        /// It measures inside a box of iHeight × 600 pixels, so height 40 gives a box 24000 wide,
        /// and the measurement is bounded by that box.
        /// </summary>
        private static int GetImageWith_From_String(TelopInfo telopinfo, int iHeight)
        {
            // アンチエイリアスのために横2倍のサイズで散画
            int image_width = iHeight * 300 * 2;
            // This bitmap only supplies a Graphics for measuring, and nothing is drawn on it.
            System.Drawing.Bitmap Im = new System.Drawing.Bitmap(image_width, iHeight);
            System.Drawing.Graphics Graph = System.Drawing.Graphics.FromImage(Im);
            
            System.Drawing.Font font = GetFont(telopinfo, iHeight);
            if (font == null)
            {
                Graph.Dispose();
                Im.Dispose();
                return -1;
            }

            System.Drawing.SizeF size = new System.Drawing.SizeF();

            System.Drawing.SizeF layout_size = new System.Drawing.SizeF(image_width, iHeight);


            // 取得した文字列描画に必要なピクセル数を返す関数
            size = Graph.MeasureString(telopinfo.Text, font, layout_size);

            font.Dispose();
            Graph.Dispose();
            Im.Dispose();
            // Truncates and adds one so a fractional width is not cut short, so 512.7 gives 513.
            return (int)(size.Width) + 1;
        }

        /// <summary>
        /// Draws anti-aliased text into the visible clip rectangle, which on a bitmap's Graphics is
        /// the whole image. The text therefore starts at the top-left and wraps at the right edge.
        /// </summary>
        private static void DrawString2HCenter(System.Drawing.Graphics g, string str, System.Drawing.Font font, System.Drawing.SolidBrush sb, int x, int y)
        {
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.DrawString(str, font, sb, g.VisibleClipBounds);
        }

        //! Create telop bitmap.
        /*!
         * \param filename Telop info (xml file name).
         * \param pixelHeight Height of bitmap.
         * \return true if success.
         */
        public static bool CreateBitmap(string filename, int pixelHeight)
        {
            // read filename
            TelopInfo Info = LoadFromFile(filename);
            // A missing or unreadable XML file ends the process here with false.
            if (Info == null)
            {
                return false;
            }

            // get width
            int iWidth = GetImageWith_From_String(Info, pixelHeight);
            // -1 means no font could be made from FontName.
            if (iWidth < 0)
            {
                return false;
            }

            using (System.Drawing.Bitmap img = new System.Drawing.Bitmap(iWidth, pixelHeight))
            {
                using (System.Drawing.Graphics picture = System.Drawing.Graphics.FromImage(img))
                {
                    picture.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    System.Drawing.SolidBrush stringBrush = new System.Drawing.SolidBrush(Info.ForegroundColor);//通常色
                    System.Drawing.SolidBrush BaseBrush = new System.Drawing.SolidBrush(Info.BackgroundColor);       //背景色

                    // 背景色をBaseBrushで塗る
                    picture.FillRectangle(BaseBrush, 0, 0,
                                         img.Width, img.Height);

                    // A new font is built because the one used for measuring was disposed inside
                    // GetImageWith_From_String.
                    using (System.Drawing.Font font = GetFont(Info, pixelHeight))
                    {
                        DrawString2HCenter(picture, Info.Text, font, stringBrush, iWidth, pixelHeight);
                    }



                    // The output path replaces ".telop" with ".bmp", so news.telop becomes
                    // news.bmp, and a failed save is reported as false.
                    try
                    {
                        // savefile
                        img.Save(filename.Replace(".telop", ".bmp"));
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //! Convert preset index to speed.
        /*!
         * \param index preset index in ComboBox
         * \return Speed (pixel per frame)
         */
        public static int GetScrollSpeed(int index)
        {
            // Maps combo indexes 0, 1 and 2 to the high, middle and low speeds from settings, and
            // any other index falls back to middle.
            switch (index)
            {
                case 0:
                    return Properties.Settings.Default.ScrollSpeed_High;
                case 1:
                    return Properties.Settings.Default.ScrollSpeed_Middle;
                case 2:
                    return Properties.Settings.Default.ScrollSpeed_Low;
                default:
                    return Properties.Settings.Default.ScrollSpeed_Middle;
            }
        }

        //! Convert speed to preset index.
        /*!
         * \param speed Speed (pixel par frame)
         * \return Index of preset combobox;
         */
        public static int GetScrollComboIndex(int speed)
        {
            // Reverses GetScrollSpeed using thresholds, so speeds in between map to index 1. For
            // example, with low 2 and high 8, speed 10 gives 0, 5 gives 1 and 1 gives 2.
            if (speed >= Properties.Settings.Default.ScrollSpeed_High)
            {
                return 0;
            }
            else if (speed <= Properties.Settings.Default.ScrollSpeed_Low)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

        //! Convert speed to human-readable text.
        /*!
         * \param speed Speed (pixel par frame)
         * \return Human-readable text
         */
        public static string GetScrollSpeedText(int speed)
        {
            // Uses the same comparisons as GetScrollComboIndex, so the text always matches the
            // index chosen for a speed.
            if (speed >= Properties.Settings.Default.ScrollSpeed_High)
            {
                return Properties.Resources.Telop_Speed_High;
            }
            else if (speed <= Properties.Settings.Default.ScrollSpeed_Low)
            {
                return Properties.Resources.Telop_Speed_Low;
            }
            else
            {
                return Properties.Resources.Telop_Speed_Medium;
            }

        }
    }
}
