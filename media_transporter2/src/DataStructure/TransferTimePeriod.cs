/*
 * Daily time window, given as a start and an end time of day, that tells whether a moment falls
 * inside it and when the window next starts or ends. The stored values are used as seconds since
 * midnight.
 */
using System;

namespace media_transporter2.DataStructure
{
	public class TransferTimePeriod
	{
		int SStart;
		int SEnd;
		bool IsOverDate;

		public TransferTimePeriod(Time start, Time end)
		{
			SStart = start.ToSerialTime();
			SEnd = end.ToSerialTime();
			// A start later than the end means the window wraps past midnight; for example, 22:00
			// to 06:00 contains 03:00 and 23:00 but not 12:00. Equal start and end count as the
			// whole day.
			IsOverDate = SStart > SEnd;
		}

		public bool IsInTimePeriod()
		{
			return IsInTimePeriod(DateTime.Now);
		}

		public bool IsInTimePeriod(DateTime target) 
		{
			// same time
			if (SStart == SEnd) return true;

			// start > end (日付をまたいでいる場合)
			if (IsOverDate) {
				// term of today
				if (target.TimeOfDay.TotalSeconds <= SEnd) return true;
				// term of tomorrow
				if (SStart <= target.TimeOfDay.TotalSeconds) return true;
				return false;
			}

			// start <= end
			if (SStart <= target.TimeOfDay.TotalSeconds
				&& target.TimeOfDay.TotalSeconds <= SEnd) {
				return true;
			}
			return false;
		}

		public DateTime GetNextStartDateTime()
		{
			return GetNextStartDateTime(DateTime.Now);
		}

		public DateTime GetNextStartDateTime(DateTime target)
		{
			// Gives today's start, or tomorrow's if it has already passed. At 23:00 with a 22:00
			// start, this gives 22:00 the next day; at exactly 22:00, it gives the target itself.
			DateTime next = target.Date.AddSeconds(SStart);
			if (next < target) next += new TimeSpan(24, 0, 0);
			return next;
		}

		public DateTime GetNextEndDateTime()
		{
			return GetNextEndDateTime(DateTime.Now);
		}

		public DateTime GetNextEndDateTime(DateTime target)
		{
			DateTime next = target.Date.AddSeconds(SEnd);
			if (next < target) next += new TimeSpan(24, 0, 0);
			return next;
		}

	}
}
