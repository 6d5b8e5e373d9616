using System.Collections.Generic;

namespace ELVIFEN.GeneralPhotometry.Standards
{
    /// <summary>
    /// Direct ratios after DIN EN 13032-2: the cumulative zonal fluxes up to 41.4°, 60°, 75.5°
    /// and 90° weighted with the standard's coefficients for each room index in Ks
    /// (coefficient tables in DirectRatios.QLumEditDirectRatios).
    /// </summary>
    public static class DINEN13032_2
    {
        public static List<double> Ks { get; } = new List<double>(DirectRatios.ks);

        public static double[] ComputeDirectRatios(IntensityDistribution distribution, double shr, bool suspended)
        {
            return DirectRatios.QLumEditDirectRatios(distribution, suspended, shr);
        }
    }
}
