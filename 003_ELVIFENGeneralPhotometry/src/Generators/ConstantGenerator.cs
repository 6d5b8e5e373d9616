/*
 * Builds intensity distributions in which every azimuth and polar grid point holds one constant
 * value. Both overloads build an azimuth list and a polar list. The first uses a full circle at a
 * given resolution, and the second uses an explicit from-to range. Each then passes the full
 * azimuth angles and the polar angles to GenerateIntensities and wraps the filled array in an
 * IntensityDistribution for the caller's system of planes.
 */
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Generators
{
    public class ConstantGenerator : GeneratorBase
    {
        public static IntensityDistribution GenerateIntensityDistribution(ISystemOfPlanes coordinatesystem, double azimuthresolution, double polarresolution, double value = 1, double polarstart = 0, double polarend = 180)
        {
            CircularAngleList azimuthanglelist = new CircularAngleList(azimuthresolution);
            AngleList polaranglelist = new AngleList(polarstart, polarend, polarresolution, 5);
            double[,] intensityvalues = GenerateIntensities(azimuthanglelist.FullAngles.ToArray(), polaranglelist.ToArray(), value);
            return new IntensityDistribution(coordinatesystem, azimuthanglelist, polaranglelist, intensityvalues, true);
        }

        public static IntensityDistribution GenerateIntensityDistribution(ISystemOfPlanes coordinatesystem, double azimuthfrom, double azimuthto, double azimuthresolution, double polarfrom, double polarto, double polarresolution, double value = 1)
        {
            CircularAngleList azimuthanglelist = new CircularAngleList(azimuthfrom, azimuthto, azimuthresolution, 5);
            AngleList polaranglelist = new AngleList(polarfrom, polarto, polarresolution, 5);
            double[,] intensityvalues = GenerateIntensities(azimuthanglelist.FullAngles.ToArray(), polaranglelist.ToArray(), value);
            return new IntensityDistribution(coordinatesystem, azimuthanglelist, polaranglelist, intensityvalues, true);
        }

        /// <summary>
        /// Rows are indexed by azimuth and columns by polar angle; an empty angle array gives an
        /// array with zero rows or columns.
        /// </summary>
        public static double[,] GenerateIntensities(double[] azimuthangles, double[] polarangles, double value = 1)
        {
            double[,] intensityvalues = new double[azimuthangles.Length, polarangles.Length];
            for (int a = 0; a < azimuthangles.Length; a++)
            {
                for (int p = 0; p < polarangles.Length; p++)
                {
                    intensityvalues[a, p] = value;
                }
            }
            return intensityvalues;
        }

    }
}
