using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void DeviceNameMustBeValidAndUnused()
        {
            var nodeMgr = new NodeManager();
            var lobby = new StbNodeInfo(new MacAddress("00:11:22:33:44:01"), "127.0.0.2") { Alias = "Lobby" };
            var hall = new StbNodeInfo(new MacAddress("00:11:22:33:44:02"), "127.0.0.3");
            nodeMgr.AddNode(lobby);
            nodeMgr.AddNode(hall);

            Assert.True(lobby.NodeNameValidate("Lobby", nodeMgr));
            Assert.True(hall.NodeNameValidate("", nodeMgr));
            Assert.False(hall.NodeNameValidate("Hall, east", nodeMgr));
            var shown = MessageBoxes.Dismiss(() =>
            {
                Assert.False(hall.NodeNameValidate("Lobby", nodeMgr));
                Assert.False(hall.NodeNameValidate(new string('x', 65), nodeMgr));
            });
            Assert.Equal(new[] { Resources.MsgBox_Title_Error, Resources.MsgBox_Title_Error }, shown);
        }
    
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
                string layouts = Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "Layout");
                var program = new ContentsProgram();
                program.Name = "Morning";
                program.Layout = LayerLayoutDataMgr.ReadLayoutData(Path.Combine(layouts, "1_1920x1080_W.xml"))[0];
                program.Playlists[0].Add(source.Id, 10);
                project.ProgramMgr.Save(program, project.ContentsFileMgr);
                int contentsId = project.ProgramMgr.Load(program.Id).Playlists[0].Items.Single().ContentsId;
                ContentsFile contents = project.ContentsFileMgr.GetContentsFile(contentsId);

                project.ContentsFileMgr.SetContentsEncodeState(contents.Id, EncodeState.VideoNotSupport, 1);
                Assert.True(contents.IsErrorState);
                Assert.Equal(ContentRecordStatus.HasError, project.ProgramMgr.Load(program.Id).Status);
                Assert.DoesNotContain(contents, project.ContentsFileMgr.GetEncodeRequiredFiles());

                project.ContentsFileMgr.SetContentsEncodeState(contents.Id, EncodeState.SourceUpdated, 0);
                Assert.False(contents.IsErrorState);
                Assert.Equal(ContentRecordStatus.WaitTranscode, project.ProgramMgr.Load(program.Id).Status);
                Assert.Contains(contents, project.ContentsFileMgr.GetEncodeRequiredFiles());
            }
        }
    }
}
