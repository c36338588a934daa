/*
 * Picks between the current and the next school year, numbered 0 and 1.
 */
namespace media_transporter2.GUI.SchedulePage {

    public enum SettingSchoolYearSchedule {
        nowSchoolYear,
        nextSchoolYear,
    } // enum SettingSchoolYearSchedule
} // namespace media_transporter2.GUI.SchedulePage
