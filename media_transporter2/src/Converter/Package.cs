/*
 * Writes and reads a small INI-style descriptor, package.txt, for a package folder, and copies a
 * list of files into one folder with progress reporting. PackageInfoFile is built from a project
 * and a package, or read back from such a file, and writes itself as a single [Package] section of
 * key=value lines. MultiFileCopy is set up through SourceFiles, DestinationPath and optionally
 * PrefixForContentsFilename. StartCopy then copies the files in order on the calling thread,
 * raising ProgressUpdate after each chunk and each file, and CopyFailedEvent on the first failure.
 * Cancel only sets a flag that the copy loops check between files and between chunks.
 */
using System;
using System.IO;
using System.Text;
using media_transporter2.DataStructure;
using media_transporter2.Properties;
using MvdsRpc;
using MvdsRpc.Settings;
using MvdsRpc.Utilities;

namespace media_transporter2.Converter
{
	/// <summary>
	/// 転送用のパッケージフォルダー作成を管理する
	/// </summary>
	class PackageInfoFile
	{
		/// <summary>
		/// Section header used both when writing and when reading, so the two sides stay in step.
		/// </summary>
		public static readonly string SectionName = "Package";

		#region member params
		/// <summary>
		/// Format version of the descriptor: the other constructors write 2, and reading gives 0
		/// when the key is absent.
		/// </summary>
		public int Version;
		public string Name;
		public DateTime Timestamp;
		public string Generator;
		public int Id;
		public System.Guid ProjectId;
		#endregion

		/// <summary>
		/// Leaves Name null and Timestamp at DateTime.MinValue, so a file written from this object
		/// gets an empty Name= value.
		/// </summary>
		public PackageInfoFile()
		{
			Version = 2;
			Generator = VersionInfo.ApplicationSignature;
			ProjectId = System.Guid.Empty;
			Id = 0;
		}

		public PackageInfoFile(Project proj, Package pkg)
		{
			Version = 2;
			Generator = VersionInfo.ApplicationSignature;
			ProjectId = proj.ProjectId;
			Id = pkg.Id;
			Name = pkg.Name;
			Timestamp = pkg.LastModified;
		}

		/// <summary>
		/// Reads back a file produced by Write. Missing Version or ID keys give 0. An absent or
		/// unparsable Timestamp stays at DateTime.MinValue, and an absent or unparsable ProjectID
		/// stays Guid.Empty, because the field defaults and TryParse failures both yield those
		/// values.
		/// </summary>
		public PackageInfoFile(string Filename)
		{
			IniReader reader = new IniReader();
			reader.LoadFile(Filename, false);

			Version = reader.GetInt(SectionName, "Version", 0);
			Name = reader.GetString(SectionName, "Name");
		
			string value;
			if(reader.GetString(SectionName, "Timestamp", out value))
				DateTime.TryParse(value, out Timestamp);
		
			Generator = reader.GetString(SectionName, "Generator");
		
			Id = reader.GetInt(SectionName, "ID", 0);

			if(reader.GetString(SectionName, "ProjectID", out value))
				System.Guid.TryParse(value, out ProjectId);
		}

		/// <summary>
		/// Writes package.txt into the given folder and reports success as a bool. Any exception
		/// from building or writing the file is swallowed and becomes false, so callers must check
		/// the result.
		/// </summary>
		public static bool WriteFileFromPackage(string path, Project proj, Package pkg)
		{

			try{
				PackageInfoFile infoFile = new PackageInfoFile(proj, pkg);
				string Filename = Path.Combine(path, "package.txt");
				infoFile.Write(Filename);
				return true;
			}catch{
				
			}

			return false;
		}

		public void Write(string fileName)
		{
			// append: false truncates an existing file, so each write replaces the whole
			// descriptor.
			using (StreamWriter sw = new StreamWriter(fileName, false)) {
				sw.Write(GenerateContentString());
			}
		}

