using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
	//! Time information class.
	[DataContract]
	public class Time : IComparable
	{
		[DataMember]
		public int hours;
		[DataMember]
		public int minutes;
		[DataMember]
		public int seconds;

        //! constructor. (Initialize Time(0,0,0))
		public Time()
		{
			hours = 0;
			minutes = 0;
			seconds = 0;
		}

        //! constructor (specify hour, minute, second)
        /*!
         * 
         * \param hours hour
         * \param minutes minute
         * \param seconds second
         */
        public Time(int hours, int minutes, int seconds)
		{
			this.hours = hours;
			this.minutes = minutes;
			this.seconds = seconds;
		}

        //! constructor using hour and minute.
        /*!
         * Second is set to 0 in this constructor.
         * 
         * \param hours hour
         * \param minutes minute
         */
        public Time(int hours, int minutes)
		{
			this.hours = hours;
			this.minutes = minutes;
			this.seconds = 0;
		}

        //! Convert to serialized time.
        /*!
         * \return Serialized time(seconds) value of this instance.
         */
        public int ToSerialTime()
		{
			// Example: 01:02:03 gives 3723. No range check is done, so out-of-range fields still
			// add up.
			return (hours * 3600 + minutes * 60 + seconds);
		}

        //! IComparable interface method.
        /*!
         * \param obj ref object
         * \return difference between serial time values.
         */
        public int CompareTo(object obj)
		{
			Time otherTime = obj as Time;
			if (otherTime == null)
			{
                //! \exception ArgumentException the obj is not Time instance.
				throw new ArgumentException("Object is not a Time");
			}

			// The sign of the difference gives the order. A null or non-Time argument throws, even
			// though IComparable allows null.
			return (ToSerialTime() - otherTime.ToSerialTime());
		}

        //! convert to string
		public override string ToString()
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
		}
	}
}
