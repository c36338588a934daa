/*
 * Marks which content layers are present as combinable bit flags.
 */
namespace media_transporter2.DataStructure {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    /// <summary>
    /// Each member is a distinct power of two, so Picture | Audio gives 5 and each layer can be
    /// tested on its own.
    /// </summary>
    [Flags]
    public enum ContentsLayerTypeFlags {
        None = 0,
        Picture = 1,
        Video = 2,
        Audio = 4,
        Telop = 8,
    }
}
