/*
 * Estimates an intensity at a target azimuth and polar angle from samples on a small angular grid
 * whose intensities are indexed [azimuth, polar]. The bicubic methods take four angles per axis.
 * They scale each target so that grid points 1 and 2 sit at 0 and 1, interpolate along azimuth
 * once per polar column, and then interpolate those four results along polar. BicubicLagrange uses
 * the actual scaled angles, while BicubicHermite assumes even spacing. Bilinear handles one or two
 * samples per axis, and LinearInterpolation works on a single axis.
 */
#nullable enable

namespace ELVIFEN.GeneralPhotometry
{
    using System;
    using System.Reflection;

    /// <summary>
    ///Provides functions for spatial interpolation using Bicubic Lagrange,Bicubic Hermite and Bilinear interpolation techniques.
    /// </summary>
    public class SpatialInterpolation
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every exception, including the argument checks below and a null intensities array, is
        /// caught and discarded, so invalid input returns 0 instead of an error.
        /// </summary>
        public static double BicubicLagrange(double[] azimuthAngles, double[] polarAngles, double[,] intensities, double targetAzimuthAngle, double targetPolarAngle)
        {
            double Ieval = 0;

            try
            {
                int imax = 4;

                if (azimuthAngles == null)
                    throw new ArgumentNullException("azimuthAngles is null");

                if (azimuthAngles.Length != imax)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of {1}, but is {2}", nameof(azimuthAngles), imax, azimuthAngles.Length));

                if (polarAngles == null)
                    throw new ArgumentNullException("polarAngles is null");

                if (polarAngles.Length != imax)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of {1}, but is {2}", nameof(polarAngles), imax, polarAngles.Length));

                if (intensities.GetLength(0) != imax | intensities.GetLength(1) != imax)
                    throw new ArgumentOutOfRangeException(string.Format("intensities is expected to be [{0},{1}] but is [{2},{3}]", imax, imax, intensities.GetLength(0), intensities.GetLength(1)));

                // compute normalized target azimuth
                var t = (targetAzimuthAngle - azimuthAngles[1]) / (azimuthAngles[2] - azimuthAngles[1]);

                // compute normalized target polar angle
                var u = (targetPolarAngle - polarAngles[1]) / (polarAngles[2] - polarAngles[1]);

                // now compute the intensities for target polar angle on all sixteen reference grid elements
                var NormalizedpolarAngles = new double[imax];
                // Example: polar angles 0, 10, 20, 30 become nodes -1, 0, 1, 2, and a target of 15
                // gives u = 0.5. If the values at indices 1 and 2 are equal, the division by zero
                // gives infinite or NaN nodes without throwing.
                for (int v = 0; v < imax; v++)
                {
                    // first compute the normalized polar angle of each reference grid
                    NormalizedpolarAngles[v] = (polarAngles[v] - polarAngles[1]) / (polarAngles[2] - polarAngles[1]);
                }

                // set up the interpolation data for the polar angles
                var I_interm = new double[imax];
                for (int j = 0; j < imax; j++)
                {
                    var scaledazimuthAngles = new double[imax];
                    var scaledIntensities = new double[imax];

                    for (int k = 0; k < imax; k++)
                    {
                        // first compute the normalized angle of each reference grid
                        scaledazimuthAngles[k] = (azimuthAngles[k] - azimuthAngles[1]) / (azimuthAngles[2] - azimuthAngles[1]);
                        // The first index of intensities is azimuth and the second is polar, so
                        // this gathers one polar column.
                        scaledIntensities[k] = intensities[k, j];
                    }

                    I_interm[j] = LagrangeInterpolation(t, scaledazimuthAngles, scaledIntensities);
                }

                // A target exactly on polar angle 1 returns I_interm[1], because each Lagrange
                // basis term is 1 at its own node and 0 at the others.
                Ieval = LagrangeInterpolation(u, NormalizedpolarAngles, I_interm);
            }
            catch (Exception)
            {
            }

            return Ieval;
        }

        /// <summary>
        /// Evaluates the polynomial through the given points at x_normalized by weighting each y by
        /// the product, over the other nodes, of (x - x_j)/(x_i - x_j). Targets outside the node
        /// range are extrapolated. Duplicate nodes produce infinity or NaN rather than an
        /// exception.
        /// </summary>
        private static double LagrangeInterpolation(double x_normalized, double[] xValues_normalized, double[] yValues)
        {
            var result = 0.0;
            for (var i = 0; i < xValues_normalized.Length; i++)
            {
                var product_term = yValues[i];
                for (int j = 0; j < xValues_normalized.Length; j++)
                {
                    if (j != i)
                    {
                        // Example: with nodes -1, 0, 1, 2 at x = 0.5, the weight for node 0 is
                        // (1.5)(-0.5)(-1.5) / ((1)(-1)(-2)) = 0.5625.
                        product_term = product_term * (x_normalized - xValues_normalized[j]) / (xValues_normalized[i] - xValues_normalized[j]);
                    }
                }

                result = result + product_term;
            }

            return result;
        }

