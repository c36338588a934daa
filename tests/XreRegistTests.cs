/*
 * Checks that the installer registers an encoder DLL on install and unregisters it on uninstall,
 * using a regsvr32 stub placed first on PATH whose output lines the test reads from the file named
 * by REGSVR32_LOG. Each call gets a fresh installer built by CreateInstaller, with the dir
 * parameter set only when one is given.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Threading;
using XreRegist;
using Xunit;

namespace Tests
{
    public class XreRegistTests
    {
        static XreRegister CreateInstaller(string dir)
        {
            var installer = new XreRegister();
            installer.Context = new InstallContext();
            if (dir != null)
            {
                installer.Context.Parameters["dir"] = dir;
            }
            return installer;
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart (about ten seconds), because the stub's output may
        /// appear after the call returns. On timeout it returns whatever lines exist, so the
        /// assertion reports the shortfall.
        /// </summary>
        static string[] WaitForLines(string log, int count)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(log) && File.ReadAllLines(log).Length >= count)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            return File.ReadAllLines(log);
        }

        [Fact]
        public void InstallRegistersAndUninstallUnregistersTheEncoder()
        {
            string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            string path = Environment.GetEnvironmentVariable("PATH");
            // The ":" separator assumes a POSIX PATH. Prepending puts the stub ahead of any real
            // regsvr32.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoPaths.Root, "stubs", "regsvr32") + ":" + path);
            Environment.SetEnvironmentVariable("REGSVR32_LOG", log);
            try
            {
                CreateInstaller("/opt/encoder").Install(new Hashtable());
                Assert.Equal(new[] { "register /opt/encoder/XrEncoder.dll" }, WaitForLines(log, 1));

                CreateInstaller("/opt/encoder").Uninstall(null);
                // Index 1 relies on the register line staying first in the log.
                Assert.Equal("unregister /opt/encoder/XrEncoder.dll", WaitForLines(log, 2)[1]);
            }
            finally
            {
                // Restoring here matters because environment variables are process-wide and would
                // leak into other tests.
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("REGSVR32_LOG", null);
                File.Delete(log);
            }
        }

        [Fact]
        public void InstallWithoutDirFails()
        {
            // Without the dir parameter, Install is expected to fail with NullReferenceException.
            Assert.Throws<NullReferenceException>(() => CreateInstaller(null).Install(new Hashtable()));
        }
    }
}
