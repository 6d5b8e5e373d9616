/*
 * Builds a Lambertian distribution for a CGammaSystem, where intensity follows cos(gamma)
 * multiplied by luminous flux divided by π. One column of cosines from 0 to 180 degrees is
 * computed once and copied into every azimuth row. The azimuth and polar lists use the same steps
 * and rounding, so their lengths match the array's dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ELVIFEN.Tools.Math.Geometry;

namespace ELVIFEN.GeneralPhotometry.Generators
{
    public class LambertGenerator : GeneratorBase
    {
        /// <summary>
        /// With limittozero set, angles past 90 degrees give 0 instead of a negative cosine.
        /// </summary>
        public static double GenerateIntensity(double degrees, double exponent = 1, bool limittozero = true)
        {
            var cos = Math.Cos(Trigonometry.Radian(degrees));
            if (limittozero)
                cos = Math.Max(cos, 0);
            return cos;
        }

        private static double[] GenerateIntensities(double from, double to, double delta, double exponent, bool limittozero)
        {
            List<double> v = new List<double>();
            // Rounding to five decimals after each step keeps repeated additions such as 0.1 from
            // drifting past the end value and dropping the last angle.
            for (double i = from; i <= to; i += delta, i = Math.Round(i, 5))
            {
                v.Add(GenerateIntensity(i, exponent, limittozero));
            }
            return v.ToArray();
        }

        public static IntensityDistribution GetDistribution(double deltaC = 5, double deltaG = 1, double  luminousflux = 1000, double exponent = 1, bool limittozero = true)
        {
            double[] lampangles = GenerateIntensities(0, 180, deltaG, exponent, limittozero);
            // A delta that does not divide 360 is rounded up, so there is one row for each
            // angle the azimuth loop adds.
            double deltamod = 360 / deltaC;

            // The Lambertian peak intensity is flux/π; for example, 1000 lm gives about 318.31 at
            // 0 degrees.
            double divider = luminousflux / System.Math.PI;

            int delta = (int)Math.Ceiling(Math.Round(deltamod, 5));
            double[,] ar = new double[delta, lampangles.Length];
            for (int c = 0; c < delta; c++)
                for (int i = 0; i < lampangles.Length; i++)
                {
                    ar[c, i] = lampangles[i] * divider;
                }

            List<double> azimuthangles = new List<double>();
            // Uses the same stepping and rounding as the row count above, so each azimuth here has
            // one array row.
            for (double a = 0; a < 360; a += deltaC, a = Math.Round(a, 5))
            {
                azimuthangles.Add(a);
            }

            List<double> polarangles = new List<double>();
            for (double a = 0; a <= 180; a += deltaG, a = Math.Round(a, 5))
            {
                polarangles.Add(a);
            }

            var angles = new CircularAngleList(azimuthangles, true);
            var distr = new IntensityDistribution(new CGammaSystem(), angles, new AngleList(polarangles), ar);

            return distr;
        }
    }
}
