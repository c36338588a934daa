/*
 * Moves the contents of a deserialized old-format project into a new Project. Playlists become
 * programs first; then each old package becomes a package whose schedules point to new timetables.
 * Those timetables' timelines find programs by the list number in the program names. The order
 * matters because timetables can only reference programs that already exist. Each stage stops
 * adding items at limits read from Settings.Default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.Converter.V100_Converter
{
    class V100_ConvertMgr
    {
        public static void ConvertProjectFile(Project project, Size size, ResizeMode mode, ProjectContainer pc, MediaFileContainer mfc)
        {
            CreateProgram(project, size, mode, pc, mfc);
            CreatePackage(project, pc);
        }

        /// <summary>
        /// Creates and saves one new package per old package. It stops once the manager's total
        /// count reaches PackageMaxNum, checked after each save.
        /// </summary>
        private static void CreatePackage(Project project, ProjectContainer pc)
        {
            foreach (ContentsPackage package in pc.Packages)
            {
                global::media_transporter2.DataStructure.Package projectPackage = new global::media_transporter2.DataStructure.Package();
                projectPackage.Name = package.Name;

                foreach (ScheduleEntry entry in package.Schedules)
                {
                    // Yearly and monthly entries are dropped here, and the default case below
                    // drops any other unhandled type.
                    if (entry.Type == ScheduleEntryType.Yearly ||
                        entry.Type == ScheduleEntryType.Monthly)
                        continue;

                    Schedule schedule = new Schedule();

                    switch (entry.Type)
                    {
                        case ScheduleEntryType.OneTime:
                            schedule.Type = ScheduleTypes.OneDay;
                            break;
                        case ScheduleEntryType.Weekly:
                            schedule.Type = ScheduleTypes.EveryWeek;
                            SetSchedule_Week(schedule, entry);
                            break;
                        case ScheduleEntryType.Daily:
                            schedule.Type = ScheduleTypes.Default;
                            break;
                        default:
                            continue;
                    }

                    // Year, month and day are copied for every kept type, weekly and daily
                    // included.
                    schedule.Year = entry.ScheduleYear;
                    schedule.Month = entry.ScheduleMonth;
                    schedule.Date = entry.ScheduleDay;

                    // Each schedule entry gets its own new timetable, even when two entries list
                    // the same timelines.
                    global::media_transporter2.DataStructure.Timetable timetable = CreateTimetable(project, entry.Timelines);
                    if (timetable == null)
                        continue;

                    schedule.TimetableId = timetable.Id;

                    projectPackage.Schedules.Add(schedule);

                    // Checked after Add, so a package holds at most ScheduleMaxNum schedules.
                    if (projectPackage.Schedules.Count >=
                        Settings.Default.ScheduleMaxNum)
                        break;
                }

                project.PackageMgr.Save(projectPackage, project.TimetableMgr);

                if (project.PackageMgr.Count() >= 
                    Settings.Default.PackageMaxNum)
                    return;
            }
        }

        /// <summary>
        /// Maps 0 to Sunday through 6 to Saturday; any other value leaves DayOfWeek as the new
        /// Schedule set it.
        /// </summary>
        private static void SetSchedule_Week(Schedule newSchedule, ScheduleEntry original)
        {
            switch (original.ScheduleWeek)
            {
                case 0: newSchedule.DayOfWeek = System.DayOfWeek.Sunday; break;
                case 1: newSchedule.DayOfWeek = System.DayOfWeek.Monday; break;
                case 2: newSchedule.DayOfWeek = System.DayOfWeek.Tuesday; break;
                case 3: newSchedule.DayOfWeek = System.DayOfWeek.Wednesday; break;
                case 4: newSchedule.DayOfWeek = System.DayOfWeek.Thursday; break;
                case 5: newSchedule.DayOfWeek = System.DayOfWeek.Friday; break;
                case 6: newSchedule.DayOfWeek = System.DayOfWeek.Saturday; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Names the timetable after the next count: with 2 timetables already saved, the name ends
        /// in " 3". Timelines whose playlist has no program are skipped, so an empty timetable can
        /// still be saved.
        /// </summary>
        private static Timetable CreateTimetable(Project project, List<TimelineEntry> lines)
        {
            Timetable projectTimetable = new Timetable();
            int num = project.TimetableMgr.Count() + 1;
            projectTimetable.Name =
                Resources.Timetable_Default_Name + " " + num.ToString();

            foreach ( TimelineEntry line in lines )
            {
                Timeline timeline = new Timeline();
                // Only hours and minutes are copied from each old timeline.
                timeline.StartTime.hours = line.StartTimeHour;
                timeline.StartTime.minutes = line.StartTimeMinute;

                timeline.EndTime.hours = line.EndTimeHour;
                timeline.EndTime.minutes = line.EndTimeMinute;

                global::media_transporter2.DataStructure.ContentsProgram program = 
                    GetProgram(project, (int)line.PlayListId);
                if (program == null)
                    continue;

                timeline.ProgramId = program.Id;

                projectTimetable.Timelines.Add(timeline);

                if (projectTimetable.Timelines.Count >= 
                    Settings.Default.TimelineMaxNum)
                    break;
            }

            project.TimetableMgr.Save(projectTimetable, project.ProgramMgr);

            return projectTimetable;
        }

        /// <summary>
        /// Creates one program per playlist with a single full-screen layer for pictures and video.
        /// Audio files, and media IDs with no entry in the media file container, are left out of
        /// its playlist.
        /// </summary>
        private static void CreateProgram(Project project, Size size, ResizeMode mode, ProjectContainer pc, MediaFileContainer mfc)
        {
            foreach (PlayListEntry playlist in pc.PlayLists)
            {
                global::media_transporter2.DataStructure.ContentsProgram program = 
                    new global::media_transporter2.DataStructure.ContentsProgram();

                // GetProgram later parses the list number in this name; ListId 7 gives a name
                // ending in " 7".
                program.Name = 
                    Resources.Program_DefualtName + " " + playlist.ListId.ToString();

                program.Layout.Width   = size.Width;
                program.Layout.Height  = size.Height;
                program.Layout.ScreenDirection = global::media_transporter2.DataStructure.Direction.Normal;

                // All five layer slots get fresh objects. Only layer 0 is enabled, covering the
                // whole screen at priority 1 with the chosen resize mode.
                program.Layout.Layers[0] = new ContentsLayer();
                program.Layout.Layers[1] = new ContentsLayer();
                program.Layout.Layers[2] = new ContentsLayer();
                program.Layout.Layers[3] = new ContentsLayer();
                program.Layout.Layers[4] = new ContentsLayer();

                program.Layout.Layers[0].Enabled = true;
                program.Layout.Layers[0].ResizeMode = mode;
                program.Layout.Layers[0].SupportedContentsTypes = 
                    (ContentsLayerTypeFlags.Picture | ContentsLayerTypeFlags.Video);
                program.Layout.Layers[0].StartPosX = 0;
                program.Layout.Layers[0].StartPosY = 0;
                program.Layout.Layers[0].Width = size.Width;
                program.Layout.Layers[0].Height = size.Height;
                program.Layout.Layers[0].Priority = 1;

                program.Layout.Layers[1].Enabled = false;
                program.Layout.Layers[2].Enabled = false;
                program.Layout.Layers[3].Enabled = false;
                program.Layout.Layers[4].Enabled = false;

                foreach (PlayListContentEntry contents in playlist.Entries)
                {
                    IEnumerable<MediaFileEntry> listEntry =
                        from list in mfc.MediaFiles
                        where list.MediaId == contents.MediaId
                        select list;

                    // Only the first media file with a matching MediaId is used.
                    if (listEntry.Any())
                    {
                        MediaFileEntry entry = listEntry.First();

                        // The source file is registered before its type is checked, so audio files
                        // still enter ContentsFileMgr even though they stay out of the playlist.
                        project.ContentsFileMgr.AddSourceFile(entry.SourceFilename);
                        SourceFile file = project.ContentsFileMgr.FindSourceFile(entry.SourceFilename);

                        if (file.Type == ContentsType.Audio)
                            continue;

                        program.Playlists[0].Add(file.Id);

                        // Checked after adding, so at most PlaylistContentsMaxNum items reach the
                        // playlist.
                        if (program.Playlists[0].Items.Count >= 
                            Settings.Default.PlaylistContentsMaxNum)
                            break;
                    }
                }

                project.ProgramMgr.Save(program, project.ContentsFileMgr);

                // Count() is the manager's total, not the number created in this loop.
                if (project.ProgramMgr.Count() >= Settings.Default.ProgramMaxNum)
                    return;
            }
        }

        /// <summary>
        /// Strips the default name and a space from each program name and parses the rest as an
        /// int. A name ending in " 7" matches listId 7; null is returned when no program matches.
        /// </summary>
        private static global::media_transporter2.DataStructure.ContentsProgram GetProgram(Project project, int listId)
        {
            IEnumerator<global::media_transporter2.DataStructure.ContentsProgram> enumerator =
                project.ProgramMgr.GetEnumerator();

            while(enumerator.MoveNext())
            {
                string name =
                    enumerator.Current.Name.Replace(Resources.Program_DefualtName + " ", "");

                int id = 0;
                int.TryParse(name, out id);

                if (id == listId)
                    return enumerator.Current;
            }

            return null;
        }
    }
}
