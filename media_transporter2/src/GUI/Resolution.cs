/*
 * Names two resolution settings, FullHD at 0 and HalfHD at 1.
 */
namespace media_transporter2.GUI {

    public enum Resolution {
        FullHD = 0,
        HalfHD = 1
    }
}
