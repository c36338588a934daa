/*
 * Links a source ID to the contents record used for a layer and to a playback time; ContentsId
 * starts at 0, which DetachContents treats as nothing attached because contents IDs start at 1.
 */
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class ContentsMap
	{
		[System.Runtime.Serialization.DataMember(Order=1)]
		public int SourceFileId;	// 原稿ID

		[System.Runtime.Serialization.DataMember(Order=2)]
		public int ContentsId;		// レイヤ配置の際―の実体ファイル

		[System.Runtime.Serialization.DataMember(Order=3)]
		public int PlaybackTime;		// 再生時間

		public ContentsMap(int sdid)
		{
			this.SourceFileId = sdid;
			this.ContentsId = 0;
			this.PlaybackTime = 0;
		}
		public ContentsMap(int sfid, int playbackTime)
		{
			this.SourceFileId = sfid;
			this.ContentsId = 0;
			this.PlaybackTime = playbackTime;
		}
	}
}
