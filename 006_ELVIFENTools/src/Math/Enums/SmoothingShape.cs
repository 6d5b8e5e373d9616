/*
 * Lists four smoothing shapes, with underlying values 0 to 3 in declaration order.
 */
namespace ELVIFEN.Tools.Math.Enums {

    public enum SmoothingShape {
        Rectangle,
        Triangle,
        Gauss,
        Flat
    }
}
