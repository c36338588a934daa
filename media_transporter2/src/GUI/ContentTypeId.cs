/*
 * Fixes content type identifiers to sparse values that fit in a byte: 0, 123, 124, 129, 254 and
 * 255.
 */
namespace media_transporter2.GUI {

    public enum ContentTypeId {
        None = 0,
        Video = 123,
        Audio = 124,
        WdpHeader =129,
        EndOfFileMarker = 254,
        Padding = 255,
    }
}
