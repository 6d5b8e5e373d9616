/*
 * Computes photometric values from an intensity distribution: inverse-square conversions between
 * intensity and illuminance, luminance through a reflection table, and illuminance grids over a
 * rectangle at a given distance from a point source. The grid entry points turn total flux into a
 * scale factor and build coordinate arrays with GetCoords. They then hand off to the array
 * overloads, which fill a 2D result by calling a per-point ComputeIlluminance, in nested
 * Parallel.For loops or plain loops depending on the shared static MultiThreading flag. Each
 * per-point call turns a position into a direction, gets (C, γ) angles from the distribution's
 * coordinate system, interpolates the intensity, and applies cosine and inverse-square factors.
 * All angles are in degrees and are converted with Conversions.Deg2Rad.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELVIFEN.GeneralPhotometry.Raytracing;

namespace ELVIFEN.GeneralPhotometry
{
    public static class BasicComputations
    {
        /// <summary>
        /// Static and shared by every caller; each array overload reads it once before its loops,
        /// so a change made while a grid is being filled only affects later grids.
        /// </summary>
        private static bool _multithreading = true;
        public static bool MultiThreading
        {
            get { return _multithreading; }
            set { _multithreading = value; }
        }
        /// <summary>
        /// Results below this threshold, including any negative ones, are set to 0.0, but only in
        /// the two per-point overloads that take xpos/ypos; the vector-based overloads return raw
        /// values.
        /// </summary>
        private const double epsilon = 0.000001;

        /// <summary>
        /// Inverse-square law at normal incidence: for example 1000 cd at 2 m gives 1000 / 4 = 250
        /// lx. A zero distance divides by zero and yields Infinity or NaN.
        /// </summary>
        public static double EfromI(this double intensity, double distance)
        {
            return intensity/(distance*distance);
        }
        public static double IfromE(this double illuminance, double distance)
        {
            return illuminance * (distance * distance);
        }
        /// <summary>
        /// Inverts the cosine law, I = E·d²/cos(angle): 100 lx at 2 m and 60° gives 100 / 0.5 · 4 =
        /// 800 cd. At 90° the cosine is tiny but not exactly zero, so the result becomes huge
        /// rather than infinite.
        /// </summary>
        public static double IfromE(this double illuminance, double distance, double angle)
        {
            return (illuminance / Math.Cos(Conversions.Deg2Rad * angle)) * (distance * distance);
        }
        /// <summary>
        /// Cosine law, E = I/d²·cos(angle): 1000 cd at 2 m and 60° gives 250 · 0.5 = 125 lx.
        /// </summary>
        public static double EfromI(this double intensity, double distance, double angle)
        {
            return (intensity / (distance * distance)) * Math.Cos(Conversions.Deg2Rad * angle);
        }

        /// <summary>
        /// To compute the eccentricity, the angle and the distance are needed.
        /// </summary>
        /// <param name="angle">Angle in degree.</param>
        /// <param name="distance">In meters.</param>
        /// <returns>Eccentricity in the unit of the distance.</returns>
        public static double ComputeEccentricity(double angle, double distance)
        {
            // Horizontal offset reached by a ray at this angle from the vertical over the given
            // distance: 45° at 3 m gives about 3 m, and the value grows without bound towards 90°.
            var tan = Math.Tan(angle * Conversions.Deg2Rad);
            return tan * distance;
        }
        public static double ComputeLuminance(Raytracing.Vector lampvector, IntensityDistribution intensitydistribution, Raytracing.Vector viewvector, 
            IntensityDistribution qtable, bool usememory = true)
        {
            // I(α,γ)
            var lampvectorangles = intensitydistribution.CoordinateSystem.GetAngles((Vector<double>)lampvector.LampVector);
            // The first part is the illuminance at the point: the intensity along the lamp vector
            // times |cos γ| divided by the squared length of that vector.
            var lampvectorintensity = intensitydistribution.Interpolate(lampvectorangles, usememory);
            // The absolute value keeps the factor positive for γ above 90°, where the cosine
            // itself is negative.
            var costheta = Math.Abs(Math.Cos(lampvectorangles.Item2 * Conversions.Deg2Rad));
            var luminance1 = (lampvectorintensity * costheta) / lampvector.LengthSquared;

            // The view direction is measured in the same lamp coordinate system, so its C angle
            // can be compared directly with the lamp's.
            var viewvectorangles = intensitydistribution.CoordinateSystem.GetAngles((Vector<double>)viewvector.DenseVector);
            var gamma = lampvectorangles.Item2;
            // The table column is 180° minus the C-angle difference between the lamp and view
            // directions. For example, C_lamp 30 and C_view 90 give 180 − (−60) = 240, then 600 %
            // 360 = 240. Adding 360 first keeps the result in [0, 360) whenever the raw value is
            // not below −360, because C# % keeps the sign of the dividend.
            var alpha = 180.0 - (lampvectorangles.Item1 - viewvectorangles.Item1);
            alpha += 360.0;
            alpha %= 360.0;

            // The table is looked up with (α, γ) using the lamp's γ, and always without the
            // interpolation memory. The result multiplies the illuminance to give luminance.
            var viewvectorintensity = qtable.Interpolate(new Tuple<double, double>(alpha, gamma), false);

            var luminance2 = luminance1 * viewvectorintensity;
            return luminance2;
        }
        /// <summary>
        /// Compute the illuminance from D or I.
        /// </summary>
        /// <param name="distance">In meters.</param>
        /// <param name="usememory">Use memory caching to get better performance.</param>
        /// <param name="ignoresurfacecosine">Please attention: If this parameter is set to true, 
        /// then the computation is not correct. 
        /// You must multiply the result manually with the cosine factor. This is required, if all elements
        /// of a luminaire are connected together. In this case you must ignore the cosine factor during
        /// the computation.</param>
        public static double ComputeIlluminance(IntensityDistribution intensitydistribution, Raytracing.Vector leuchtenvektor, double distance, 
            double angleindegrees, bool usememory = true, bool ignoresurfacecosine = false)
        {
            double retvalue = 0.0;
            // The caller supplies distance and incidence angle separately, so neither is derived
            // from the vector. The vector only selects which intensity is read.
            var Ivalueangles = intensitydistribution.CoordinateSystem.GetAngles(leuchtenvektor.DenseVector);
            var Ivalue = intensitydistribution.Interpolate(Ivalueangles, usememory);
            var costheta = Math.Cos(Conversions.Deg2Rad*angleindegrees);
            var illum = Ivalue / (distance * distance);
            // With the flag set, the result is just I/d², and the caller must apply the cosine
            // itself.
            if (ignoresurfacecosine)
            {
                retvalue = illum;
            }
            else
            {
                retvalue = illum * costheta;
            }
            return retvalue;
        }
        /// <summary>
        /// Compute the illuminance from D or I.
        /// </summary>
        /// <param name="cplaneoffset">Cplane offset in degrees for C90/C270-symmetries</param>
        public static double ComputeIlluminance(Raytracing.Vector vector, IntensityDistribution intensitydistribution, 
            double fluxfactor = 1.0, double cplaneoffset = 0.0, bool usememory = true)
        {
            // The angles come from LampVector, and the inverse-square term below uses the vector's
            // LengthSquared. A fluxfactor of 2 doubles the result.
            var Ivalueangles = intensitydistribution.CoordinateSystem.GetAngles((Vector<double>)vector.LampVector);
            if (cplaneoffset != 0.0)
            {
                // hier wird overflow War +/- 360. Darum zur Kamera 270 f¸r C270-Symmetrie
                Ivalueangles = new Tuple<double, double>((Ivalueangles.Item1 + cplaneoffset) % 360.0, Ivalueangles.Item2);
            }
            var Ivalue = intensitydistribution.Interpolate(Ivalueangles, usememory);
            var E1 = Ivalue;
            // |cos γ| projects onto a plane normal to the γ = 0 axis, so this is E = I·|cos
            // γ|·fluxfactor/r².
            var costheta = Math.Abs(Math.Cos(Ivalueangles.Item2 * Conversions.Deg2Rad));
            var E2 = E1 * costheta*fluxfactor/ vector.LengthSquared;
            return E2;
        }
        /// <summary>
        /// Compute the illuminance from D or I.
        /// </summary>
        /// <param name="cplaneoffset">Cplane offset in degrees for C90/C270-symmetries</param>
        public static double ComputeIlluminance(double xpos, double ypos, double distance, IntensityDistribution intensitydistribution, 
            double fluxfactor = 1.0, double cplaneoffset = 0.0, bool usememory = true)
        {
            // The direction in the C-γ frame: the distance points down (γ0 is -y), grid x runs
            // along -x and grid y along z. This sets the side convention between grid
            // coordinates and the C planes of the distribution.
            var lampvectorD = new DenseVector(new double[] { -xpos, -distance, ypos});
            var Ivalueangles = intensitydistribution.CoordinateSystem.GetAngles(lampvectorD);
            if (cplaneoffset!=0.0)
            {
                // hier wird overflow WAR +/- 360. Darum zur Kamera 270 f¸r C270-Symmetrie
                Ivalueangles = new Tuple<double, double>((Ivalueangles.Item1 + cplaneoffset) % 360.0, Ivalueangles.Item2);
            }
            var Ivalue = intensitydistribution.Interpolate(Ivalueangles, usememory);
            var costheta = Math.Abs(distance) / lampvectorD.L2Norm();

            var E = Ivalue * costheta * fluxfactor / (lampvectorD.L2Norm() * lampvectorD.L2Norm());
            if (E<epsilon)
            {
                E = 0.0;
            }
            return E;
        }
        /// <summary>
        /// Tilted variant: it uses the same grid-to-vector mapping and E formula as the untilted
        /// overload, but it takes no C-plane offset.
        /// </summary>
        public static double ComputeIlluminance(double xpos, double ypos, double distance, float tilt, IntensityDistribution intensitydistribution,
            double fluxfactor = 1.0, bool usememory = true)
        {
            var lampvectorD = new DenseVector(new double[] { -xpos, -distance, ypos});
            var lampvectorlength = lampvectorD.L2Norm();
            // The intensity is read along the tilted direction. The cosine below still uses the
            // untilted direction, because the receiving surface does not tilt with the lamp.
            var rotatedlampvectorD = RotateX(lampvectorD, tilt);
            var rotatedIvalueangles = intensitydistribution.CoordinateSystem.GetAngles(rotatedlampvectorD);
            var Ivalue = intensitydistribution.Interpolate(rotatedIvalueangles, usememory);
            var costheta = Math.Abs(distance) / lampvectorlength;

            var E = Ivalue * costheta * fluxfactor / (lampvectorlength * lampvectorlength);
            if (E < epsilon)
            {
                E = 0.0;
            }
            return E;
        }
        // Drehmatrix Rot_x(alpha)
        // Eingangsvektor v
        // Winkel alpha
        // Rückgabe: Transformierter Punkt P(!) in Leuchtensystem
        // Vec_in_c = Rot_z(beta) * Vec_erbe
        // Vec_in_l = Rot_y(alpha) * Vec_in_c
        // Vec_in_l = Rot_yalpha Rot_z(beta) * Vec_erbe
        private static MathNet.Numerics.LinearAlgebra.Vector<double> RotateX(MathNet.Numerics.LinearAlgebra.Vector<double> v, double tiltangle)
        {
            // A 15° 270 lamp with target 0,0,0 produces 0°-270° by setting alpha to 15 => Theta = 105
            // => Theta := InverseVersion => -15°
            var Theta = tiltangle * Conversions.Deg2Rad;
            var cosT = Math.Cos(Theta);
            var sinT = Math.Sin(Theta);

            // A new vector is built, so the input vector is not modified.
            DenseVector vr = new DenseVector(new double[] {
                                              v[0]                ,
                                              (v[1] * cosT - v[2] * sinT),
                                              (v[1] * sinT + v[2] * cosT)
                                     });
            return vr;
        }
        /// <param name="distance">In meters.</param>
        /// <param name="cplaneoffset">Cplane offset in degrees for C90/C270-symmetries</param>
        public static double[,] ComputeIlluminances(double totalflux, double distance,
            float tilt, double xmin, double xmax, double ymin, double ymax, int countx, int county, 
            IntensityDistribution intensitydistribution, double cplaneoffset = 0.0, bool includemax = false, bool usememory = true)
        {
            // Scales the distribution to the requested lamp flux: 2000 lm against a distribution
            // whose TotalFlux is 1000 gives a factor of 2, which doubles every grid value. A zero
            // TotalFlux makes the factor infinite or NaN.
            var fluxfactor = totalflux / intensitydistribution.TotalFlux;
            return ComputeIlluminances(distance, tilt,
                xmin, xmax, ymin, ymax, countx, county,
                intensitydistribution, fluxfactor, cplaneoffset, includemax, usememory);

        }
        public static double[,] ComputeIlluminances(double totalflux, double distance,
            double xmin, double xmax, double ymin, double ymax, int countx, int county,
            IntensityDistribution intensitydistribution, bool includemax = false, bool usememory = true)
        {
            // Same flux scaling as above, but this forwards to the untilted grid overload, which
            // has no C-plane offset.
            var fluxfactor = totalflux / intensitydistribution.TotalFlux;
            return ComputeIlluminances(distance,
                xmin, xmax, ymin, ymax, countx, county,
                intensitydistribution, fluxfactor, includemax);
        }

        /// <param name="distance">In meters.</param>
        /// <param name="cplaneoffset">Cplane offset in degrees for C90/C270-symmetries</param>
        public static double[,] ComputeIlluminances(double distance, float tilt,
           double xmin, double xmax, double ymin, double ymax, int countx, int county, IntensityDistribution intensitydistribution,
           double fluxfactor = 1.0, double cplaneoffset = 0.0, bool includemax = false, bool usememory = true)
        {
            // The step divides the span into count intervals, and by default only their start
            // points are produced. xmin 0, xmax 10, countx 5 gives step 2 and coordinates 0, 2, 4,
            // 6, 8; includemax adds one more point, so 10 is included as well.
            var deltax = (xmax - xmin) / countx;
            var deltay = (ymax - ymin) / county;
            var xcoordscalc = GetCoords(xmin, deltax, countx);
            var ycoordscalc = GetCoords(ymin, deltay, county);
            if (includemax)
            {
                xcoordscalc = GetCoords(xmin, deltax, countx + 1);
                ycoordscalc = GetCoords(ymin, deltay, county + 1);
            }
            var result = new double[xcoordscalc.Length, ycoordscalc.Length];
            // The result is indexed [x index, y index], matching the order of the coordinate
            // arrays.
            result = ComputeIlluminances(xcoordscalc, ycoordscalc, distance, tilt,
                intensitydistribution, fluxfactor, cplaneoffset, usememory);

            switch (intensitydistribution.Symmetry)
            {
                case Symmetries.NoSymmetry:
                    break;
                case Symmetries.Rotational:
                    break;
                case Symmetries.C0_C180:
                    break;
                case Symmetries.C90_C270:
                    break;
                case Symmetries.C0_C180_AND_C90_C270:
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <param name="distance">In meters.</param>
        public static double[,] ComputeIlluminances(double distance,
                double xmin, double xmax, double ymin, double ymax, int countx, int county, IntensityDistribution intensitydistribution,
                double fluxfactor = 1.0, bool includemax = false)
        {
            // Uses the same grid layout as the tilted overload: count cells of width span/count,
            // plus the end point when includemax is set.
            var deltax = (xmax - xmin) / countx;
            var deltay = (ymax - ymin) / county;
            var xcoordscalc = GetCoords(xmin, deltax, countx);
            var ycoordscalc = GetCoords(ymin, deltay, county);
            if (includemax)
            {
                xcoordscalc = GetCoords(xmin, deltax, countx + 1);
                ycoordscalc = GetCoords(ymin, deltay, county + 1);
            }
            var result = new double[xcoordscalc.Length, ycoordscalc.Length];

            // Calls the array overload with C-plane offset 0 and the interpolation memory switched
            // on.
            result = ComputeIlluminances(xcoordscalc, ycoordscalc, distance,
                intensitydistribution, fluxfactor, 0.0, true);

            switch (intensitydistribution.Symmetry)
            {
                case Symmetries.NoSymmetry:
                    break;
                case Symmetries.Rotational:
                    break;
                case Symmetries.C0_C180:
                    break;
                case Symmetries.C90_C270:
                    break;
                case Symmetries.C0_C180_AND_C90_C270:
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Compute illuminance from luminous intensity distribution. Elegant version.
        /// </summary>
        /// <param name="distance">In meters.</param>
        /// <param name="cplaneoffset">Cplane offset in degrees for C90/C270-symmetries</param>
        public static double[,] ComputeIlluminances(double[] xcoordscalc, double[] ycoordscalc, double distance, 
            IntensityDistribution intensitydistribution, double fluxfactor = 1.0, 
            double cplaneoffset = 0.0, bool usememory = true)
        {
            // Rows index x and columns index y. In the parallel branch each (x, y) cell is written
            // by exactly one iteration, so the array needs no locking, while the distribution
            // object is shared by every iteration.
            var result = new double[xcoordscalc.Length, ycoordscalc.Length];
            if (MultiThreading)
            {
                Parallel.For(0, xcoordscalc.Length,
                    x =>
                    {
                        Parallel.For(0, ycoordscalc.Length, y =>
                        {
                            //positiv Drehen --> von r nach l
                            result[x, y] = ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance,
                               intensitydistribution,
                               fluxfactor, cplaneoffset, usememory);

                        });
                    });
            }
            else
            {
                for (int x = 0; x < xcoordscalc.Length; x++)
                {
                    for (int y = 0; y < ycoordscalc.Length; y++)
                    {
                        //positiv Drehen --> von r nach l
                        result[x, y] = ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance,
                           intensitydistribution,
                           fluxfactor, cplaneoffset, usememory);
                    }
                }
            }
            return result;
        }
        public static double[,] ComputeIlluminances(double[] xcoordscalc, double[] ycoordscalc, double distance, float tilt,
            IntensityDistribution intensitydistribution, double fluxfactor = 1.0, double cplaneoffset = 0.0, bool usememory = true)
        {
            // Same layout and threading as the untilted array overload, but it picks the per-point
            // method by tilt.
            var result = new double[xcoordscalc.Length, ycoordscalc.Length];
            if (MultiThreading)
            {
                Parallel.For(0, xcoordscalc.Length,
                    x =>
                    {
                        Parallel.For(0, ycoordscalc.Length, y =>
                        {
                            //positiv Drehen --> von r nach l
                            result[x, y] = tilt != 0f
                               ? ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance, tilt,
                               intensitydistribution, fluxfactor, usememory)
                               : ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance,
                               intensitydistribution,
                               fluxfactor, cplaneoffset, usememory);

                        });
                    });
            }
            else
            {
                for (int x = 0; x < xcoordscalc.Length; x++)
                {
                    for (int y = 0; y < ycoordscalc.Length; y++)
                    {
                        //positiv Drehen --> von r nach l
                        result[x, y] = tilt != 0f
                           ? ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance, tilt,
                           intensitydistribution, fluxfactor, usememory)
                           : ComputeIlluminance(xcoordscalc[x], ycoordscalc[y], distance,
                           intensitydistribution,
                           fluxfactor, cplaneoffset, usememory);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Produces exactly count values: min, min + delta, and so on. After each addition the
        /// value is rounded to rounddigits so floating error does not build up; 0.1 + 0.2 gives
        /// 0.30000000000000004, which rounds to 0.3. The first value, min, is returned unrounded,
        /// and a count of 0 or less gives an empty array.
        /// </summary>
        public static double[] GetCoords(double min, double delta, int count, int rounddigits = 8)
        {
            var val = new List<double>();
            var current = min;
            while (val.Count < count)
            {
                val.Add(current);
                current += delta;
                current = Math.Round(current, rounddigits);
            }
            return val.ToArray();
        }

        /// <summary>
        /// Steps from min and includes max only when a rounded step lands on or below it. Thanks to
        /// the rounding, 0 to 1 by 0.1 yields 11 values ending exactly at 1.0. Delta must be
        /// positive for the loop to end when min ≤ max.
        /// </summary>
        public static double[] GetCoords(double min, double max, double delta, int rounddigits = 8)
        {
            var val = new List<double>();
            for (double ix = min; ix <= max; ix += delta, ix = Math.Round(ix, rounddigits))
            {
                val.Add(ix);
            }
            return val.ToArray();
        }

    }
}
