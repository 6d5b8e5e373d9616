/*
 * Chooses the flux integration rule passed to the ISystemOfPlanes flux methods.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum LuminousFluxComputations
    {
        DIN5032,
        DINEN13032
    }
}
