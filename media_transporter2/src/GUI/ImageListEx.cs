/*
 * Builds the list of selectable screen layouts from the files in a layout folder under the
 * executable's directory. GetLayerLayoutData lists those files in sorted order and parses each
 * name into an id, a size and a landscape or portrait direction. Files whose names don't parse are
 * skipped. Each accepted file goes to CreateImage.SetImageList together with the record's info
 * list and the project. ReadLayoutData deserializes a file's list of ScreenLayout objects, and
 * Get_ResolutionText turns a size into a display label. IconImageList and PicImageList hold four
 * image collections each, one per resolution and direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.IO;
using media_transporter2.Properties;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Four ImageLists; the W lists take their image size from Settings Width_Size and the H lists
    /// from Height_Size.
    /// </summary>
    public class IconImageList
    {
        public ImageList FullHD_W;
        public ImageList FullHD_H;
        public ImageList HalfHD_W;
        public ImageList HalfHD_H;

        public IconImageList()
        {
            FullHD_W = new ImageList();
            FullHD_W.ImageSize = Settings.Default.Width_Size;

            FullHD_H = new ImageList();
            FullHD_H.ImageSize = Settings.Default.Height_Size;

            HalfHD_W = new ImageList();
            HalfHD_W.ImageSize = Settings.Default.Width_Size;

            HalfHD_H = new ImageList();
            HalfHD_H.ImageSize = Settings.Default.Height_Size;
        }
    }
    /// <summary>
    /// Four plain image lists matching the IconImageList groups; each starts empty.
    /// </summary>
    public class PicImageList
    {
        public List<Image> FullHD_W;
        public List<Image> FullHD_H;
        public List<Image> HalfHD_W;
        public List<Image> HalfHD_H;

        public PicImageList()
        {
            FullHD_W = new List<Image>();
            FullHD_H = new List<Image>();
            HalfHD_W = new List<Image>();
            HalfHD_H = new List<Image>();
        }
    }

    public class LayerLayoutDataMgr
    {
        /// <summary>
        ///  Layout情報とプレビュー用イメージの生成
        /// </summary>
        public static List<LayerLayoutData> GetLayerLayoutData(Project project)
        {
            // The result holds one entry per accepted file, in the same order as the sorted file
            // list.
            List<LayerLayoutData> dataList = new List<LayerLayoutData>();

            // Files come in name order, as NTFS lists them: Dialog_CreateProgram takes entries
            // 2k and 2k+1 as the landscape and portrait layouts of one resolution.
            foreach (string fileName in GetDataFiles())
            {
                // ファイル名からレイアウト情報を割り出す
                LayerLayoutData data = new LayerLayoutData();
                // A record whose name fails to parse may already have some fields set, but it is
                // dropped here, so those values never reach the caller.
                if (AnalyzeFileName(fileName, data))
                {
                    CreateImage.SetImageList(fileName, data.layoutInfoList, project);
                    dataList.Add(data);
                }
            }
            return dataList;
        }

        #region LO
        private static List<string> GetDataFiles()
        {
            //探索するパス（実行ファイルのフォルダ配下のレイアウトフォルダ）
            string directoryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\" + Settings.Default.LayoutXML_DIR;

            // 指定したディレクトリ内のファイルを返します。
            IEnumerable<string> ite_StrList = Directory.GetFiles(directoryPath);
            // The sort is ordinal and ignores case, so it compares text rather than numbers:
            // "10_..." comes before "2_...".
            return ite_StrList.OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList();
        }
        #endregion

        #region 解析
        /// <summary>
        ///  ファイル名 0 = id, 1 = WxH, 2 = direction
        /// </summary>
        private static bool AnalyzeFileName(string fileName, LayerLayoutData data)
        {
            // This stays at -1 unless every check below passes, so any failure returns false.
            int err = -1;
            // Only the file name is split, without its folder, so underscores in the path don't
            // count. For example, "3_1920x1080_W.xml" gives "3", "1920x1080" and "W.xml".
            string[] fileNameParts = Path.GetFileName(fileName).Split('_');


            //フォーマットのチェック
            if (fileNameParts.Count() == 3)
            {
                string idStr = fileNameParts[0];
                string sizeStr = fileNameParts[1];
                string directionStr = fileNameParts[2];

                // The separator is a lowercase 'x' only; "1920X1080" gives one part and the file
                // is rejected.
                string[] sizeString = sizeStr.Split('x');
                if (sizeString.Count() == 2)
                {
                    // The direction is checked by its first letter only, so the extension that
                    // stays on the last part doesn't matter.
                    bool directionOk = true;
                    // 横か縦か
                    if (directionStr.StartsWith("W"))
                    {
                        data.direction = LayoutDirection.Width;
                    }
                    else if (directionStr.StartsWith("H"))
                    {
                        data.direction = LayoutDirection.Height;
                    }
                    else
                        directionOk = false;


                    // The id must be a whole integer; a name such as "a_1920x1080_W" fails here.
                    if (directionOk && int.TryParse(idStr, out data.id))
                    {
                        bool sizeOk;
                        // For a W file the size reads as width x height. For an H file the two
                        // numbers are swapped, so "3_1920x1080_H" gives width 1080 and height
                        // 1920.
                        if (data.direction == LayoutDirection.Width)
                        {
                            sizeOk = int.TryParse(sizeString[0], out data.width)
                                && int.TryParse(sizeString[1], out data.height);
                        }
                        else
                        {
                            sizeOk = int.TryParse(sizeString[1], out data.width)
                                && int.TryParse(sizeString[0], out data.height);
                        }
                        if (sizeOk)
                            err = 0;
                    }
                }
            }

            if (err < 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// データ読み込み
        /// </summary>
        public static List<ScreenLayout> ReadLayoutData(string fileName)
        {
            // The file must hold a DataContract-serialized List of ScreenLayout at its root; any
            // other content makes ReadObject throw.
            DataContractSerializer serializer = new DataContractSerializer(typeof(List<ScreenLayout>));


            XmlReader reader = XmlReader.Create(fileName);


            List<ScreenLayout> layoutData = (List<ScreenLayout>)serializer.ReadObject(reader);

            reader.Close();

            return layoutData;
        }

        #region 解像度表記を修正
        /// <summary>
        /// Only exact width and height pairs get a named label, such as 1920x1080 giving
        /// "Full-HD(1920x1080)". Any other size, such as 1366x768, falls to the plain "1366x768"
        /// form.
        /// </summary>
        public static string Get_ResolutionText(Size size)
        {
            if ((size.Width == 1920) && (size.Height == 1080))
            {
                return string.Format("Full-HD({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1600) && (size.Height == 1200))
            {
                return string.Format("UXGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1600) && (size.Height == 1024))
            {
                return string.Format("WSXGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1600) && (size.Height == 900))
            {
                return string.Format("HD+({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1360) && (size.Height == 768))
            {
                return string.Format("FWXGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1280) && (size.Height == 1024))
            {
                return string.Format("SXGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1280) && (size.Height == 768))
            {
                return string.Format("WXGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1280) && (size.Height == 720))
            {
                return string.Format("720p({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 1024) && (size.Height == 768))
            {
                return string.Format("XGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 800) && (size.Height == 600))
            {
                return string.Format("SVGA({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 720) && (size.Height == 480))
            {
                return string.Format("480p({0}x{1})", size.Width, size.Height);
            }
            else if ((size.Width == 640) && (size.Height == 480))
            {
                return string.Format("VGA({0}x{1})", size.Width, size.Height);
            }
            else
            {
                return string.Format("{0}x{1}", size.Width, size.Height);
            }
        }

        #endregion

    }

    /// <summary>
    /// One parsed layout file. Its width and height are already oriented for the direction, and its
    /// info list is passed to CreateImage.SetImageList.
    /// </summary>
    public class LayerLayoutData
    {
        public int id;
        public int width;
        public int height;
        public LayoutDirection direction;
        public List<LayerLayoutInfo> layoutInfoList;
        public LayerLayoutData()
        {
            id = 0;
            width = 0;
            height = 0;
            direction = LayoutDirection.Width;
            layoutInfoList = new List<LayerLayoutInfo>();
        }
    }

    /// <summary>
    /// Pairs a ScreenLayout with its image.
    /// </summary>
    [Serializable]
    public class LayerLayoutInfo
    {
        public ScreenLayout layout;
        public Image image;
        public LayerLayoutInfo()
        {

        }

        /// <summary>
        /// DeepCopy
        /// </summary>
        public LayerLayoutInfo DeepCopy()
        {
            LayerLayoutInfo result = new LayerLayoutInfo();
            if (layout != null)
            {
                // 一時ストリーム
                using (MemoryStream ms = new MemoryStream())
                {
                    // 直列化
                    DataContractSerializer serializer = new DataContractSerializer(typeof(ScreenLayout));
                    // Writing the layout to a stream and reading it back builds a new object
                    // graph. This relies on ScreenLayout being serializable by
                    // DataContractSerializer.
                    serializer.WriteObject(ms, layout);
                    // The stream has to be rewound after writing, or ReadObject would start at its
                    // end.
                    ms.Position = 0;

                    //逆直列化で True Copy を作成
                    result.layout = (ScreenLayout)serializer.ReadObject(ms);
                }
            }
            if (image != null)
            {
                // Image.Clone makes a separate Image, so disposing one copy's image does not
                // dispose the other's.
                result.image = (Image)image.Clone();
            }

            return result;
        }
    }
}