        /// <summary>
        /// Performs bicubic interpolation using 4x4 matrix for the intensities.
        /// </summary>
        /// <param name="azimuthAngles">AzimuthAngles vector of length 4</param>
        /// <param name="polarAngles">PolarAngles vector of length 4</param>
        /// <param name="intensities">4x4 matrix of intensities</param>
        /// <param name="targetAzimuthAngle">AzimuthAngle to be looked at</param>
        /// <param name="targetPolarAngle">PolarAngle to be looked at</param>
        /// <returns></returns>
        public static double BicubicHermite(double[] azimuthAngles, double[] polarAngles, double[,] intensities, double targetAzimuthAngle, double targetPolarAngle)
        {
            double Ieval = 0;

            // Unlike BicubicLagrange, failures here are rethrown wrapped in an Exception with the
            // original error as InnerException.
            try
            {
                int imax = 4;

                if (azimuthAngles == null)
                    throw new ArgumentNullException("azimuthAngles is null");

                if (azimuthAngles.Length != imax)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of {1}, but is {2}", nameof(azimuthAngles), imax, azimuthAngles.Length));

                if (polarAngles == null)
                    throw new ArgumentNullException("polarAngles is null");

                if (polarAngles.Length != imax)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of {1}, but is {2}", nameof(polarAngles), imax, polarAngles.Length));

                if (intensities.GetLength(0) != imax | intensities.GetLength(1) != imax)
                    throw new ArgumentOutOfRangeException(string.Format("intensities is expected to be [{0},{1}] but is [{2},{3}]", imax, imax, intensities.GetLength(0), intensities.GetLength(1)));

                // compute normalized target azimuth
                double t = (targetAzimuthAngle - azimuthAngles[1]) / (azimuthAngles[2] - azimuthAngles[1]);

                // compute normalized target ploar angle
                double u = (targetPolarAngle - polarAngles[1]) / (polarAngles[2] - polarAngles[1]);

                // now compute the intensities for target polar angle on all sixteen reference grid elements
                var I_interm = new double[imax];
                // Only elements 1 and 2 of each angle array reach the result. Elements 0 and 3 are
                // length-checked but their values are not read.
                for (int j = 0; j < imax; j++)
                {
                    var lineIntensity = new double[imax];

                    for (int k = 0; k < imax; k++)
                    {
                        lineIntensity[k] = intensities[k, j];
                    }

                    I_interm[j] = CubicHermiteInterpolation(lineIntensity, t);
                }

                Ieval = CubicHermiteInterpolation(I_interm, u);
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in BicubicSpline", ex);
            }

            return Ieval;
        }

        /// <summary>
        /// Performs spatial interpolation using Hermite Polynomial, Assuming equal spacing between observed angles.
        /// </summary>
        /// <param name="p">Intensities</param>
        /// <param name="t">Normalized Target Angle</param>
        /// <returns></returns>
        private static double CubicHermiteInterpolation(double[] p, double t)
        {
            // These are the Catmull-Rom cubic coefficients between p[1] and p[2], with end slopes
            // (p[2]-p[0])/2 and (p[3]-p[1])/2, evaluated as a t³ + b t² + c t + d. At t = 0 it
            // gives p[1], and at t = 1 the coefficients sum to p[2]. Example: p = 0, 1, 2, 3 at t
            // = 0.5 gives a = 0, b = 0, c = 1, d = 1 and a result of 1.5.
            var a = (((((-p[0] * 0.5) + (p[1] * 1.5)) + (p[2] * -1.5)) + (p[3] * 0.5)));
            var value = ((a * t) * t) * t;
            var b = ((((p[0] + (p[1] * -2.5)) + (p[2] * 2)) + (p[3] * -0.5)));
            value += (b * t) * t;
            var c = (((-p[0] * 0.5) + (p[2] * 0.5)));
            value += c * t;
            var d = p[1];
            return value += d;
        }

