// Stand-in for the MAC and IPv4 address types of the players' RPC library (MvdsRpc).
// Written from the program's callers: a MAC is compared, ordered and hashed by its value, saved in
// the project file by the DataContractSerializer, and written with or without separators.
using System;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;

namespace MvdsRpc
{
    [DataContract]
    public class MacAddress : IEquatable<MacAddress>, IComparable<MacAddress>, IComparable
    {
        /// <summary>The address as a number; the 48 bits of the MAC are its low bits.</summary>
        [DataMember]
        public ulong i64;

        public MacAddress()
        {
        }

        /// <summary>Takes the text of ToString() or ToStringWithoutSeparator(); throws on other text.</summary>
        public MacAddress(string text)
        {
            if (!TryParseValue(text, out i64))
            {
                throw new FormatException("Not a MAC address: " + text);
            }
        }

        public long GetLong()
        {
            return (long)i64;
        }

        public override string ToString()
        {
            string hex = ToStringWithoutSeparator();
            return string.Join(":", hex.Substring(0, 2), hex.Substring(2, 2), hex.Substring(4, 2),
                hex.Substring(6, 2), hex.Substring(8, 2), hex.Substring(10, 2));
        }

        public string ToStringWithoutSeparator()
        {
            return (i64 & 0xFFFFFFFFFFFFUL).ToString("X12");
        }

        /// <summary>Accepts 12 hex digits, either plain or in pairs separated by ':' or '-'.</summary>
        public static bool TryParse(string text, out MacAddress mac)
        {
            mac = null;
            ulong value;
            if (!TryParseValue(text, out value))
            {
                return false;
            }
            mac = new MacAddress { i64 = value };
            return true;
        }

        private static bool TryParseValue(string text, out ulong value)
        {
            value = 0;
            if (text == null)
            {
                return false;
            }
            string hex = text.Trim();
            if (hex.Length == 17)
            {
                for (int i = 2; i < 17; i += 3)
                {
                    if (hex[i] != ':' && hex[i] != '-')
                    {
                        return false;
                    }
                }
                hex = hex.Replace(":", "").Replace("-", "");
            }
            return hex.Length == 12 && ulong.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }

        public bool Equals(MacAddress other)
        {
            return !ReferenceEquals(other, null) && i64 == other.i64;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MacAddress);
        }

        public override int GetHashCode()
        {
            return i64.GetHashCode();
        }

        public int CompareTo(MacAddress other)
        {
            return ReferenceEquals(other, null) ? 1 : i64.CompareTo(other.i64);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as MacAddress);
        }
    }

    public class IPAddressV4
    {
        /// <summary>The address in network order read as a big-endian number (127.0.0.2 is 0x7F000002); 0 when unknown.</summary>
        public uint Address { get; private set; }

        internal IPAddressV4()
        {
        }

        public IPAddressV4(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            Address = (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        /// <summary>Accepts only a dotted quad, so a host name is told apart from an address.</summary>
        public static bool TryParse(string text, out IPAddressV4 address)
        {
            address = null;
            IPAddress ip;
            if (text == null || text.Split('.').Length != 4 || !IPAddress.TryParse(text, out ip)
                || ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return false;
            }
            address = new IPAddressV4(ip);
            return true;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Address >> 24, (Address >> 16) & 0xFF, (Address >> 8) & 0xFF, Address & 0xFF);
        }
    }
}
