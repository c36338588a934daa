/*
 * Checks three main-window jobs from the outside: opening a project named on the command line,
 * saving schedule settings chosen in ConfigDialog, and the version dialog showing the encoder's
 * version. The first test starts the program as a separate mono process and watches the file
 * system for the backup its save produces. The dialog test sets private controls by reflection
 * from the Shown event, then confirms the result through a saved and reloaded project.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using Xunit;

namespace Tests
{
    /// <summary>The main window's jobs: a project given on the command line, project settings, version.</summary>
    public class MainWindowTests
    {
        /// <summary>
        /// The program and its native libraries sit in the test's base folder, which serves as both
        /// the working directory and the library path.
        /// </summary>
        static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void ProjectGivenOnTheCommandLineIsOpened()
        {
            string file;
            using (Project project = TestProject.Create())
            {
                file = project.ProjectFilename;
            }
            // Opening a project saves it; that save keeps the first backup as .mtec.
            string backup = Path.ChangeExtension(file, "mtec");
            // The backup is checked to be absent first, so finding it later can only come from the
            // started program.
            Assert.False(File.Exists(backup));

            var info = new ProcessStartInfo("mono", "media_transporter2.exe \"" + file + "\"")
            {
                WorkingDirectory = ProgramFolder,
                UseShellExecute = false,
            };
            // MONO_IOMAP=all makes Mono tolerate differences in file name case and path
            // separators.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["LD_LIBRARY_PATH"] = ProgramFolder;
            // Its settings and log go to a home of its own.
            info.EnvironmentVariables["HOME"] = TestProject.NewFolder();
            using (Process program = Process.Start(info))
            {
                try
                {
                    // Polls until the backup appears, the program exits or 30 seconds pass. The
                    // loop body is empty and the step only sleeps.
                    for (DateTime until = DateTime.Now.AddSeconds(30); !File.Exists(backup) && !program.HasExited && DateTime.Now < until; Thread.Sleep(100))
                    {
                    }
                    Assert.True(File.Exists(backup));
                }
                finally
                {
                    // The program stays open after loading the project, so it is killed whether or
                    // not the assertion passed.
                    if (!program.HasExited)
                    {
                        program.Kill();
                    }
                }
            }
        }

        [Fact]
        public void SettingsChosenInTheDialogAreSavedWithTheProject()
        {
            string file;
            using (Project project = TestProject.Create())
            {
                file = project.ProjectFilename;
                using (var dialog = new ConfigDialog(project))
                {
                    dialog.Shown += (sender, e) =>
                    {
                        // The numeric fields are private, so they are looked up by name. Setting
                        // Value and then clicking the accept button stands in for the user.
                        Func<string, NumericUpDown> number = name => (NumericUpDown)typeof(ConfigDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                        number("StartHour_Num").Value = 22;
                        number("StartMinute_Num").Value = 30;
                        dialog.AcceptButton.PerformClick();
                    };
                    // What the Config button does: the dialog, then a save on OK.
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    project.SaveToFile();
                }
            }

            using (Project loaded = Project.LoadFromFile(file))
            {
                // The chosen 22 and 30 come back as ScheduleTransferStart, which prints as
                // hours:minutes:seconds.
                Assert.Equal("22:30:00", loaded.Config.ScheduleTransferStart.ToString());
            }
        }

        [Fact]
        public void VersionWindowShowsTheEncodersVersion()
        {
            using (var dialog = new VersionInfoDialog())
            {
                // The text is only checked to start with the expected name and version, so
                // anything after that may vary.
                Assert.StartsWith("XrtCui 1.0.0", dialog.Controls["CuiVersion"].Text);
            }
        }
    }
}
