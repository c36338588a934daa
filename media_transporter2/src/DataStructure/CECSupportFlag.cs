/*
 * Holds one named value, Power at 1; this enum has no member for 0.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum CECSupportFlag {
        Power = 1,
    }
}