		protected string GenerateContentString() {
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("[" + SectionName + "]");
			sb.AppendLine("Version=" + Version.ToString());
			sb.AppendLine("Name=" + Name);
			// The K specifier appends the offset, Z for UTC, or nothing for an unspecified kind,
			// so DateTime.TryParse in the reading constructor can restore the value.
			sb.AppendLine("Timestamp=" + Timestamp.ToString("yyyy-MM-ddTHH:mm:ssK"));
			sb.AppendLine("Generator=" + Generator);
			sb.AppendLine("ProjectID=" + ProjectId.ToString());
			sb.AppendLine("ID=" + Id.ToString());
			sb.AppendLine();
			return sb.ToString();
		}
	}
	/// <summary>
	/// Copies SourceFiles into DestinationPath one by one through a fixed buffer; its counters are
	/// exposed as properties and copied into each progress event.
	/// </summary>
	public class MultiFileCopy
	{
		/// <summary>
		/// 4 MiB chunk size; each chunk written produces one progress report.
		/// </summary>
		static int COPY_BUFFER_LENGTH = 4 * 1024 * 1024;

		/// <summary>
		/// Passed through unchanged in every progress event, so a handler can tell copies apart.
		/// </summary>
		public object Tag;

		public string[] SourceFiles;
		private string destinationPath;
		/// <summary>
		/// When not null, this is prepended to the destination name of each .x5c source; other
		/// files keep their names.
		/// </summary>
		public string PrefixForContentsFilename;

		public string DestinationPath
		{
			get { return destinationPath; }
			// A folder that doesn't exist at assignment time is rejected with
			// DirectoryNotFoundException, and the old value stays in place.
			set
			{
				if(!Directory.Exists(value)){
					throw new System.IO.DirectoryNotFoundException();
				}

				destinationPath = value;
			}
		}


		private bool CancelFlag;
		private bool isProcessing;
		private int totalFileCount;
		private int proceedFileCount;
		private long currentFileProceedBytes;
		private long currentFileTotalBytes;
		private UInt64 totalFileSize;
		private UInt64 totalWriteSize;

		public int TotalFileCount
		{
			get { return totalFileCount; }
		}

		public int ProceedFileCount
		{
			get { return proceedFileCount; }
		}

		public long CurrentFileProceedBytes
		{
			get { return currentFileProceedBytes; }
		}

		public long CurrentFileTotalBytes
		{
			get { return currentFileTotalBytes; }
		}

		public UInt64 TotalFileSize
		{
			get { return totalFileSize; }
		}

		public UInt64 TotalWriteSize
		{
			get { return totalWriteSize; }
		}

		public void Cancel()
		{
			CancelFlag = true;
		}


		public bool IsProcessing
		{
			get
			{
				return isProcessing;
			}
		}

		public MultiFileCopy() : base() 
		{
			this.destinationPath = null;
			this.SourceFiles = null;
			this.totalFileCount = 0;
			this.proceedFileCount = 0;
			this.currentFileProceedBytes = 0;
			this.currentFileTotalBytes = 0;
			this.totalFileSize = 0;
			this.totalWriteSize = 0;
			CancelFlag = false;
			this.isProcessing = false;
		}

		/// <summary>
		/// Adds the length of each of the first totalFileCount sources to totalFileSize. It relies
		/// on StartCopy having set totalFileCount first. FileInfo.Length throws for a missing
		/// source, and that exception leaves StartCopy.
		/// </summary>
		private void SetTotalSize()
		{
			for (int counter = 0; counter < totalFileCount; counter++)
			{
				FileInfo file = new System.IO.FileInfo(SourceFiles[counter]);
				totalFileSize += (ulong)file.Length;
			}
		}

		/// <summary>
		/// Returns the number of files copied. If SourceFiles or DestinationPath is unset, it
		/// returns 0 without raising any event. Otherwise it reports the new totals once, sums the
		/// sizes, and copies file by file, reporting after each. On the first failed file it clears
		/// isProcessing, raises CopyFailedEvent and returns the count finished before that file;
		/// with 5 files and the third failing, it returns 2.
		/// </summary>
		public int StartCopy()
		{
			// The flag is cleared here, so a Cancel made before the start has no effect.
			CancelFlag = false;

			if (SourceFiles == null || destinationPath == null)
			{
				return 0;
			}

			isProcessing = true;

			proceedFileCount = 0;
			totalFileCount = SourceFiles.Length;
			// This first report goes out before SetTotalSize runs, so it does not yet include this
			// run's sizes.
			ProgressUpdateReport();

			SetTotalSize();

			for (int counter = 0; counter < totalFileCount; counter++)
			{
				if (CancelFlag)
				{
					break;
				}

				if( !SingleFileCopy(SourceFiles[counter], destinationPath) ){
					isProcessing = false;
					CopyFailed();
					return proceedFileCount;
				}
				proceedFileCount++;
				ProgressUpdateReport();
			}
			ProgressUpdateReport();

			isProcessing = false;
			return proceedFileCount;

		}

