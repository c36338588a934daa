/*
 * Base record for an imported media source: file path in the inherited name field, display title,
 * content type and duration, serialized by data contract. ReplaceSourceDirectory relinks the path
 * when the files have moved to another folder.
 */
using System;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class SourceFile : RecordBase
	{
		[System.Runtime.Serialization.DataMember]
		public int Duration;

		[System.Runtime.Serialization.DataMember]
		public ContentsType Type;

		[System.Runtime.Serialization.DataMember]
		public string Title;

		/// <summary>
		/// Not serialized, so after a load it holds the default false.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember]
		public bool LostFlag;

		public SourceFile()
		{
			this.id = -1;
			this.LostFlag = false;
		}

		public SourceFile(int sfid, string filename, ContentsType type, int duration)
		{
			this.id = sfid;
			this.name = filename;
			// Title is the file-name part of the path: a path ending in clip.mp4 gives clip.mp4.
			this.Title = System.IO.Path.GetFileName(filename);
			this.Type = type;
			this.Duration = duration;
		}

		public SourceFile(int sfid)
		{
			this.id = sfid;
			this.Type = ContentsType.Unknown;
			// Duration is -1 and the type is Unknown until real values are set.
			this.Duration = -1;
		}

		/// <summary>
		/// Keeps the file name and swaps in the new folder, but updates name only if the file
		/// exists there. A false result leaves name unchanged.
		/// </summary>
		public virtual bool ReplaceSourceDirectory(string dirname)
		{
			if (string.IsNullOrWhiteSpace(this.name))
			{
				return false;
			}
			try
			{
				string fileName = System.IO.Path.GetFileName(this.name);
				string text = System.IO.Path.Combine(dirname, fileName);
				if (!System.IO.File.Exists(text))
				{
					return false;
				}
				this.name = text;
			}
			catch (ArgumentException)
			{
				// Invalid path characters end the call with false instead of an exception.
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			return string.Format("Src[{0}] {1}", this.id, this.name);
		}
	}
}
