/*
 * Lists four rotation values, Rotate0 through Rotate270, with underlying values 0 to 3.
 */
namespace ELVIFEN.Tools.Math {
    public enum Rotation {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
