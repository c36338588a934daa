/*
 * Every type except Audio counts as having a picture, and only Picture and WebPage count as still
 * images.
 */
namespace media_transporter2.DataStructure
{
	public class ContentsTypeChecker
	{
		public static bool HasPicture(ContentsType t)
		{
			return ( t != ContentsType.Audio );
		}

		public static bool IsStillImage(ContentsType t)
		{
			if (t == ContentsType.Picture || t == ContentsType.WebPage)
				return true;
			else
				return false;
		}
	}
}
