/*
 * Options for how a maximum is taken: by beam, centre or plane.
 */
namespace ELVIFEN.GeneralPhotometry
{
    public enum MaximumDefinition
    {
        BeamMaximum,
        CenterBeamIntensity,
        WithinEachPlane,
        WithinOppositePlanes
    }
}
