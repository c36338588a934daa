using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using media_transporter2.DataStructure;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The background conversion: ConvertContentsFileManager runs the encoder (and the web page
    /// capture) beside the program on each contents file, and records the outcome in the project.
    /// </summary>
    public class ConversionTests
    {
        static readonly ContentsLayer Screen = new ContentsLayer { Enabled = true, Width = 320, Height = 180, ResizeMode = ResizeMode.KeepAspect };

        /// <summary>Attaches the source to a 320x180 layer, queues it as the program does and waits for the queue to empty.</summary>
        static ContentsFile Convert(Project project, int sourceId)
        {
            int contentsId = project.ContentsFileMgr.AttachContents(sourceId, Screen, false, Direction.None);
            using (var done = new ManualResetEvent(false))
            {
                project.ConvertCFMgr.CompleteConvertProcessEvent += (sender, e) => done.Set();
                project.ConvertCFMgr.Add(project.ContentsFileMgr.GetEncodeRequiredFiles(), 1);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the conversion did not end");
            }
            return project.ContentsFileMgr.GetContentsFile(contentsId);
        }

        static string Picture(Project project)
        {
            string file = Path.Combine(Path.GetDirectoryName(project.ProjectDirectory.TrimEnd('/', '\\')), "photo.png");
            using (var bitmap = new Bitmap(64, 48))
            {
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void PictureIsConvertedIntoTheProjectFolder()
        {
            using (Project project = TestProject.Create())
            {
                string picture = Picture(project);
                Assert.True(project.ContentsFileMgr.AddSourceFile(picture));

                ContentsFile contents = Convert(project, project.ContentsFileMgr.FindSourceId(picture));

                Assert.Equal(EncodeState.Encoded, contents.State);
                Assert.Equal(0u, contents.EncodeResult);
                Assert.True(new FileInfo(Path.Combine(project.ProjectDirectory, contents.Filename)).Length > 512);
            }
        }

        [Fact]
        public void WebPageIsCapturedAndConverted()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            using (var server = new HttpListener())
            using (Project project = TestProject.Create())
            {
                server.Prefixes.Add(url);
                server.Start();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] page = Encoding.UTF8.GetBytes("<html><head><title>Menu of the day</title></head><body>soup</body></html>");
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                });
                int sourceId = project.ContentsFileMgr.CreateWepPageSourceEntry(url, 0);

                ContentsFile contents = Convert(project, sourceId);

                Assert.Equal(EncodeState.Encoded, contents.State);
                Assert.Equal("Menu of the day", project.ContentsFileMgr.GetSourceFile(sourceId).Title);
                string output = Path.Combine(project.ProjectDirectory, contents.Filename);
                Assert.True(File.Exists(output));
                Assert.True(File.Exists(Path.ChangeExtension(output, ".png")));
            }
        }

        [Fact]
        public void MissingSourceIsReportedLost()
        {
            using (Project project = TestProject.Create())
            {
                string picture = Picture(project);
                project.ContentsFileMgr.AddSourceFile(picture);
                int sourceId = project.ContentsFileMgr.FindSourceId(picture);
                File.Delete(picture);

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
                string picture = Picture(project);
                File.WriteAllText(picture, "not a picture");
                project.ContentsFileMgr.AddSourceFile(picture);

                ContentsFile contents = Convert(project, project.ContentsFileMgr.FindSourceId(picture));

                Assert.True(contents.IsErrorState);
                Assert.False(File.Exists(Path.Combine(project.ProjectDirectory, contents.Filename)));
            }
        }
    }
}
