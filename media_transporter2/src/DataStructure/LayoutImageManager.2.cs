/*
 * Lazily creates and caches layout preview images and layer tab icons, so each layout or layer
 * number is drawn once and then reused. The cached images are handed to callers as they are.
 * Dispose releases every cached image, so images returned earlier must not be used after it.
 */
using System.Collections.Generic;
using System.Drawing;
namespace media_transporter2.DataStructure
{
	public class LayoutImageManager
	{
		public Dictionary<ScreenLayout, Image> LayoutImageList;
		public Dictionary<int, Image> LayoutTabIconList;

		public LayoutImageManager()
		{
			this.LayoutImageList = new Dictionary<ScreenLayout, Image>();
			this.LayoutTabIconList = new Dictionary<int, Image>();
		}

		public Image GetImage(ScreenLayout layout)
		{
			// Built on first request with CreateBMPImage and kept for later calls.
			if (!this.LayoutImageList.ContainsKey(layout))
			{
				Image value = media_transporter2.GUI.CreateImage.CreateBMPImage(layout, false);
				this.LayoutImageList.Add(layout, value);
			}
			return this.LayoutImageList[layout];
		}

		public Image GetIconImage(int layerNum)
		{
			// Icons are cached per layer number.
			if (!this.LayoutTabIconList.ContainsKey(layerNum))
			{
				Image value = media_transporter2.GUI.CreateImage.CreateLayouIcon(layerNum);
				this.LayoutTabIconList.Add(layerNum, value);
			}
			return this.LayoutTabIconList[layerNum];
		}

		/// <summary>
		/// Skips null entries. The dictionaries themselves are not cleared.
		/// </summary>
		public void Dispose()
		{
			if (this.LayoutImageList != null)
			{
				foreach (KeyValuePair<ScreenLayout, Image> current in this.LayoutImageList)
				{
					if (current.Value != null)
					{
						current.Value.Dispose();
					}
				}
			}
			if (this.LayoutTabIconList != null)
			{
				foreach (KeyValuePair<int, Image> current2 in this.LayoutTabIconList)
				{
					if (current2.Value != null)
					{
						current2.Value.Dispose();
					}
				}
			}
		}
	}
}
