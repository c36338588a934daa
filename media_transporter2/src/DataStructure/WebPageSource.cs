/*
 * Content source for a web page: a SourceFile of type WebPage whose inherited name field holds the
 * URL, with an UpdateInterval saved alongside the base data through the data contract.
 */
using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
	[DataContract]
	class WebPageSource : SourceFile
	{
		/// <summary>
		/// Set to 0 by each constructor shown.
		/// </summary>
		[DataMember(Order = 101)]
		public uint UpdateInterval;

		/// <summary>
		/// デフォルトコンストラクタとでも言おうか。
		/// </summary>
		public WebPageSource() {
			this.Type = ContentsType.WebPage;
			this.UpdateInterval = 0;
		}

		public WebPageSource(int newId) : base(newId) {
			this.Type = ContentsType.WebPage;
			this.UpdateInterval = 0;
		}

		public WebPageSource(int newId, string url) : base(newId) {
			this.Type = ContentsType.WebPage;
			this.UpdateInterval = 0;
			this.name = url;
		}

		/// <summary>
		/// URL情報の比較
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public bool EqualUrl(string url) {
			// Exact, case-sensitive ordinal match against the whole stored URL.
			return this.name.Equals(url);
		}

		/// <summary>
		/// URL情報の比較
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		public bool EqualUrl(WebPageSource target) {
			return this.name.Equals(target.name);
		}

		/// <summary>
		/// サポートされていない
		/// </summary>
		/// <param name="dirname"></param>
		/// <returns></returns>
		public override bool ReplaceSourceDirectory(string dirname) {
			// Always false; the stored URL is left unchanged.
			return false;
		}
	}
}
