// Stand-in for Tools.Lighting.Colorimetry.ColorSpaces.CIEXYZ of the maker's Tools.Lighting library
// (not in the repo): a CIE XYZ tristimulus triple, its correlated colour temperature and the
// tristimulus gamut correction.
// TristimulusGamutCorrection (this stand-in's rule): a chromaticity outside the CIE 1931 diagram
// (beyond the spectrum locus or the purple line, e.g. from a colorimeter's filter mismatch) is
// moved towards the equal-energy point E onto the boundary, keeping Y; the move is at most
// maxCorrection as a fraction of the distance from E (0.1 = 10 %). Chromaticities inside are kept.
namespace Tools.Lighting.Colorimetry.ColorSpaces
{
    public class CIEXYZ
    {
        public CIEXYZ()
        {
        }

        public CIEXYZ(double cieX, double cieY, double cieZ)
        {
            CIEX = cieX;
            CIEY = cieY;
            CIEZ = cieZ;
        }

        public double CIEX { get; }
        public double CIEY { get; }
        public double CIEZ { get; }

        /// <summary>
        /// CCT in K searched between startTemperature and endTemperature; NaN when it lies outside
        /// that range or the triple has no chromaticity.
        /// </summary>
        public double CalculateCCT(int startTemperature, int endTemperature)
        {
            return Colorimetric.CCT(CIEX, CIEY, CIEZ, startTemperature, endTemperature, out _);
        }

        public CIEXYZ TristimulusGamutCorrection(float maxCorrection)
        {
            double sum = CIEX + CIEY + CIEZ;
            double x = CIEX / sum, y = CIEY / sum;
            Colorimetric.Boundary(x, y, out _, out double bx, out double by);
            double dp = Colorimetric.DistanceFromE(x, y), db = Colorimetric.DistanceFromE(bx, by);
            if (!(dp > db))
                return new CIEXYZ(CIEX, CIEY, CIEZ);
            double shift = System.Math.Min(1 - db / dp, maxCorrection);
            double xc = 1.0 / 3 + (x - 1.0 / 3) * (1 - shift);
            double yc = 1.0 / 3 + (y - 1.0 / 3) * (1 - shift);
            return new CIEXYZ(xc / yc * CIEY, CIEY, (1 - xc - yc) / yc * CIEY);
        }
    }
}
