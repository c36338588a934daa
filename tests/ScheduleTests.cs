/*
 * Tests for timetables, packages and their schedules, run against a project from
 * TestProject.Create. AddProgram and AddTimetable build a one-picture program and a timetable that
 * plays it from 8:00 to 12:00, saved through the project's managers; the tests then refer to them
 * by id. Packages are checked on export to a folder, where the package info, schedule files and
 * converted contents are expected. Deleting a timetable or package is checked to fail while a
 * package or device still refers to it. The timetable list screen is driven by reflection and
 * MessageBoxes.Dismiss, and TimelineEditor is checked on overlapping spans.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using media_transporter2.Converter;
using media_transporter2.DataStructure;
using media_transporter2.GUI;
using media_transporter2.Properties;
using MvdsRpc;
using Xunit;

namespace Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// A program showing one picture, its converted file in the project folder as the encoder
        /// leaves it (000001.x5c for the first contents file).
        /// </summary>
        static ContentsProgram AddProgram(Project project)
        {
            // The picture is written into the project folder first, and FindSourceId below looks
            // it up again by this same path.
            string picture = Path.Combine(project.ProjectDirectory, "picture.png");
            using (var bitmap = new Bitmap(32, 18))
            {
                bitmap.Save(picture, ImageFormat.Png);
            }
            project.ContentsFileMgr.AddSourceFile(picture);

            var program = new ContentsProgram();
            program.Name = "Program";
            program.Layout.Width = 1280;
            program.Layout.Height = 720;
            program.Layout.ScreenDirection = Direction.Normal;
            // Every layer slot gets a ContentsLayer; only layer 0 is enabled, sized to the full
            // 1280x720 layout and set to take pictures.
            for (int i = 0; i < ScreenLayout.NumberOfLayers; i++)
            {
                program.Layout.Layers[i] = new ContentsLayer();
            }
            program.Layout.Layers[0].Enabled = true;
            program.Layout.Layers[0].Width = 1280;
            program.Layout.Layers[0].Height = 720;
            program.Layout.Layers[0].SupportedContentsTypes = ContentsLayerTypeFlags.Picture;
            program.Playlists[0].Add(project.ContentsFileMgr.FindSourceId(picture), 10);
            // Save is given the contents manager, and the next step expects exactly one contents
            // file afterwards, since Single throws on none or several.
            Assert.True(project.ProgramMgr.Save(program, project.ContentsFileMgr));

            var contents = project.ContentsFileMgr.ContentsFiles.Single();
            // 100 zero bytes go under the contents file's name; the export test checks that a file
            // of exactly this length reaches the target folder.
            File.WriteAllBytes(Path.Combine(project.ProjectDirectory, contents.Filename), new byte[100]);
            return program;
        }

        static Timetable AddTimetable(Project project, string name, ContentsProgram program)
        {
            var table = new Timetable { Name = name };
            // The single timeline runs 8:00 to 12:00; the export test expects it written as
            // 08:00:00 to 11:59:59.
            table.Timelines.Add(new Timeline { StartTime = new Time(8, 0), EndTime = new Time(12, 0), ProgramId = program.Id });
            Assert.True(project.TimetableMgr.Save(table, project.ProgramMgr));
            return table;
        }

        [Fact]
        public void PackageWithOneDayWeeklyAndDefaultSchedulesIsExportedToAFolder()
        {
            using (Project project = TestProject.Create())
            {
                project.Config.MultiLayerSupport = true;
                var program = AddProgram(project);
                var table = AddTimetable(project, "Morning", program);
                // A date seven days ahead; its one-day schedule file is expected under that date
                // in yyyyMMdd form.
                DateTime day = DateTime.Today.AddDays(7);
                var package = new Package { Name = "Shop" };
                package.Schedules.Add(new Schedule { Type = ScheduleTypes.OneDay, Year = day.Year, Month = day.Month, Date = day.Day, TimetableId = table.Id });
                package.Schedules.Add(new Schedule { Type = ScheduleTypes.EveryWeek, DayOfWeek = DayOfWeek.Monday, TimetableId = table.Id });
                package.Schedules.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = table.Id });
                Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));

                // What the export button runs once a folder is chosen; the copy dialog closes
                // itself when the files are copied.
                string folder = TestProject.NewFolder();
                // The package is loaded fresh from its manager rather than passing the object
                // built above.
                Assert.True(PlayFileMgr.CreatePlayFile_Local(folder, project, project.PackageMgr.Load(package.Id)));

                string contents = Path.Combine(folder, "contents");
                string[] info = File.ReadAllLines(Path.Combine(contents, "package.txt"));
                Assert.Equal("[Package]", info[0]);
                Assert.Contains("Name=Shop", info);
                Assert.Contains("ID=" + package.Id, info);
                Assert.Contains("ProjectID=" + project.ProjectId, info);

                // Both sides are sorted by name because Directory.GetFiles returns files in no set
                // order.
                var schedules = Directory.GetFiles(contents, "*.x5s").Select(Path.GetFileName).OrderBy(n => n);
                Assert.Equal(new[] { day.ToString("yyyyMMdd") + ".x5s", "900401.x5s", "9099.x5s" }.OrderBy(n => n), schedules);
                string[] weekly = File.ReadAllLines(Path.Combine(contents, "900401.x5s"));
                Assert.Contains("Name=Morning", weekly);
                // A timeline line is expected to carry start, end and the timetable file name, the
                // same file checked to exist just below.
                Assert.Contains("08:00:00,11:59:59,0001.x5a", weekly);

                Assert.True(File.Exists(Path.Combine(contents, "0001.x5a")));
                // The copied converted file carries the project's ShortId as a prefix; its length
                // of 100 matches what AddProgram wrote.
                Assert.Equal(100, new FileInfo(Path.Combine(contents, project.ShortId + "-000001.x5c")).Length);

                // A copy whose folder is gone by the time it runs ends as cancelled.
                using (var dialog = new Dialog_Copy(project, Path.Combine(folder, "gone"), Directory.GetFiles(contents)))
                {
                    // The target folder was never created, and ShowDialog is expected to return
                    // Cancel rather than OK.
                    Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                }
            }
        }

        [Fact]
        public void TimetableUsedByAPackageIsNotDeleted()
        {
            using (Project project = TestProject.Create())
            {
                var table = AddTimetable(project, "Morning", AddProgram(project));
                var package = new Package { Name = "Shop" };
                package.Schedules.Add(new Schedule { Type = ScheduleTypes.Default, TimetableId = table.Id });
                Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));

                // Remove returns false while the package's Default schedule still names this
                // timetable, and SearchUsingPackages reports that package.
                Assert.False(project.TimetableMgr.Remove(table.Id, project.ProgramMgr));
                Assert.Equal(new[] { "Shop" }, project.PackageMgr.SearchUsingPackages(table.Id).Select(p => p.Name));

                // Once the package no longer uses it, it goes.
                package = project.PackageMgr.Load(package.Id);
                package.Schedules.Clear();
                // The package is saved with no schedules, so nothing refers to the timetable any
                // more and Remove succeeds.
                Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));
                Assert.True(project.TimetableMgr.Remove(table.Id, project.ProgramMgr));
            }
        }

        [Fact]
        public void PackageAttachedToADeviceIsNotDeleted()
        {
            using (Project project = TestProject.Create())
            {
                var package = new Package { Name = "Shop" };
                Assert.True(project.PackageMgr.Save(package, project.TimetableMgr));
                // The address is given as 12 hex digits with no separators.
                var mac = new MacAddress("001122334455");
                Assert.True(project.NodeMgr.AddNode(new StbNodeInfo(mac)));
                project.NodeMgr.AttachPackageToNode(mac, package.Id, project.PackageMgr);

                // Remove returns false while the package is attached to the added node.
                Assert.False(project.PackageMgr.Remove(package.Id, project.TimetableMgr));

                // After detaching, no node refers to the package and Remove returns true.
                project.NodeMgr.DetachPackageFromNode(mac, project.PackageMgr);
                Assert.True(project.PackageMgr.Remove(package.Id, project.TimetableMgr));
            }
        }

        [Fact]
        public void TimetableListRenamesWithEnterAndAsksOnceBeforeLeavingAnEdit()
        {
            using (Project project = TestProject.Create())
            {
                var form = new Form();
                var screen = new ScheduleCtrl(project);
                var program = AddProgram(project);
                AddTimetable(project, "Morning", program);
                AddTimetable(project, "Evening", program);
                form.Controls.Add(screen);
                // BeforeEnterPanel is called as when the screen is opened, before the form is
                // shown and the list is searched for.
                screen.BeforeEnterPanel();
                form.Show();
                // Controls.Find with true searches nested children, so the list is found by name
                // wherever it sits in the screen.
                var list = (CommonItemListView)screen.Controls.Find("CommonItemListView", true).First();
                var grid = list.Controls.OfType<DataGridView>().Single();
                var rename = list.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == Resources.Button_Rename);
                // Looks up non-public instance methods of DataGridView, so key and mouse handling
                // can be invoked directly without real input.
                Func<string, MethodInfo> gridMethod = name => typeof(DataGridView).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    // The rename button opens an edit in the current cell, whose EditingControl is
                    // then given the new text.
                    rename.PerformClick();
                    grid.EditingControl.Text = "Breakfast";
                    // Enter commits the name, and the grid moves on to the next row.
                    gridMethod("ProcessDialogKey").Invoke(grid, new object[] { Keys.Enter });
                    // DoEvents lets messages posted by the grid run before the results are
                    // checked.
                    Application.DoEvents();
                    Assert.Equal(new[] { "Breakfast", "Evening" }, project.TimetableMgr.Select(t => t.Name));
                    // Column 1 holds the names; the manager and the grid must both show the
                    // rename, in the same order.
                    Assert.Equal(new[] { "Breakfast", "Evening" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value));

                    // A timeline added to Evening, then a click on Breakfast answered Cancel.
                    ((NumericUpDown)screen.Controls.Find("StartHour_Spinner", true).Single()).Value = 13;
                    ((NumericUpDown)screen.Controls.Find("EndHour_Spinner", true).Single()).Value = 14;
                    ((Button)screen.Controls.Find("button_addTimeline", true).Single()).PerformClick();
                    // Row 0 is Breakfast; the click lands 5 pixels inside the top-left of its name
                    // cell.
                    Rectangle cell = grid.GetCellDisplayRectangle(1, 0, false);
                    var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
                    // Dismiss polls every 50 ms while the clicks run, closing each modal form and
                    // recording its caption; exactly one confirmation box is expected.
                    var asked = MessageBoxes.Dismiss(() =>
                    {
                        gridMethod("OnMouseDown").Invoke(grid, new object[] { click });
                        gridMethod("OnMouseUp").Invoke(grid, new object[] { click });
                        Application.DoEvents();
                    });

                    Assert.Equal(new[] { Resources.MsgBox_Title_Confirm }, asked);
                    // Evening stays the timetable being edited, its edit kept.
                    Assert.Equal(project.TimetableMgr.Single(t => t.Name == "Evening").Id, list.SelectedId);
                    // Column 2 is empty for Breakfast and shows "*" for Evening, whose added
                    // timeline is still unsaved.
                    Assert.Equal(new object[] { "", "*" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
                }
                finally
                {
                    // A list left with unsaved edits may ask while it is disposed.
                    MessageBoxes.Dismiss(form.Dispose);
                }
            }
        }

        [Fact]
        public void OverlappingTimelinesAreSplitTrimmedOrRemoved()
        {
            // Starts with 6-8 for program 1, 9-12 for program 2 and 13-18 for program 3.
            var table = new Timetable();
            foreach (var span in new[] { new[] { 6, 8, 1 }, new[] { 9, 12, 2 }, new[] { 13, 18, 3 } })
            {
                table.Timelines.Add(new Timeline { StartTime = new Time(span[0], 0), EndTime = new Time(span[1], 0), ProgramId = span[2] });
            }

            // Inside 13-18: that timeline is split around the new one.
            TimelineEditor.MoveTimelineIfExists(new Time(14, 0), new Time(16, 0), table);
            // Over 7-12:30: 6-8 loses its end, 9-12 is covered and goes, 13-14 is untouched.
            TimelineEditor.MoveTimelineIfExists(new Time(7, 0), new Time(12, 30), table);

            // Tracing both calls: 13-18 becomes 13-14 and 16-18, then 6-8 becomes 6-7 and 9-12 is
            // removed; the cleared spans 14-16 and 7-12:30 hold no timeline afterwards.
            Assert.Equal(new[] { "06:00:00-07:00:00 1", "13:00:00-14:00:00 3", "16:00:00-18:00:00 3" },
                table.Timelines.Select(t => string.Format("{0}-{1} {2}", t.StartTime, t.EndTime, t.ProgramId)));
        }
    }
}
