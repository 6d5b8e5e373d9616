/*
 * Flip options named by the plane pairs C0_C180 and C90_C270, plus UpDown.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum FlipTypes
    {
        C0_C180,
        C90_C270,
        UpDown
    }
}
