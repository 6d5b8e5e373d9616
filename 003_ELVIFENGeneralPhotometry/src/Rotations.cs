/*
 * Rotation choices: fixed 90, 180 or minus 90 degrees, or custom.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum Rotations
    {
        Rotate90,
        Rotate180,
        RotateMinus90,
        RotateCustom
    }
}
