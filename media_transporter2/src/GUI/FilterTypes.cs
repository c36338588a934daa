/*
 * Names four filter modes with explicit values 0 to 3.
 */
namespace media_transporter2.GUI {

    public enum FilterTypes {
        None = 0,
        TagOr = 1,
        TagAnd = 2,
        NoTag = 3,
    }
}
