/*
 * Names four connection states, from Unknown at 0 to Confirmed at 3.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum StbConnection {
        Unknown,
        Unreachable,
        WrongDevice,
        Confirmed,
    }
}
