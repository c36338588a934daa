// Stand-in for the byte buffer reader of the players' RPC library (MvdsRpc): reads the big-endian
// numbers of the .x5c headers (GUI/x5cHeader.cs, GUI/x5cThumbnail.cs).
namespace MvdsRpc
{
    public class BinaryDataset
    {
        public byte[] ByteArray { get; private set; }

        public BinaryDataset(byte[] data)
        {
            ByteArray = data;
        }

        public BinaryDataset(int size)
        {
            ByteArray = new byte[size];
        }

        public byte GetByte(int offset)
        {
            return ByteArray[offset];
        }

        public uint GetDwordBE(int offset)
        {
            return Byte2DwordBE(ByteArray, offset);
        }

        public ulong GetQwordBE(int offset)
        {
            return (ulong)Byte2DwordBE(ByteArray, offset) << 32 | Byte2DwordBE(ByteArray, offset + 4);
        }

        public static uint Byte2DwordBE(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }
}
