/*
 * Lists schedule repeat kinds with explicit numbers, with Default set apart at 99.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum ScheduleTypes {
        None = 0,
        OneDay = 1,
        EveryYear = 2,
        EveryMonth = 3,
        EveryWeek = 4,
        Default = 99,
    }
}
