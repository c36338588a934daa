/*
 * Lazily creates and caches layout preview images keyed by ScreenLayout and tab icons keyed by
 * layer number. Each image is built through CreateImage on first request, and the same Image
 * instance is returned afterwards. Callers do not own the returned images: Dispose releases every
 * cached one.
 */
using System.Collections.Generic;
using media_transporter2.GUI;
using System.Drawing;

namespace media_transporter2.DataStructure
{
    /// <summary>
    /// 配置情報を表す画像を管理する
    /// Disposeで使用している画像をすべて開放する
    /// </summary>
    public class LayoutImageManager
    {
        // これっぽっちしか無いので個別にImageにせず直接持たせてしまう
        public Dictionary<ScreenLayout, Image> LayoutImageList;
        // レイヤー情報（番号）に対応するタブアイコンを提供する
        public Dictionary<int, Image> LayoutTabIconList;
        public LayoutImageManager()
        {
            LayoutImageList = new Dictionary<ScreenLayout,Image>();
            LayoutTabIconList = new Dictionary<int,Image>();
        }
        /// <summary>
        /// レイアウトに該当する画像を返す。
        /// 存在しないときは作ってから返す。
        /// </summary>
        /// <returns></returns>
        public Image GetImage(ScreenLayout layout)
        {
            // A miss builds the image once. Later calls with an equal layout return the cached
            // instance, so the lookup depends on ScreenLayout's equality.
            if (!LayoutImageList.ContainsKey(layout))
            {
                var image = CreateImage.CreateBMPImage(layout, false);
                LayoutImageList.Add(layout, image);
            }
            return LayoutImageList[layout];
        }
        /// <summary>
        /// レイヤー情報(1,2,3...)を受け取ってタブアイコンを返す。
        /// </summary>
        /// <param name="layerNum"></param>
        /// <returns></returns>
        public Image GetIconImage(int layerNum)
        {
            // Any layer number is accepted, and each distinct number gets its own icon, built
            // once.
            if (!LayoutTabIconList.ContainsKey(layerNum))
            {
                var image = CreateImage.CreateLayouIcon(layerNum);
                LayoutTabIconList.Add(layerNum, image);
            }
            return LayoutTabIconList[layerNum];
        }

        /// <summary>
        /// Imageオブジェクトが占有しているリソースを開放する
        /// </summary>
        public void Dispose()
        {
            // Null values are skipped. The dictionaries keep their entries after disposal.
            if (LayoutImageList != null) 
            {
                foreach (KeyValuePair<ScreenLayout, Image> pair in LayoutImageList) 
                {
                    if(pair.Value != null)
                        pair.Value.Dispose();
                }
            }
            if (LayoutTabIconList != null) 
            {
                foreach (KeyValuePair<int, Image> pair in LayoutTabIconList) 
                {
                    if (pair.Value != null) 
                        pair.Value.Dispose();
                }
            }
        }
    }
}
