using System;
using System.IO;
using System.Reflection;
using media_transporter2.DataStructure;
using MvdsRpc;

namespace Tests
{
    /// <summary>
    /// Projects made as the program makes them: a new project file is created and saved, then
    /// loaded, in a folder of its own under the temporary folder.
    /// </summary>
    static class TestProject
    {
        static readonly Type ProgramType = typeof(Project).Assembly.GetType("media_transporter2.Program");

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
    }
}
