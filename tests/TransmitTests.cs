using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class TransmitTests : IDisposable
    {
        readonly List<string> playerFolders = new List<string>();
        Project project;

        public void Dispose()
        {
            if (project != null)
            {
                project.Dispose();
                Directory.Delete(project.ProjectDirectory, true);
            }
            foreach (string folder in playerFolders.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        static MacAddress Mac(string text)
        {
            return new MacAddress(text);
        }

        /// <summary>A new project with an empty timetable and a package that uses it (Ready).</summary>
        void CreateProjectWithPackage()
        {
            project = TestProject.Create();
            var timetable = new Timetable { Name = "All day" };
            Assert.True(project.TimetableMgr.Save(timetable, project.ProgramMgr));
            var package = new Package { Name = "Main" };
            package.Schedules.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = timetable.Id });
            Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));
        }

        /// <summary>A player folder of the device RPC stand-in, and the device as discovery adds it.</summary>
        StbNodeInfo AddPlayer(string address, string mac, params string[] identity)
        {
            string root = Environment.GetEnvironmentVariable("MVDSRPC_PLAYERS");
            string folder = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "players") : root, address);
            playerFolders.Add(folder);
            Directory.CreateDirectory(Path.Combine(folder, "mnt", "usb"));
            File.WriteAllLines(Path.Combine(folder, "player.ini"), new[] { "[Player]", "MAC=" + mac, "Model=MV-500R" }.Concat(identity));

            NodeInfo found = null;
            for (int i = 0; i < 100 && found == null; i++)
            {
                Thread.Sleep(100);
                found = project.LocalNodePool.FirstOrDefault(n => n.MacAddr.Equals(Mac(mac)));
            }
            Assert.NotNull(found);

            var node = new StbNodeInfo(found);
            node.IsDiscovered = true;
            Assert.True(project.NodeMgr.AddNode(node, project.LocalNodePool));
            project.NodeMgr.AttachPackageToNode(node.MacAddr, project.PackageMgr.First().Id, project.PackageMgr);
            return node;
        }

        [Fact]
        public void PackageFormMovesTheChosenDevicesToThePackage()
        {
            var nodeMgr = new NodeManager();
            var packageMgr = new PackageManager();
            var timetableMgr = new TimetableManager();
            var first = new Package { Name = "First" };
            var second = new Package { Name = "Second" };
            packageMgr.Save(first, timetableMgr);
            packageMgr.Save(second, timetableMgr);
            var lobby = new StbNodeInfo(Mac("0000000000A1"), "127.0.0.2");
            var hall = new StbNodeInfo(Mac("0000000000A2"), "127.0.0.3");
            nodeMgr.AddNode(lobby);
            nodeMgr.AddNode(hall);
            nodeMgr.AttachPackageToNode(lobby.MacAddr, first.Id, packageMgr);

            Func<int, DialogResult> choose = row =>
            {
                using (var form = new PackageRegForm(nodeMgr, packageMgr, new List<StbNodeInfo> { lobby, hall }))
                {
                    form.Shown += (s, e) =>
                    {
                        ((ListView)form.Controls["PackageList"]).Items[row].Selected = true;
                        ((Button)form.Controls["OK_Btn"]).PerformClick();
                    };
                    return form.ShowDialog();
                }
            };

            // Rows: not registered, First, Second.
            Assert.Equal(DialogResult.OK, choose(2));
            Assert.Equal(second.Id, lobby.AttachedPackageId);
            Assert.Equal(second.Id, hall.AttachedPackageId);
            // The package the devices left is free to delete; the one they use is kept.
            Assert.False(packageMgr.Remove(second.Id, timetableMgr));
            Assert.True(packageMgr.Remove(first.Id, timetableMgr));

            Assert.Equal(DialogResult.OK, choose(0));
            Assert.Equal(0, lobby.AttachedPackageId);
            Assert.Equal(0, hall.AttachedPackageId);
            Assert.True(packageMgr.Remove(second.Id, timetableMgr));
        }

        [Fact]
        public void FailedTransferMarksWrongPasswordAndUnreachablePlayer()
        {
            CreateProjectWithPackage();
            project.Config.TransferRetryTimes = 0;

            var locked = AddPlayer("127.0.77.2", "00:00:00:77:00:02", "Password=right");
            var gone = AddPlayer("127.0.77.3", "00:00:00:77:00:03");
            // Logged in before; the player's password has changed since.
            locked.AuthPassword = "old";
            locked.SxrpcNode.AuthStatus = AuthStatus.Authenticated;
            // The player stops answering.
            Directory.Delete(playerFolders.Last(), true);

            var ended = new ManualResetEvent(false);
            project.TransferMgr.AllSessionEnd += (s, e) => ended.Set();
            Assert.Equal(2, project.TransferMgr.StartTransfer(new[] { locked, gone }));
            Assert.True(ended.WaitOne(TimeSpan.FromSeconds(60)));

            Assert.Equal(StbTransferState.ErrAuthFail, locked.TransferState);
            Assert.Equal(StbNodeStatus.ErrCommunication, gone.Status);
            Assert.Equal(2, project.TransferMgr.FailCount);
            Assert.Contains("NG", File.ReadAllText(Directory.GetFiles(Path.Combine(project.ProjectDirectory, "Log"), "000000770002.log", SearchOption.AllDirectories).Single()));
        }

        [Fact]
        public void TransferWindowRunsPastMidnight()
        {
            var night = new TransferTimePeriod(new Time(22, 0), new Time(5, 0));
            var day = new DateTime(2024, 5, 1);

            Assert.True(night.IsInTimePeriod(day.AddHours(23)));
            Assert.True(night.IsInTimePeriod(day.AddHours(4.5)));
            Assert.False(night.IsInTimePeriod(day.AddHours(12)));
            Assert.Equal(day.AddHours(22), night.GetNextStartDateTime(day.AddHours(12)));
            Assert.Equal(day.AddDays(1).AddHours(22), night.GetNextStartDateTime(day.AddHours(23)));
            // Without a window (00:00 to 00:00) any time is in it.
            Assert.True(new TransferTimePeriod(new Time(0, 0), new Time(0, 0)).IsInTimePeriod(day.AddHours(12)));
        }
    }
}
