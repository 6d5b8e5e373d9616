/*
 * Two settable axis positions, Axis1 and Axis2, for a goniometer.
 */
namespace ELVIFEN.GeneralPhotometry.Goniometers
{
    public interface IGoniometerGeometry
    {
        double Axis1 { get; set; }

        double Axis2 { get; set; }
    }
}
