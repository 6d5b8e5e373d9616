/*
 * Lists the choices None, Mean, Minimum and Maximum for a C-plane correction.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum CPlaneCorrection
    {
        None,
        Mean,
        Minimum,
        Maximum
    }
}
