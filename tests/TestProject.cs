using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using media_transporter2.DataStructure;
using MvdsRpc;
using Xunit;

// The players folder of the device stand-in is one environment variable for the whole process,
// so test classes that make players must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Projects made as the program makes them: a new project file is created and saved, then
    /// loaded, in a folder of its own under the temporary folder. Players of the device stand-in
    /// (stubs/MvdsRpc) and the devices the project adds for them.
    /// </summary>
    static class TestProject
    {
        static readonly Type ProgramType = typeof(Project).Assembly.GetType("media_transporter2.Program");

        /// <summary>The players folder of the device stand-in, one for the run.</summary>
        public static readonly string Players = Path.Combine(Path.GetTempPath(), "mt-tests", "players-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts the information packet listener as Program.Main does; a project load needs it.</summary>
        public static void EnsureListener()
        {
            FieldInfo field = ProgramType.GetField("InfoPacketListener");
            if (field.GetValue(null) == null)
            {
                InformationPacketListener listener;
                InformationPacketListenerFactory.CreateStartedListener(out listener);
                field.SetValue(null, listener);
            }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mt-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Creates, saves and loads a new project named "test" in a new folder.</summary>
        public static Project Create()
        {
            EnsureListener();
            string file = Path.Combine(NewFolder(), "test.mtep");
            Project created = Project.CreateNewProjectFile(file);
            created.SaveToFile();
            created.Dispose();
            return Project.LoadFromFile(file);
        }

        /// <summary>An empty timetable and a package that plays it every day (Ready to transfer).</summary>
        public static Package AddPackage(Project project)
        {
            var timetable = new Timetable { Name = "All day" };
            Assert.True(project.TimetableMgr.Save(timetable, project.ProgramMgr));
            var package = new Package { Name = "Main" };
            package.Schedules.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = timetable.Id });
            Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));
            return package;
        }

        /// <summary>A player: a folder named by its address, with its identity and its storage.</summary>
        public static string MakePlayer(string address, string mac, params string[] identity)
        {
            Environment.SetEnvironmentVariable("MVDSRPC_PLAYERS", Players);
            string folder = Path.Combine(Players, address);
            Directory.CreateDirectory(Path.Combine(folder, "mnt", "usb"));
            File.WriteAllLines(Path.Combine(folder, "player.ini"), new[] { "[Player]", "MAC=" + mac }.Concat(identity));
            return folder;
        }

        public static void RemovePlayers()
        {
            if (Directory.Exists(Players))
            {
                Directory.Delete(Players, true);
            }
        }

        /// <summary>The device of a player once its packets are heard, as a search adds it, with the package attached.</summary>
        public static StbNodeInfo AddDevice(Project project, string mac, Package package)
        {
            var address = new MacAddress(mac);
            NodeInfo heard = null;
            for (int i = 0; i < 100 && heard == null; i++)
            {
                Thread.Sleep(100);
                heard = project.LocalNodePool.FirstOrDefault(n => n.MacAddr.Equals(address));
            }
            Assert.NotNull(heard);

            var node = new StbNodeInfo(heard) { IsDiscovered = true };
            Assert.True(project.NodeMgr.AddNode(node, project.LocalNodePool));
            project.NodeMgr.AttachPackageToNode(node.MacAddr, package.Id, project.PackageMgr);
            return node;
        }
    }
}
