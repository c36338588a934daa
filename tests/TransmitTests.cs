/*
 * Tests the device-side screens and transfer rules: the package form moving several devices to one
 * package, renaming a device in the device list, choosing a package in a device's property form,
 * failed transfers to a player whose password changed and to one that has gone away, and transfer
 * windows that cross midnight. Each form is driven from its Shown event, so ShowDialog returns as
 * soon as the handler clicks its button. The project field stays null in tests that need no
 * project, and Dispose tears it down only when it is set, while players are removed every time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class TransmitTests : IDisposable
    {
        /// <summary>
        /// Only the tests that create a project set this field, and Dispose checks it for null.
        /// </summary>
        Project project;

        public void Dispose()
        {
            if (project != null)
            {
                project.Dispose();
                Directory.Delete(project.ProjectDirectory, true);
            }
            TestProject.RemovePlayers();
        }

        static MacAddress Mac(string text)
        {
            return new MacAddress(text);
        }

        [Fact]
        public void PackageFormMovesTheChosenDevicesToThePackage()
        {
            // The managers are created directly, without a project, so this test needs no project
            // folder.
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
            // Only the lobby starts attached, to First, and the form then receives both devices
            // together.
            nodeMgr.AttachPackageToNode(lobby.MacAddr, first.Id, packageMgr);

            // Opens the form for both devices, selects the given row and presses OK from inside
            // Shown, then returns the dialog result.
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
            // Choosing row 2 attaches Second to both devices, replacing the lobby's First.
            Assert.Equal(second.Id, lobby.AttachedPackageId);
            Assert.Equal(second.Id, hall.AttachedPackageId);

            // Row 0 is the not-registered entry, and choosing it leaves both devices with package
            // id 0.
            Assert.Equal(DialogResult.OK, choose(0));
            Assert.Equal(0, lobby.AttachedPackageId);
            Assert.Equal(0, hall.AttachedPackageId);
        }

        [Fact]
        public void RenameInTheDeviceListRefusesAnotherDevicesName()
        {
            project = TestProject.Create();
            project.Config.AutoRefreshNodeStatus = false;
            project.NodeMgr.AddNode(new StbNodeInfo(Mac("00:11:22:33:44:01"), "127.0.0.2") { Alias = "Lobby" });
            var hall = new StbNodeInfo(Mac("00:11:22:33:44:02"), "127.0.0.3") { Alias = "Hall" };
            project.NodeMgr.AddNode(hall);

            using (var form = new Form())
            using (var screen = new NodeCtrl(project))
            {
                form.Controls.Add(screen);
                form.Show();
                // AfterEnterPanel is called after Show, as it is once the panel has been entered.
                screen.AfterEnterPanel();
                var grid = (DataGridView)screen.Controls.Find("Device_List", true).Single();
                // Types a name into the second row's Name cell and leaves it.
                Func<string, List<string>> rename = name => MessageBoxes.Dismiss(() =>
                {
                    // Column 0 of row 1 is Hall's Name cell, because rows follow the order in
                    // which the nodes were added.
                    grid.CurrentCell = grid[0, 1];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = name;
                    grid.EndEdit();
                });

                // Another device's name is refused with one error box, and Hall keeps its alias; a
                // new name is stored with no box.
                Assert.Equal(new[] { Resources.MsgBox_Title_Error }, rename("Lobby"));
                Assert.Equal("Hall", hall.Alias);
                Assert.Empty(rename("Hall east"));
                Assert.Equal("Hall east", hall.Alias);
                // BeforeDispose runs before the using blocks dispose the screen and the form.
                screen.BeforeDispose();
            }
        }

        [Fact]
        public void DevicePropertiesKeepThePackageUntilAnotherIsChosen()
        {
            project = TestProject.Create();
            project.Config.AutoRefreshNodeStatus = false;
            Package main = TestProject.AddPackage(project);
            var other = new Package { Name = "Other" };
            Assert.True(project.PackageMgr.Save(other, project.TimetableMgr));
            var lobby = new StbNodeInfo(Mac("00:11:22:33:44:01"), "127.0.0.2") { Alias = "Lobby" };
            project.NodeMgr.AddNode(lobby);
            project.NodeMgr.AttachPackageToNode(lobby.MacAddr, main.Id, project.PackageMgr);

            // Opens the package cell, picks the named entry (or none) and presses OK.
            Action<string> choose = name =>
            {
                // A fresh form is opened for each choice, so every call starts from the lobby's
                // current package.
                using (var form = new NodePropertyForm(lobby, project))
                {
                    form.Shown += (s, e) =>
                    {
                        var grid = (DataGridView)form.Controls["PropertyList"];
                        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>()
                            .Single(row => (string)row.Cells[0].Value == Resources.Node_Property_Package).Cells[1];
                        grid.BeginEdit(true);
                        var combo = (ComboBox)grid.EditingControl;
                        // With null, the combo box is opened and closed without any selection.
                        if (name != null)
                        {
                            combo.SelectedIndex = combo.FindStringExact(name);
                        }
                        grid.EndEdit();
                        ((Button)form.Controls["CloseBtn"]).PerformClick();
                    };
                    form.ShowDialog();
                }
            };

            // Closing with no pick keeps Main attached, and picking Other then replaces it.
            choose(null);
            Assert.Equal(main.Id, lobby.AttachedPackageId);
            choose("Other");
            Assert.Equal(other.Id, lobby.AttachedPackageId);
        }

        [Fact]
        public void FailedTransferMarksWrongPasswordAndUnreachablePlayer()
        {
            project = TestProject.Create();
            // With zero retries, each failing node gets a single attempt.
            project.Config.TransferRetryTimes = 0;
            Package package = TestProject.AddPackage(project);

            TestProject.MakePlayer("127.0.77.2", "00:00:00:77:00:02", "Password=right");
            // The second player's folder path is kept so it can be deleted after the device is
            // added, which leaves that player unanswering.
            string goneFolder = TestProject.MakePlayer("127.0.77.3", "00:00:00:77:00:03");
            var locked = TestProject.AddDevice(project, "00:00:00:77:00:02", package);
            var gone = TestProject.AddDevice(project, "00:00:00:77:00:03", package);
            // Logged in before; the player's password has changed since.
            locked.AuthPassword = "old";
            locked.SxrpcNode.AuthStatus = AuthStatus.Authenticated;
            // The player stops answering.
            Directory.Delete(goneFolder, true);

            var ended = new ManualResetEvent(false);
            project.TransferMgr.AllSessionEnd += (s, e) => ended.Set();
            // Both nodes are queued, unlike the single-node transfers elsewhere.
            Assert.Equal(2, project.TransferMgr.StartTransfer(new[] { locked, gone }));
            // The wait allows 60 seconds, twice as long as the other transfer waits.
            Assert.True(ended.WaitOne(TimeSpan.FromSeconds(60)));

            Assert.Equal(StbTransferState.ErrAuthFail, locked.TransferState);
            Assert.Equal(StbNodeStatus.ErrCommunication, gone.Status);
            // Both failures are counted, and the gone player's log file, named by its MAC without
            // separators, records NG.
            Assert.Equal(2, project.TransferMgr.FailCount);
            Assert.Contains("NG", File.ReadAllText(Directory.GetFiles(Path.Combine(project.ProjectDirectory, "Log"), "000000770002.log", SearchOption.AllDirectories).Single()));
        }

        [Fact]
        public void TransferWindowRunsPastMidnight()
        {
            // An end before the start means the window wraps past midnight, running from 22:00 to
            // 05:00 the next day.
            var night = new TransferTimePeriod(new Time(22, 0), new Time(5, 0));
            var day = new DateTime(2024, 5, 1);

            // 23:00 and 04:30 fall inside the window, and noon falls outside it.
            Assert.True(night.IsInTimePeriod(day.AddHours(23)));
            Assert.True(night.IsInTimePeriod(day.AddHours(4.5)));
            Assert.False(night.IsInTimePeriod(day.AddHours(12)));
            // From noon, the next start is 22:00 the same day; from 23:00, already inside the
            // window, it is 22:00 the following day.
            Assert.Equal(day.AddHours(22), night.GetNextStartDateTime(day.AddHours(12)));
            Assert.Equal(day.AddDays(1).AddHours(22), night.GetNextStartDateTime(day.AddHours(23)));
            // Without a window (00:00 to 00:00) any time is in it.
            Assert.True(new TransferTimePeriod(new Time(0, 0), new Time(0, 0)).IsInTimePeriod(day.AddHours(12)));
        }
    }
}