        /// <summary>
        /// Accepts 1x1, 1x2, 2x1 or 2x2 grids. Failures are rethrown wrapped with the message
        /// Exception in Bilinear.
        /// </summary>
        public static double Bilinear(double[] azimuthAngles, double[] polarAngles, double[,] intensities, double targetAzimuthAngle, double targetPolarAngle)
        {
            double Ieval = 0;

            try
            {
                if (azimuthAngles == null)
                    throw new ArgumentNullException("azimuthAngles is null");

                if (azimuthAngles.Length < 1 | azimuthAngles.Length > 2)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of 2, but is {1}", nameof(azimuthAngles), azimuthAngles.Length));

                if (polarAngles == null)
                    throw new ArgumentNullException("polarAngles is null");

                if (polarAngles.Length < 1 | polarAngles.Length > 2)
                    throw new ArgumentOutOfRangeException(string.Format("{0} is expected to have a length of 2, but is {1}", nameof(polarAngles), polarAngles.Length));

                if (intensities.GetLength(0) < 1 | intensities.GetLength(0) > 2 | intensities.GetLength(1) < 1 | intensities.GetLength(1) > 2)
                    throw new ArgumentOutOfRangeException(string.Format("intensities is expected to be [2,2] or [1,1] but is [{0},{1}]", intensities.GetLength(0), intensities.GetLength(1)));

                // Because | binds tighter than &&, this reads Length > 1 && (below | above), so a
                // single azimuth skips this block. A target below the first angle is clamped to
                // it.
                if (azimuthAngles.Length > 1 && targetAzimuthAngle < azimuthAngles[0] | targetAzimuthAngle > azimuthAngles[1])
                {
                    if (targetAzimuthAngle < azimuthAngles[0])
                    {
                        targetAzimuthAngle = azimuthAngles[0];
                    }
                    else if (targetAzimuthAngle > azimuthAngles[1])
                    {
                        // A target beyond the range is handled by treating the upper angle as
                        // wrapped past 360, on a local copy of the array.
                        azimuthAngles = (double[])azimuthAngles.Clone();
                        // Example: angles 345 and 0 with target 350 become 345 and 360, which
                        // gives an azimuth portion of 5/15 = 1/3.
                        azimuthAngles[1] = azimuthAngles[1] + 360;
                    }
                }

                // go for bilinear interpolation
                double azimuthPortion = 0;
                if (azimuthAngles.Length > 1)
                {
                    azimuthPortion = (targetAzimuthAngle - azimuthAngles[0]) / (azimuthAngles[1] - azimuthAngles[0]);
                }

                // NaN arises when both azimuths and the target are equal (0/0).
                if (double.IsNaN(azimuthPortion))
                {
                    throw new Exception("Double.IsNaN(azimuthPortion) in Bilinear");
                }

                double polarPortion = 0;
                // The polar target is not clamped, so a target outside the two polar angles
                // extrapolates linearly.
                if (polarAngles.Length > 1)
                {
                    polarPortion = (targetPolarAngle - polarAngles[0]) / (polarAngles[1] - polarAngles[0]);
                }

                if (Double.IsNaN(polarPortion))
                {
                    throw new Exception("Double.IsNaN(polarPortion) in Bilinear");
                }

                // A zero portion, from a single azimuth or a clamped target, reads only
                // intensities[0, *]. Example: [[1,3],[5,7]] with both portions 0.5 gives I12 = 3,
                // I34 = 5 and a result of 4.
                if (azimuthPortion > 0)
                {
                    var I12 = intensities[0, 0] + azimuthPortion * (intensities[1, 0] - intensities[0, 0]);
                    var I34 = intensities.GetLength(1) > 1 ? intensities[0, 1] + azimuthPortion * (intensities[1, 1] - intensities[0, 1]) : I12;
                    Ieval = I12 + polarPortion * (I34 - I12);
                }
                else
                {
                    Ieval = intensities.GetLength(1) > 1 ? intensities[0, 0] + polarPortion * (intensities[0, 1] - intensities[0, 0]) : intensities[0, 0];
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in Bilinear", ex);
            }

            return Ieval;
        }

        /// <summary>
        /// The target must fall between angles[0] and angles[1] inclusive, or
        /// ArgumentOutOfRangeException is thrown. Example: angles 10 and 20 with intensities 100
        /// and 200 at target 12.5 give a position of 0.25 and a result of 125.
        /// </summary>
        public static double LinearInterpolation(double[] angles, double[] intensities, double targetangle)
        {
            var relative_pos = (targetangle - angles[0]) / (angles[1] - angles[0]);
            var relative_pos_min = 0;
            var relative_pos_max = 1;

            if (relative_pos < relative_pos_min | relative_pos > relative_pos_max)
                throw new System.ArgumentOutOfRangeException();

            return (1 - relative_pos) * intensities[0] + relative_pos * intensities[1];
        }
    }
}
