/*
 * Values returned by ISystemOfPlanes.CoordinateSystem; NotDefined means no system is set.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum CoordinateSystems
    {
        NotDefined,
        AAlpha,
        BBeta,
        CGamma,
        LV,
        VH,
        XY
    }
}
