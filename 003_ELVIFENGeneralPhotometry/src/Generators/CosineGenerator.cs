/*
 * Generates cosine-power intensity distributions for a CGammaSystem, where each polar angle gives
 * scale·cos(angle)^n. The exponent n changes from azimuth plane to azimuth plane:
 * GenerateIntensities chooses it per quadrant between the C0/C180 power and the C90/C270 power.
 * GenerateIntensity then evaluates each polar angle. Negative or NaN results become zero. Two
 * helpers convert between an exponent and the half-width angle at which the cosine power falls to
 * 0.5.
 */
using System;

using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Geometry;

namespace ELVIFEN.GeneralPhotometry.Generators
{
    public class CosineGenerator : GeneratorBase
    {
        public static double GetCosineExponentFromHWAngle(double halfwidthangle)
        {
            // https://www.mathebibel.de/potenzgleichung
            double cosvalue = Math.Cos(halfwidthangle * (Math.PI / 180.0));
            // Solves cos(θ)^n = 0.5 for n, giving n = log(0.5)/log(cos θ). A half-width of 60
            // degrees gives cos = 0.5, so n = 1.
            double exponent = Math.Log10(0.5) / Math.Log10(cosvalue);
            return exponent;
        }

        public static double GetHWAngleFromCosineExponent(double cosineexponent)
        {
            // The inverse: cos θ = 0.5^(1/n), then θ = acos converted to degrees. For n = 1 this
            // gives acos(0.5) = 60 degrees.
            var sqrt = Math.Pow(0.5, 1.0 / cosineexponent);
            var ccs = Math.Acos(sqrt);
            var ccsdeg = (180.0 / Math.PI) * ccs;
            return ccsdeg;

        }
        /// <summary>
        /// Azimuths cover a full circle at azimuthresolution, and polar angles always span 0 to 180
        /// regardless of the power chosen.
        /// </summary>
        public static IntensityDistribution GenerateIntensityDistribution(double azimuthresolution, double polarresolution, double C0_cosinepower = 1, double C90_cosinepower = 1, double scale = 1)
        {
            CircularAngleList azimuthanglelist = new CircularAngleList(azimuthresolution);
            AngleList polaranglelist = new AngleList(0, 180, polarresolution, 5);
            double[,] intensityvalues = GenerateIntensities(azimuthanglelist, polaranglelist, C0_cosinepower, C90_cosinepower, scale);
            return new IntensityDistribution(new CGammaSystem(), azimuthanglelist, polaranglelist, intensityvalues, true);
        }

        public static double[,] GenerateIntensities(CircularAngleList azimuthangles, AngleList polarangles, double C0_180_cosinepower = 1, double C90_270_cosinepower = 1, double scale = 1)
        {
            return GenerateIntensities(azimuthangles.ToArray(), polarangles.ToArray(), C0_180_cosinepower, C90_270_cosinepower, scale);
        }

        public static double[,] GenerateIntensities(double[] azimuthangles, double[] polarangles, double C0_180_cosinepower = 1, double C90_270_cosinepower = 1, double scale = 1)
        {
            double[,] intensityvalues = new double[azimuthangles.Length, polarangles.Length];
            for (int a = 0; a < azimuthangles.Length; a++)
            {
                var azimuthangle = azimuthangles[a];
                double cosinepower = 1;
                // The endpoints passed here put the C0_180 power at 0, 180 and 360 degrees and the
                // C90_270 power at 90 and 270 degrees, so the exponent changes inside each
                // 90-degree quadrant.
                if (azimuthangle >= 270)
                {
                    cosinepower = Interpolation.Linear(azimuthangle, 270, 360, C90_270_cosinepower, C0_180_cosinepower);
                }
                else if (azimuthangle >= 180)
                {
                    cosinepower = Interpolation.Linear(azimuthangle, 180, 270, C0_180_cosinepower, C90_270_cosinepower);
                }
                else if (azimuthangle >= 90)
                {
                    cosinepower = Interpolation.Linear(azimuthangle, 90, 180, C90_270_cosinepower, C0_180_cosinepower);
                }
                else
                {
                    cosinepower = Interpolation.Linear(azimuthangle, 0, 90, C0_180_cosinepower, C90_270_cosinepower);
                }

                for (int p = 0; p < polarangles.Length; p++)
                {
                    intensityvalues[a, p] = GenerateIntensity(polarangles[p], cosinepower, scale);
                    // Beyond 90 degrees the cosine is negative, so an odd integer power gives a
                    // negative intensity; it is clamped to zero here.
                    if (intensityvalues[a, p] < 0)
                        intensityvalues[a, p] = 0;
                }
            }
            return intensityvalues;
        }

        public static double GenerateIntensity(double polarangle, double cosinepower = 1, double scale = 1)
        {
            var cos = Math.Cos(Trigonometry.Radian(polarangle));
            var value = scale * Math.Pow(cos, cosinepower);
            // Math.Pow of a negative cosine with a non-integer exponent returns NaN, for example
            // cos 120° = -0.5 raised to 1.5; that case is treated as zero.
            if (double.IsNaN(value))
                value = 0;
            Rounding.RoundToDoublePrecision(ref value);
            return value;
        }
    }
}
