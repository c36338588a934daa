/*
 * Loads, saves and backs up a project as one object graph serialized with DataContractSerializer,
 * and coordinates automatic saving when its managers report changes. LoadFromFile reads the file
 * header, deserializes either plain XML or gzip-compressed XML, checks and upgrades the stored
 * version, and then AfterProjectLoad rebuilds the runtime-only members and wires the managers'
 * update events. Update handlers propagate status changes from contents to programs, timetables
 * and packages, and they bracket that work with SuspendAutoSave/ResumeAutoSave so that a cascade
 * of changes produces a single save. The opened file stream stays open for the project's lifetime
 * and is reused by every save until Dispose.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Threading;

using media_transporter2.Properties;

namespace media_transporter2.DataStructure
{
	[DataContract]
	public class Project : IDisposable
	{
		private static readonly string PROJECT_FILE_IDENTIFY_STRING = "Media Transporter Project v";
		/// <summary>
		/// Matched against the first 27 bytes decoded as UTF-8, where the three BOM bytes decode to
		/// the single character U+FEFF.
		/// </summary>
		private static readonly string PROJECT_FILE_PLAINXML_IDENTIFY_STRING = "\xFEFF<?xml version=\"1.0\" ";
		/// <summary>
		/// Equals the length of PROJECT_FILE_IDENTIFY_STRING, so a header matches only when all 27
		/// bytes read are exactly that text.
		/// </summary>
		private static readonly int PROJECT_FILE_HEADER_LENGTH = 27;
		private static readonly int PROJECT_FILE_VERSION_LENGTH = 4;
		private static readonly byte EOF_CODE = 0x1a;
		[DataMember(Order = 1)]
		private int ProjectFileVersion;
		private const int CURRENT_PROJECT_FILE_VERSION = 230;
		private const int MINIMUM_PROJECT_FILE_VERSION = 2;

		public string ProjectFilename { get { return projectFileName; } }
		public string ProjectDirectory { get { return Path.GetDirectoryName(this.projectFileName); } }
		[DataMember(Order = 11, Name = "ContentsFileManager")]
		public ContentsFileManager ContentsFileMgr;
		[DataMember(Order = 13, Name = "ProgramManager")]
		public ContentsProgramManager ProgramMgr;
		[DataMember(Name = "TimetableManager", Order = 14)]
		public TimetableManager TimetableMgr;
		[DataMember(Name = "PackageManager", Order = 15)]
		public PackageManager PackageMgr;
		[DataMember(Name = "NodeManager", Order = 16)]
		public NodeManager NodeMgr;
		[DataMember(Name = "FileHashManager", Order = 17)]
		public FileHashManager FileHashManager;
		[DataMember(Name = "ProjectID", Order = 30)]
		private Guid projectId;
		[DataMember(Name = "Configuration", Order = 90)]
		public Configuration Config;

		/// <summary>
		/// Runtime-only members are rebuilt by InitializeNoDataMembers, because
		/// DataContractSerializer does not run the constructor when it deserializes.
		/// </summary>
		[IgnoreDataMember]
		public LayoutImageManager LayoutImageMgr;
		[IgnoreDataMember]
		public MvdsRpc.NodeInfoCollection LocalNodePool;
		[IgnoreDataMember]
		public ConvertContentsFileManager ConvertCFMgr;
		[IgnoreDataMember]
		public TransferManager TransferMgr;
		/// <summary>
		/// Nesting depth of SuspendAutoSave calls; autoSaveHold counts the saves requested while
		/// this is above zero, and both are guarded by autoSaveLockObject.
		/// </summary>
		[IgnoreDataMember]
		private int autoSaveSuspendCount;
		[IgnoreDataMember]
		private int autoSaveHold = 0;
		[IgnoreDataMember]
		private object autoSaveLockObject;

		/// <summary>
		/// SaveToFile offers the retry dialog only when it runs on the thread with this ID.
		/// </summary>
		[IgnoreDataMember]
		public int mainThreadID;
		[IgnoreDataMember]
		private bool isSaveFailed;
		public bool IsSaveFailed
		{
			get {
				return isSaveFailed;
			}
		}

		[IgnoreDataMember]
		protected string projectFileName;
		[IgnoreDataMember]
		protected Stream projectFileStream;
		/// <summary>
		/// Takes the last group of the 36-character GUID text: in 8-4-4-4-12 form that group starts
		/// at index 24 and is 12 hex digits long.
		/// </summary>
		public string ShortId { get { return ProjectId.ToString().Substring(24, 12); } }
		public Guid ProjectId { get { return projectId; } }
		public Project()
			: base()
		{
			this.ProjectFileVersion = CURRENT_PROJECT_FILE_VERSION;
			this.projectFileStream = null;
			this.ContentsFileMgr = new ContentsFileManager();
			this.ProgramMgr = new ContentsProgramManager();
			this.TimetableMgr = new TimetableManager();
			this.PackageMgr = new PackageManager();
			this.NodeMgr = new NodeManager();
			this.FileHashManager = new FileHashManager();
			this.Config = new Configuration();

			isSaveFailed = false;

			// InitializeNoDataMembers passes ContentsFileMgr and Config to
			// ConvertContentsFileManager, so it must run after they are created.
			InitializeNoDataMembers();
		}

		/// <summary>
		/// Returns the four-digit header version and leaves the stream just past the EOF byte,
		/// returns 0 for plain XML beginning with a BOM, or returns -1 when the header is short,
		/// unrecognized or has non-numeric digits.
		/// </summary>
		private static int GetProjectFileHeaderVersion(Stream fs)
		{
			Byte[] buf = new Byte[PROJECT_FILE_HEADER_LENGTH];
			if (fs.Read(buf, 0, PROJECT_FILE_HEADER_LENGTH) < PROJECT_FILE_HEADER_LENGTH) {
				return -1;
			}
			string info = System.Text.Encoding.UTF8.GetString(buf);

			if (info.Equals(PROJECT_FILE_IDENTIFY_STRING)) {
				int version;
				// バージョン部分(4文字分)を読み出し
				if (fs.Read(buf, 0, PROJECT_FILE_VERSION_LENGTH) != PROJECT_FILE_VERSION_LENGTH) {
					return -1;
				}
				info = System.Text.Encoding.UTF8.GetString(buf, 0, PROJECT_FILE_VERSION_LENGTH);
				if (false == Int32.TryParse(info, out version)) {
					return -1;
				}

				// ヘッダ終端コード(1バイト)をスキップ
				fs.Seek(1, SeekOrigin.Current);
				return version;
			}
			else if (info.StartsWith(PROJECT_FILE_PLAINXML_IDENTIFY_STRING))
			{
				return 0;
			}

			return -1;
		}

		public static Project LoadFromFile(string filename)
		{
			DataContractSerializer xmlSerializer = new DataContractSerializer(typeof(Project));
			Stream xmlStream;
			Project tmp;
			xmlStream = new FileStream(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);

			try
			{
				// Version 0 means plain XML, 2 through 230 means the compressed format, and 1, -1
				// or anything else is rejected as an invalid format.
				int version = Project.GetProjectFileHeaderVersion(xmlStream);
				if (0 == version)
				{
					// MT2形式で保存されたファイル
					// ファイル先頭から読み出す
					xmlStream.Seek(0, SeekOrigin.Begin);
					// The header check consumed bytes, so plain XML is read again from offset 0.
					tmp = (Project)xmlSerializer.ReadObject(xmlStream);

				}
				else if (2 <= version)
				{
					// MT4アルファ形式で保存されたファイル
					if (Project.CURRENT_PROJECT_FILE_VERSION < version)
					{
						throw new UnsupportedProjectFileVersion();
					}

					// leaveOpen is true so disposing the gzip reader keeps xmlStream open; that
					// stream is later kept as projectFileStream.
					using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(xmlStream, CompressionMode.Decompress, true))
					{
						tmp = (Project)xmlSerializer.ReadObject(gzip);
					}
				}
				else
				{
					throw new InvalidProjectFileFormatException();
				}

				if (tmp == null)
				{
					throw new NullReferenceException();
				}
				// プロジェクトファイル名を設定する。
				tmp.projectFileName = Path.GetFullPath(filename);

				// プロジェクトファイルバージョンの確認
				if ((MINIMUM_PROJECT_FILE_VERSION > tmp.ProjectFileVersion) || (tmp.ProjectFileVersion > CURRENT_PROJECT_FILE_VERSION))
				{
					throw new UnsupportedProjectFileVersion();
				}

				// プロジェクトファイルバージョンが古い場合は、バージョン変換を行う
				if (tmp.ProjectFileVersion < CURRENT_PROJECT_FILE_VERSION)
				{
					// Any version from 2 up to 229 needs confirmation; Cancel throws, and the
					// catch below then closes the file.
					if (System.Windows.Forms.MessageBox.Show(
							Resources.Project_OldVersionUpgradeRequiredMessage,
							Resources.Project_OldVersionUpgradeRequiredCaption,
							MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
					{
						throw new OperationCanceledException();
					}
					// The next save therefore writes header digits "0230".
					tmp.ProjectFileVersion = Project.CURRENT_PROJECT_FILE_VERSION;
				}

			}
			catch
			{
				// Runs for every failure, including a cancelled upgrade, so a failed load never
				// keeps the file locked.
				xmlStream.Close();
				throw;
			}

			tmp.projectFileStream = xmlStream;

			tmp.AfterProjectLoad();

			return tmp;
		}

		protected void AfterProjectLoad()
		{
			// An empty ID marks a file that was saved without ProjectID; it receives a new ID and
			// auto refresh turned on.
			if (this.projectId.CompareTo(System.Guid.Empty) == 0)
			{
				// Set project-id.
				this.projectId = Guid.NewGuid();

				// Project v3.1.x or former.
				Config.AutoRefreshNodeStatus = true;	// enable auto refresh is default in this version.
			}

			// Must precede the manager calls below, since ConvertCFMgr and TransferMgr are created
			// here and used at the end of that sequence.
			InitializeNoDataMembers();

			// Dispose removes this subscription.
			Program.InfoPacketListener.informationPacketReceiveEvent += new EventHandler<MvdsRpc.InformationPacketEventArgs>(OnInformationPacketReceive);

			ContentsFileMgr.AfterProjectLoad(this);
			ProgramMgr.AfterProjectLoad(this);
			TimetableMgr.AfterProjectLoad(this);
			PackageMgr.AfterProjectLoad(this);
			NodeMgr.AfterProjectLoad(this);

			ConvertCFMgr.AfterProjectLoad(this);
			TransferMgr.AfterProjectLoad(this);

			// A file without a FileHashManager element deserializes with this field null.
			if (this.FileHashManager == null) {
				FileHashManager = new FileHashManager();
			}
			FileHashManager.AfterProjectLoad(this);


			// Event handlers are attached only after every manager has finished AfterProjectLoad.
			ContentsFileMgr.RecordUpdateEvent += ContentsFile_RecordUpdate;
			ProgramMgr.RecordUpdateEvent += ContentsProgram_RecordUpdate;
			TimetableMgr.RecordUpdateEvent += Timetable_RecordUpdate;
			PackageMgr.RecordUpdateEvent += Package_RecordUpdate;
			NodeMgr.RecordUpdateEvent += Node_RecordUpdate;
			TransferMgr.RecordUpdateEvent += Node_RecordUpdate;
		}

		protected void InitializeNoDataMembers()
		{
			autoSaveLockObject = new Object();

			LocalNodePool = new MvdsRpc.NodeInfoCollection();
			LocalNodePool.StartBackgroundService(2000);
			LayoutImageMgr = new LayoutImageManager();

			ConvertCFMgr = new ConvertContentsFileManager(this.ContentsFileMgr, this.Config, this.ProjectDirectory);
			TransferMgr = new TransferManager();
		}

		private void OnInformationPacketReceive(Object sender, MvdsRpc.InformationPacketEventArgs e)
		{
			LocalNodePool.UpdateItem(e.InformationPacketData);
		}

		#region Element update event handling

		/// <summary>
		/// Suspending first means AutoSave below only increments autoSaveHold, and the save itself
		/// happens in ResumeAutoSave.
		/// </summary>
		private void ContentsFile_RecordUpdate(object sender, RecordUpdateEventArgs e)
		{
			SuspendAutoSave();

			ContentsFile updatedContentsFile = e.UpdatedObject as ContentsFile;
			if (updatedContentsFile != null)
			{
				ProgramMgr.UpdateRefContentsStatusByContentsId(ContentsFileMgr, updatedContentsFile.Id);
			}

			if (e.doAutoSave)
			{
				AutoSave(sender);
			}

			ResumeAutoSave();
		}

		/// <summary>
		/// Cascades a program change into timetables and then into the packages referring to those
		/// timetables; any saves these updates request are held until the closing ResumeAutoSave.
		/// </summary>
		private void ContentsProgram_RecordUpdate(object sender, RecordUpdateEventArgs e)
		{
			SuspendAutoSave();

			ContentsProgram updatedContentsProgram = e.UpdatedObject as ContentsProgram;
			if (updatedContentsProgram != null)
			{
				// Update <SyncStatus> field of Timetable instance if needed.
				// Get IDs of timetable that need update.
				int[] timetableIdsForUpdate = TimetableMgr.UpdateRefProgramStatusByProgramId(ProgramMgr, updatedContentsProgram.Id);
				if (timetableIdsForUpdate.Length > 0)
				{
					// Update Package that refer the timetable.
					PackageMgr.UpdateRefTimetableStatusByTimetableIds(TimetableMgr, timetableIdsForUpdate);
				}
			}

			if (e.doAutoSave)
			{
				AutoSave(sender);
			}

			ResumeAutoSave();

		}

		private void Timetable_RecordUpdate(object sender, RecordUpdateEventArgs e)
		{
			SuspendAutoSave();

			Timetable updatedTimetable = e.UpdatedObject as Timetable;
			if (updatedTimetable != null)
			{
				int[] timetableIdsForUpdate = new int[] { updatedTimetable.Id };

				PackageMgr.UpdateRefTimetableStatusByTimetableIds(TimetableMgr, timetableIdsForUpdate);
			}

			if (e.doAutoSave)
			{
				AutoSave(sender);
			}

			ResumeAutoSave();

		}

		/// <summary>
		/// No suspension is needed here because package and node updates start no further cascade.
		/// </summary>
		private void Package_RecordUpdate(object sender, RecordUpdateEventArgs e)
		{
			if (e.doAutoSave)
			{
				AutoSave(sender);
			}
		}

		private void Node_RecordUpdate(object sender, RecordUpdateEventArgs e)
		{
			if (e.doAutoSave)
			{
				AutoSave(sender);
			}
		}
		#endregion

		/// <summary>
		/// Every call must be paired with a ResumeAutoSave call, otherwise held saves are never
		/// written.
		/// </summary>
		protected int SuspendAutoSave()
		{
			lock (autoSaveLockObject)
			{
				this.autoSaveSuspendCount++;
				return this.autoSaveSuspendCount;
			}
		}
		/// <summary>
		/// Only the call that brings the count back to zero writes a held save, and it writes it
		/// once: for example, three AutoSave calls while suspended give autoSaveHold 3 and one
		/// SaveToFile. Going below zero throws an exception.
		/// </summary>
		protected int ResumeAutoSave()
		{
			lock (autoSaveLockObject)
			{
				this.autoSaveSuspendCount--;
				if (this.autoSaveSuspendCount < 0)
				{
					throw new InvalidOperationException("Too many ResumeAutoSave() called.");
				}
				if (this.autoSaveSuspendCount > 0)
				{
					return this.autoSaveSuspendCount;
				}
				if (autoSaveHold > 0)
				{
					SaveToFile();
					autoSaveHold = 0;
				}

				return this.autoSaveSuspendCount;
			}
		}
		/// <summary>
		/// Holds the lock while saving, so saves from different threads do not overlap; SaveToFile
		/// may re-enter the same lock through nested handlers because Monitor locks are reentrant.
		/// </summary>
		protected void AutoSave(object sender)
		{
			lock (autoSaveLockObject)
			{
				if (autoSaveSuspendCount > 0)
				{
					// 保存操作が一時中断されているので処理を保留する
					this.autoSaveHold++;
					return;
				}

				SaveToFile();
				if (autoSaveHold > 0)
				{
					autoSaveHold = 0;
				}
			}
		}

		/// <summary>
		/// FileMode.Create empties any existing file, and nothing is written until the first
		/// SaveToFile.
		/// </summary>
		public static Project CreateNewProjectFile(string filename)
		{
			Project prj = new Project();
			prj.projectFileName = Path.GetFullPath(filename);
			prj.projectFileStream = new FileStream(prj.projectFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
			return prj;
		}

		/// <summary>
		/// For a project file X, X.mteb is overwritten with the current file before every save,
		/// while X.mtec is created once from an existing X.mteb and is not replaced after that.
		/// </summary>
		private void CreateProjectFileBackup()
		{
			string backupFileName = Path.ChangeExtension(projectFileName, "mteb");
			string constantFileName = Path.ChangeExtension(projectFileName, "mtec");
			if (!File.Exists(constantFileName) && File.Exists(backupFileName))
			{
				File.Copy(backupFileName, constantFileName, true);
			}
			File.Copy(projectFileName, backupFileName, true);
		}

		/// <summary>
		/// Once isSaveFailed is set, every later call returns at once without saving.
		/// </summary>
		public void SaveToFile()
		{
			if (this.isSaveFailed)
			{
				return;
			}

			bool retry = false;
			Cursor currentCursor = Cursor.Current;

			for (; ; )
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;

					if (null == projectFileStream)
					{
						break;
					}

					DataContractSerializer xmlSerializer = new DataContractSerializer(typeof(Project));

					CreateProjectFileBackup();

					// A retry closes and reopens the stream, so a save can still succeed when the
					// previous handle is in an error state.
					if (retry)
					{
						// 一旦開きっぱなしのストリームをクォーズ
						projectFileStream.Close();
						// ストリームを開き直す
						projectFileStream = new FileStream(projectFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
						retry = false;
					}

					// Truncates the file so that a shorter output leaves no stale bytes.
					projectFileStream.SetLength(0);
					String headStr = string.Format("{0}{1:D4}", PROJECT_FILE_IDENTIFY_STRING, this.ProjectFileVersion);

					byte[] fileHeader = Encoding.ASCII.GetBytes(headStr);

					// Writes the 27 identifying bytes and the 4 digits, for example "0230", which
					// together make 31 bytes; the EOF byte then comes before the gzip data,
					// matching what GetProjectFileHeaderVersion skips.
					projectFileStream.Write(fileHeader, 0, PROJECT_FILE_HEADER_LENGTH + PROJECT_FILE_VERSION_LENGTH);
					projectFileStream.WriteByte(EOF_CODE);

					// leaveOpen keeps projectFileStream usable for later saves after the gzip
					// writer is disposed.
					using (Stream gzipStream = new GZipStream(projectFileStream, CompressionMode.Compress, true))
					{
						using (var writer = XmlWriter.Create(gzipStream, new XmlWriterSettings { Indent = true }))
						{
							xmlSerializer.WriteObject(writer, this);
							writer.Flush();
						}
						gzipStream.Flush();
					}
					projectFileStream.Flush();


					break;
				}
				catch (Exception)
				{
					// 保存時の例外＝プロジェクトファイル保存失敗として処理する
					if (mainThreadID == Thread.CurrentThread.ManagedThreadId)
					{
						// 処理を行っているスレッドがメインスレッドの場合、再試行可能
						if (MessageBox.Show(Resources.Project_SaveFailedMsg, Resources.MsgBox_Title_Error, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
						{
							retry = true;
							continue;
						}
						// 保存に失敗したので、以降の保存処理は実行しない
						this.isSaveFailed = true;
						// The stream is closed but not set to null; isSaveFailed keeps later saves
						// from reaching it.
						projectFileStream.Close();
						ThrowProjectSaveFailedEvent();
					}
					// On a thread other than the main one, the failure is not shown and
					// isSaveFailed stays false, so a later save tries again.
					break;	// 保存失敗で終了
				}
				finally
				{
					Cursor.Current = currentCursor;
				}
			}
		}

		public event EventHandler ProjectSaveFailedEvent;

		private void ThrowProjectSaveFailedEvent()
		{
			if (ProjectSaveFailedEvent != null)
			{
				ProjectSaveFailedEvent(this, new EventArgs());
			}
		}

		private bool disposed = false;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
				return;

			// Removing a newly created delegate works because delegates compare equal by target
			// and method.
			Program.InfoPacketListener.informationPacketReceiveEvent -= new EventHandler<MvdsRpc.InformationPacketEventArgs>(OnInformationPacketReceive);
			if (TransferMgr != null)
			{
				TransferMgr.Dispose();
				TransferMgr = null;
			}
			if (LayoutImageMgr != null)
			{
				LayoutImageMgr.Dispose();
				LayoutImageMgr = null;
			}
			if (projectFileStream != null)
			{
				projectFileStream.Close();
				projectFileStream = null;
			}
			disposed = true;
		}
		/// <summary>
		/// Also runs the unsubscribe and the stream close when Dispose was never called.
		/// </summary>
		~Project()
		{
			Dispose(false);
		}
	}
}
