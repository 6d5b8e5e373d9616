/*
 * Symmetry kinds: none, rotational, C0_C180, C90_C270, or both plane pairs.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum Symmetries
    {
        NoSymmetry,
        Rotational,
        C0_C180,
        C90_C270,
        C0_C180_AND_C90_C270
    }
}
