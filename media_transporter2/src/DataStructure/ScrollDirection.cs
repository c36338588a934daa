/*
 * Gives the four scroll directions, numbered 0 to 3 in declaration order.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum ScrollDirection {
        RightToLeft,
        LeftToRight,
        BottomToTop,
        TopToBottom,
    }
}
