/*
 * Keeps the stored cache of file hashes and reports changes through the ManagerBase event. After a
 * project loads, expired entries are dropped. AddOrUpdate refreshes an existing entry in place or
 * adds a new one, and raises the update event with a flag saying whether the number of entries
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class FileHashManager : ManagerBase
	{
		[System.Runtime.Serialization.DataMember]
		protected FileHashCollection files;

		public FileHashManager()
		{
			this.files = new FileHashCollection();
		}

		public override void AfterProjectLoad(Project project)
		{
			// Data contract deserialization does not run the constructor, so the field can be null
			// after a load.
			if (this.files == null)
			{
				this.files = new FileHashCollection();
			}
			else
			{
				IEnumerable<string> files = from f in this.files
				where f.IsExpired
				select f.Name;
				if (files != null && files.Count<string>() > 0)
				{
					// ToList copies the names first, because removing items while the query still
					// enumerates the collection would fail.
					foreach (string current in files.ToList<string>())
					{
						this.files.Remove(current);
					}
				}
			}
			base.AfterProjectLoad(project);
		}

		public FileHashInfo GetFileHashInfoFromName(string filename)
		{
			// Linear scan by name rather than a keyed lookup. Returns null when nothing matches.
			return (from f in this.files
			where f.Name == filename
			select f).FirstOrDefault<FileHashInfo>();
		}

		public void AddOrUpdate(string filename, long fileSize, string hash)
		{
			FileHashInfo fileHashInfoFromName = this.GetFileHashInfoFromName(filename);
			if (fileHashInfoFromName != null)
			{
				fileHashInfoFromName.Update(fileSize, hash);
				base.OnRecordUpdate(false, fileHashInfoFromName);
				return;
			}
			fileHashInfoFromName = new FileHashInfo(filename, fileSize, hash);
			try
			{
				this.files.Add(fileHashInfoFromName);
			}
			catch (ArgumentException)
			{
				return;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// true tells listeners that the number of entries changed.
			base.OnRecordUpdate(true, fileHashInfoFromName);
		}
	}
}
