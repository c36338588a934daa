/*
 * Caches a file's size and hash together with the time they were computed, serialized by data
 * contract so the cache can be stored. Entries age out through IsExpired, which compares that time
 * plus a configured lifetime with the current time.
 */
using System;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class FileHashInfo
	{
		[System.Runtime.Serialization.DataMember]
		public string Name;

		[System.Runtime.Serialization.DataMember]
		public long Size;

		[System.Runtime.Serialization.DataMember]
		public string Hash;

		[System.Runtime.Serialization.DataMember]
		public DateTime CalculateTime;

		public FileHashInfo()
		{
			// MinValue as the calculation time makes such an entry count as expired for any
			// ordinary lifetime.
			this.initMembers(string.Empty, 0L, string.Empty, DateTime.MinValue);
		}

		public FileHashInfo(string name, long size, string hash, DateTime calculateTime)
		{
			this.initMembers(name, size, hash, calculateTime);
		}

		public FileHashInfo(string name, long size, string hash)
		{
			// Stamps the entry with the current local time.
			this.initMembers(name, size, hash, DateTime.Now);
		}

		private void initMembers(string name, long size, string hash, DateTime calculateTime)
		{
			this.Name = name;
			this.Size = size;
			this.Hash = hash;
			this.CalculateTime = calculateTime;
		}

		public void Update(long size, string hash)
		{
			this.Hash = hash;
			this.Size = size;
			// Refreshing the values also restarts the expiry period.
			this.CalculateTime = DateTime.Now;
		}

		public bool IsExpired
		{
			get
			{
				// With a lifetime of one day, an entry calculated at 10:00 expires after 10:00 the
				// next day.
				return this.CalculateTime.Add(Properties.Settings.Default.LocalFileHashCacheExpires) < DateTime.Now;
			}
		}

		public override string ToString()
		{
			return string.Format("{0} Size={1:N0} Hash={2} CalcTime={3}", new object[]
			{
				this.Name,
				this.Size,
				this.Hash,
				this.CalculateTime
			});
		}
	}
}
