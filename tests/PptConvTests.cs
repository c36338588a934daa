/*
 * Runs the PptConv tool under mono with various command lines and checks its exit codes. Malformed
 * arguments should give 10. A well-formed call on a machine without the presentation program
 * should give 2, along with a message on standard output.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class PptConvTests
    {
        static readonly string PptConvDir = Path.Combine(RepoPaths.Root, "PptConv", "bin", "Debug");

        static int RunPptConv(string arguments, out string output)
        {
            var info = new ProcessStartInfo("mono", "PptConv.exe " + arguments)
            {
                WorkingDirectory = PptConvDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // The tool's working folder is also its library path, so native libraries beside it
            // can be found.
            info.EnvironmentVariables["LD_LIBRARY_PATH"] = PptConvDir;
            using (var process = Process.Start(info))
            {
                // All output is read before WaitForExit, so a full pipe cannot block the child
                // process.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Theory]
        [InlineData("only-source.pptx")]
        [InlineData("a.pptx b.wmv -x3")]
        [InlineData("a.pptx b.wmv -h")]
        [InlineData("a.pptx b.wmv stray")]
        public void BadArgumentsExitWithHelpCode(string arguments)
        {
            // Cases: only one file argument, an unknown option, an option without its value, and a
            // stray extra argument.
            Assert.Equal(10, RunPptConv(arguments, out _));
        }

        [Fact]
        public void WithoutPowerPointReportsNotInstalled()
        {
            int code = RunPptConv("a.pptx b.wmv -h 480 -t5", out string output);

            Assert.Equal(2, code);
            Assert.Contains("is not installed", output);
        }
    }
}
