/*
 * Turns a Win32 error code into the system's message text by calling FormatMessageW in kernel32
 * through a private wrapper.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace media_transporter2.GUI
{
	/// <summary>
	/// Kernel32funcÉNÉâÉX
	/// </summary>
	public class Kernel32func
	{
		private class NativeMethods {
			[DllImport("kernel32.dll", CharSet=CharSet.Unicode)]
			private extern static uint FormatMessageW(uint dwFlags,
				IntPtr lpSource, uint dwMessageId, uint dwLanguageId,
				StringBuilder lpBuffer, int nSize, IntPtr Arguments);
			
			public static uint FormatMessage(uint dwFlags,
				IntPtr lpSource, uint dwMessageId, uint dwLanguageId,
				StringBuilder lpBuffer, int nSize, IntPtr Arguments) {
				return FormatMessageW(dwFlags, lpSource,
					dwMessageId, dwLanguageId, lpBuffer,
					nSize, Arguments);
			}
		}
		
		/// <summary>
		/// Asks FormatMessage to look the code up in the system message table.
		/// </summary>
		const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
		public static string TranslateWin32Error(uint errCode) {
			// The capacity of 255 is passed as nSize, which caps the message length. Language id 0
			// lets the system choose the language. The call's return value is ignored.
			StringBuilder errMsg = new StringBuilder(255);
			NativeMethods.FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM,
				IntPtr.Zero, errCode, 0, errMsg,
				errMsg.Capacity, IntPtr.Zero);
			return errMsg.ToString();
		}
	}
}
