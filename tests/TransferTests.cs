/*
 * Runs real transfers from a project to players that TestProject sets up on loopback addresses,
 * with their folders under TestProject.Players. The tests check each node's status, the files that
 * reach the player's contents folder and the counts reported when all sessions end. Transfers run
 * on other threads, so Transfer waits on the AllSessionEnd event, and the polling loops watch the
 * node's state for up to 30 seconds before leaving the asserts to report the outcome. Dispose
 * removes the project folder and every player after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using media_transporter2.DataStructure;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TransferManager sending a package to a player of the device stand-in, found through its
    /// information packets as the program's start and Project.AfterProjectLoad join them.
    /// </summary>
    public class TransferTests : IDisposable
    {
        /// <summary>
        /// This loopback address is where MakePlayer places the player's folder and where
        /// PlayerContents looks for it.
        /// </summary>
        const string Address = "127.0.0.2";
        const string Mac = "00:11:22:33:44:02";

        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets its own project.
        /// </summary>
        readonly Project project = TestProject.Create();
        Package package;

        string PlayerContents
        {
            get { return Path.Combine(TestProject.Players, Address, "mnt", "usb", "contents"); }
        }

        /// <summary>A new project with a package, attached to the device of a player of this capacity.</summary>
        StbNodeInfo PrepareTransfer(string capacity)
        {
            // The capacity is passed to the player as a Capacity= setting; the tests below show
            // that 64M holds the package and 4K does not.
            TestProject.MakePlayer(Address, Mac, "Capacity=" + capacity);
            package = TestProject.AddPackage(project);
            return TestProject.AddDevice(project, Mac, package);
        }

        /// <summary>Starts a transfer to the nodes, of which one is queued, and returns the counts it ends with.</summary>
        SessionEndEventArgs Transfer(params StbNodeInfo[] nodes)
        {
            SessionEndEventArgs result = null;
            var ended = new ManualResetEvent(false);
            // The handler is attached before the start, so even a fast transfer cannot end unseen,
            // and it keeps the counts of the final session end.
            project.TransferMgr.AllSessionEnd += (sender, e) => { result = e; ended.Set(); };
            // StartTransfer returns how many nodes it queued, which must be 1 even when two nodes
            // are passed.
            Assert.Equal(1, project.TransferMgr.StartTransfer(nodes));
            // Waits at most 30 seconds, and the message names the timeout if it runs out.
            Assert.True(ended.WaitOne(30000), "the transfer did not end");
            return result;
        }

        [Fact]
        public void PackageFilesLandInThePlayersFolder()
        {
            StbNodeInfo node = PrepareTransfer("64M");

            Transfer(node);

            Assert.Equal(StbNodeStatus.Complete, node.Status);
            Assert.Equal(package.Id, node.TransferedPackageId);
            // The package is first exported into its own folder in the project, and the player
            // must receive exactly those files, byte for byte.
            string exported = Path.Combine(project.ProjectDirectory, package.PackageDirectoryName);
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
            StbNodeInfo node = PrepareTransfer("4K");

            Transfer(node);

            Assert.Equal(StbNodeStatus.ErrStorageFull, node.Status);
            // A failed transfer leaves TransferedPackageId at 0 and writes no package.txt on the
            // player.
            Assert.Equal(0, node.TransferedPackageId);
            Assert.False(File.Exists(Path.Combine(PlayerContents, "package.txt")));
        }

        [Fact]
        public void AMultiLayerPlayerAfterAQueuedOneLeavesTheCountToTheTransfer()
        {
            StbNodeInfo node = PrepareTransfer("64M");
            TestProject.MakePlayer("127.0.0.3", "00:11:22:33:44:03", "MultiLayer=1");
            // The second player reports MultiLayer=1 and is attached to the same package.
            StbNodeInfo multiLayer = TestProject.AddDevice(project, "00:11:22:33:44:03", package);

            SessionEndEventArgs result = Transfer(node, multiLayer);

            Assert.Equal(StbNodeStatus.ErrUnsupportDevice, multiLayer.Status);
            Assert.Equal(StbNodeStatus.Complete, node.Status);
            // Only the queued node is counted: one success, and the unsupported multi-layer node
            // is not counted as a failure.
            Assert.Equal(1, result.NumSucceed);
            Assert.Equal(0, result.NumFailed);
        }

        [Fact]
        public void StopCancelsATransferWaitingForItsWindow()
        {
            StbNodeInfo node = PrepareTransfer("64M");
            var ended = new ManualResetEvent(false);
            project.TransferMgr.AllSessionEnd += (sender, e) => ended.Set();
            // The window opens at the next full hour, so the package is made and then waits for it.
            DateTime later = DateTime.Now.AddHours(1);
            // The window runs for one hour from the next full hour, and % 24 wraps 23 to 0, so at
            // 22:30 the window is 23:00 to 00:00.
            var window = new TransferTimePeriod(new Time(later.Hour, 0), new Time((later.Hour + 1) % 24, 0));
            Assert.Equal(1, project.TransferMgr.EnterAutomaticTransferMode(window));
            // This empty loop polls every 50 ms until the node is waiting for its window or 30
            // seconds have passed.
            for (DateTime until = DateTime.Now.AddSeconds(30); node.TransferState != StbTransferState.WaitForTransfer && DateTime.Now < until; Thread.Sleep(50))
            {
            }

            // What the Stop button does.
            project.TransferMgr.JobCancel = true;
            // CancelTransfer is called after JobCancel is set, in the same order as the Stop
            // button; the waiting node then ends as Canceled, and nothing reaches the player.
            project.TransferMgr.CancelTransfer();

            Assert.True(ended.WaitOne(10000), "the transfer did not end");
            Assert.Equal(StbTransferState.Canceled, node.TransferState);
            Assert.False(Directory.Exists(PlayerContents));
        }

        [Fact]
        public void StatusCheckReadsThePackageOnThePlayer()
        {
            StbNodeInfo node = PrepareTransfer("64M");
            Transfer(node);
            var other = new Package { Name = "Other" };
            Assert.True(project.PackageMgr.Save(other, project.TimetableMgr));
            project.NodeMgr.AttachPackageToNode(node.MacAddr, other.Id, project.PackageMgr);

            // The node's attached package was changed after the first transfer, so the status
            // check finds a package on the player that differs from the attached one.
            project.TransferMgr.RefreshNodeStatus(new[] { node });
            for (DateTime until = DateTime.Now.AddSeconds(30); node.TransferState == StbTransferState.CheckStatus && DateTime.Now < until; Thread.Sleep(50))
            {
            }

            Assert.Equal(StbNodeStatus.OtherPackage, node.Status);
            // The name read from the player is that of the package transferred above, not Other.
            Assert.Equal("Main", node.TransferedPackageName);
        }

        [Fact]
        public void MonitorCommandOnAPlayerWithNoContentsEndsTheSession()
        {
            StbNodeInfo node = PrepareTransfer("64M");

            // What the Monitor off button does; the player's storage holds no package.txt.
            project.TransferMgr.ControlCEC(new[] { node }, "Standby");
            // Polls while the node is still in the monitor-control state.
            for (DateTime until = DateTime.Now.AddSeconds(30); node.TransferState == StbTransferState.ControlMonitor && DateTime.Now < until; Thread.Sleep(50))
            {
            }

            Assert.Equal(StbTransferState.Idle, node.TransferState);
            Assert.Equal(StbNodeStatus.NoContents, node.Status);
            // The command reaches the player's state.ini even though the session ends with
            // NoContents.
            Assert.Contains("MonitorPower=Standby", File.ReadAllLines(Path.Combine(TestProject.Players, Address, "state.ini")));
        }

        public void Dispose()
        {
            project.Dispose();
            // The project is disposed before its folder is deleted, and then all player folders
            // are removed.
            Directory.Delete(project.ProjectDirectory, true);
            TestProject.RemovePlayers();
        }
    }
}
