/*
 * Synchronized collection of cached file hashes, keyed by their Name.
 */
using System.Collections.Generic;
namespace media_transporter2.DataStructure
{
	public class FileHashCollection : SynchronizedKeyedCollection<string, FileHashInfo>
	{
		protected override string GetKeyForItem(FileHashInfo item)
		{
			return item.Name;
		}
	}
}
