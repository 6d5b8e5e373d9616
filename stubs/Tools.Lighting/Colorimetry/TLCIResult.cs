// Stand-in for the TLCI-2012 result of the maker's Tools.Lighting library (not in the repo).
// PLAIN STAND-IN: EBU Tech 3355 TLCI-2012 needs the 24 ColorChecker reflectances and the EBU
// standard camera model, which are not available here, so Qa is NaN.
namespace Tools.Lighting.Colorimetry
{
    public class TLCIResult
    {
        public double Qa { get; } = double.NaN;
    }
}
