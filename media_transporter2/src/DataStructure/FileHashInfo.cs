/*
 * Caches the hash and size for one file name, stamped with the time they were calculated. The
 * entry expires after the span set in LocalFileHashCacheExpires. The constructor that takes no
 * time and Update both stamp the current local time.
 */
using System;
using System.Runtime.Serialization;
using media_transporter2.Properties;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class FileHashInfo
    {
        [DataMember]
        public string Name;

        [DataMember]
        public long Size;

        [DataMember]
        public string Hash;

        [DataMember]
        public DateTime CalculateTime;

        public FileHashInfo()
        {
            initMembers(string.Empty, 0, string.Empty, DateTime.MinValue);
        }

        public FileHashInfo(string name, long size, string hash, DateTime calculateTime)
        {
            initMembers(name, size, hash, calculateTime);
        }

        public FileHashInfo(string name, long size, string hash)
        {
            initMembers(name, size, hash, DateTime.Now);
        }

        private void initMembers(string name, long size, string hash, DateTime calculateTime)
        {
            Name = name;
            Size = size;
            Hash = hash;
            CalculateTime = calculateTime;
        }

        public void Update(long size, string hash)
        {
            Hash = hash;
            Size = size;
            CalculateTime = DateTime.Now;
        }

        public bool IsExpired
        {
            get
            {
                // An entry is expired once its calculation time plus the configured span lies in
                // the past. With a one-day setting, an entry calculated at noon expires just after
                // noon the next day.
                return (CalculateTime + Settings.Default.LocalFileHashCacheExpires) < DateTime.Now;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} Size={1:N0} Hash={2} CalcTime={3}", Name, Size, Hash, CalculateTime);
        }
    }
}
