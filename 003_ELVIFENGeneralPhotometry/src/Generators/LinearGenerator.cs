/*
 * Generates CGammaSystem distributions whose intensity depends only on the polar angle. The value
 * changes linearly from fromvalue at frompolar to tovalue at topolar and stays constant outside
 * that span. Every azimuth row receives the same values.
 */
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Generators
{
    public class LinearGenerator : GeneratorBase
    {
        public static IntensityDistribution GenerateIntensityDistribution(double azimuthresolution, double polarresolution, double fromvalue = 1, double tovalue = 0, double frompolar = 0, double topolar = 90)
        {
            CircularAngleList azimuthanglelist = new CircularAngleList(azimuthresolution);
            // Polar angles always run from 0 to 180; frompolar and topolar only set where the ramp
            // lies.
            AngleList polaranglelist = new AngleList(0, 180, polarresolution, 5);
            double[,] intensityvalues = GenerateIntensities(azimuthanglelist.FullAngles.ToArray(), polaranglelist.ToArray(), fromvalue, tovalue, frompolar, topolar);
            return new IntensityDistribution(new CGammaSystem(), azimuthanglelist, polaranglelist, intensityvalues, true);
        }

        public static double[,] GenerateIntensities(double[] azimuthangles, double[] polarangles, double fromvalue = 1, double tovalue = 0, double frompolar = 0, double topolar = 90)
        {
            double[,] intensityvalues = new double[azimuthangles.Length, polarangles.Length];
            for (int a = 0; a < azimuthangles.Length; a++)
            {
                for (int p = 0; p < polarangles.Length; p++)
                {
                    intensityvalues[a, p] = GenerateIntensity(polarangles[p], frompolar, topolar, fromvalue, tovalue);
                }
            }
            return intensityvalues;
        }

        private static double GenerateIntensity(double angle, double fromangle, double toangle, double fromvalue, double tovalue)
        {
            double intensity = 0;
            // The fraction is clamped to 0..1. With the defaults 0 to 90 and 1 to 0, an angle of
            // 45 gives 0.5 and an angle of 120 stays at 0.
            double interpol = (angle - fromangle) / (toangle - fromangle);
            if (interpol < 0)
                interpol = 0;
            if (interpol > 1)
                interpol = 1;
            intensity = fromvalue + interpol * (tovalue - fromvalue);
            return intensity;
        }
    }
}
