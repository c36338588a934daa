/*
 * Event data reporting how many items succeeded and how many failed when a session ends; both
 * counts are fixed in the constructor and are read-only afterwards.
 */
using System;

namespace media_transporter2.DataStructure
{
    public class SessionEndEventArgs : EventArgs
    {
        private int numSucceed;
        private int numFailed;

        public int NumSucceed
        {
            get
            {
                return numSucceed;
            }
        }

        public int NumFailed
        {
            get
            {
                return numFailed;
            }
        }

        public SessionEndEventArgs(int numSucceed, int numFailed)
        {
            this.numSucceed = numSucceed;
            this.numFailed = numFailed;
        }

    }
}