		/// <summary>
		/// Copies one file, overwriting any existing target, and returns false on any exception so
		/// StartCopy can stop. The extension check ignores case: with prefix "p_", source a.X5C
		/// becomes p_a.X5C in dst.
		/// </summary>
		protected bool SingleFileCopy(string src, string dst)
		{
			string dstFullPath;
			//.x5cファイルを出力ファイル名に合わせる場合
			if (src.ToLower().EndsWith(".x5c") && PrefixForContentsFilename != null) {
				dstFullPath = Path.Combine(dst, PrefixForContentsFilename + Path.GetFileName(src));
			}
			else{
				dstFullPath = Path.Combine(dst, Path.GetFileName(src));
			}

			try {
				using (FileStream srcStream = File.Open(src, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (FileStream dstStream = File.Open(dstFullPath, FileMode.Create))
				{
					byte[] buffer = new byte[COPY_BUFFER_LENGTH];

					// Per-file counters are reset before the first report, so handlers see 0 of
					// the new file's length.
					currentFileProceedBytes = 0;
					currentFileTotalBytes = srcStream.Length;
					ProgressUpdateReport();

					long rest = currentFileTotalBytes;
					while (rest > 0 && !CancelFlag)
					{
						int readSize;
						// Reads at most the buffer size or the bytes left. A 10 MiB file is read
						// as 4, 4 and 2 MiB, giving three reports after the initial one.
						int bufSize = (rest > COPY_BUFFER_LENGTH) ? COPY_BUFFER_LENGTH : (int)rest;
						readSize = srcStream.Read(buffer, 0, bufSize);
						// Stops early if the source ends before its initial length is reached,
						// instead of looping with nothing read.
						if (readSize <= 0)
						{
							break;
						}
						
						dstStream.Write(buffer, 0, readSize);

						rest -= readSize;
						currentFileProceedBytes += readSize;
						totalWriteSize += (UInt64)readSize;

						ProgressUpdateReport();
					}
				}
			} 
			catch { 
				return false;
			}

			return true;
		}

		public event EventHandler<MultiFileCopyEventArg> ProgressUpdate;

		/// <summary>
		/// Raised synchronously on the copying thread. The args are a snapshot of the counters, so
		/// handlers can keep them after the copy moves on.
		/// </summary>
		protected virtual void ProgressUpdateReport()
		{
			if (ProgressUpdate != null)
			{

				MultiFileCopyEventArg arg = new MultiFileCopyEventArg();

				arg.CurrentFileProceedBytes = this.currentFileProceedBytes;
				arg.CurrentFileTotalBytes = this.currentFileTotalBytes;
				arg.ProceedFileCount = this.proceedFileCount;
				arg.TotalFileCount = this.totalFileCount;
				arg.Tag = this.Tag;
				arg.TotalFileSize = this.totalFileSize;
				arg.TotalWriteSize = this.totalWriteSize;

				ProgressUpdate(this, arg);
			}
		}

		public event EventHandler CopyFailedEvent;

		protected void CopyFailed(){
			if (CopyFailedEvent != null) {
				CopyFailedEvent(this, new EventArgs());
			}
		}

	}

	/// <summary>
	/// Plain snapshot of MultiFileCopy's counters at the time of one report.
	/// </summary>
	public class MultiFileCopyEventArg : EventArgs
	{
		public object Tag;

		public int TotalFileCount;
		public UInt64 TotalFileSize;
		public UInt64 TotalWriteSize;

		public int ProceedFileCount;
		public long CurrentFileProceedBytes;
		public long CurrentFileTotalBytes;

		public MultiFileCopyEventArg() : base()
		{
		}
	}
}
