/*
 * Tests how a device list file updates a NodeManager, and how the file's arrival is announced over
 * UDP. Each test starts from two nodes, Lobby and Hall, in a fresh manager, with a temporary
 * folder of its own for list files. UpdateDevicesFromNewApply reads the XML, replaces the nodes
 * with the listed devices, turns groups into tags, and returns whether it applied the list.
 * ProgressDialog does the same for a project and saves it. NotificationReceiver listens on the
 * port named in the application settings and raises an event for each message it parses.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class DeviceListTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test's list files stay in a folder
        /// of their own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "DeviceListTests." + Guid.NewGuid().ToString("N"));
        readonly NodeManager nodeMgr = new NodeManager();
        readonly PackageManager packageMgr = new PackageManager();
        /// <summary>
        /// The nodes are kept as fields so that tests can inspect them after the update has changed
        /// them in place.
        /// </summary>
        readonly StbNodeInfo lobby = new StbNodeInfo(new MacAddress("00:00:00:00:00:A1"), "127.0.0.2");
        readonly StbNodeInfo hall = new StbNodeInfo(new MacAddress("00:00:00:00:00:A2"), "127.0.0.3");

        public DeviceListTests()
        {
            Directory.CreateDirectory(dir);
            lobby.Alias = "Lobby";
            hall.Alias = "Hall";
            nodeMgr.AddNode(lobby);
            nodeMgr.AddNode(hall);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Each call writes to a new GUID-named file, so one test can write several lists.
        /// </summary>
        string WriteList(string xml)
        {
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void ListReplacesDevicesAndMakesTagsFromGroups()
        {
            var package = new Package { Name = "Main" };
            packageMgr.Save(package, new TimetableManager());
            // Lobby holds a reference to the package. Lobby is not in the list, so once the update
            // removes it, the package's reference count should be back to zero.
            nodeMgr.AttachPackageToNode(lobby.MacAddr, package.Id, packageMgr);
            nodeMgr.AddTagToNode("ByHand", hall.MacAddr);
            // The tag with GroupID 7 matches group 7 in the list, so it should survive under that
            // group's name. ByHand has no group and should be removed.
            int groupTag = nodeMgr.AddTag("Floor");
            nodeMgr.Tags[groupTag].GroupID = 7;

            string path = WriteList(
                "<Devices><DeviceList>" +
                "<Device><Id>2</Id><MACAddress>00:00:00:00:00:A2</MACAddress><Name>Hall A</Name><Password>pw</Password></Device>" +
                "<Device><Id>3</Id><MACAddress>00:00:00:00:00:A3</MACAddress><Name>Kiosk</Name><Password></Password></Device>" +
                "</DeviceList><GroupList>" +
                "<Group><Id>7</Id><Name>Floor1</Name><DeviceList><Id>2</Id><Id>3</Id></DeviceList></Group>" +
                "<Group><Id>9</Id><Name>Entrance</Name><DeviceList><Id>3</Id></DeviceList></Group>" +
                "</GroupList></Devices>");

            // The list has a GroupList, so it is applied and the method returns true.
            Assert.True(nodeMgr.UpdateDevicesFromNewApply(path, packageMgr, new NodeInfoCollection()));

            // A1 is not in the list, so Lobby goes; A2 is kept and A3 is added.
            Assert.Equal(new[] { "00:00:00:00:00:A2", "00:00:00:00:00:A3" }, nodeMgr.Nodes.Select(n => n.MacAddr.ToString()).OrderBy(m => m));
            Assert.Equal(0, packageMgr.First().QueryReference());
            Assert.Equal("Hall A", hall.Alias);
            // The Password element becomes the node's AuthPassword, and Name becomes its Alias.
            Assert.Equal("pw", hall.AuthPassword);
            var kiosk = nodeMgr.Nodes.Single(n => n.Alias == "Kiosk");
            // The group's tag keeps its id under the group's new name; a tag made by hand goes.
            Assert.Equal("Floor1", nodeMgr.Tags[groupTag].Name);
            Assert.Equal(new[] { "Entrance", "Floor1" }, nodeMgr.Tags.Select(t => t.Name).OrderBy(n => n));
            Assert.Equal(9, nodeMgr.Tags.Single(t => t.Name == "Entrance").GroupID);
            Assert.Equal("Floor1", nodeMgr.GetAttachedTagNames(hall.MacAddr, " "));
            // The kiosk belongs to both groups, and its tags come in group order: Floor1 from
            // group 7, then Entrance from group 9.
            Assert.Equal("Floor1 Entrance", nodeMgr.GetAttachedTagNames(kiosk.MacAddr, " "));
        }

        [Fact]
        public void ListWithoutGroupsChangesNothing()
        {
            string path = WriteList("<Devices><DeviceList>" +
                "<Device><Id>3</Id><MACAddress>00:00:00:00:00:A3</MACAddress><Name>Kiosk</Name><Password></Password></Device>" +
                "</DeviceList></Devices>");

            // The list has no GroupList element, so the method returns false and the nodes stay
            // exactly as they were, in their order.
            Assert.False(nodeMgr.UpdateDevicesFromNewApply(path, packageMgr, new NodeInfoCollection()));

            Assert.Equal(new[] { "Lobby", "Hall" }, nodeMgr.Nodes.Select(n => n.Alias));
        }

        [Fact]
        public void ListThatOnlyRenamesADeviceIsSavedWithTheProject()
        {
            string file;
            using (Project project = TestProject.Create())
            {
                file = project.ProjectFilename;
                // A node with only a MAC address is enough, since the list supplies the new name.
                project.NodeMgr.AddNode(new StbNodeInfo(lobby.MacAddr) { Alias = "Lobby" });
                project.SaveToFile();
                // An empty GroupList is still enough for the list to be applied, even though only
                // a name changes.
                string path = WriteList("<Devices><DeviceList>" +
                    "<Device><Id>1</Id><MACAddress>00:00:00:00:00:A1</MACAddress><Name>Foyer</Name><Password></Password></Device>" +
                    "</DeviceList><GroupList></GroupList></Devices>");

                // What the Transmit screen does with the file the companion announces.
                using (var progress = new ProgressDialog())
                {
                    // The dialog applies the list to the project and saves it. Reloading the file
                    // below shows the rename was written.
                    Assert.Equal(DialogResult.OK, progress.ShowDialog(null, project, path));
                }
            }

            using (Project loaded = Project.LoadFromFile(file))
            {
                Assert.Equal("Foyer", loaded.NodeMgr.Nodes.Single().Alias);
            }
        }

        [Fact]
        public void NotificationFromTheCompanionNamesTheFile()
        {
            int port;
            // Binding a UDP socket to port 0 picks a free port, which is then released so that the
            // receiver can take it.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var settings = (ApplicationSettingsBase)typeof(Project).Assembly.GetType("media_transporter2.Properties.Settings").GetProperty("Default").GetValue(null);
            // Set before Start so that the receiver listens on the chosen port.
            settings["NotificationPort"] = port;

            // The event is raised off the test thread, so a blocking collection hands the
            // notification over and allows a timed wait.
            var received = new BlockingCollection<Notification>();
            var receiver = new NotificationReceiver();
            receiver.NotificationReceived += (s, e) => received.Add(e.Notification);
            receiver.Start();
            try
            {
                byte[] data = Encoding.UTF8.GetBytes("<DeviceListUpdateInfo><TargetPath>devices.xml</TargetPath></DeviceListUpdateInfo>");
                // The message starts with a header of HeaderLength bytes: a fixed 16-bit value at
                // offset 0, the event id at offset 4, and the body length as a 32-bit integer at
                // offset 8. The UTF-8 XML body follows.
                var message = new byte[Notification.HeaderLength + data.Length];
                BitConverter.GetBytes((ushort)0x4D54).CopyTo(message, 0);
                BitConverter.GetBytes((ushort)Notification.EventId.DeviceListUpdated).CopyTo(message, 4);
                BitConverter.GetBytes(data.Length).CopyTo(message, 8);
                data.CopyTo(message, Notification.HeaderLength);
                using (var sender = new UdpClient())
                {
                    sender.Send(message, message.Length, new IPEndPoint(IPAddress.Loopback, port));
                }

                Notification notification;
                Assert.True(received.TryTake(out notification, TimeSpan.FromSeconds(10)));
                // The receiver turns the body into a DeviceListUpdatedNotification whose
                // TargetPath is the text of the TargetPath element.
                Assert.Equal("devices.xml", Assert.IsType<DeviceListUpdatedNotification>(notification).TargetPath);
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                receiver.Stop();
            }
        }
    }
}
