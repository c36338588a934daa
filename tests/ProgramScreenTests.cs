/*
 * Exercises the data behind the Program screen: saving and reloading a program with items on two
 * layers, refusing to delete programs or library files still in use, ProgramCtrl's per-layer
 * content type check, the pairing of shipped layouts, and Dialog_Regist's encoder check. Helpers
 * write small PNG files and build a saved program on entry 1 of a shipped layout file, and the
 * tests address that layout's layers by zero-based index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Program screen's jobs below the screen: programs, the library and the playlists of a
    /// project, the layouts shipped with the program and the encoder's registration check.
    /// </summary>
    public class ProgramScreenTests
    {
        static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The shipped layout with a picture/video area, a picture column and a text band.</summary>
        static ScreenLayout MultiLayerLayout()
        {
            return LayerLayoutDataMgr.ReadLayoutData(Path.Combine(ProgramFolder, "Layout", "1_1920x1080_W.xml"))[1];
        }

        static string Picture(string folder, string name)
        {
            string file = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(64, 36))
            {
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        /// <summary>A saved program with one picture on layer 1 and one on layer 2.</summary>
        static ContentsProgram SaveProgramWithTwoPictures(Project project, string name)
        {
            // AddSourceFileBulk returns the sources in the order given, so files[0] and files[1]
            // match the two pictures.
            SourceFile[] files = project.ContentsFileMgr.AddSourceFileBulk(new[]
            {
                Picture(project.ProjectDirectory, name + "-a.png"),
                Picture(project.ProjectDirectory, name + "-b.png"),
            });
            var program = new ContentsProgram();
            program.Name = name;
            program.Layout = MultiLayerLayout();
            // Layer 1 uses the project's default picture time; layer 2 gets an explicit 25, which
            // the reload test checks.
            program.Playlists[0].Add(files[0].Id, project.Config.PictureDefaultPlayTime);
            program.Playlists[1].Add(files[1].Id, 25);
            Assert.True(project.ProgramMgr.Save(program, project.ContentsFileMgr));
            return program;
        }

        [Fact]
        public void ProgramWithItemsOnTwoLayersIsSavedAndLoadedBack()
        {
            string file;
            int id;
            using (Project project = TestProject.Create())
            {
                project.Config.MultiLayerSupport = true;
                id = SaveProgramWithTwoPictures(project, "Shop").Id;
                project.SaveToFile();
                file = project.ProjectFilename;
            }

            using (Project loaded = Project.LoadFromFile(file))
            {
                ContentsProgram program = loaded.ProgramMgr.Load(id);
                Assert.Equal("Shop", program.Name);
                Assert.Equal(25, program.Playlists[1].Items.Single().PlaybackTime);
                // Each item is converted for its own layer: the main area and the picture column.
                ContentsFile main = loaded.ContentsFileMgr.GetContentsFile(program.Playlists[0].Items.Single().ContentsId);
                ContentsFile column = loaded.ContentsFileMgr.GetContentsFile(program.Playlists[1].Items.Single().ContentsId);
                // On the 1920x1080 layout the main area is 1440x900 and the column 480x900, so
                // their widths add up to the full 1920.
                Assert.Equal(new Size(1440, 900), new Size(main.Width, main.Height));
                Assert.Equal(new Size(480, 900), new Size(column.Width, column.Height));
            }
        }

        [Fact]
        public void ProgramUsedByATimetableIsNotDeleted()
        {
            using (Project project = TestProject.Create())
            {
                ContentsProgram program = SaveProgramWithTwoPictures(project, "Morning");
                var timetable = new Timetable();
                timetable.Name = "Weekdays";
                // A single timeline that points at the program, ending at Time(1, 0, 0), is enough
                // to count as a use.
                timetable.Timelines.Add(new Timeline { ProgramId = program.Id, EndTime = new Time(1, 0, 0) });
                Assert.True(project.TimetableMgr.Save(timetable, project.ProgramMgr));

                Assert.Single(project.TimetableMgr.SearchUsingTimetables(program.Id));
                // While a timetable refers to the program, Remove refuses and returns false.
                Assert.False(project.ProgramMgr.Remove(program.Id, project.ContentsFileMgr));

                // Clearing the timelines and saving again drops the reference, so the same Remove
                // then succeeds.
                timetable.Timelines.Clear();
                project.TimetableMgr.Save(timetable, project.ProgramMgr);
                Assert.True(project.ProgramMgr.Remove(program.Id, project.ContentsFileMgr));
            }
        }

        [Fact]
        public void LibraryFileUsedByAProgramIsNotDeleted()
        {
            using (Project project = TestProject.Create())
            {
                ContentsProgram program = SaveProgramWithTwoPictures(project, "Morning");
                SourceFile unused = project.ContentsFileMgr.AddSourceFileBulk(
                    new[] { Picture(project.ProjectDirectory, "unused.png") }).Single();

                // The first item's source is used by a saved program and stays, while the unused
                // picture can be removed.
                Assert.False(project.ContentsFileMgr.RemoveSourceFile(program.Playlists[0].Items[0].SourceFileId));
                Assert.True(project.ContentsFileMgr.RemoveSourceFile(unused.Id));
            }
        }

        [Fact]
        public void LayerTakesOnlyItsContentTypes()
        {
            using (Project project = TestProject.Create())
            using (var screen = new ProgramCtrl(project))
            {
                var program = new ContentsProgram();
                program.Layout = MultiLayerLayout();
                program.Layout.Layers[4].Enabled = true;
                // The check works against the screen's current program, which is set here through
                // its private field.
                typeof(ProgramCtrl).GetField("_currentProgram", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, program);
                MethodInfo check = typeof(ProgramCtrl).GetMethod("CheckRegisterFile", BindingFlags.NonPublic | BindingFlags.Instance);
                var audio = new SourceFile(1, "/media/sound.wav", ContentsType.Audio, 3);

                // Layer 2 is a picture layer; layer 5 the audio layer.
                Assert.False((bool)check.Invoke(screen, new object[] { audio, 1 }));
                Assert.True((bool)check.Invoke(screen, new object[] { audio, 4 }));
            }
        }

        [Fact]
        public void LayoutsComeInLandscapeAndPortraitPairs()
        {
            using (Project project = TestProject.Create())
            {
                // The create dialog lists entry 2k as a resolution in landscape and takes entry
                // 2k+1 as the same resolution turned, whatever order the folder lists the files in.
                List<LayerLayoutData> layouts = LayerLayoutDataMgr.GetLayerLayoutData(project);
                Assert.NotEmpty(layouts);
                // Stepping by two reads each pair. An odd count would make layouts[k + 1] throw,
                // which also fails the test.
                for (int k = 0; k < layouts.Count; k += 2)
                {
                    LayerLayoutData landscape = layouts[k], portrait = layouts[k + 1];
                    Assert.Equal(LayoutDirection.Width, landscape.direction);
                    Assert.Equal(LayoutDirection.Height, portrait.direction);
                    // The portrait size is the landscape size with width and height swapped; for
                    // example, 1920x1080 pairs with 1080x1920.
                    Assert.Equal(new Size(landscape.height, landscape.width), new Size(portrait.width, portrait.height));
                    // A single-layer project offers each file's first layout only.
                    Assert.Single(portrait.layoutInfoList);
                }
            }
        }

        [Fact]
        public void FileTheEncoderRefusesIsListed()
        {
            string folder = TestProject.NewFolder();
            string picture = Picture(folder, "good.png");
            string notVideo = Path.Combine(folder, "bad.mp4");
            File.WriteAllText(notVideo, "not a video");

            using (var check = new Dialog_Regist(new List<string> { picture, notVideo }, new Size(800, 600), Point.Empty, false))
            {
                // The dialog checks each file with the encoder and closes itself.
                check.ShowDialog();
                // SafeFiles keeps the files that passed, and UselessFiles records each refused
                // file by its name.
                Assert.Equal(new[] { picture }, check.SafeFiles);
                Assert.Equal(notVideo, check.UselessFiles.Single().FileName);
            }
        }
    }
}
