/*
 * Produces a test-pattern distribution in which points on grid lines get maxintensity and all
 * others get minintensity. A point lies on a grid line when its azimuth is an exact multiple of
 * deltagridAzimuth or its polar angle is an exact multiple of deltagridPolar. The first overload
 * builds the angle lists from the system's ranges and calls the second, which fills the array and
 * logs progress once per azimuth plane.
 */
using log4net;

using System.Reflection;

namespace ELVIFEN.GeneralPhotometry.Generators
{
    public class GridGenerator : GeneratorBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region public methods
        public static IntensityDistribution GetDistribution(ISystemOfPlanes system, double deltaAzimuth = 1, double deltaPolar = 1, double deltagridAzimuth = 15, double deltagridPolar = 15, double minintensity = 0, double maxintensity = 1000)
        {
            // The list ends one step before AzimuthAngleMaximum, so for a range of 0 to 360 with
            // step 1 it stops at 359. The bounds pass through float.
            CircularAngleList azimuthangles = new CircularAngleList((float)system.AzimuthAngleMinimum, (float)system.AzimuthAngleMaximum - (float)deltaAzimuth, (float)deltaAzimuth, 5);
            AngleList polarangles = new AngleList(system.PolarAngleMinimum, system.PolarAngleMaximum, deltaPolar, 5);
            return GetDistribution(system, azimuthangles, polarangles, deltagridAzimuth, deltagridPolar, minintensity, maxintensity);
        }

        public static IntensityDistribution GetDistribution(ISystemOfPlanes system, CircularAngleList azimuthangles, AngleList polarangles, double deltagridAzimuth = 15, double deltagridPolar = 15, double minintensity = 0, double maxintensity = 1000)
        {
            int planes = azimuthangles.FullCount;
            int polarcount = polarangles.Count;
            double[,] constants = new double[planes, polarcount];

            for (int a = 0; a < planes; a++)
            {
                var percent = (double)(a + 1) / (double)planes;
                // Logs one info line per azimuth plane; for example, 36 planes log 2.78, 5.56, and
                // so on up to 100.00 percent.
                Log.Info(($"{(percent * 100).ToString("f2")} percent of distribution grid generated"));
                for (int p = 0; p < polarcount; p++)
                {

                    // The % test needs exact multiples: with deltagridAzimuth 15, the azimuths 0,
                    // 15, 30 and so on are maxintensity along the whole plane, but 15.0000001
                    // would not match.
                    if (azimuthangles[a] % deltagridAzimuth == 0)
                        constants[a, p] = maxintensity;
                    else if (polarangles[p] % deltagridPolar == 0)
                        constants[a, p] = maxintensity;
                    else
                        constants[a, p] = minintensity;
                }
            }
            var dist = new IntensityDistribution(system, azimuthangles, polarangles, constants);
            return dist;
        }
        #endregion

    }
}
