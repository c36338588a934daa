/*
 * Chooses between two layout axes, Width at 0 and Height at 1.
 */
namespace media_transporter2.GUI {
    public enum LayoutDirection {
        Width = 0,
        Height = 1,
    }
} // namespace media_transporter2.GUI
