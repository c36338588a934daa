/*
 * Event argument type carrying one message string for status-setting events; GeneralEvents itself
 * is empty.
 */
using System;

namespace media_transporter2.GUI
{
    class GeneralEvents
    {
    }

    public class SetStatusEventArgs : EventArgs
    {
        public string Message = null;

        public SetStatusEventArgs(string message)
        {
            this.Message = message;
        }
    }


}
