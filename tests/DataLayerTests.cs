/*
 * Checks how a contents file's encode state feeds two derived views: the status of a program that
 * uses it, and whether it is listed among files needing encoding. A picture is added to a project
 * and placed in the first playlist of a program on the first layout of a shipped layout file. The
 * program is saved and loaded again to find the contents id that saving created, and then the
 * state is switched between an error and a non-error value.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using Xunit;

namespace Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void ContentStateDecidesProgramStatusAndEncodeQueue()
        {
            using (Project project = TestProject.Create())
            {
                string picture = Path.Combine(project.ProjectDirectory, "a.png");
                using (var bitmap = new Bitmap(64, 36))
                {
                    bitmap.Save(picture, ImageFormat.Png);
                }
                SourceFile source = project.ContentsFileMgr.AddSourceFileBulk(new[] { picture }).Single();
                // The layouts are read from the Layout folder beside the program assembly.
                string layouts = Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "Layout");
                var program = new ContentsProgram();
                program.Name = "Morning";
                program.Layout = LayerLayoutDataMgr.ReadLayoutData(Path.Combine(layouts, "1_1920x1080_W.xml"))[0];
                program.Playlists[0].Add(source.Id, 10);
                project.ProgramMgr.Save(program, project.ContentsFileMgr);
                // Saving the program creates the contents entry for the item, so its id is known
                // only after a reload.
                int contentsId = project.ProgramMgr.Load(program.Id).Playlists[0].Items.Single().ContentsId;
                ContentsFile contents = project.ContentsFileMgr.GetContentsFile(contentsId);

                // An error state marks the program HasError and takes the file out of the encode
                // queue.
                project.ContentsFileMgr.SetContentsEncodeState(contents.Id, EncodeState.VideoNotSupport, 1);
                Assert.True(contents.IsErrorState);
                Assert.Equal(ContentRecordStatus.HasError, project.ProgramMgr.Load(program.Id).Status);
                Assert.DoesNotContain(contents, project.ContentsFileMgr.GetEncodeRequiredFiles());

                // SourceUpdated is not an error: the program's status becomes WaitTranscode and
                // the file is queued again.
                project.ContentsFileMgr.SetContentsEncodeState(contents.Id, EncodeState.SourceUpdated, 0);
                Assert.False(contents.IsErrorState);
                Assert.Equal(ContentRecordStatus.WaitTranscode, project.ProgramMgr.Load(program.Id).Status);
                Assert.Contains(contents, project.ContentsFileMgr.GetEncodeRequiredFiles());
            }
        }
    }
}
