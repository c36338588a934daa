/*
 * Names the content kinds, numbered from Unknown at 0 through PowerPoint at 7.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum ContentsType {
        Unknown,
        Picture,
        Video,
        Audio,
        Telop,
        ScrollPicture,
        WebPage,
        PowerPoint,
    }
}
