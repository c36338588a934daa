// Stand-in for the companion program's file encoding (Garlatix.ByteArrayObfuscationHelper), which
// NodeManager.UpdateDevicesFromNewApply applies to the device list file. The encoding is not
// recreated here: Decrypt hands the bytes on unchanged, so the file is read as plain XML.
namespace Garlatix
{
    public static class ByteArrayObfuscationHelper
    {
        public static byte[] Decrypt(byte[] data)
        {
            return data;
        }
    }
}
