/*
 * Tests the Add Device path: CSV import and export of device lists through NodeCsvFileIO against a
 * NodeManager, and the wizard's verify page that checks the players typed on the manual page. Each
 * test instance gets its own temporary folder for CSV files. The constructor creates the folder,
 * and Dispose deletes it with its contents and then calls TestProject.RemovePlayers, so players
 * made with MakePlayer do not carry over into other tests. The import tests pass empty collections
 * for GetImportList to fill: nodes in a list, and tags in a dictionary keyed by MAC address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.GUI.NodePage.AddNodeWizard;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class AddDeviceTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps runs from sharing files, and xUnit builds a fresh instance
        /// for every test, so each test gets a folder of its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "AddDeviceTests." + Guid.NewGuid().ToString("N"));

        public AddDeviceTests()
        {
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, and the recursive delete removes every CSV file the
        /// test wrote.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(dir, true);
            TestProject.RemovePlayers();
        }

        /// <summary>
        /// Callers pass twelve hex digits without separators. A value that does not parse fails the
        /// test here, so bad test data shows up as a parse failure rather than as a later mismatch.
        /// </summary>
        static MacAddress Mac(string text)
        {
            MacAddress mac;
            Assert.True(MacAddress.TryParse(text, out mac));
            return mac;
        }

        [Fact]
        public void ImportKeepsOnlyValidLinesOfNewDevices()
        {
            // This node is already in the manager, so the first data line below is a duplicate
            // that the import is expected to drop.
            var nodeMgr = new NodeManager();
            nodeMgr.AddNode(new StbNodeInfo(Mac("0000000000A1"), "127.0.0.9"));
            string csv = Path.Combine(dir, "devices.csv");
            // Each line after the header breaks one rule: a known MAC, non-hex letters in the MAC,
            // only three fields, a space in the host, or a quote in the tag. Only the last line is
            // valid.
            File.WriteAllLines(csv, new[]
            {
                "# MAC Address, Host name or IP Address, Name of Device, Tags",
                "0000000000A1,127.0.0.9,Known,",
                "XY00000000C1,127.0.0.3,BadMac,",
                "0000000000D1,127.0.0.4,ThreeFields",
                "0000000000E1,bad host,BadHost,",
                "0000000000F1,127.0.0.5,BadTag,a\"b",
                "0000000000B2,127.0.0.2,Lobby,floor1  east",
            });

            var nodeList = new List<StbNodeInfo>();
            var tagList = new Dictionary<MacAddress, List<string>>();
            // The import returns true because at least one line survives. The next test shows it
            // returns false when none does.
            Assert.True(NodeCsvFileIO.GetImportList(nodeMgr, csv, nodeList, tagList));

            var node = Assert.Single(nodeList);
            Assert.Equal(Mac("0000000000B2"), node.MacAddr);
            Assert.Equal("127.0.0.2", node.HostName);
            Assert.Equal("Lobby", node.Alias);
            // The tags are split on spaces and the empty piece between the two spaces is dropped,
            // so "floor1  east" gives exactly floor1 and east.
            Assert.Equal(new[] { "floor1", "east" }, tagList[node.MacAddr]);
        }

        [Fact]
        public void ImportOfAFileWithoutDeviceLinesFails()
        {
            string csv = Path.Combine(dir, "empty.csv");
            File.WriteAllLines(csv, new[] { "# MAC Address, Host name or IP Address, Name of Device, Tags", "not,a,device" });

            // The file holds only a header and one line whose MAC does not parse, so no nodes
            // result and the import reports failure.
            Assert.False(NodeCsvFileIO.GetImportList(new NodeManager(), csv, new List<StbNodeInfo>(), new Dictionary<MacAddress, List<string>>()));
        }

        [Fact]
        public void ExportedListImportsIntoANewProject()
        {
            var nodeMgr = new NodeManager();
            var first = new StbNodeInfo(Mac("0000000000B2"), "127.0.0.3");
            first.Alias = "Hall";
            nodeMgr.AddNode(first);
            nodeMgr.AddNode(new StbNodeInfo(Mac("0000000000A1"), "127.0.0.2"));
            nodeMgr.AddTagToNode("floor1", first.MacAddr);
            nodeMgr.AddTagToNode("east", first.MacAddr);
            string csv = Path.Combine(dir, "export.csv");
            NodeCsvFileIO.Export(nodeMgr, csv);

            var nodeList = new List<StbNodeInfo>();
            var tagList = new Dictionary<MacAddress, List<string>>();
            // The import goes into an empty manager, so every exported line counts as new.
            Assert.True(NodeCsvFileIO.GetImportList(new NodeManager(), csv, nodeList, tagList));

            // A1 comes back before B2 although B2 was added first, so the round trip orders the
            // nodes by MAC. The node without an alias comes back with an empty alias.
            Assert.Equal(new[] { "0000000000A1/127.0.0.2/", "0000000000B2/127.0.0.3/Hall" },
                nodeList.Select(n => n.MacAddr.ToStringWithoutSeparator() + "/" + n.HostName + "/" + n.Alias));
            // A node without tags still gets an entry holding an empty list, so tagList can be
            // indexed by any imported MAC.
            Assert.Empty(tagList[Mac("0000000000A1")]);
            Assert.Equal(new[] { "floor1", "east" }, tagList[first.MacAddr]);
        }
    
        [Fact]
        public void VerifyPageKeepsOnlyNewCompatiblePlayers()
        {
            TestProject.MakePlayer("127.0.0.41", "00:11:22:33:44:41");
            TestProject.MakePlayer("127.0.0.42", "00:11:22:33:44:42", "MultiLayer=1");
            TestProject.MakePlayer("127.0.0.43", "00:11:22:33:44:43", "Model=MV-300");
            TestProject.MakePlayer("127.0.0.44", "00:11:22:33:44:44", "SxRpc=1.0");
            TestProject.MakePlayer("127.0.0.45", "00:11:22:33:44:45", "Model=MV-500T");

            var nodeList = new List<StbNodeInfo>();
            using (Project project = TestProject.Create())
            using (var form = new Form())
            using (var manual = new ManualListPage())
            using (var verify = new StaticNodeVerifyPage(nodeList, project))
            {
                // Registering .45 first makes it an existing node, so the page must skip it even
                // though its player answers.
                project.NodeMgr.AddNode(new StbNodeInfo(new MacAddress("00:11:22:33:44:45"), "127.0.0.45"));
                // The page reports back through Invoke, so it needs a window.
                form.Controls.Add(verify);
                form.Show();
                // The verify page reads its addresses from the manual page's only text box. The
                // blank line and the unanswered .46 check that empty and unreachable entries
                // produce no node.
                manual.Controls.OfType<TextBox>().Single().Text = "127.0.0.41\r\n127.0.0.42\r\n127.0.0.43\r\n\r\n127.0.0.44\r\n127.0.0.45\r\n127.0.0.46";

                string nextPage = null;
                verify.MovePageRequest += (sender, e) => nextPage = e.PageName;
                // EnterPage starts the checks and returns at once; the outcome arrives later
                // through MovePageRequest.
                verify.EnterPage(new WizardButtonStates(), manual);
                // DoEvents pumps messages so that the page's Invoke calls can run on this thread.
                // The 30-second limit keeps the test from hanging if no page request ever comes.
                for (DateTime until = DateTime.Now.AddSeconds(30); nextPage == null && DateTime.Now < until; Thread.Sleep(10))
                {
                    Application.DoEvents();
                }

                Assert.Equal(AddNodeDefines.Page_Result, nextPage);
                var node = Assert.Single(nodeList);
                Assert.Equal(new MacAddress("00:11:22:33:44:41"), node.MacAddr);
                Assert.Equal("127.0.0.41", node.HostName);
            }
        }
    }
}
