/*
 * Describes a scrolling-picture source. It holds the picture file name in the inherited name
 * field, the scroll speed in pixels per frame, the direction and a background color. Constructors
 * without scroll values apply the defaults, and the others take the values as given.
 * EqualScrollParameters and the hex color string let callers compare these settings and pass them
 * on.
 */
using System;
using System.Drawing;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	internal class ScrollPictureSource : SourceFile
	{
		[System.Runtime.Serialization.DataMember(Order = 101)]
		public int MovingPixelsPerFrame;

		[System.Runtime.Serialization.DataMember(Order = 102)]
		public ScrollDirection Direction;

		[System.Runtime.Serialization.DataMember(Order = 104)]
		public Color BackgroundColor;

		private ScrollPictureSource()
		{
			this.Type = ContentsType.ScrollPicture;
			this.SetDefaultScrollParameter();
		}

		public ScrollPictureSource(int newId) : base(newId)
		{
			this.Type = ContentsType.ScrollPicture;
			this.SetDefaultScrollParameter();
		}

		public ScrollPictureSource(int newId, string sourcePictureFilename, int scrollSpeed, Color backColor, ScrollDirection direction) : base(newId)
		{
			this.Type = ContentsType.ScrollPicture;
			// Title keeps the base default, and Duration stays at the -1 set by SourceFile(int).
			this.name = sourcePictureFilename;
			this.MovingPixelsPerFrame = scrollSpeed;
			this.BackgroundColor = backColor;
			this.Direction = direction;
		}

		/// <summary>
		/// Uses the base parameterless constructor, so the id is -1.
		/// </summary>
		public ScrollPictureSource(string sourcePictureFilename, int scrollSpeed, Color backColor, ScrollDirection direction)
		{
			this.Type = ContentsType.ScrollPicture;
			this.name = sourcePictureFilename;
			this.MovingPixelsPerFrame = scrollSpeed;
			this.BackgroundColor = backColor;
			this.Direction = direction;
		}

		/// <summary>
		/// Defaults are 4 pixels per frame, right to left, on black.
		/// </summary>
		public void SetDefaultScrollParameter()
		{
			this.MovingPixelsPerFrame = 4;
			this.Direction = ScrollDirection.RightToLeft;
			this.BackgroundColor = Color.Black;
		}

		public bool EqualScrollParameters(ScrollPictureSource other)
		{
			// Compares file name, direction, speed and color, but not id or title.
			return this.name.Equals(other.name) && this.Direction == other.Direction && this.MovingPixelsPerFrame == other.MovingPixelsPerFrame && this.BackgroundColor.Equals(other.BackgroundColor);
		}

		public string GetBackgroundColorHexString()
		{
			// Red, green and blue are written as two uppercase hex digits each, with alpha
			// dropped: (255,128,0) gives FF8000.
			return string.Format("{0:X2}{1:X2}{2:X2}", this.BackgroundColor.R, this.BackgroundColor.G, this.BackgroundColor.B);
		}
	}
}
