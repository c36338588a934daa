/*
 * Holds the application's user settings for background encoding, encode quality, scheduled and
 * retried transfers, the bandwidth limit, text-scroll colours and node-status refresh, marked for
 * DataContract serialization. The constructor calls ResetToDefault, so every new instance starts
 * from the defaults. DataContractSerializer does not run constructors, so members missing from
 * stored data keep their type defaults when an instance is deserialized. MaxEncodingThreads is
 * excluded from serialization and lives in the application settings instead. Its value is checked
 * against a processor count that two static helpers read once and cache for all instances.
 */
using System;
using System.Runtime.Serialization;
using System.Net.Sockets;
using System.Drawing;

namespace media_transporter2.DataStructure
{
	[DataContractAttribute]
	public class Configuration
	{
        /// <summary>
        /// Cached core count shared by all instances; 0 means GetNumberOfProcessors has not stored
        /// a value yet.
        /// </summary>
        private static int NumberOfProcessors = 0;

		/// <summary>
		/// MLモードが有効かどうか．多層対応が有効の場合に使用する
		/// </summary>
		[DataMemberAttribute]
		public bool MultiLayerSupport
		{
			get; set;
		}

		/// <summary>
		/// バックラウンドエンコードが有効か
		/// </summary>
		[DataMemberAttribute]
		public bool BackgroundEncode
		{
			get; set;
		}

		/// <summary>
		/// 静止画像のデフォルト時間
		/// </summary>
		[DataMemberAttribute]
		public int PictureDefaultPlayTime
		{
			get; set;
		}

		/// <summary>
		/// ビデオ変換品質
		/// </summary>
		[DataMemberAttribute]
		public int VideoEncodeQuality
		{
			get; set;
		}

		/// <summary>
		/// 静止画変換品質
		/// </summary>
		[DataMemberAttribute]
		public int PictureEncodeQuality
		{
			get; set;
		}

		/// <summary>
		/// テロップ変換品質
		/// </summary>
		[DataMemberAttribute]
		public int TelopEncodeQuality
		{
			get; set;
		}

		/// <summary>
		/// 変換プロセス同時起動数
		/// </summary>
		[IgnoreDataMember]
		public int MaxEncodingThreads
		{
			get {
                // A stored value below 1 or above the core count is replaced by the default and
                // written back. With 8 cores, a stored 0 or 12 both become 7, while a stored 4 is
                // returned unchanged.
                int cnt = media_transporter2.Properties.Settings.Default.MaxThreads;
                if (cnt < 1 || Configuration.GetNumberOfProcessors() < cnt)
                {
                    // 値が取得できていない場合はデフォルト値を指定
                    cnt = Configuration.GetDefaultEncodeThreads();
                    media_transporter2.Properties.Settings.Default.MaxThreads = cnt;
                }

                return cnt; 
            }
            // The setter stores any value; an out-of-range value is corrected on the next read of
            // the getter.
            set { media_transporter2.Properties.Settings.Default.MaxThreads = value; }
		}

		/// <summary>
		/// スケジュール転送が有効か
		/// </summary>
		[DataMemberAttribute]
		public bool ScheduleTransferEnable
		{
			get; set;
		}
		/// <summary>
		/// スケジュール転送の転送可能開始時刻
		/// </summary>
		[DataMemberAttribute]
		public Time ScheduleTransferStart
		{
			get; set;
		}
		/// <summary>
		/// スケジュール転送の転送可能終了時刻
		/// </summary>
		[DataMemberAttribute]
		public Time ScheduleTransferEnd
		{
			get; set;
		}

		/// <summary>
		/// 転送タイムアウト時間（秒）
		/// </summary>
		[DataMemberAttribute]
		public int TransferTimeout
		{
			get; set;
		}

		/// <summary>
		/// 転送再試行間隔（秒）
		/// </summary>
		[DataMemberAttribute]
		public int TransferRetrySeconds
		{
			get; set;
		}

		/// <summary>
		/// 転送再試行回数
		/// </summary>
		[DataMemberAttribute]
		public int TransferRetryTimes
		{
			get; set;
		}

		/// <summary>
		/// 同時転送可能数
		/// </summary>
		[DataMemberAttribute]
		public int MaxTransferSessions
		{
			get; set;
		}

		/// <summary>
		/// 壁紙転送速度制限が有効かどうか
		/// </summary>
		[DataMemberAttribute]
		public bool BandwidthLimitEnable
		{
			get; set;
		}

		/// <summary>
		/// 壁紙転送速度制限時の壁紙転送最大速度
		/// </summary>
		[DataMemberAttribute]
		public int BandwidthLimitKiloBytesPerSec
		{
			get; set;
		}

		/// <summary>
		/// 文字スクロールのデフォルトの文字列色
		/// </summary>
		[DataMemberAttribute]
		public Color TextScrollTextColor
		{
			get; set;
		}
		/// <summary>
		/// 文字スクロールのデフォルトの背景色
		/// </summary>
		[DataMemberAttribute]
		public Color TextScrollBGColor
		{
			get; set;
		}


		/// <summary>
		/// 機器ステータスの自動更新を行うかどうか
		/// </summary>
		[DataMemberAttribute]
		public bool AutoRefreshNodeStatus
		{
			get; set;
		}


		/// <summary>
		/// デフォルトの値に戻す
		/// </summary>
		public void ResetToDefault()
		{
			// MultiLayerSupport and MaxEncodingThreads are not touched here, so a reset keeps
			// their current values.
			BackgroundEncode = true;
			
			PictureDefaultPlayTime = 10;
			
			VideoEncodeQuality = 5;
			PictureEncodeQuality = 8;
			TelopEncodeQuality = 5;

			ScheduleTransferEnable = false;
			// The default window runs from 0:00 to 23:59, which allows transfers at any time of
			// day.
			ScheduleTransferStart = new Time(0,0);
			ScheduleTransferEnd = new Time(23,59);

			TransferTimeout = 60;
			TransferRetrySeconds = 60;
			TransferRetryTimes = 10;
			MaxTransferSessions = 4;
			BandwidthLimitEnable = false;
			BandwidthLimitKiloBytesPerSec = 512;

			TextScrollTextColor = Color.Black;
			TextScrollBGColor = Color.White;

			AutoRefreshNodeStatus = true;
		}

		public Configuration()
		{
			ResetToDefault();
		}

        /// <summary>
        /// 環境変数からCPUのコア数を読込む
        /// </summary>
        /// <returns>コア数</returns>
        public static int GetNumberOfProcessors()
        {
            // Cached after the first successful call, so the environment variable is read only
            // once.
            if (Configuration.NumberOfProcessors != 0)
            {
                return Configuration.NumberOfProcessors;
            }
            int cnt;
            // The variable's value is parsed as text; whether the number is positive is not
            // checked here.
            string numberOfProcessors = Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS");
            if (string.IsNullOrWhiteSpace(numberOfProcessors)
                || !int.TryParse(numberOfProcessors, out cnt))
            {
                // A missing, blank or non-numeric value falls back to one core.
                cnt = 1;// 読込めなかった時は1個にした
            }
            Configuration.NumberOfProcessors = cnt;
            return cnt;
        }

        /// <summary>
        /// 壁紙データ変換のデフォルト並列数を取得する
        /// </summary>
        /// <returns>並列数</returns>
        public static int GetDefaultEncodeThreads()
        {
            // Leaves one core free for the rest of the program: 4 cores give 3 threads, while 1
            // core still gives 1.
            int cnt = Configuration.GetNumberOfProcessors();
            if (cnt <= 1)
            {
                return 1;
            }
            return cnt - 1;
        }
    }
}
