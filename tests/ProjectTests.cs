/*
 * Exercises a project's file lifecycle: creating and saving it with backup copies, checking the
 * saved header and loading it back, refusing a file that is not a project, skipping quietly a save
 * that fails away from the window thread, and trimming the recent-project history kept in
 * application settings. Each test builds and disposes its own project through TestProject, so the
 * only state the tests share is Settings.Default, which the history test clears before and after
 * it runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using Xunit;

namespace Tests
{
    public class ProjectTests
    {
        [Fact]
        public void CreatedProjectIsSavedWithBackupsAndLoadsBack()
        {
            using (Project project = TestProject.Create())
            {
                string file = project.ProjectFilename;
                Guid id = project.ProjectId;
                project.Config.PictureDefaultPlayTime = 42;

                // Each save copies the file to .mteb first; the first .mteb is also kept as .mtec.
                Assert.True(File.Exists(Path.ChangeExtension(file, "mteb")));
                // Creation has already saved once, leaving only the .mteb copy; the explicit save
                // below is what makes the .mtec copy appear.
                Assert.False(File.Exists(Path.ChangeExtension(file, "mtec")));
                project.SaveToFile();
                Assert.True(File.Exists(Path.ChangeExtension(file, "mtec")));
                // The project is disposed before its file is read and reloaded, and the enclosing
                // using disposes it again afterwards, so a second Dispose call must be harmless.
                project.Dispose();

                // The header is exactly 32 bytes: the 31-character signature text plus the
                // trailing 0x1A byte.
                byte[] header = File.ReadAllBytes(file).Take(32).ToArray();
                Assert.Equal("Media Transporter Project v0230\x1a", Encoding.ASCII.GetString(header));
                using (Project loaded = Project.LoadFromFile(file))
                {
                    Assert.Equal(id, loaded.ProjectId);
                    Assert.Equal(42, loaded.Config.PictureDefaultPlayTime);
                }
            }
        }

        [Fact]
        public void FileThatIsNotAProjectIsRefused()
        {
            TestProject.EnsureListener();
            string file = Path.Combine(TestProject.NewFolder(), "notes.mtep");
            File.WriteAllText(file, "just some text, not a project");

            Assert.Throws<InvalidProjectFileFormatException>(() => Project.LoadFromFile(file));
            // The file is closed again, so it can be replaced.
            File.Delete(file);
        }

        [Fact]
        public void SaveFailureOffTheWindowThreadIsSilent()
        {
            using (Project project = TestProject.Create())
            {
                bool failedEvent = false;
                project.ProjectSaveFailedEvent += (sender, e) => failedEvent = true;
                // Deleting the whole project folder makes the next save fail, yet neither the
                // failed flag nor the event may change when the save runs off the window thread.
                Directory.Delete(project.ProjectDirectory, true);

                project.SaveToFile();

                Assert.False(project.IsSaveFailed);
                Assert.False(failedEvent);
            }
        }

        [Fact]
        public void HistoryKeepsTheFiveLatestProjectsNewestLast()
        {
            Settings.Default.ProjectHistory.Clear();
            // ProjectCtrl is built with a null argument because only SaveHistory is used.
            var projectCtrl = new ProjectCtrl(null);
            foreach (string name in new[] { "a", "b", "c", "d", "e", "f", "c" })
            {
                projectCtrl.SaveHistory(name + ".mtep");
            }

            // Worked example: saving a to f and then c again moves c from the middle to the end,
            // and with six distinct names the oldest, a, is dropped, leaving b, d, e, f, c.
            Assert.Equal(new[] { "b.mtep", "d.mtep", "e.mtep", "f.mtep", "c.mtep" }, Settings.Default.ProjectHistory.Cast<string>());
            Settings.Default.ProjectHistory.Clear();
        }
    }
}
