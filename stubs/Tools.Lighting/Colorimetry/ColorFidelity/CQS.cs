// Stand-in for Tools.Lighting.Colorimetry.ColorFidelity.CQS of the maker's Tools.Lighting library
// (not in the repo). PLAIN STAND-IN: the NIST Colour Quality Scale 9.0.1 needs its 15 Munsell
// sample reflectances, which are not available here, so the 15 sample scales Q1..Q15 are NaN.
namespace Tools.Lighting.Colorimetry.ColorFidelity
{
    public static class CQS
    {
        internal const string Version = "9.0.1";
        internal const int Samples = 15;

        public static double[] CalculateCQS901(SpectralHistogram spectralHistogram)
        {
            var q = new double[Samples];
            for (int i = 0; i < Samples; i++) q[i] = double.NaN;
            return q;
        }
    }
}
