/*
 * Exposes the Windows kernel32 OutputDebugString function to managed code through P/Invoke.
 */
namespace media_transporter2
{
    class DebugString
    {

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string strString);


        public static void DebugMessage(string message)
        {


        }
    }
}
