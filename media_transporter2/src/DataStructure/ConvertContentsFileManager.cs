/*
 * Keeps a queue of conversion jobs, one per contents file, and runs them one at a time. Add and
 * AddConvertQueueByPackageID put files in the queue, and EncodeStart takes the highest-priority
 * job. Each job reports through its progress and complete events, and the complete handler records
 * the result, removes the job and starts the next one. The _processing flag and _currentJob are
 * shared by these methods and decide whether a new Add starts work. Result codes from the
 * conversion program are turned into encode states here, and files left by canceled jobs are
 * deleted here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using media_transporter2.Converter.ConvertJob;
using System.Reflection;

namespace media_transporter2.DataStructure
{
	/// <summary>
	/// Holds the conversion queue, one job per contents file, and runs one job at a time in
	/// priority order.
	/// </summary>
	public class ConvertContentsFileManager:ManagerBase
	{
	    /// <summary>
	    /// Finds the source file of each contents item and stores every encode-state change the
	    /// queue makes.
	    /// </summary>
	    private ContentsFileManager _contentsFileMgr;
		private Configuration _config;
		/// <summary>
		/// This is the queue itself. It is locked while Add changes it and while the complete
		/// handler removes a job.
		/// </summary>
		private List<ConvertJob> _jobList;
		/// <summary>
		/// Set by Get_NextJob and cleared only when a job completes without being canceled, so
		/// after EncodeStop or a cancel it still refers to the stopped job.
		/// </summary>
		private ConvertJob _currentJob;

		/// <summary>
		/// Passed to every job and used as the base folder when a canceled job's files are deleted.
		/// </summary>
		private string _projectDirectory;

	    /// <summary>
	    /// True from EncodeStart until completion or EncodeStop. While it is true, Add only queues
	    /// the file and does not start it.
	    /// </summary>
	    private bool _processing;
		
		public ConvertContentsFileManager(ContentsFileManager cfMgr, Configuration conf, string projectDirectory)
		{
			_contentsFileMgr = cfMgr;
			_config = conf;
			_projectDirectory = projectDirectory;
            _jobList = new List<ConvertJob>();
        }

        /// <summary>
        /// For each file, it raises the priority of a job already queued or creates a job of the
        /// matching kind, and it may then start the queue. For example, a file queued at priority 3
        /// and added again at 5 ends at 5, but added again at 1 it stays at 3.
        /// </summary>
        public void Add(ContentsFile[] fileList, int priority)
		{
            lock (_jobList)
            {
                foreach (ContentsFile contents in fileList)
                {
                    // A file already queued is not added again; its priority is only raised, never
                    // lowered.
                    IEnumerable<ConvertJob> job = from list in _jobList where list._contentsFile.Id == contents.Id select list;

                    if (job.Any())
                    {
                        ConvertJob first = job.First();

                        if (first.Priority < priority)
                        {
                            first.Priority = priority;
                        }
                    }
                    else
                    {
                        ConvertJob newJob = null;

                        // The job is built from the source file's type, not from the contents
                        // record.
                        SourceFile file = _contentsFileMgr.GetSourceFile(contents.SourceFileId);
                        // A type not listed here leaves newJob null, and that null is not added
                        // to the queue.
                        switch (file.Type)
                        {
                            case (ContentsType.Video):
                                newJob = new VideoConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.Picture):
                                newJob = new PictureConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.Audio):
                                newJob = new AudioConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.Telop):
                                newJob = new TelopConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.ScrollPicture):
                                newJob = new ScrollPictureConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.WebPage):
                                newJob = new WebCaptureConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                            case (ContentsType.PowerPoint):
                                newJob = new PowerpointConvertJob(file, contents, priority, _config, _projectDirectory);
                                break;
                        }
                        if (newJob != null)
                        {
                            _jobList.Add(newJob);
                        }
                    }
                }
            }

			// This starts work only when idle; otherwise the next job is taken once the current
			// one completes.
			if (!IsProcessing)
			{
				EncodeStart();
			}
		}

      
        /// <summary>
        /// Walks package, then schedules, then timetables, then programs, and collects each
        /// program's contents that still need encoding. They are queued on the project's
        /// ConvertCFMgr rather than necessarily on this instance.
        /// </summary>
        public int AddConvertQueueByPackageID(Project project, int pkgid, int priority)
        {
            List<ContentsFile> used = new List<ContentsFile>();

            foreach (int pgid in GetPackagesProgramID(project, pkgid))
            {
                used.AddRange(project.ProgramMgr.SearchEncodeRequiredContentsByProgramId(project.ContentsFileMgr,pgid));
            }

            // Distinct drops repeat contents that several programs share, relying on ContentsFile
            // equality.
            project.ConvertCFMgr.Add(used.Distinct().ToArray(), priority);

            // Always 0.
            return 0;
        }

        /// <summary>
        /// Returns each program Id once, in the order first seen across all schedules' timelines.
        /// For example, timelines with programs 5, 3, 5 and 3 give [5, 3].
        /// </summary>
        private int[] GetPackagesProgramID(Project project , int pkgid)
        {
            Package pkg = project.PackageMgr.Load(pkgid);

            List<int> scheduleIds = new List<int>();

            foreach (Schedule schedule in pkg.Schedules)
            {
                Timetable tt = project.TimetableMgr.Load(schedule.TimetableId);

                foreach (Timeline timeline in tt.Timelines)
                {
                    if (!scheduleIds.Contains(timeline.ProgramId))
                    {
                        scheduleIds.Add(timeline.ProgramId);
                    }
                }
            }
            return scheduleIds.ToArray();
        }


        /// <summary>
        /// Example: jobs (Id 7, priority 1), (Id 3, priority 5) and (Id 4, priority 5) give the job
        /// with Id 3. On an empty queue it returns null and leaves _currentJob as it was.
        /// </summary>
        private ConvertJob Get_NextJob()
		{
            // The second orderby is the primary key, so this means highest priority first, then
            // lowest contents Id among equal priorities.
            var job = from list in _jobList orderby list._contentsFile.Id orderby list.Priority descending select list;

			if (!job.Any())
			{
				return null;
			}

            var first = job.First();

            // The job stays in the list while it runs and is removed on completion, so the count
            // in progress events includes it.
            _currentJob = first;

			return _currentJob;
		}

        public bool IsProcessing
		{
			get{ return _processing; }
		}

		/// <summary>
		/// Starts at most one job. It does nothing if a job is running or the queue is empty.
		/// </summary>
		private void EncodeStart()
		{
			if (IsProcessing)
			{
				return;
			}
			ConvertJob job = Get_NextJob();

			if (job == null)
			{
				return;
			}
			// This is set before EncodeStart on the job, so a re-entrant Add will not start a
			// second job.
			_processing = true;

            // The contents is marked Encoding with progress 0 before the job starts, so its state
            // changes before the first progress event.
            _contentsFileMgr.SetContentsEncodeState(job._contentsFile.Id, EncodeState.Encoding, 0);
            // The handlers are attached each time a job starts, and EncodeStop is where they are
            // detached.
            job.ProgressUpdateEvent += new EventHandler<ConvertProgressEventArgs>(_sdkController_ProgressUpdateEvent);
            job.CompleteEvent += new EventHandler<ConvertCompleteEventArgs>(_sdkController_CompleteEvent);
            job.EncodeStart();
		}
        /// <summary>
        /// Detaching the handlers first means anything the job raises while stopping is not handled
        /// by this manager. The job stays in the queue, so the next Add can pick it again.
        /// </summary>
        public void EncodeStop()
        {
            if (_currentJob == null)
            {
                return;
            }
            _currentJob.ProgressUpdateEvent -= _sdkController_ProgressUpdateEvent;
            _currentJob.CompleteEvent -= _sdkController_CompleteEvent;

            // The state goes to Canceled only if still Encoding, so a job that already ended keeps
            // its final state.
            if(_currentJob._contentsFile.State == EncodeState.Encoding)
            {
                _contentsFileMgr.SetContentsEncodeState(_currentJob._contentsFile.Id, EncodeState.Canceled, 0);
            }
            _currentJob.EncodeStop();
            // With the flag cleared, the next Add calls EncodeStart and takes the highest-priority
            // job at that moment.
            _processing = false;
        }

        #region ProgressUpdateEvent
        /// <summary>
        /// Passes the job's file name and progress text on to this manager's own
        /// ProgressUpdateEvent.
        /// </summary>
        void _sdkController_ProgressUpdateEvent(object sender, ConvertProgressEventArgs e)
		{
            ProgressUpdate(e.FileName, e.Progress);
		}

		public event EventHandler<ConvertProcessProgressUpdateEvent> ProgressUpdateEvent;

        private void ProgressUpdate(string currentFile, string currentProgress)
		{
			if (ProgressUpdateEvent != null)
			{
				// The count is the queue length at the time of the event.
				ProgressUpdateEvent(this, new ConvertProcessProgressUpdateEvent(this._jobList.Count, currentFile, currentProgress) );
			}
		}
        #endregion
        
        #region CompleteFileEvent
        public event EventHandler CompleteFileEncode;

        private void EncodeComplete()
        {
            if (CompleteFileEncode != null)
            {
                CompleteFileEncode(this, new EventArgs());
            }
        }
        #endregion
        #region CompleteConvertEvent
        public event EventHandler CompleteConvertProcessEvent;

        private void CompleteConvertProcess()
        {
            if (CompleteConvertProcessEvent != null)
            {
                CompleteConvertProcessEvent(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// Records the job's result, then removes the job and moves on, unless the job was
        /// canceled.
        /// </summary>
        void _sdkController_CompleteEvent(object sender, ConvertCompleteEventArgs e)
		{
			// The flag is cleared first so that the EncodeStart call below can take the next job.
			_processing = false;

            // The state and result code come from the event arguments, not from the job object.
            _contentsFileMgr.SetContentsEncodeState(e.contentsFile.Id, e.status, e.resultCode);
            if (e.status != EncodeState.Canceled)
            {
                lock (_jobList)
                {
                    if (_currentJob != null && _jobList.Contains(_currentJob))
                    {
                        _jobList.Remove(_currentJob);
                    }
                }
                _currentJob = null;

                // When the queue empties, only the whole-process event fires; CompleteFileEncode
                // is not raised for that last file.
                if (_jobList.Count <= 0)
                {
                    CompleteConvertProcess();
                    return;
                }

                // The next job starts before CompleteFileEncode is raised, so handlers of that
                // event already see IsProcessing true.
                EncodeStart();

                EncodeComplete();
            }
            else
            {
                // A canceled job stays in the queue with state None, and its output and numbered
                // split files are deleted.
                _currentJob._contentsFile.SetEncodeState(EncodeState.None, 0);
                // EncodeStart is not called on this branch, so the queue stays idle until the next
                // Add. Path.Combine returns its second argument when that argument is rooted, so
                // the second combine inside DeleteNeedlessFile keeps this path.
                DeleteNeedlessFile(Path.Combine(_projectDirectory, _currentJob._contentsFile.Filename));
            }
        }

        /// <summary>
        /// Example: "clip.mp4" gives ext ".mp4" and body "clip". It deletes clip.mp4, then
        /// clip-001.mp4, clip-002.mp4 and so on in the project folder. Any exception ends the
        /// deletion and is ignored.
        /// </summary>
        private void DeleteNeedlessFile(string fileName)
        {
            int i = 1;
            string srcFile = Path.Combine(_projectDirectory, fileName);
            string ext = Path.GetExtension(fileName);
            string body = Path.GetFileName(fileName);
            // Replace strips every occurrence of the extension text, not just the suffix.
            body = body.Replace(ext, "");

            try
            {
                if (File.Exists(srcFile))
                {
                    File.Delete(srcFile);
                }

                // Split outputs are named body-001, body-002 and so on; deletion stops at the
                // first missing number.
                while (true)
                {
                    // The "000" format pads to at least three digits, so 1 becomes "001" and 1000
                    // becomes "1000".
                    string splitFile = body + "-" + i.ToString("000") + ext;
                    splitFile = Path.Combine(_projectDirectory, splitFile);
                    if (File.Exists(splitFile))
                    {
                        File.Delete(splitFile);
                        i++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 変換PGDLLのパスを取得
        /// </summary>
        public static string Get_SDKPath()
        {
            // The program file is looked for next to the entry assembly, under the name in the
            // XrtCui setting. If it is absent, the method returns null.
            string sdkDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string sdkPath = Path.Combine(sdkDirectory, Properties.Settings.Default.XrtCui);
            if (!File.Exists(sdkPath))
            {
                return null;
            }

            return sdkPath;
        }

        /// <summary>
        /// SdkResultCodeーEncodeState変換
        /// </summary>
        public static EncodeState ConvertEncodeStateFromSdkResult(uint resultCode)
        {
            // Codes not listed here map to Failed; 0 alone means success.
            switch (resultCode)
            {
                // Several codes can give the same state, and only the states listed here are ever
                // returned.
                case (0):
                    return EncodeState.Encoded;
                case (0x00040257):
                case (0x80040240):
                case (0x80040266):
                case (0xA0000103):
                case (0xA0000104):
                case (0xA0000105):
                case (0xA0000107):
                    return EncodeState.NotSupport;
                case (0xA0000201):
                    return EncodeState.VideoNotSupport;
                case (0xA0000202):
                    return EncodeState.VideoFpsOver;
                case (0xA0000203):
                    return EncodeState.FileSizeOver;

                case (0xA0000301):
                    return EncodeState.AudioNsSampleRate;
                case (0xA0000302):
                    return EncodeState.AudioNsChannels;
                case (0xA0000303):
                    return EncodeState.AudioNsSampleBits;
                case (0xC00D0BBE):
                case (0xC00D2728):
                case (0xC00D3700):
                case (0xC00D7148):
                    return EncodeState.DRMError;

                case (0xA0000106):
                    return EncodeState.Timeout;
                case (0x80040216):
                case (0x80070002):
                case (0x80070003):
                case (0x80070004):
                case (0x80070005):
                case (0x80070020):
                    return EncodeState.AccessError;
                case (0x80070035):
                case (0x80070040):
                    return EncodeState.NetworkConnectError;
                case (0x80070070):
                    return EncodeState.DiskFull;
                default:
                    return EncodeState.Failed;
            }
        }
    }

    /// <summary>
    /// Pairs a contents file with a priority as public fields.
    /// </summary>
    internal class ConvertItem
    {
        public ContentsFile Contentsfile;
        public int Priority;

        public ConvertItem(ContentsFile file, int priority)
        {
            Contentsfile = file;
            Priority = priority;
        }
    }

    /// <summary>
    /// Event data for the manager's progress event. FileCount is the queue length including the
    /// running job, and CurrentProgress is the job's progress text passed on unchanged.
    /// </summary>
    public class ConvertProcessProgressUpdateEvent : EventArgs
    {
        public int FileCount;

        public string CurrentProgress;

        public string CurrentFileName;

        /// <summary>
        /// The parameter order (count, file, progress) differs from the field order, so callers
        /// pass the file name before the progress text.
        /// </summary>
        public ConvertProcessProgressUpdateEvent(int files, string currentFile, string currentProgress)
        {
            FileCount = files;
            CurrentProgress = currentProgress;
            CurrentFileName = currentFile;
        }
    }
}
