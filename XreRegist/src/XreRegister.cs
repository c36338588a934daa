/*
 * Registers XrEncoder.dll with regsvr32 when the installer framework runs Install, and unregisters
 * it on Uninstall, using the folder passed as the "dir" context parameter. GetRegsvr32Fullpath
 * picks which regsvr32 executable both methods launch.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;

namespace XreRegist
{
    [RunInstaller(true)]
    public class XreRegister : Installer
    {
        public static string GetRegsvr32Fullpath()
        {
            string root = System.Environment.GetEnvironmentVariable("SystemRoot");
            if (!Directory.Exists(root))
            {
                // When SystemRoot is unset or not an existing folder, the bare name is returned so
                // Process.Start looks it up on the search path.
                return "regsvr32.exe";
            }
            var syswow64 = Path.Combine(root, "SYSWOW64\\REGSVR32.EXE");
            var system32 = Path.Combine(root, "SYSTEM32\\REGSVR32.EXE");

            // The SysWOW64 copy is preferred whenever it exists; otherwise the System32 path is
            // returned without checking that the file exists.
            if (Directory.Exists(Path.Combine(root, "SYSWOW64")) && File.Exists(syswow64))
            {
                return syswow64;
            }

            return system32;
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // The "dir" parameter must be supplied; trailing backslashes are trimmed, so "C:\App\"
            // yields "C:\App\XrEncoder.dll".
            var dir = Context.Parameters["dir"].TrimEnd(new char[] { '\\' });
            var cmdArgs = string.Format("/s \"{0}\"", Path.Combine(dir, "XrEncoder.dll"));

            // The /s switch suppresses regsvr32's dialogs; the process is started without waiting
            // for it or reading its exit code.
            Process.Start(GetRegsvr32Fullpath(), cmdArgs);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            var dir = Context.Parameters["dir"].TrimEnd(new char[] { '\\' });
            // Adding /u makes regsvr32 unregister the same DLL path that Install registered.
            var cmdArgs = string.Format("/u /s \"{0}\"", Path.Combine(dir, "XrEncoder.dll"));

            Process.Start(GetRegsvr32Fullpath(), cmdArgs);
        }
    }
}
