/*
 * Event data carrying a single MacAddress, set in the constructor and exposed as a public field.
 */
using System;
using MvdsRpc;

namespace media_transporter2.DataStructure
{
	public class TransferProgressUpdateEventArgs : EventArgs
	{
		public MacAddress MacAddress;

		public TransferProgressUpdateEventArgs(MacAddress mac) {
			MacAddress = mac;
		}

	}
}
