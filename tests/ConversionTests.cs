/*
 * Each test builds a project with TestProject.Create, registers a source and then either queues it
 * through ConvertContentsFileManager or runs one convert job directly. It checks the EncodeState
 * that comes back and the files written to the project folder. The sources are a generated PNG, a
 * text file under a picture name, a page served by a local HttpListener, and a slide file.
 * Convert, Queue and AddPicture share one pattern: attach to the fixed Screen layer, queue
 * everything still needing conversion, then wait for the queue's completion event. Two tests stop
 * a conversion that is still running and check for Canceled.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using media_transporter2.Converter.ConvertJob;
using media_transporter2.DataStructure;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The background conversion: ConvertContentsFileManager runs the encoder (and the web page
    /// capture) found beside the program on each contents file and records the outcome in the project.
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// One shared layer that every source in these tests is attached to, so each conversion
        /// targets the same 320x180 area with the aspect ratio kept.
        /// </summary>
        static readonly ContentsLayer Screen = new ContentsLayer { Enabled = true, Width = 320, Height = 180, ResizeMode = ResizeMode.KeepAspect };

        /// <summary>Attaches the source to a 320x180 layer and queues what needs converting, as a program save does.</summary>
        static ContentsFile Queue(Project project, int sourceId)
        {
            int contentsId = project.ContentsFileMgr.AttachContents(sourceId, Screen, false, Direction.None);
            // GetEncodeRequiredFiles returns every file still needing conversion, which includes
            // the one just attached, so that one is queued along with the rest.
            project.ConvertCFMgr.Add(project.ContentsFileMgr.GetEncodeRequiredFiles(), 1);
            return project.ContentsFileMgr.GetContentsFile(contentsId);
        }

        /// <summary>Queues the source and waits for the queue to empty.</summary>
        static ContentsFile Convert(Project project, int sourceId)
        {
            using (var done = new ManualResetEvent(false))
            {
                // The handler is attached before Queue starts the work, so a conversion that
                // completes before WaitOne is reached still sets the event.
                project.ConvertCFMgr.CompleteConvertProcessEvent += (sender, e) => done.Set();
                ContentsFile contents = Queue(project, sourceId);
                // Bounds the wait, so a hung encoder fails the test instead of blocking the run.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the conversion did not end");
                return contents;
            }
        }

        static int AddPicture(Project project, bool readable = true)
        {
            string file = Path.Combine(project.ProjectDirectory, "photo.png");
            using (var bitmap = new Bitmap(64, 48))
            {
                bitmap.Save(file, ImageFormat.Png);
            }
            if (!readable)
            {
                // Keeps the same name and .png extension but replaces the content with text that
                // is neither a picture nor a media container the encoder recognises.
                File.WriteAllText(file, "not a picture");
            }
            project.ContentsFileMgr.AddSourceFile(file);
            // AddSourceFile gives back no id, so the id is looked up again by path.
            return project.ContentsFileMgr.FindSourceId(file);
        }

        /// <summary>An HTTP server on this PC only, at a free port.</summary>
        static HttpListener LocalServer(out string url)
        {
            // Port 0 lets the system choose a free port, which is read back and released so that
            // HttpListener can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            return server;
        }

        [Fact]
        public void PictureIsConvertedIntoTheProjectFolderAndItsStateSaved()
        {
            using (Project project = TestProject.Create())
            {
                ContentsFile contents = Convert(project, AddPicture(project));

                Assert.Equal(EncodeState.Encoded, contents.State);
                // The .x5c header alone takes at least 512 bytes, so a longer file shows that
                // content blocks were written after it.
                Assert.True(new FileInfo(Path.Combine(project.ProjectDirectory, contents.Filename)).Length > 512);
                // The project is closed first so that LoadFromFile reads the state back from the
                // saved project file, not from memory.
                project.Dispose();
                using (Project loaded = Project.LoadFromFile(project.ProjectFilename))
                {
                    Assert.Equal(EncodeState.Encoded, loaded.ContentsFileMgr.GetContentsFile(contents.Id).State);
                }
            }
        }

        [Fact]
        public void WebPageIsCapturedWithItsTitleAndConverted()
        {
            string url;
            using (HttpListener server = LocalServer(out url))
            using (Project project = TestProject.Create())
            {
                // Answers only the first request, with a fixed page whose title the test expects
                // to find on the source.
                server.GetContextAsync().ContinueWith(request =>
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html><head><title>Menu of the day</title></head><body>soup</body></html>");
                    request.Result.Response.OutputStream.Write(page, 0, page.Length);
                    request.Result.Response.Close();
                });
                int sourceId = project.ContentsFileMgr.CreateWepPageSourceEntry(url, 0);

                ContentsFile contents = Convert(project, sourceId);

                Assert.Equal(EncodeState.Encoded, contents.State);
                Assert.Equal("Menu of the day", project.ContentsFileMgr.GetSourceFile(sourceId).Title);
                string output = Path.Combine(project.ProjectDirectory, contents.Filename);
                Assert.True(File.Exists(output));
                // The capture's picture is expected beside the output, under the same name with a
                // .png extension.
                Assert.True(File.Exists(Path.ChangeExtension(output, ".png")));
            }
        }

        [Fact]
        public void MissingSourceIsReportedLost()
        {
            using (Project project = TestProject.Create())
            {
                int sourceId = AddPicture(project);
                // The source entry stays registered while its file is gone.
                File.Delete(project.ContentsFileMgr.GetSourceFile(sourceId).Name);

                ContentsFile contents = Convert(project, sourceId);

                Assert.Equal(EncodeState.SourceFileLost, contents.State);
                Assert.True(project.ContentsFileMgr.GetSourceFile(sourceId).LostFlag);
            }
        }

        [Fact]
        public void FileTheEncoderRefusesEndsInAnErrorState()
        {
            using (Project project = TestProject.Create())
            {
                ContentsFile contents = Convert(project, AddPicture(project, readable: false));

                // Linux keeps only the low byte of the encoder's result code, so this is Failed.
                Assert.True(contents.IsErrorState);
                // The encoder rejects the file before it opens any output, so no converted file
                // should exist.
                Assert.False(File.Exists(Path.Combine(project.ProjectDirectory, contents.Filename)));
            }
        }

        [Fact]
        public void SlideShowStoppedWhileItsConverterRunsIsCanceled()
        {
            using (Project project = TestProject.Create())
            {
                string slides = Path.Combine(project.ProjectDirectory, "slides.pptx");
                File.WriteAllText(slides, "slides");
                // The job is built directly, not through the manager, and the contents'
                // SourceFileId matches the source's id of 1.
                var job = new PowerpointConvertJob(
                    new SourceFile(1, slides, ContentsType.PowerPoint, 0), new ContentsFile { SourceFileId = 1, Width = 320, Height = 180 },
                    1, project.Config, project.ProjectDirectory);
                var ended = new TaskCompletionSource<ConvertCompleteEventArgs>();
                // TrySetResult ignores a second completion instead of throwing.
                job.CompleteEvent += (sender, e) => ended.TrySetResult(e);
                // The user stops the job as it reports the slide show converter's step; the
                // converter then ends with an error code (here: PowerPoint is not installed).
                job.ProgressUpdateEvent += (sender, e) => job.EncodeStop();
                // Set before EncodeStart so that any process the job starts inherits it.
                Environment.SetEnvironmentVariable("LD_LIBRARY_PATH", Path.GetDirectoryName(typeof(Project).Assembly.Location));

                job.EncodeStart();

                Assert.True(ended.Task.Wait(TimeSpan.FromSeconds(60)), "the job did not end");
                // The stop came before the converter's error ended the job, so the job reports
                // Canceled and not an error state.
                Assert.Equal(EncodeState.Canceled, ended.Task.Result.status);
            }
        }

        [Fact]
        public void StoppedConversionWaitsForTheNextOne()
        {
            string url;
            using (HttpListener server = LocalServer(out url))
            using (Project project = TestProject.Create())
            {
                // The page never answers, so the capture is still running when it is stopped.
                Task<HttpListenerContext> request = server.GetContextAsync();
                // Queue is used instead of Convert because this conversion must not run to
                // completion before it is stopped.
                ContentsFile contents = Queue(project, project.ContentsFileMgr.CreateWepPageSourceEntry(url, 0));
                // The page request arriving is what shows that the capture has started.
                Assert.True(request.Wait(TimeSpan.FromSeconds(30)), "the capture did not start");

                project.ConvertCFMgr.EncodeStop();

                Assert.Equal(EncodeState.Canceled, contents.State);
                // A canceled file stays in the list of files needing conversion, so a later run
                // picks it up again.
                Assert.Contains(contents, project.ContentsFileMgr.GetEncodeRequiredFiles());

                // A file added after the stop starts the queue again.
                server.Stop();
                // This Convert waits on the queue's completion event, so Encoded here shows the
                // queue starts again after a stop.
                Assert.Equal(EncodeState.Encoded, Convert(project, AddPicture(project)).State);
            }
        }
    }
}
