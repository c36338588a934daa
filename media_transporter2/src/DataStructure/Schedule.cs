/*
 * Holds one serializable schedule entry: a schedule type, year, month and day fields, a weekday,
 * and the id of the timetable it applies to. The explicit DataMember Order values fix the element
 * order when the contract is written and read.
 */
using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    [DataContract]
    public class Schedule
    {
        [DataMember(Order = 1)]
        public ScheduleTypes Type { get; set; }

        [DataMember(Order = 2)]
        public int Year { get; set; }

        [DataMember(Order = 3)]
        public int Month { get; set; }

        [DataMember(Order = 4)]
        public int Date { get; set; }

        [DataMember(Order = 5)]
        public DayOfWeek DayOfWeek { get; set; }

        [DataMember(Order = 6)]
        public int TimetableId { get; set; }

        public Schedule()
        {
            Type = ScheduleTypes.None;
            Year = 0;
            Month = 0;
            Date = 0;
            DayOfWeek = DayOfWeek.Sunday;
            TimetableId = 0;
        }
    }
}
