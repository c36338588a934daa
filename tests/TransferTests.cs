using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using media_transporter2.DataStructure;
using MvdsRpc;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TransferManager sending a package to a simulated player (stubs/MvdsRpc): a folder under
    /// $MVDSRPC_PLAYERS named by its address, found through the information packets as the
    /// program's start and Project.AfterProjectLoad join them.
    /// </summary>
    public class TransferTests : IDisposable
    {
        static readonly string Players = Path.Combine(Path.GetTempPath(), "players-" + Guid.NewGuid());
        const string Address = "127.0.0.2";
        const string Mac = "00:11:22:33:44:02";

        readonly string projectDir = Path.Combine(Path.GetTempPath(), "project-" + Guid.NewGuid());
        Project project;

        static TransferTests()
        {
            Environment.SetEnvironmentVariable("MVDSRPC_PLAYERS", Players);
            // What Program.Main does before it opens the main window (Program is internal).
            InformationPacketListener listener;
            InformationPacketListenerFactory.CreateStartedListener(out listener);
            typeof(Project).Assembly.GetType("media_transporter2.Program").GetField("InfoPacketListener").SetValue(null, listener);
        }

        string PlayerContents
        {
            get { return Path.Combine(Players, Address, "mnt", "usb", "contents"); }
        }

        void MakePlayer(string capacity)
        {
            Directory.CreateDirectory(Path.Combine(Players, Address, "mnt", "usb"));
            File.WriteAllText(Path.Combine(Players, Address, "player.ini"),
                "[Player]\nMAC=" + Mac + "\nModel=MV-500R\nCapacity=" + capacity + "\n");
        }

        /// <summary>A new project with a package of one timetable, attached to the player found by its packets.</summary>
        StbNodeInfo PrepareTransfer(out Package package)
        {
            Directory.CreateDirectory(projectDir);
            string file = Path.Combine(projectDir, "test.mtep");
            Project created = Project.CreateNewProjectFile(file);
            created.SaveToFile();
            created.Dispose();
            project = Project.LoadFromFile(file);

            var timetable = new Timetable { Name = "timetable" };
            project.TimetableMgr.Save(timetable, project.ProgramMgr);
            package = new Package { Name = "package" };
            package.Schedules.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = timetable.Id });
            project.PackageMgr.Save(package, project.TimetableMgr);

            var mac = new MacAddress(Mac);
            NodeInfo heard = null;
            for (int i = 0; i < 100 && heard == null; i++)
            {
                Thread.Sleep(100);
                heard = project.LocalNodePool.FirstOrDefault(n => n.MacAddr.Equals(mac));
            }
            Assert.NotNull(heard);

            var node = new StbNodeInfo(heard) { IsDiscovered = true };
            project.NodeMgr.AddNode(node, project.LocalNodePool);
            project.NodeMgr.AttachPackageToNode(node.MacAddr, package.Id, project.PackageMgr);
            return node;
        }

        void Transfer(StbNodeInfo node)
        {
            var ended = new ManualResetEvent(false);
            project.TransferMgr.AllSessionEnd += (sender, e) => ended.Set();
            Assert.Equal(1, project.TransferMgr.StartTransfer(new[] { node }));
            Assert.True(ended.WaitOne(30000), "the transfer did not end");
        }

        [Fact]
        public void PackageFilesLandInThePlayersFolder()
        {
            MakePlayer("64M");
            Package package;
            StbNodeInfo node = PrepareTransfer(out package);

            Transfer(node);

            Assert.Equal(StbNodeStatus.Complete, node.Status);
            Assert.Equal(package.Id, node.TransferedPackageId);
            string exported = Path.Combine(projectDir, package.PackageDirectoryName);
            string[] names = Directory.GetFiles(exported).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Contains("package.txt", names);
            Assert.Equal(names, Directory.GetFiles(PlayerContents).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            foreach (string name in names)
            {
                Assert.Equal(File.ReadAllBytes(Path.Combine(exported, name)), File.ReadAllBytes(Path.Combine(PlayerContents, name)));
            }
        }

        [Fact]
        public void FullPlayerStorageEndsAsStorageFull()
        {
            MakePlayer("4K");
            Package package;
            StbNodeInfo node = PrepareTransfer(out package);

            Transfer(node);

            Assert.Equal(StbNodeStatus.ErrStorageFull, node.Status);
            Assert.Equal(0, node.TransferedPackageId);
            Assert.False(File.Exists(Path.Combine(PlayerContents, "package.txt")));
        }

        public void Dispose()
        {
            if (project != null)
            {
                project.Dispose();
            }
            Directory.Delete(Path.Combine(Players, Address), true);
            Directory.Delete(projectDir, true);
        }
    }
}
