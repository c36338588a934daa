/*
 * Declares XML-serializable types for two documents, both with a root element named
 * MediaTransporter. ProjectContainer holds playlists with their media entries and packages with
 * their schedules and timelines. MediaFileContainer holds media file records. ScheduleEntry and
 * TimelineEntry implement IComparable<T>, so List<T>.Sort without a comparer orders them by their
 * CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace media_transporter2.Converter.V100_Converter
{
    //================================================
    /// <summary>
    /// プロジェクト集合データ
    /// </summary>
    //================================================
    [Serializable, XmlRoot("MediaTransporter")]
    public class ProjectContainer
    {
        //================================================
        /// <summary>
        /// project.xmlの構造
        /// </summary>
        //================================================
        public int ProjectId;
        public uint NextPlayListId;
        public List<PlayListEntry> PlayLists;
        public uint NextPackageId;
        public List<ContentsPackage> Packages;
    }


    public class PlayListEntry
    {
        public uint ListId;
        public String Name;
        public List<PlayListContentEntry> Entries;
        public Int32 ReferenceCount;
    }

    public class PlayListContentEntry
    {
        public ulong MediaId;
        public uint Duration;
    }

    public class ContentsPackage
    {
        public String Name;
        public List<ScheduleEntry> Schedules;
        public uint PackageId;
        public ulong Size;
    }

    public class ScheduleEntry : IComparable<ScheduleEntry>
    {
        public ScheduleEntryType Type;
        public Int32 ScheduleYear;
        public Int32 ScheduleMonth;
        public Int32 ScheduleDay;
        public Int32 ScheduleWeek;
        public List<TimelineEntry> Timelines;
        /// <summary>
        /// Orders first by the enum value of Type. Within one type, OneTime compares year and then
        /// falls through by goto to month and day. Yearly compares month then day, Monthly compares
        /// day only, Weekly compares ScheduleWeek only, and any other type counts as equal. So two
        /// OneTime entries with the same year and month are ordered by ScheduleDay.
        /// </summary>
        public int CompareTo(ScheduleEntry target)
        {
            if (this.Type > target.Type) return 1;
            if (this.Type < target.Type) return -1;

            switch (this.Type)
            {
                case ScheduleEntryType.OneTime:
                    if (this.ScheduleYear > target.ScheduleYear) return 1;
                    if (this.ScheduleYear < target.ScheduleYear) return -1;
                    goto case (ScheduleEntryType.Yearly);

                case ScheduleEntryType.Yearly:
                    if (this.ScheduleMonth > target.ScheduleMonth) return 1;
                    if (this.ScheduleMonth < target.ScheduleMonth) return -1;
                    goto case (ScheduleEntryType.Monthly);

                case ScheduleEntryType.Monthly:
                    if (this.ScheduleDay > target.ScheduleDay) return 1;
                    if (this.ScheduleDay < target.ScheduleDay) return -1;
                    break;

                case ScheduleEntryType.Weekly:
                    if (this.ScheduleWeek > target.ScheduleWeek) return 1;
                    if (this.ScheduleWeek < target.ScheduleWeek) return -1;
                    break;
            }
            return 0;
        }
    }

    public class TimelineEntry : IComparable<TimelineEntry>
    {
        public Int32 StartTimeHour;
        public Int32 StartTimeMinute;
        public Int32 EndTimeHour;
        public Int32 EndTimeMinute;
        public uint PlayListId;
        /// <summary>
        /// Times become minutes since midnight, so 9:30 is 570. Entries sort by start time, and
        /// equal starts are ordered by end time. PlayListId takes no part, so two entries with the
        /// same times compare as equal.
        /// </summary>
        public int CompareTo(TimelineEntry target)
        {
            int start = this.StartTimeHour * 60 + this.StartTimeMinute;
            int end = this.EndTimeHour * 60 + this.EndTimeMinute;
            int targetStart = target.StartTimeHour * 60 + target.StartTimeMinute;
            int targetEnd = target.EndTimeHour * 60 + target.EndTimeMinute;

            if (start > targetStart) return 1;
            if (start < targetStart) return -1;
            if (end > targetEnd) return 1;
            if (end < targetEnd) return -1;

            return 0;
        }
    }


    //================================================
    /// <summary>
    /// メディア集合データ
    /// </summary>
    //================================================
    [Serializable, XmlRoot("MediaTransporter")]
    public class MediaFileContainer
    {
        //================================================
        /// <summary>
        /// contents.xmlの構造
        /// </summary>
        //================================================
        public uint NextMediaId;
        public List<MediaFileEntry> MediaFiles;
    }

    public class MediaFileEntry
    {
        public ulong MediaId;
        public String Title;
        public String SourceFilename;
        public String EncodedFilename;
        public EncodeState State;
        public uint Duration;
        public String Progress;
        public ulong Size;
        public Int32 ReferenceCount;
        public Int32 RealReferenceCount;
        public MediaFileType ContentType;
        public Int32 NumberOfExtendedFiles;
    }
}
