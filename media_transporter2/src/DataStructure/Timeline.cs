using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    //! time line information class.
    [DataContract]
    public class Timeline : ICloneable
    {
        [DataMember(Order = 1)]
        public Time StartTime;

        [DataMember(Order = 2)]
        public Time EndTime;

        [DataMember(Order = 3)]
        public int ProgramId;

        [DataMember(Order = 4)]
        public bool IsRepeated;

        //! Initialize constructor
        public Timeline()
        {
            ProgramId = 0;
            StartTime = new Time();
            EndTime = new Time();
            IsRepeated = false;
        }

        //! Copy constructor.
        /*!
         * \return Deep Copy of this instance.
         * \note copy is created by serialize-deserialize.
         */
        public object Clone()
        {
            // The whole object graph is copied, so the clone does not share its Time objects.
            return DataOperator.DeepCopy(this);
        }
    }
}
