/*
 * Converts between a D/S frame, where D rotates the point (a, b) and S sets the height of a point
 * placed r from the origin, and an H/V frame of headings and elevations seen from that rotated
 * point. ComputeHVFromDS and ComputeDSFromHV are the forward and inverse point maps; the
 * WithOffsets variants add carOffsetD to D and photometerOffsetS to S on the way in and remove
 * them on the way out. The FindMinMax methods push the edges of an input grid through one map to
 * size an output grid. The Interpolate methods build that grid and sample the source distribution
 * at each mapped node. The static MultiThreading flag picks Parallel.For or plain loops in each
 * resampling loop.
 */
using ELVIFEN.GeneralPhotometry.Goniometers;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Ranges;

using ELVIFEN.Mathnet.Spatial;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Spatial.Euclidean;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ELVIFEN.GeneralPhotometry
{
    public class DSSystem
    {
        /// <summary>
        /// Logger for this type. The inverse maps warn through it when r &lt;= 0, and the
        /// sequential resampling loops log per-node exceptions here and carry on instead of
        /// aborting.
        /// </summary>
        static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Used as MaxDegreeOfParallelism for every Parallel.For below. It is an expression-bodied
        /// property, so each read returns the current Environment.ProcessorCount.
        /// </summary>
        public static int Cores => Environment.ProcessorCount;
        /// <summary>
        /// Process-wide switch read at the start of each resampling loop. As a public static field,
        /// changing it affects every later call from any thread. Both branches fill the same
        /// arrays, but the parallel one runs each node's computation inside a lock.
        /// </summary>
        public static bool MultiThreading = true;

        static VeLASGoniometer vls = new VeLASGoniometer();

        /// <summary>
        /// Maps a D/S pair to (H, V). The point (a, b), shifted by the platform origin, is rotated
        /// by D. H is the heading of the segment from that rotated point toward the rotated (d, b),
        /// minus the heading from the rotated point to a fixed point r from the origin. V is the
        /// elevation of the fixed point, at height S, seen from height c. The out values give the
        /// angle between the 3D device direction and a horizontal reference, and the 3D distance.
        /// </summary>
        public static Tuple< double,double> ComputeHVFromDS(
         double D, double S,
         double d, double a, double b, double c, double u, double r, double platformOriginX, double platformOriginY,
         out double measurementangle, out double measurementdistance)
        {
            // Shifts the fixed point and (a, b). The point (d, b) built further down is not
            // shifted, so with originX = originY = 0 all three share one frame.
            Vector2D platformOrigin = new Vector2D(platformOriginX, platformOriginY);

            // Degrees whose sine is u / r. Example: r = 10 and u = 6 give about 36.87. The result
            // is NaN when |u| > |r|. With r = 0 the ratio is infinite or NaN, which also gives
            // NaN.
            double U_degrees = 180 / Math.PI * Math.Asin(u / r);

            // Places the fixed point r from the origin at angle U, converting degrees back to
            // radians with 2π/360. Because sin U = u / r, this equals origin + (sqrt(r² − u²), u)
            // for r > 0. With r = 10 and u = 6 it is origin + (8, 6).
            Vector2D middleP = platformOrigin + new Vector2D(r * Math.Cos(U_degrees * ((2 * Math.PI) / 360)), r * Math.Sin(U_degrees * ((2 * Math.PI) / 360)));
            Vector2D startP = platformOrigin + new Vector2D(a, b);





            // Unit x direction. Dividing by D1.X = 1 and multiplying by D1.Y = 0 leaves lx = d −
            // a, so the next point is (a + d − a, b) = (d, b).
            Point2D D1 = new Point2D(1, 0);

            double lx = (d - a) / D1.X;


            // Equals (d, b): the point reached from (a, b) by moving d − a along x. It is built
            // without the platform origin.
            Point2D D1_in_my_new_system = new Point2D( a + lx * D1.X, b + lx*D1.Y);


            // Rotation by D through the library Rotate extension. The same point serves as the
            // start of the heading segment, as the origin of deltaV, and as the tip of the 3D
            // device direction.
            Vector2D angledStartPAroundOrigin = startP.Rotate(D);

            Vector2D angledStartP = angledStartPAroundOrigin;

            double alpha = D1.Rotate(D).GetAngle();

            double error = Math.Abs(1 - (alpha / D));

            // Heading of the segment from the rotated start point to the rotated (d, b). With a
            // zero origin and d = a, both points are the same (a, b) rotated by D, so the segment
            // has zero length and its heading is not fixed by the geometry.
            double beta = (D1_in_my_new_system.Rotate(D) - angledStartP).GetAngle();

            // Horizontal vector from the rotated point to the fixed point. Its heading enters H,
            // and its length is the horizontal distance used for V.
            Vector2D deltaV = middleP - angledStartPAroundOrigin;

            double deltaAngle = deltaV.GetAngle();


            // 3D end points. The fixed point sits at height S and the rotated point at height c,
            // so the vertical part of deviceDirection is S − c.
            var fixedPoint = new Point3D(middleP.X, middleP.Y, S);
            // Horizontal reference pointing from the fixed point back toward (0, 0).
            // measurementangle is measured against it, and the platform origin is included through
            // middleP.
            var startupDirectionF = new Vector3D(-middleP.X, -middleP.Y, 0);

            var tipP = new Point3D(angledStartPAroundOrigin.X, angledStartPAroundOrigin.Y, c);



            var deviceDirection = fixedPoint - tipP;

            // Both values come from the library extensions. The distance is the full 3D length,
            // while wallDistance below uses only the horizontal part.
            measurementangle = (startupDirectionF).GetAngleBetweenVectors(deviceDirection);
            measurementdistance = deviceDirection.GetLength();

            double wallDistance = deltaV.GetLength();
            // Difference of two headings from the same GetAngle. It is zero when the fixed point
            // lies along the rotated segment direction.
            double newH = beta - deltaAngle;
            double newv_height = S - c;

            // Elevation in degrees. Example: S − c = 1 and wallDistance = 10 give atan(0.1) ≈
            // 5.71. With wallDistance = 0 the ratio is ±infinity, giving V = ±90, or NaN when S
            // equals c as well.
            double newV = 180 / Math.PI * Math.Atan(newv_height / wallDistance);

            return new Tuple<double, double>(newH, newV);
        }
        /// <summary>
        /// Same map as ComputeHVFromDS, with three changes. D is increased by carOffsetD and S by
        /// photometerOffsetS before any geometry. The fixed point is placed at angle
        /// photometerOffsetD instead of asin(u / r). With photometerOffsetD equal to
        /// GetPhotometerOffsetD(r, u) and both other offsets zero, every step matches the base map.
        /// ComputeDSFromHVWithOffsets takes the two additive offsets off again.
        /// </summary>
        public static Tuple<double, double> ComputeHVFromDSWithOffsets(
     double D, double S,
     double d, double a, double b, double c, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD, double platformOriginX, double platformOriginY,
     out double measurementangle, out double measurementdistance)
        {
            Vector2D platformOrigin = new Vector2D(platformOriginX, platformOriginY);
            
            double U_degrees = 180 / Math.PI * Math.Asin(u / r);

            //here D should just be D+the car error angle
            //S = S +the photometer offset
            D += carOffsetD;
            S += photometerOffsetS;

            // The angle here is photometerOffsetD in degrees, while the radius is still r.
            // Example: photometerOffsetD = 36.87 and r = 10 put the point near origin + (8, 6),
            // the same place u = 6 gives in the base map.
            Vector2D middleP = platformOrigin + new Vector2D(r * Math.Cos( (photometerOffsetD) * ((2 * Math.PI) / 360)), r * Math.Sin( (photometerOffsetD) * ((2 * Math.PI) / 360)));
            Vector2D startP = platformOrigin + new Vector2D(a, b);





            Point2D D1 = new Point2D(1, 0);

            double lx = (d - a) / D1.X;


            Point2D D1_in_my_new_system = new Point2D(a + lx * D1.X, b + lx * D1.Y);


            // D already contains carOffsetD at this point. For example, D = 10 with a car offset
            // of 0.5 rotates by 10.5.
            Vector2D angledStartPAroundOrigin = startP.Rotate(D);

            Vector2D angledStartP = angledStartPAroundOrigin;

            double alpha = D1.Rotate(D).GetAngle();

            double error = Math.Abs(1 - (alpha / D));

            double beta = (D1_in_my_new_system.Rotate(D) - angledStartP).GetAngle();

            Vector2D deltaV = middleP - angledStartPAroundOrigin;

            double deltaAngle = deltaV.GetAngle();


            // S already includes photometerOffsetS, so both V and measurementangle see the shifted
            // height.
            var fixedPoint = new Point3D(middleP.X, middleP.Y, S);
            var startupDirectionF = new Vector3D(-middleP.X, -middleP.Y, 0);

            var tipP = new Point3D(angledStartPAroundOrigin.X, angledStartPAroundOrigin.Y, c);



            var deviceDirection = fixedPoint - tipP;

            measurementangle = (startupDirectionF).GetAngleBetweenVectors(deviceDirection);
            measurementdistance = deviceDirection.GetLength();

            double wallDistance = deltaV.GetLength();
            double newH = beta - deltaAngle;
            double newv_height = S - c;

            // Same elevation formula as the base map. With photometerOffsetS = 0.2, an input where
            // S − c = 0.8 yields the same V as S − c = 1 without the offset.
            double newV = 180 / Math.PI * Math.Atan(newv_height / wallDistance);


            return new Tuple<double, double>(newH, newV);
        }

        /// <summary>
        /// Convenience overload that discards measurementangle and measurementdistance. The
        /// returned pair is the same as from the full overload.
        /// </summary>
        public static Tuple<double, double> ComputeHVFromDS(double D, double S,
            double d, double a, double b, double c, double u, double r, double platformOriginX, double platformOriginY)
        {
            double measurementangle = 0;
            double measurementdistance = 0;
            return ComputeHVFromDS(D, S, d, a, b, c, u, r, platformOriginX, platformOriginY, out measurementangle, out measurementdistance);
        }
        /// <summary>
        /// Offset overload without the out values. It returns exactly the pair of the full
        /// ComputeHVFromDSWithOffsets.
        /// </summary>
        public static Tuple<double, double> ComputeHVFromDSWithOffsets(double D, double S,
    double d, double a, double b, double c, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD, double platformOriginX, double platformOriginY)
        {
            double measurementangle = 0;
            double measurementdistance = 0;
            return ComputeHVFromDSWithOffsets(D, S, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, platformOriginX, platformOriginY, out measurementangle, out measurementdistance);
        }

        /// <summary>
        /// Inverse of ComputeHVFromDS: from H and V it returns (D, S). The turn angle is the
        /// arcsine of one root of a quadratic, chosen by the sign of H + asin(u / r). It is
        /// mirrored when H lies outside the H values the forward map gives at D = ±90. S is c plus
        /// tan(V) times the horizontal distance from the photometer position to (a, b) rotated by
        /// that angle.
        /// </summary>
        public static Tuple<double, double> ComputeDSFromHV(
         double H, double V,
         double d, double a, double b, double c, double u, double r, double platformOriginX, double platformOriginY,
         out double measurementangle, out double measurementdistance
         )
        {
            // A non-positive r only logs a warning. The computation continues, and sqrt, asin or
            // the division by p can then produce NaN or infinities that end up in the result.
            if (r <= 0)
            {
                Log.Warn($"Photometerdistance r={r}");
            }

            Point2D headLamp = new Point2D(a, b);
            // Forward H values at D = 90 and D = −90, with S = 0. Math.Asin below only yields
            // angles in [−90, 90], and these two values are the limits used to decide whether the
            // angle must be mirrored.
            var hminmax = ComputeHVFromDS(90, 0, d, a, b, c, u, r, platformOriginX, platformOriginY);
            var hminmax2 = ComputeHVFromDS(-90, 0, d, a, b, c, u, r, platformOriginX, platformOriginY);
            bool reverseAzimuthalDirection = false;
            bool tooFarOff = false;

            // H below the value at D = −90 sets the flag that later mirrors the angle to −180 −
            // angle.
            if (H < hminmax2.Item1)
            {
                reverseAzimuthalDirection = true;
            }

            // H above the value at D = 90 sets the flag for 180 − angle. If both flags are set,
            // 180 − x is applied first, then −180 − x.
            if (H > hminmax.Item1)
            {
                tooFarOff = true;
            }
            // x of the photometer position when it lies r from (0, 0) with lateral offset u. It is
            // NaN when |u| > |r|. Example: r = 10 and u = 6 give 8, so photometerPose = (8, 6).
            double hipotenuse = Math.Sqrt(r * r - u * u);

            // Same value as GetPhotometerOffsetD(r, u). Here it is only used, added to H, to pick
            // the quadratic root.
            double photometerOffsetAngle = 180 / Math.PI * Math.Asin(u / r);

            Point2D photometerPose = new Point2D(hipotenuse, u);

            // Cosine and sine of H, converted from degrees to radians with 2π/360.
            double CosPhi = Math.Cos((2 * Math.PI) / 360 * H);
            double SinPhi = Math.Sin((2 * Math.PI) / 360 * H);

            // (newX1, newY1) is photometerPose rotated by H. Rotation keeps length, so newX1² +
            // newY1² = hipotenuse² + u², which is r² when |u| <= |r|.
            double newX1 = hipotenuse * CosPhi - SinPhi * u;
            double newY1 = u * CosPhi + SinPhi * hipotenuse;

            // Projection of (a, b) onto the direction (sin H, cos H). It is zero when a = b = 0,
            // which makes q vanish below.
            double newX2 = a * SinPhi + b * CosPhi;

            // Quadratic in Y with p = r². Worked case a = b = 0: newX2 = 0, so q = 0 and r2 =
            // −newY1². The roots are ±|newY1| / r = ±|sin(H + U)|, with U = asin(u / r). For r =
            // 10, u = 6 and H = 10 the roots are about ±0.73, the sines of ±46.87 degrees.
            double p = Math.Pow(newX1, 2) + Math.Pow(newY1, 2);
            double q = 2 * newX1 * newX2;
            double r2 = Math.Pow(newX2, 2) - Math.Pow(newY1, 2);

            //p Y² + q Y + r2 = 0 

            double discusscase = q * q - 4 * p * r2;
            // A negative discriminant makes Math.Sqrt return NaN, and p = 0 divides by zero. A
            // root outside [−1, 1] makes Math.Asin return NaN. In each case realAngle, and so D,
            // comes back NaN.
            double h = (-q + Math.Sqrt(discusscase)) / (2 * p);
            double h2 = (-q - Math.Sqrt(discusscase)) / (2 * p);
            double pAngle = 180 / Math.PI * Math.Asin(h);
            double p2Angle = 180 / Math.PI * Math.Asin(h2);
            double realAngle = p2Angle;


            // The + root is used when H + U is positive, the − root otherwise. In the worked case,
            // H + U = 46.87 picks +0.73, so realAngle ≈ 46.87 = H + U. With H = −50 the sum is
            // −13.13, and the negative root gives −13.13.
            if (H + photometerOffsetAngle > 0)
            {
                realAngle = pAngle;
            }

            // Asin covers only [−90, 90]; 180 − x reaches the other half. Example: 60 becomes 120.
            if (tooFarOff)
            {
                realAngle = 180 - realAngle;
            }
            // Mirror for the opposite side. Example: 60 becomes −240, and −60 becomes −120.
            if (reverseAzimuthalDirection)
            {
                realAngle = -180 - realAngle;
            }

            // (a, b) rotated by realAngle through the library extension. It is the start of the 3D
            // device direction below.
            Point2D pointRotatedAroundTheLampByNewAngle = headLamp.Rotate(realAngle);



            // The same turn written out with the standard 2D rotation matrix about (0, 0), with
            // realAngle in degrees. This value gives the horizontal distance d2. Example: (a, b) =
            // (1, 0) and realAngle = 90 give about (0, 1).
            Point2D pointRotatedAroundOriginByNewAngle = new Point2D(headLamp.X * Math.Cos(realAngle * ((2 * Math.PI) / 360)) - headLamp.Y * Math.Sin(realAngle * ((2 * Math.PI) / 360)), headLamp.X * Math.Sin(realAngle * ((2 * Math.PI) / 360)) + headLamp.Y * Math.Cos(realAngle * ((2 * Math.PI) / 360)));

            // Horizontal distance from the photometer position to the rotated (a, b). It is the
            // distance over which tan(V) is applied.
            double d2 = (photometerPose - pointRotatedAroundOriginByNewAngle).GetLength();

            // S = c + d2 · tan(V), which undoes V = atan((S − c) / distance). Example: d2 = 10 and
            // V = 5.71 give about c + 1. V near ±90 makes tan, and so S, very large.
            double z2 = c + (d2 * Math.Tan(((2 * Math.PI) / 360) * V));


            // Vector from the rotated (a, b) to the photometer position. Its vertical part c − z2
            // is the negative of S − c.
            var deviceDirection = new Vector3D(photometerPose.X - pointRotatedAroundTheLampByNewAngle.X, photometerPose.Y - pointRotatedAroundTheLampByNewAngle.Y, c - z2);

            // Horizontal direction from the photometer position back to (0, 0). A photometerPose
            // of (0, 0) gives it zero length, and the unit vector below becomes NaN.
            var startupDirectionF = new Vector3D(0 - photometerPose.X, 0 - photometerPose.Y, 0);


            // Both are scaled to unit length, so their dot product is the cosine of the angle
            // between them. A zero-length vector turns into NaN components here.
            var dirEinheitsvector = deviceDirection / deviceDirection.Length;
            var startEinheitsvector = startupDirectionF / startupDirectionF.Length;


            double dp = dirEinheitsvector.DotProduct(startEinheitsvector);
            double measurementAngleNow = 0;
            // Only a cosine strictly inside (−1, 1) goes through Acos, and the result is 180 minus
            // that angle in degrees. Example: dp = −0.5 gives 180 − 120 = 60. Values at or beyond
            // either end give 0. A NaN cosine fails all three tests and keeps the initial 0.
            if (dp > -1 && dp < 1)
            {
                measurementAngleNow = (180) - 180 / Math.PI * Math.Acos(dp);
            }
            else if (dp <= -1)
            {
                measurementAngleNow = 0;
            }
            else if (dp >= 1)
            {
                measurementAngleNow = 0;
            }

            // 3D length from the rotated (a, b) to the photometer position. The resampling code
            // passes it, with the angle, to the lux conversions.
            measurementdistance = deviceDirection.Length;
            measurementangle = measurementAngleNow;
            if (double.IsNaN(measurementangle))
            {
                Log.Warn("measurementangle is NaN");
            }
            // Item1 is the angle D in degrees (realAngle); Item2 is the height S.
            return new Tuple<double, double>(realAngle, z2);
        }

        /// <summary>
        /// Inverse of ComputeHVFromDSWithOffsets. The D = ±90 limits come from the offset forward
        /// map, and the root is chosen by the sign of H + photometerOffsetD. The returned pair has
        /// carOffsetD taken off the angle and photometerOffsetS taken off the height. The
        /// photometer position itself is still built from r and u.
        /// </summary>
        public static Tuple<double, double> ComputeDSFromHVWithOffsets(
         double H, double V,
         double d, double a, double b, double c, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD,  double platformOriginX, double platformOriginY,
         out double measurementangle, out double measurementdistance
         )
        {
            if (r <= 0)
            {
                Log.Warn($"Photometerdistance r={r}");
            }

            Point2D headLamp = new Point2D(a, b);
            // These forward calls add carOffsetD to ±90 internally, so the limits are the H values
            // at a rotation of ±90 + carOffsetD. S = 0 does not affect H.
            var hminmax = ComputeHVFromDSWithOffsets(90, 0, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, platformOriginX, platformOriginY);
            var hminmax2 = ComputeHVFromDSWithOffsets(-90, 0, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, platformOriginX, platformOriginY);
            bool reverseAzimuthalDirection = false;
            bool tooFarOff = false;

            if (H < hminmax2.Item1)
            {
                reverseAzimuthalDirection = true;
            }

            if (H > hminmax.Item1)
            {
                tooFarOff = true;
            }
            double hipotenuse = Math.Sqrt(r * r - u * u);
            double photometerOffsetAngle = 180 / Math.PI * Math.Asin(u / r);

            // Consistency check only. A photometerOffsetD that differs from asin(u / r) after
            // rounding both to six decimals is logged at debug level, and the computation
            // continues with the supplied value.
            if (photometerOffsetAngle != double.NaN && photometerOffsetD != double.NaN)
            if (Math.Round(photometerOffsetD, 6) != Math.Round( photometerOffsetAngle, 6))
                    {
                        Log.Debug( $"photometerOffsetD does not match the calculated offset from r and u: {photometerOffsetD} != {photometerOffsetAngle}" );
                    }

            Point2D photometerPose = new Point2D(hipotenuse, u);

            double CosPhi = Math.Cos((2 * Math.PI) / 360 * H);
            double SinPhi = Math.Sin((2 * Math.PI) / 360 * H);

            double newX1 = hipotenuse * CosPhi - SinPhi * u;
            double newY1 = u * CosPhi + SinPhi * hipotenuse;

            double newX2 = a * SinPhi + b * CosPhi;

            double p = Math.Pow(newX1, 2) + Math.Pow(newY1, 2);
            double q = 2 * newX1 * newX2;
            double r2 = Math.Pow(newX2, 2) - Math.Pow(newY1, 2);

            //p Y² + q Y + r2 = 0 

            double discusscase = q * q - 4 * p * r2;
            double h = (-q + Math.Sqrt(discusscase)) / (2 * p);
            double h2 = (-q - Math.Sqrt(discusscase)) / (2 * p);
            double pAngle = 180 / Math.PI * Math.Asin(h);
            double p2Angle = 180 / Math.PI * Math.Asin(h2);
            double realAngle = p2Angle;


            // The root choice uses the supplied photometerOffsetD rather than the angle from r and
            // u, so the two can pick different roots when they disagree.
            if (H + photometerOffsetD > 0)
            {
                realAngle = pAngle;
            }

            if (tooFarOff)
            {
                realAngle = 180 - realAngle;
            }
            if (reverseAzimuthalDirection)
            {
                realAngle = -180 - realAngle;
            }

            Point2D pointRotatedAroundTheLampByNewAngle = headLamp.Rotate(realAngle);





            Point2D pointRotatedAroundOriginByNewAngle = new Point2D(headLamp.X * Math.Cos(realAngle * ((2 * Math.PI) / 360)) - headLamp.Y * Math.Sin(realAngle * ((2 * Math.PI) / 360)), headLamp.X * Math.Sin(realAngle * ((2 * Math.PI) / 360)) + headLamp.Y * Math.Cos(realAngle * ((2 * Math.PI) / 360)));

            double d2 = (photometerPose - pointRotatedAroundOriginByNewAngle).GetLength();

            // z2 still contains photometerOffsetS here. It is removed only when the result is
            // built, just as the forward map adds it before any geometry.
            double z2 = c + (d2 * Math.Tan(((2 * Math.PI) / 360) * V));


            var deviceDirection = new Vector3D(photometerPose.X - pointRotatedAroundTheLampByNewAngle.X, photometerPose.Y - pointRotatedAroundTheLampByNewAngle.Y, c - z2);

            var startupDirectionF = new Vector3D(0 - photometerPose.X, 0 - photometerPose.Y, 0);


            var dirEinheitsvector = deviceDirection / deviceDirection.Length;
            var startEinheitsvector = startupDirectionF / startupDirectionF.Length;


            double dp = dirEinheitsvector.DotProduct(startEinheitsvector);
            double measurementAngleNow = 0;
            if (dp > -1 && dp < 1)
            {
                measurementAngleNow = (180) - 180 / Math.PI * Math.Acos(dp);
            }
            else if (dp <= -1)
            {
                measurementAngleNow = 0;
            }
            else if (dp >= 1)
            {
                measurementAngleNow = 0;
            }

            measurementdistance = deviceDirection.Length;
            measurementangle = measurementAngleNow;
            if (double.IsNaN(measurementangle))
            {
                Log.Warn("measurementangle is NaN");
            }




            // Removes the vehicle yaw from the rotation. It also
            // removes the photometer height offset from the height. S has no further vehicle term,
            // hence the "- 0".
            var offsettedH = realAngle;
            var offsettedV = z2 - photometerOffsetS;

            // Round-trip example: in the forward map, D = 10 with carOffsetD = 0.5 is rotated by
            // 10.5. The inverse solves for 10.5 and returns 10.5 − 0.5 = 10.
            var offsettedD = offsettedH - carOffsetD;
            var offsettedS = offsettedV - 0;


            return new Tuple<double, double>(offsettedD, offsettedS);
        }
        /// <summary>
        /// Convenience overload that drops the measurement outputs of ComputeDSFromHV. The returned
        /// (D, S) pair is unchanged.
        /// </summary>
        public static Tuple<double, double> ComputeDSFromHV(
       double H, double V,
       double d, double a, double b, double c, double u, double r, double platformOriginX, double platformOriginY)
        {
            double measurementangle = 0;
            double measurementdistance = 0;
            return ComputeDSFromHV(H, V, d, a, b, c, u, r, platformOriginX, platformOriginY, out measurementangle, out measurementdistance);
        }
        /// <summary>
        /// Offset overload without the out values. It returns the same pair as the full
        /// ComputeDSFromHVWithOffsets.
        /// </summary>
        public static Tuple<double, double> ComputeDSFromHVWithOffsets(
       double H, double V,
      double d, double a, double b, double c, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD,  double platformOriginX, double platformOriginY)
        {
            double measurementangle = 0;
            double measurementdistance = 0;
            return ComputeDSFromHVWithOffsets(H, V, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, platformOriginX, platformOriginY, out measurementangle, out measurementdistance);
        }

        /// <summary>
        /// Rotates (a, b) by D + carOffsetD and reports it relative to a screen line at x =
        /// screendistanceToOrigin. The outputs are the x distance left to that line, the y of the
        /// rotated point, and c unchanged.
        /// </summary>
        public static void ComputeWallOffsetDistance(
         double D,
         double carOffsetD,
         double a, double b, double c,
         double screendistanceToOrigin,

         out double screendistanceToHeadlamp,
         out double offsetx,
         out double offsety)
        {
            // Outputs are zeroed first. An exception inside the try is only logged, so the caller
            // then sees zeros or the values assigned before the failure.
            screendistanceToHeadlamp = 0;
            offsetx = 0; offsety = 0;
            try
            {
                double DOffset = D + carOffsetD;
                Point2D P1 = new Point2D(a, b);
                Point2D P1_rot = P1.Rotate(DOffset);
                // A rotated point whose x exceeds screendistanceToOrigin gives a negative
                // distance.
                screendistanceToHeadlamp = screendistanceToOrigin - P1_rot.X;
                offsetx = P1_rot.Y;
                offsety = c;
            }
            catch (Exception err)
            {
                Log.Error(err.Message, err);
            }
        }

        /// <summary>
        /// Degrees whose sine is u / r. Example: r = 10 and u = 6 give about 36.87. The result is
        /// NaN when |u| &gt; |r|.
        /// </summary>
        public static double GetPhotometerOffsetD(double distance_r, double lateraldistance_u)
        {
            return 180 / Math.PI * Math.Asin(lateraldistance_u / distance_r);
        }

        /// <summary>
        /// Inverse of GetPhotometerOffsetD, reading the angle as degrees. Example: sin(36.87°) · 10
        /// ≈ 6.
        /// </summary>
        public static double GetLateralPhotometerDistance(double distance_r, double photometeroffsetD)
        {
            var offsetInMeters = Math.Sin(Math.PI / 180 * photometeroffsetD) * distance_r;
            return offsetInMeters;
        }

        /// <summary>
        /// Delegates to BasicComputations.EfromI. There the distance is passed before the angle,
        /// the reverse of this method's parameter order.
        /// </summary>
        public static double ComputeDSIlluminance(double luminous_intensity, double measurementangle, double measurementdistance)
        {
            return BasicComputations.EfromI(luminous_intensity, measurementdistance, measurementangle);
        }

        /// <summary>
        /// Converts illuminance to intensity as E / cos(angle) · distance², with the angle in
        /// degrees. Example: E = 10, angle = 60 (cos 0.5) and distance = 5 give 20 · 25 = 500. As
        /// the angle nears 90 the cosine nears 0 and the result grows very large; a distance of 0
        /// gives 0.
        /// </summary>
        public static double ComputeDSLuminousIntensity(double illuminance,  double measurementangle, double measurementdistance)
        {
            double Ecorrangle = Math.Cos(measurementangle * ((2 * Math.PI) / 360));

            double dCar = (illuminance) / Ecorrangle;
            var dist2 = measurementdistance * measurementdistance;

            var value = dCar * dist2;

            var value2 = BasicComputations.IfromE(illuminance, measurementdistance, measurementangle);

            return value;
        }

        /// <summary>
        /// Maps the four edges of the D/S rectangle [fromD, toD] × [fromS, toS] to H/V. It returns
        /// (minH, maxH, minV, maxV, hStep, vStep). hStep is the smallest signed H change between
        /// neighbouring points along the two fixed-S edges; vStep is the smallest V change along
        /// the two fixed-D edges. Interior points are not visited, so extremes that occur only
        /// inside the rectangle are not seen.
        /// </summary>
        public static Tuple<float,float, float, float, float, float > FindMinMaxHVfromDS(
          float fromD, float toD, float fromS, float toS, float dresolution, float sresolution,
          double a, double b, double c,
          double d, double u, double r, double originX = 0.0, double originY = 0.0)
        {


            int maxHdecimals = 3;
            int maxVdecimals = 3;
            // Sentinels: min starts at float.MaxValue and max at float.MinValue, so the first
            // mapped point sets both. With an empty range (from > to) no loop runs and they come
            // back unchanged.
            float minH = float.MaxValue;
            float maxH = float.MinValue;
            float minV = float.MaxValue;
            float maxV = float.MinValue;
            // Step trackers start at float.MaxValue and only get smaller. A sequence where H or V
            // falls as the loop rises leaves a negative step.
            float maxHDelta_V_inV = float.MaxValue;
            Tuple<double, double> lastHV = new Tuple<double, double>(0, 0);
            float maxVDelta_H_inV = float.MaxValue;
            Tuple<double, double> lastHV2 = new Tuple<double, double>(0, 0);

            // The decimal places reported for the four bounds are combined with Math.Max. The
            // result is the precision passed to Rounding.Round for every loop value below.
            int Ddecimals = Rounding.GetNumberOfDecimalPlaces((decimal)fromD);
            int Ddecimals2 = Rounding.GetNumberOfDecimalPlaces((decimal)toD);
            int Sdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)fromS);
            int Sdecimals2 = Rounding.GetNumberOfDecimalPlaces((decimal)toS);

            int Hdecimals = Math.Max(Ddecimals, Ddecimals2);
            int Hdecimals2 = Math.Max(Sdecimals, Sdecimals2);

            int Hdecimalfinal = Math.Max(Hdecimals, Hdecimals2);

            int Ddecimalfinal = Hdecimalfinal;
            Vector2D platformOrigin = new Vector2D(originX, originY);
            try
            {

                Tuple<double, double> hv;
                Tuple<double, double> hv2 = null;
                // Fixed-S edge at S = fromS. D is the loop variable and is passed by ref to
                // Rounding.Round on each pass, so the next increment by dresolution starts from
                // the rounded value rather than the raw float sum.
                for (float D = fromD; D <= toD; D += dresolution)
                {
                    float fromSThis = fromS;
                    Rounding.Round(ref D, Hdecimalfinal);

                    Rounding.Round(ref fromSThis, Ddecimalfinal);
                    // The short overload is enough here, since only H and V are needed. The pair
                    // updates all four extremes.
                    hv = ComputeHVFromDS(D, fromSThis, d, a, b, c, u, r, originX,originY);
                    if (hv.Item1 < minH) { minH = (float)hv.Item1;}
                    if (hv.Item2 < minV) { minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) { maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) { maxV = (float)hv.Item2; }

                    
                    // hv2 holds the previous point of the current edge. It is reset to null
                    // between edges, so no difference is taken across a corner.
                    if (hv2!=null)
                    {
                        var h_delta_inV = hv.Item1 - hv2.Item1;
                        if (h_delta_inV < maxHDelta_V_inV)       
                        {
                            maxHDelta_V_inV = (float )h_delta_inV;
                            lastHV = new Tuple<double, double>(D, fromSThis);
                        }
                    }
                    hv2 = hv;
                }
                hv2 = null;
                // Second fixed-S edge at S = toS. It shares the extremes and the H step with the
                // first edge.
                for (float D = fromD; D <= toD; D += dresolution)
                {
                    float toSThis = toS;
                    Rounding.Round(ref D, Hdecimalfinal);
                    Rounding.Round(ref toSThis, Ddecimalfinal);

                    hv = ComputeHVFromDS(D, toSThis, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) {minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) {minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) {maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) {maxV = (float)hv.Item2; }

                    if (hv2!=null)
                    {
                        var h_delta_inV = hv.Item1 - hv2.Item1;
                        if (h_delta_inV < maxHDelta_V_inV)       
                        {
                            maxHDelta_V_inV = (float )h_delta_inV;
                            lastHV = new Tuple<double, double>(D, toSThis);
                        }
                    }
                    hv2 = hv;
                }
                hv2 = null;
                // Fixed-D edge at D = fromD, with S as the loop variable. Differences in V between
                // neighbouring points set the V step.
                for (float S = fromS; S <= toS; S += sresolution)
                {
                    float fromDThis = fromD;
                    Rounding.Round(ref fromDThis, Hdecimalfinal);
                    Rounding.Round(ref S, Ddecimalfinal);

                    hv = ComputeHVFromDS(fromDThis, S, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) {minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) {minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) {maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) {maxV = (float)hv.Item2; }

                    if (hv2!=null)
                    {
                        var v_delta_inV = hv.Item2 - hv2.Item2;
                        if (v_delta_inV < maxVDelta_H_inV)       
                        {
                            maxVDelta_H_inV = (float )v_delta_inV;
                            lastHV2 = new Tuple<double, double>(fromDThis, S);
                        }
                    }
                    hv2 = hv;
                }
                hv2 = null;
                // Last edge at D = toD, which completes the rectangle border.
                for (float S = fromS; S <= toS; S += sresolution)
                {
                    float fromDThis = toD;
                    Rounding.Round(ref fromDThis, Hdecimalfinal);
                    Rounding.Round(ref S, Ddecimalfinal);

                    hv = ComputeHVFromDS(fromDThis, S, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) {minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) {minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) {maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) {maxV = (float)hv.Item2; }

                    if (hv2!=null)
                    {
                        var v_delta_inV = hv.Item2 - hv2.Item2;
                        if (v_delta_inV < maxVDelta_H_inV)       
                        {
                            maxVDelta_H_inV = (float )v_delta_inV;
                            lastHV2 = new Tuple<double, double>(fromDThis, S);
                        }
                    }
                    hv2 = hv;
                }

                // Both steps pass through Rounding.Floor with three decimals (maxVdecimals and
                // maxHdecimals) before being returned.
                var vv = (float)Rounding.Floor(maxHDelta_V_inV, maxVdecimals);
                var hh = (float)Rounding.Floor(maxVDelta_H_inV, maxHdecimals);

                maxHDelta_V_inV = vv;
                maxVDelta_H_inV = hh;
        }
            catch (Exception error)
            {
                string message = error.Message;
            }

            return new Tuple<float, float, float, float, float, float>(minH, maxH, minV, maxV, maxHDelta_V_inV, maxVDelta_H_inV);
        }
        /// <summary>
        /// Same edge walk and six-value result as FindMinMaxHVfromDS. Each edge point is mapped
        /// with ComputeHVFromDS using a, b, c, d, u, r and the origin.
        /// </summary>
        public static Tuple<float,float, float, float, float, float > FindMinMaxHVfromDSWithOffsets(
  float fromD, float toD, float fromS, float toS, float dresolution, float sresolution,
  double a, double b, double c,
  double d, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD, double originX = 0.0, double originY = 0.0)
        {


            int maxHdecimals = 3;
            int maxVdecimals = 3;
            float minH = float.MaxValue;
            float maxH = float.MinValue;
            float minV = float.MaxValue;
            float maxV = float.MinValue;
            float maxHDelta_V_inV = float.MaxValue;
            Tuple<double, double> lastHV = new Tuple<double, double>(0, 0);
            float maxVDelta_H_inV = float.MaxValue;
            Tuple<double, double> lastHV2 = new Tuple<double, double>(0, 0);

            int Ddecimals = Rounding.GetNumberOfDecimalPlaces((decimal)fromD);
            int Ddecimals2 = Rounding.GetNumberOfDecimalPlaces((decimal)toD);
            int Sdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)fromS);
            int Sdecimals2 = Rounding.GetNumberOfDecimalPlaces((decimal)toS);

            int Hdecimals = Math.Max(Ddecimals, Ddecimals2);
            int Hdecimals2 = Math.Max(Sdecimals, Sdecimals2);

            int Hdecimalfinal = Math.Max(Hdecimals, Hdecimals2);

            int Ddecimalfinal = Hdecimalfinal;
            Vector2D platformOrigin = new Vector2D(originX, originY);
            try
            {

                Tuple<double, double> hv;
                Tuple<double, double> hv2 = null;
                // First fixed-S edge. As before, D is rounded in place by ref, so the float sum
                // restarts from the rounded value on each pass.
                for (float D = fromD; D <= toD; D += dresolution)
                {
                    float fromSThis = fromS;
                    Rounding.Round(ref D, Hdecimalfinal);

                    Rounding.Round(ref fromSThis, Ddecimalfinal);
                    hv = ComputeHVFromDS(D, fromSThis, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) { minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) { minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) { maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) { maxV = (float)hv.Item2; }

                    if (hv2 != null)
                    {
                        var h_delta_inV = hv.Item1 - hv2.Item1;
                        if (h_delta_inV < maxHDelta_V_inV)
                        {
                            maxHDelta_V_inV = (float)h_delta_inV;
                            lastHV = new Tuple<double, double>(D, fromSThis);
                        }
                    }
                    hv2 = hv;
                }
                // Cleared so the next edge starts its own chain of differences.
                hv2 = null;
                for (float D = fromD; D <= toD; D += dresolution)
                {
                    float toSThis = toS;
                    Rounding.Round(ref D, Hdecimalfinal);
                    Rounding.Round(ref toSThis, Ddecimalfinal);

                    hv = ComputeHVFromDS(D, toSThis, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) { minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) { minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) { maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) { maxV = (float)hv.Item2; }

                    if (hv2 != null)
                    {
                        var h_delta_inV = hv.Item1 - hv2.Item1;
                        if (h_delta_inV < maxHDelta_V_inV)
                        {
                            maxHDelta_V_inV = (float)h_delta_inV;
                            lastHV = new Tuple<double, double>(D, toSThis);
                        }
                    }
                    hv2 = hv;
                }
                hv2 = null;
                for (float S = fromS; S <= toS; S += sresolution)
                {
                    float fromDThis = fromD;
                    Rounding.Round(ref fromDThis, Hdecimalfinal);
                    Rounding.Round(ref S, Ddecimalfinal);

                    hv = ComputeHVFromDS(fromDThis, S, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) { minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) { minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) { maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) { maxV = (float)hv.Item2; }

                    if (hv2 != null)
                    {
                        var v_delta_inV = hv.Item2 - hv2.Item2;
                        if (v_delta_inV < maxVDelta_H_inV)
                        {
                            maxVDelta_H_inV = (float)v_delta_inV;
                            lastHV2 = new Tuple<double, double>(fromDThis, S);
                        }
                    }
                    hv2 = hv;
                }
                hv2 = null;
                // Final fixed-D edge at D = toD, feeding the V step.
                for (float S = fromS; S <= toS; S += sresolution)
                {
                    float fromDThis = toD;
                    Rounding.Round(ref fromDThis, Hdecimalfinal);
                    Rounding.Round(ref S, Ddecimalfinal);

                    hv = ComputeHVFromDS(fromDThis, S, d, a, b, c, u, r, originX, originY);
                    if (hv.Item1 < minH) { minH = (float)hv.Item1; }
                    if (hv.Item2 < minV) { minV = (float)hv.Item2; }

                    if (hv.Item1 > maxH) { maxH = (float)hv.Item1; }
                    if (hv.Item2 > maxV) { maxV = (float)hv.Item2; }

                    if (hv2 != null)
                    {
                        var v_delta_inV = hv.Item2 - hv2.Item2;
                        if (v_delta_inV < maxVDelta_H_inV)
                        {
                            maxVDelta_H_inV = (float)v_delta_inV;
                            lastHV2 = new Tuple<double, double>(fromDThis, S);
                        }
                    }
                    hv2 = hv;
                }

                // Same Rounding.Floor step at three decimals as in FindMinMaxHVfromDS, applied
                // before the tuple is built.
                var vv = (float)Rounding.Floor(maxHDelta_V_inV, maxVdecimals);
                var hh = (float)Rounding.Floor(maxVDelta_H_inV, maxHdecimals);

                maxHDelta_V_inV = vv;
                maxVDelta_H_inV = hh;
        }
            catch (Exception error)
            {
                string message = error.Message;
            }

            return new Tuple<float, float, float, float, float, float>(minH, maxH, minV, maxV, maxHDelta_V_inV, maxVDelta_H_inV);
        }


        /// <summary>
        /// Maps the four edges of the H/V rectangle to D/S with ComputeDSFromHV. It returns (minD,
        /// maxD, minS, maxS, dStep, sStep). dStep is the D change for one hresolution step at H = V
        /// = 0. sStep is the height covered by one vresolution step at the distance from the last
        /// forward call. Each extreme is then widened outward by one step.
        /// </summary>
        public static Tuple<float, float, float, float, float, float> FindMinMaxDSfromHV(
           float fromH, float toH, float fromV, float toV, float hresolution, float vresolution,
           double a, double b, double c,
           double d, double u, double r, double originX = 0.0, double originY = 0.0)
        {
            int maxDdecimals = 3;
            int maxSdecimals = 3;
            double hipotenuse = Math.Sqrt(r * r - u * u);

            float minD = float.MaxValue;
            float maxD = float.MinValue;
            float minS = float.MaxValue;
            float maxS = float.MinValue;
            float Derror = float.MaxValue;
            float Sfinal = float.MaxValue;

            Vector2D platformOrigin = new Vector2D(originX, originY);


            double measurementangle = 0;
            double measurementdistance = 0;
            try
            {

                float heightmaxh = float.MinValue;

                for (float H = fromH; H <= toH; H += hresolution)
                {
                    var VThis = fromV;

                    // H, the loop variable, and the fixed V go through Rounding.Round with four
                    // decimals. Because H is passed by ref, each increment starts from the
                    // returned value.
                    Rounding.Round(ref H, 4);
                    Rounding.Round(ref VThis, 4);
                    // measurementangle and measurementdistance are overwritten by every call. Only
                    // the values left by the forward call just before the S step matter.
                    Tuple<double, double> ds = ComputeDSFromHV(H, VThis, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }

                    if (ds.Item2 > heightmaxh) { heightmaxh = (float)ds.Item2; }
                }
                float hx = float.MaxValue;
                for (float H = fromH; H <= toH; H += hresolution)
                {
                    var VThis = toV;
                    Rounding.Round(ref H, 4);
                    Rounding.Round(ref VThis, 4);

                    Tuple<double, double> ds = ComputeDSFromHV(H, VThis, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }

                    if (ds.Item2 < hx) { hx = (float)ds.Item2; }
                }
                for (float V = fromV; V <= toV; V += vresolution)
                {
                    var HThis = fromH;
                    Rounding.Round(ref HThis, 4);
                    Rounding.Round(ref V, 4);

                    Tuple<double, double> ds = ComputeDSFromHV(HThis, V, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }
                }
                for (float V = fromV; V <= toV; V += vresolution)
                {
                    var HThis = toH;
                    Rounding.Round(ref HThis, 4);
                    Rounding.Round(ref V, 4);

                    Tuple<double, double> ds = ComputeDSFromHV(HThis, V, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }
                }
                var photometerPosition = new Point2D(hipotenuse, u);
                var positionHeadlight = new Point2D(a, b);
                var angle_HL = positionHeadlight.GetAngle();
                var angle_photometer = photometerPosition.GetAngle();

                // Inverse maps at the H/V origin and one step along each axis. ds1 − ds0 gives the
                // D change per hresolution.
                var ds0 = ComputeDSFromHV(0, 0, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                var ds1 = ComputeDSFromHV(0+hresolution, 0, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);
                var ds2 = ComputeDSFromHV(0, 0 + vresolution, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);

                // Heading of the photometer position minus heading of (a, b), from the library
                // GetAngle, used as a D value with S = c. The forward call at this point leaves
                // the measurementdistance used for the S step.
                double middleH = angle_photometer - angle_HL;
                double middleV = c;
                var nullonull = ComputeHVFromDS(middleH, middleV, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);


                // Rounded to three decimals. In the a = b = 0 case D = H + asin(u / r), so this
                // difference equals hresolution; for example ds0 = 46.870 and ds1 = 46.970 give
                // 0.1.
                Derror = (float)Math.Round(ds1.Item1 - ds0.Item1, maxDdecimals);
                // Height spanned by one V step at that distance: tan(vresolution in radians) ·
                // distance. Example: vresolution = 0.1 and a distance of 25 give about 0.0436,
                // stored below as 0.044.
                var Serror = Math.Tan(Math.PI / 180 * vresolution) * measurementdistance;
                var Sdiff = ds2.Item2 - ds0.Item2;


                Sfinal = (float)Math.Round(Serror, maxSdecimals);

                var hdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)hresolution);
                var vdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)vresolution);

                // Each bound moves outward by one step. Example: minD = −20, maxD = 20 and dStep =
                // 0.1 become −20.1 and 20.1. A negative dStep moves the bounds inward instead.
                minD -= Derror;
                minS -= Sfinal;

                maxD += Derror;
                maxS += Sfinal;
            }
            catch (Exception error)
            {
                string message = error.Message;
            }

            return new Tuple<float, float, float, float, float, float>(minD, maxD, minS, maxS, Derror, Sfinal);
        }

        /// <summary>
        /// Same procedure as FindMinMaxDSfromHV, using the offset maps. The edges and the step
        /// probes use ComputeDSFromHVWithOffsets, and the forward call that supplies the S-step
        /// distance uses ComputeHVFromDSWithOffsets.
        /// </summary>
        public static Tuple<float, float, float, float, float, float> FindMinMaxDSfromHVWithOffsets(
       float fromH, float toH, float fromV, float toV, float hresolution, float vresolution,
       double a, double b, double c,
       double d, double u, double r, double photometerOffsetD, double photometerOffsetS, double carOffsetD, double originX = 0.0, double originY = 0.0)
        {
            int maxDdecimals = 3;
            int maxSdecimals = 3;
            double hipotenuse = Math.Sqrt(r * r - u * u);

            float minD = float.MaxValue;
            float maxD = float.MinValue;
            float minS = float.MaxValue;
            float maxS = float.MinValue;
            float Derror = float.MaxValue;
            float Sfinal = float.MaxValue;

            Vector2D platformOrigin = new Vector2D(originX, originY);


            double measurementangle = 0;
            double measurementdistance = 0;
            try
            {

                float heightmaxh = float.MinValue;

                for (float H = fromH; H <= toH; H += hresolution)
                {
                    var VThis = fromV;

                    Rounding.Round(ref H, 4);
                    Rounding.Round(ref VThis, 4);
                    // The offset inverse returns D and S with carOffsetD and photometerOffsetS
                    // already removed, so the extremes are in those coordinates.
                    Tuple<double, double> ds = ComputeDSFromHVWithOffsets(H, VThis, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }

                    if (ds.Item2 > heightmaxh) { heightmaxh = (float)ds.Item2; }
                }
                float hx = float.MaxValue;
                for (float H = fromH; H <= toH; H += hresolution)
                {
                    var VThis = toV;
                    Rounding.Round(ref H, 4);
                    Rounding.Round(ref VThis, 4);

                    Tuple<double, double> ds = ComputeDSFromHVWithOffsets(H, VThis, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }

                    if (ds.Item2 < hx) { hx = (float)ds.Item2; }
                }
                for (float V = fromV; V <= toV; V += vresolution)
                {
                    var HThis = fromH;
                    Rounding.Round(ref HThis, 4);
                    Rounding.Round(ref V, 4);

                    Tuple<double, double> ds = ComputeDSFromHVWithOffsets(HThis, V, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }
                }
                for (float V = fromV; V <= toV; V += vresolution)
                {
                    var HThis = toH;
                    Rounding.Round(ref HThis, 4);
                    Rounding.Round(ref V, 4);

                    Tuple<double, double> ds = ComputeDSFromHVWithOffsets(HThis, V, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                    if (ds.Item1 < minD) { minD = (float)ds.Item1; }
                    if (ds.Item2 < minS) { minS = (float)ds.Item2; }

                    if (ds.Item1 > maxD) { maxD = (float)ds.Item1; }
                    if (ds.Item2 > maxS) { maxS = (float)ds.Item2; }
                }
                var photometerPosition = new Point2D(hipotenuse, u);
                var positionHeadlight = new Point2D(a, b);
                var angle_HL = positionHeadlight.GetAngle();
                var angle_photometer = photometerPosition.GetAngle();

                // Step probes with the offsets applied. D changes are differences of
                // offset-removed values, so a constant carOffsetD cancels out of ds1 − ds0.
                var ds0 = ComputeDSFromHVWithOffsets(0, 0, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                var ds1 = ComputeDSFromHVWithOffsets(0+hresolution, 0, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);
                var ds2 = ComputeDSFromHVWithOffsets(0, 0 + vresolution, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);

                double middleH = angle_photometer - angle_HL;
                double middleV = c;
                // The forward offset map at this point sets measurementdistance, which the S step
                // below reads.
                var checkbackcenter = ComputeHVFromDSWithOffsets(middleH, middleV, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);


                Derror = (float)Math.Round(ds1.Item1 - ds0.Item1, maxDdecimals);
                // tan of the V step in radians times the last distance, rounded to three decimals
                // when stored in Sfinal.
                var Serror = Math.Tan(Math.PI / 180 * vresolution) * measurementdistance;
                var Sdiff = ds2.Item2 - ds0.Item2;


                Sfinal = (float)Math.Round(Serror, maxSdecimals);

                var hdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)hresolution);
                var vdecimals = Rounding.GetNumberOfDecimalPlaces((decimal)vresolution);

                // Widens the extremes outward by one step on each side, as in FindMinMaxDSfromHV.
                minD -= Derror;
                minS -= Sfinal;

                maxD += Derror;
                maxS += Sfinal;
            }
            catch (Exception error)
            {
                string message = error.Message;
            }

            return new Tuple<float, float, float, float, float, float>(minD, maxD, minS, maxS, Derror, Sfinal);
        }

        /// <summary>
        /// Resamples a regular DS grid onto a regular HV grid. The H/V extent and steps come from
        /// the edges of the DS grid.
        /// </summary>
        public static IntensityDistribution InterpolateRegularDStoRegularHV(
          IntensityDistribution distribution_in_DS,
          float a, float b, float c,
          float d, float u, float r,
          int h_decimals = 3, int v_decimals = 3,
          bool DSRAWDataInLux = false,
          bool DScorrectedDataInLux = false,
          bool clipboardcopy = false,
          float originX = 0, float originY = 0)
        {
            // result_HV_dist is replaced by the explicit overload's result. On an exception
            // nothing is returned, because the catch rethrows.
            IntensityDistribution DS_dist = distribution_in_DS;
            IntensityDistribution result_HV_dist = DS_dist;
            try
            {

                // The DS grid's polar angles give the D range and its azimuth angles the S range,
                // with their step sizes as the D and S resolutions.
                var dddmax = FindMinMaxHVfromDS((float)DS_dist.PolarAngles.Min, (float)DS_dist.PolarAngles.Max, (float)DS_dist.AzimuthAngles.Min, (float)DS_dist.AzimuthAngles.Max, (float)DS_dist.PolarAngles.StepSize, (float)DS_dist.AzimuthAngles.StepSize, a, b, c, d, u, r);

                // Item5 and Item6 are the smallest H and V changes found along the edges. They are
                // rounded with Math.Round to h_decimals and v_decimals and serve as the output
                // steps. A step that rounds to 0 makes the step count below a division by zero.
                double hresolution = Math.Round(dddmax.Item5, h_decimals);
                double vresolution = Math.Round(dddmax.Item6, v_decimals);

                // Rounding.CeilingToResolution is applied to both ends against hresolution before
                // the step count is taken.
                double fromH2 = Rounding.CeilingToResolution(dddmax.Item1, hresolution);
                double toH2 = Rounding.CeilingToResolution(dddmax.Item2, hresolution);


                double range = toH2 - fromH2;
                // Smallest whole number of steps covering the range; steps below is their total
                // width at h_decimals.
                double steps_1 = Math.Ceiling(range / hresolution);


                double steps = Math.Round(steps_1 * hresolution, h_decimals);

                // If the whole steps overshoot the range, half the excess is taken off the start
                // and the end is recomputed as start + steps_1 · hresolution. Example: range 20.05
                // with step 0.1 needs 201 steps, a width of 20.1. The start moves down by 0.025,
                // and the end becomes start + 20.1.
                if (Math.Round(steps - range, h_decimals) != 0)
                {
                    var enlargement = Math.Round((steps - range) / 2, h_decimals);
                    fromH2 = Math.Round(fromH2 - enlargement, h_decimals);

                    toH2 = Math.Round(fromH2 + (hresolution * steps_1), h_decimals);

                    range = Math.Round(toH2 - fromH2, h_decimals);

                    var modHRange = Math.Round(range / hresolution, h_decimals) % 1;
                }



                // V bounds get the same alignment and widening, using vresolution and v_decimals.
                double fromV2 = Rounding.CeilingToResolution(dddmax.Item3, vresolution);
                double toV2 = Rounding.CeilingToResolution(dddmax.Item4, vresolution);

                double vrange = toV2 - fromV2;
                double vsteps_1 = Math.Ceiling(vrange / vresolution);


                double vsteps = Math.Round(vsteps_1 * vresolution, v_decimals);

                if (Math.Round(vsteps - vrange, v_decimals) != 0)
                {
                    var enlargement = Math.Round((vsteps - vrange) / 2, v_decimals);
                    fromV2 = Math.Round(fromV2 - enlargement, v_decimals);

                    toV2 = Math.Round(fromV2 + (vresolution * vsteps_1), v_decimals);

                    vrange = Math.Round(toV2 - fromV2, v_decimals);

                    var modVRange = Math.Round(vrange / vresolution, v_decimals) % 1;
                }

                // Passes the computed bounds and steps to the explicit overload, with the origin
                // and conversion flags forwarded unchanged.
                result_HV_dist = InterpolateRegularDStoRegularHV(distribution_in_DS, a, b, c, d, u, r, (float)fromH2, (float)toH2, (float)fromV2, (float)toV2, (float)hresolution, (float)vresolution, h_decimals, v_decimals, DSRAWDataInLux, DScorrectedDataInLux, clipboardcopy, originX, originY);
            }
            catch (Exception err)
            {
                // The exception is rethrown with its stack intact, so callers see the failure
                // after the message is read.
                string message = err.Message;
                throw;
            }



            return result_HV_dist;

        }

        public static IntensityDistribution InterpolateRegularDStoRegularHVWithOffsets(
          IntensityDistribution distribution_in_DS,
          float a, float b, float c,
          float d, float u, float r,
                double photometerOffsetD, double photometerOffsetS, double carOffsetD,
          int h_decimals = 3, int v_decimals = 3,
          bool DSRAWDataInLux = false,
          bool DScorrectedDataInLux = false,
          bool clipboardcopy = false,
          float originX = 0, float originY = 0)
        {
            // As in the overload without offsets, the result starts as the input and is replaced
            // by the explicit overload's result.
            IntensityDistribution DS_dist = distribution_in_DS;
            IntensityDistribution result_HV_dist = DS_dist;
            try
            {

                // Bounds come from the offset edge walk. The DS grid's polar angles are the D
                // range and its azimuth angles the S range.
                var dddmax = FindMinMaxHVfromDSWithOffsets((float)DS_dist.PolarAngles.Min, (float)DS_dist.PolarAngles.Max, (float)DS_dist.AzimuthAngles.Min, (float)DS_dist.AzimuthAngles.Max, (float)DS_dist.PolarAngles.StepSize, (float)DS_dist.AzimuthAngles.StepSize, a, b, c, d, u, r, photometerOffsetD, photometerOffsetS, carOffsetD);

                double hresolution = Math.Round(dddmax.Item5, h_decimals);
                double vresolution = Math.Round(dddmax.Item6, v_decimals);

                double fromH2 = Rounding.CeilingToResolution(dddmax.Item1, hresolution);
                double toH2 = Rounding.CeilingToResolution(dddmax.Item2, hresolution);


                double range = toH2 - fromH2;
                double steps_1 = Math.Ceiling(range / hresolution);


                double steps = Math.Round(steps_1 * hresolution, h_decimals);

                if (Math.Round(steps - range, h_decimals) != 0)
                {
                    var enlargement = Math.Round((steps - range) / 2, h_decimals);
                    fromH2 = Math.Round(fromH2 - enlargement, h_decimals);

                    toH2 = Math.Round(fromH2 + (hresolution * steps_1), h_decimals);

                    range = Math.Round(toH2 - fromH2, h_decimals);

                    var modHRange = Math.Round(range / hresolution, h_decimals) % 1;
                }



                double fromV2 = Rounding.CeilingToResolution(dddmax.Item3, vresolution);
                double toV2 = Rounding.CeilingToResolution(dddmax.Item4, vresolution);

                double vrange = toV2 - fromV2;
                double vsteps_1 = Math.Ceiling(vrange / vresolution);


                double vsteps = Math.Round(vsteps_1 * vresolution, v_decimals);

                if (Math.Round(vsteps - vrange, v_decimals) != 0)
                {
                    var enlargement = Math.Round((vsteps - vrange) / 2, v_decimals);
                    fromV2 = Math.Round(fromV2 - enlargement, v_decimals);

                    toV2 = Math.Round(fromV2 + (vresolution * vsteps_1), v_decimals);

                    vrange = Math.Round(toV2 - fromV2, v_decimals);

                    var modVRange = Math.Round(vrange / vresolution, v_decimals) % 1;
                }

                // Forwards the offsets with the bounds, so each node is mapped with
                // ComputeDSFromHVWithOffsets.
                result_HV_dist = InterpolateRegularDStoRegularHVWithOffsets(distribution_in_DS, a, b, c, d, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, (float)fromH2, (float)toH2, (float)fromV2, (float)toV2, (float)hresolution, (float)vresolution, h_decimals, v_decimals, DSRAWDataInLux, DScorrectedDataInLux, clipboardcopy, originX, originY);
            }
            catch (Exception err)
            {
                string message = err.Message;
                throw;
            }



            return result_HV_dist;

        }

        /// <summary>
        /// Builds the H/V grid [fromH, toH] × [fromV, toV] and fills it by mapping each node to D/S
        /// with ComputeDSFromHV, then interpolating the DS distribution there. With DSRawDataInLux
        /// the sample goes through ComputeDSLuminousIntensity using the node's angle and distance.
        /// Otherwise, with DScorrectedDataInLux, it goes through BasicComputations.IfromE with d.
        /// With neither flag it is copied. Only AAlphaSystem and VHSystem sources produce a new
        /// distribution; any other coordinate system returns the input instance.
        /// </summary>
        public static IntensityDistribution InterpolateRegularDStoRegularHV(
            IntensityDistribution distribution_in_DS,
            float a, float b, float c,
            float d, float u, float r,
            float fromH, float toH, float fromV, float toV, float hresolution, float vresolution, int h_decimals = 3, int v_decimals = 3,
            bool DSRawDataInLux = false,
            bool DScorrectedDataInLux = false,
            bool clipboardcopy = false,
            float originX = 0, float originY = 0
            )
        {
            IntensityDistribution DS_dist = distribution_in_DS;
            IntensityDistribution result_HV_dist = DS_dist;
            try
            {
                // FloatRange defines the node positions. Both counts come from enumerating the
                // ranges once, and the same enumerables are read by index below.
                FloatRange Hrange = new FloatRange(fromH, toH, hresolution);
                FloatRange Vrange = new FloatRange(fromV, toV, vresolution);

                int Hsteps = Hrange.GetEnumerable().Count();
                var Vsteps = Vrange.GetEnumerable().Count();

                IEnumerable<float> H_array = Hrange.GetEnumerable();
                IEnumerable<float> V_array = Vrange.GetEnumerable();

                double percentage = 0;
                int percentageprecision = 1;
                int count = 1;
                // Total node count, the denominator of the progress percentage.
                double area = Hsteps * Vsteps;

                // Every per-node array is indexed [H index, V index], in the same order as
                // H_values and V_values.
                double[,] d_coords = new double[Hsteps, Vsteps];
                double[,] s_coords = new double[Hsteps, Vsteps];
                double[,] i_values = new double[Hsteps, Vsteps];

                double[,] distances = new double[Hsteps, Vsteps];
                double[,] angles = new double[Hsteps, Vsteps];
                double[] H_values = new double[Hsteps];
                double[] V_values = new double[Vsteps];
                object locker = new object();

                Stopwatch computewatch = Stopwatch.StartNew();
                DateTime computestarttime = DateTime.Now;
                // Parallel branch. The H and V value arrays are filled first. Each index writes
                // only its own slot, and Parallel.For returns only after all its iterations
                // finish, so both arrays are complete before the nested loop reads them.
                if (MultiThreading)
                {
                    lock (H_values)
                    {
                        Parallel.For(0, Hsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, H_index =>
                        {
                            // ElementAt reaches the value by index on the enumerable.
                            // Rounding.Round with four decimals is applied before storing.
                            double H = H_array.ElementAt(H_index);
                            Rounding.Round(ref H, 4);
                            H_values[H_index] = H;
                        });
                    }

                    lock (V_values)
                    {
                        Parallel.For(0, Vsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, V_index =>
                        {
                            double V = V_array.ElementAt(V_index);
                            Rounding.Round(ref V, 4);
                            V_values[V_index] = V;
                        });
                    }

                    // count restarts at 0, although it was declared as 1, so the percentage
                    // reaches 100 at the last node.
                    count = 0;
                    lock (i_values)
                    {
                        Parallel.For(0, Hsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, H_index =>
                        {
                            // Nested Parallel.For over V inside each H. The whole node body runs
                            // under locker, so nodes are computed one at a time, and count,
                            // percentage and the time estimate are updated by one thread at a
                            // time.
                            Parallel.For(0, Vsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, V_index =>
                            {
    lock (locker)
                                {
                                    var H = H_values[H_index];
                                    var V = V_values[V_index];

                                    double measurementdistance = 0;
                                    double measurementangle = 0;

                                    // Inverse map of this node. Its out values are the angle and
                                    // distance that the raw-lux conversion uses.
                                    var dddmax2 = ComputeDSFromHV(H, V, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);

                                    distances[H_index, V_index] = measurementdistance;
                                    angles[H_index, V_index] = measurementangle;
                                    d_coords[H_index, V_index] = dddmax2.Item1;
                                    s_coords[H_index, V_index] = dddmax2.Item2;

                                    // The DS distribution is sampled at (S, D), S first. The true
                                    // argument is passed straight to InterpolateDirect.
                                    var nIntensity = DS_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                                    // Raw lux data take precedence: when both flags are set, only
                                    // DSRawDataInLux is applied.
                                    if (DSRawDataInLux== true)
                                    {
                                        var lux = ComputeDSLuminousIntensity(nIntensity, measurementangle, measurementdistance);
                                        i_values[H_index, V_index] = lux;
                                    }
                                    else if (DScorrectedDataInLux== true)
                                    {
                                        // Passes d as the distance for every node, while the
                                        // raw-lux branch uses each node's own measurementdistance
                                        // and angle.
                                        i_values[H_index, V_index] = BasicComputations.IfromE(nIntensity,d);
                                    }
                                    else
                                    {
                                        i_values[H_index, V_index] = nIntensity;
                                    }

                                    count++;
                                    // Progress is reported only when the percentage, rounded to
                                    // one decimal, changes.
                                    var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                                    if (new_percentage != percentage)
                                    {
                                        percentage = new_percentage;
                                        var ticksPassed = computewatch.ElapsedTicks;
                                        // Projected total: elapsed ticks divided by the completed
                                        // fraction. Example: 2,000 ticks at 25 percent project
                                        // 8,000 ticks in total and 6,000 remaining. These are
                                        // added to the start time as TimeSpan ticks.
                                        var totalticks = (ticksPassed / (percentage / 100.0));
                                        var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                        Console.WriteLine("InterpolateRegularDStoRegularHV: " + percentage.ToString("f0") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                                    }

                                }


                            });
                        }
                        );
                    }
                }
                else
                {
                    // Sequential branch: the same value arrays and node computation, run in plain
                    // loops.
                    for (int H_index = 0; H_index < Hsteps; H_index++)
                    {
                        {
                            double H = H_array.ElementAt(H_index);
                            Rounding.Round(ref H, 4);
                            H_values[H_index] = H;
                        }
                    }

                    for (int V_index = 0; V_index < Vsteps; V_index++)
                    {
                        {
                            double V = V_array.ElementAt(V_index);
                            Rounding.Round(ref V, 4);
                            V_values[V_index] = V;
                        }
                    }
                    count = 0;
                    for (int H_index = 0; H_index < Hsteps; H_index++)
                    {
                        var H = H_values[H_index];
                        for (int V_index = 0; V_index < Vsteps; V_index++)
                        {
                            // Per-node try. An exception is logged, the node keeps the array
                            // default of 0, and the loop moves on. In the parallel branch, an
                            // exception instead ends Parallel.For as an AggregateException that
                            // reaches the outer catch and is rethrown.
                            try
                            {
                                var V = V_values[V_index];

                                double measurementdistance = 0;
                                double measurementangle = 0;

                                var dddmax2 = ComputeDSFromHV(H, V, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);

                                distances[H_index, V_index] = measurementdistance;
                                angles[H_index, V_index] = measurementangle;
                                d_coords[H_index, V_index] = dddmax2.Item1;
                                s_coords[H_index, V_index] = dddmax2.Item2;

                                var nIntensity = DS_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);
                                // Starts from the stored default of 0; each branch below
                                // overwrites it.
                                var nValue = i_values[H_index, V_index];
                                if (DSRawDataInLux == true)
                                {
                                    nValue = ComputeDSLuminousIntensity(nIntensity, measurementangle, measurementdistance);
                                }
                                else if (DScorrectedDataInLux == true)
                                {
                                    nValue = BasicComputations.IfromE(nIntensity, d);
                                }
                                else
                                {
                                    nValue = nIntensity;
                                }

                                i_values[H_index, V_index] = nValue;

                                count++;
                                var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                                if (new_percentage != percentage)
                                {
                                    percentage = new_percentage;
                                    var ticksPassed = computewatch.ElapsedTicks;
                                    var totalticks = (ticksPassed / (percentage / 100.0));
                                    var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                    Console.WriteLine("InterpolateRegularDStoRegularHV: " + percentage.ToString("f0") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Error(e.Message, e);
                            }

                        }
                    }


                }


                computewatch.Stop();
                Console.WriteLine("InterpolateRegularDStoRegularHV: finished after " + computewatch.Elapsed.ToString());



                // Axis lists for the VHSystem case: VangleList holds H_values as a plain list, and
                // HangleList holds V_values as a circular list.
                var VangleList = new AngleList(H_values);
                var HangleList = new CircularAngleList(V_values, true);

                // AAlphaSystem: H_values form the circular first axis and V_values the second,
                // with i_values in its [H, V] layout. VHSystem: V_values form the circular first
                // axis and H_values the second, so i_values is transposed to [V, H]. In both cases
                // the first list matches the first array dimension.
                if (distribution_in_DS.CoordinateSystem is AAlphaSystem)
                {
                    result_HV_dist = new IntensityDistribution(new AAlphaSystem(),
                     new CircularAngleList(H_values, true),
                     new AngleList(V_values),
                     i_values,
                     true);
                }
                else if (distribution_in_DS.CoordinateSystem is VHSystem)
                {
                    result_HV_dist = new IntensityDistribution(new VHSystem(),
                        HangleList,
                        VangleList,
                        Arrays.Transpose(i_values),
                        true);
                }
            }

            catch (Exception err)
            {
                // Rethrown unchanged. An AggregateException from the parallel loops also arrives
                // here.
                string message = err.Message;
                throw;
            }

            return result_HV_dist;
        }

        /// <summary>
        /// Same grid fill as the explicit InterpolateRegularDStoRegularHV, with
        /// ComputeDSFromHVWithOffsets as the node map. Here the node counts come from
        /// FloatRange.Count instead of enumerating, and the progress percentage is rounded to whole
        /// numbers.
        /// </summary>
        public static IntensityDistribution InterpolateRegularDStoRegularHVWithOffsets(
           IntensityDistribution distribution_in_DS,
           float a, float b, float c,
           float d, float u, float r,
            double photometerOffsetD, double photometerOffsetS, double carOffsetD,
           float fromH, float toH, float fromV, float toV, float hresolution, float vresolution, int h_decimals = 3, int v_decimals = 3,
           bool DSRawDataInLux = false,
           bool DScorrectedDataInLux = false,
           bool clipboardcopy = false,
           float originX = 0, float originY = 0
           )
        {
            IntensityDistribution DS_dist = distribution_in_DS;
            IntensityDistribution result_HV_dist = DS_dist;
            try
            {
                FloatRange Hrange = new FloatRange(fromH, toH, hresolution);
                FloatRange Vrange = new FloatRange(fromV, toV, vresolution);

                // Count is read from FloatRange directly. It must agree with the enumerables
                // below, or ElementAt runs past their end and throws.
                int Hsteps = Hrange.Count;
                var Vsteps = Vrange.Count;

                IEnumerable<float> H_array = Hrange.GetEnumerable();
                IEnumerable<float> V_array = Vrange.GetEnumerable();

                double percentage = 0;
                int percentageprecision = 0;
                int count = 1;
                double area = Hsteps * Vsteps;

                double[,] d_coords = new double[Hsteps, Vsteps];
                double[,] s_coords = new double[Hsteps, Vsteps];
                double[,] i_values = new double[Hsteps, Vsteps];

                double[,] distances = new double[Hsteps, Vsteps];
                double[,] angles = new double[Hsteps, Vsteps];
                double[] H_values = new double[Hsteps];
                double[] V_values = new double[Vsteps];
                object locker = new object();

                Stopwatch computewatch = Stopwatch.StartNew();
                DateTime computestarttime = DateTime.Now;
                if (MultiThreading)
                {
                    lock (H_values)
                    {
                        Parallel.For(0, Hsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, H_index =>
                        {
                            double H = H_array.ElementAt(H_index);
                            Rounding.Round(ref H, 4);
                            H_values[H_index] = H;
                        });
                    }

                    lock (V_values)
                    {
                        Parallel.For(0, Vsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, V_index =>
                        {
                            double V = V_array.ElementAt(V_index);
                            Rounding.Round(ref V, 4);
                            V_values[V_index] = V;
                        });
                    }

                    count = 0;
                    lock (i_values)
                    {
                        Parallel.For(0, Hsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, H_index =>
                        {
                            Parallel.For(0, Vsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, V_index =>
                            {
    lock (locker)
                                {
                                    var H = H_values[H_index];
                                    var V = V_values[V_index];

                                    double measurementdistance = 0;
                                    double measurementangle = 0;

                                    // The node map removes carOffsetD and photometerOffsetS, so
                                    // the DS distribution is sampled in the same D/S coordinates
                                    // its own grid uses.
                                    var dddmax2 = ComputeDSFromHVWithOffsets(H, V, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);

                                    distances[H_index, V_index] = measurementdistance;
                                    angles[H_index, V_index] = measurementangle;
                                    d_coords[H_index, V_index] = dddmax2.Item1;
                                    s_coords[H_index, V_index] = dddmax2.Item2;

                                    var nIntensity = DS_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                                    if (DSRawDataInLux== true)
                                    {
                                        var lux = ComputeDSLuminousIntensity(nIntensity, measurementangle, measurementdistance);
                                        i_values[H_index, V_index] = lux;
                                    }
                                    else if (DScorrectedDataInLux== true)
                                    {
                                        i_values[H_index, V_index] = BasicComputations.IfromE(nIntensity,d);
                                    }
                                    else
                                    {
                                        i_values[H_index, V_index] = nIntensity;
                                    }

                                    count++;
                                    // Math.Round with zero decimals, so a progress line is printed
                                    // at most once per whole percent, even though it is formatted
                                    // with one decimal.
                                    var new_percentage = Math.Round((double)count / area * 100, percentageprecision);
                                    if (new_percentage != percentage)
                                    {
                                        percentage = new_percentage;
                                        var ticksPassed = computewatch.ElapsedTicks;
                                        var totalticks = (ticksPassed / (percentage / 100.0));
                                        var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                        Console.WriteLine("InterpolateRegularDStoRegularHV: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                                    }

                                }


                            });
                        }
                        );
                    }
                }
                else
                {
                    for (int H_index = 0; H_index < Hsteps; H_index++)
                    {
                        {
                            double H = H_array.ElementAt(H_index);
                            Rounding.Round(ref H, 4);
                            H_values[H_index] = H;
                        }
                    }

                    for (int V_index = 0; V_index < Vsteps; V_index++)
                    {
                        {
                            double V = V_array.ElementAt(V_index);
                            Rounding.Round(ref V, 4);
                            V_values[V_index] = V;
                        }
                    }
                    count = 0;
                    for (int H_index = 0; H_index < Hsteps; H_index++)
                    {
                        var H = H_values[H_index];
                        for (int V_index = 0; V_index < Vsteps; V_index++)
                        {
                            // As in the overload without offsets: a failing node is logged, keeps
                            // 0, and the loop continues.
                            try
                            {
                                var V = V_values[V_index];

                                double measurementdistance = 0;
                                double measurementangle = 0;

                                var dddmax2 = ComputeDSFromHVWithOffsets(H, V, d, a, b, c, u, r,photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);

                                distances[H_index, V_index] = measurementdistance;
                                angles[H_index, V_index] = measurementangle;
                                d_coords[H_index, V_index] = dddmax2.Item1;
                                s_coords[H_index, V_index] = dddmax2.Item2;

                                var nIntensity = DS_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);
                                var nValue = i_values[H_index, V_index];
                                if (DSRawDataInLux == true)
                                {
                                    nValue = ComputeDSLuminousIntensity(nIntensity, measurementangle, measurementdistance);
                                }
                                else if (DScorrectedDataInLux == true)
                                {
                                    nValue = BasicComputations.IfromE(nIntensity, d);
                                }
                                else
                                {
                                    nValue = nIntensity;
                                }

                                i_values[H_index, V_index] = nValue;

                                count++;
                                var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                                if (new_percentage != percentage)
                                {
                                    percentage = new_percentage;
                                    var ticksPassed = computewatch.ElapsedTicks;
                                    var totalticks = (ticksPassed / (percentage / 100.0));
                                    var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                    Console.WriteLine("InterpolateRegularDStoRegularHV: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Error(e.Message, e);
                            }

                        }
                    }


                }


                computewatch.Stop();
                Console.WriteLine("InterpolateRegularDStoRegularHV: finished after " + computewatch.Elapsed.ToString());



                // Same axis assignment as the overload without offsets: H_values form the plain
                // list and V_values the circular one for the VHSystem result.
                var VangleList = new AngleList(H_values);
                var HangleList = new CircularAngleList(V_values, true);

                if (distribution_in_DS.CoordinateSystem is AAlphaSystem)
                {
                    result_HV_dist = new IntensityDistribution(new AAlphaSystem(),
                     new CircularAngleList(H_values, true),
                     new AngleList(V_values),
                     i_values,
                     true);
                }
                else if (distribution_in_DS.CoordinateSystem is VHSystem)
                {
                    result_HV_dist = new IntensityDistribution(new VHSystem(),
                        HangleList,
                        VangleList,
                        Arrays.Transpose(i_values),
                        true);
                }
            }

            catch (Exception err)
            {
                string message = err.Message;
                throw;
            }

            return result_HV_dist;
        }


        /// <summary>
        /// Resamples an HV or AAlpha distribution onto a regular D/S grid. Each D/S node is mapped
        /// forward to H/V and the source is interpolated there. If computelux is set, the value is
        /// turned into illuminance at the photometer. Any other coordinate system keeps the
        /// all-zero extent, and the call throws.
        /// </summary>
        public static IntensityDistribution InterpolateRegularHVtoRegularDS(
        IntensityDistribution distribution_in_HV,
        float a, float b, float c,
        float d, float u, float r,
        bool computelux,
        bool clipboardcopy = false,
        float originX = 0, float originY = 0)
        {
            // The result starts as the input and is replaced only for VHSystem and AAlphaSystem
            // sources.
            IntensityDistribution HV_dist = distribution_in_HV;
            IntensityDistribution result_DS_dist = HV_dist;

            try
            {


                var dddmax = new Tuple<float, float, float, float, float, float>(0, 0, 0, 0, 0, 0);

                // VHSystem: polar angles are passed as the H range and azimuth angles as the V
                // range. AAlphaSystem passes them the other way round, so in both cases the first
                // pair is the axis the forward map's H is compared against.
                if (HV_dist.CoordinateSystem is VHSystem)
                {
                    dddmax = FindMinMaxDSfromHV((float)HV_dist.PolarAngles.Min, (float)HV_dist.PolarAngles.Max, (float)HV_dist.AzimuthAngles.Min, (float)HV_dist.AzimuthAngles.Max, (float)HV_dist.PolarAngles.StepSize, (float)HV_dist.AzimuthAngles.StepSize, a, b, c, d, u, r, originX, originY);

                }
                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                {
                    dddmax = FindMinMaxDSfromHV((float)HV_dist.AzimuthAngles.Min, (float)HV_dist.AzimuthAngles.Max, (float)HV_dist.PolarAngles.Min, (float)HV_dist.PolarAngles.Max, (float)HV_dist.AzimuthAngles.StepSize, (float)HV_dist.PolarAngles.StepSize,  a, b, c, d, u, r, originX, originY);

                }

                var rndbase = 0.00001;
                
                var minH = dddmax.Item1;
                var maxH = dddmax.Item2;
                var minV = dddmax.Item3;
                var maxV = dddmax.Item4;


                // Decimal places for each axis: one more than Rounding.GetNumberOfDecimalPlaces
                // reports for the step, capped at 4. A reported 3 gives 4, a reported 1 gives 2,
                // and anything above 3 gives 4.
                var fixeddecplace_1 = Math.Min(Rounding.GetNumberOfDecimalPlaces((decimal)dddmax.Item5) + 1, 4);
                var fixeddecplace_2 = Math.Min(Rounding.GetNumberOfDecimalPlaces((decimal)dddmax.Item6) + 1, 4);


                // D steps are stored in hresolution and S steps in vresolution, each rounded with
                // Math.Round to its axis' places.
                var hresolution = Math.Round(dddmax.Item5, fixeddecplace_1);
                var vresolution = Math.Round(dddmax.Item6, fixeddecplace_2);

                // Rounding.Floor is applied to the lower bound and Rounding.Ceiling to the upper
                // bound, at the D axis' decimal places.
                var screenFromH = Rounding.Floor(dddmax.Item1, fixeddecplace_1);
                var screenToH = Rounding.Ceiling(dddmax.Item2, fixeddecplace_1);


                // The range is rounded before the step count is taken, so float noise in the
                // subtraction does not add a step.
                var screenRange = Math.Round(screenToH - screenFromH, fixeddecplace_1);
                var screenSteps_1 = Math.Ceiling(screenRange / hresolution);


                var screenSteps = Math.Round(screenSteps_1 * hresolution, fixeddecplace_1);

                // If the whole steps overshoot the range, half the excess moves the start down and
                // the end is set to start + steps · step. Example: range 3.3 with step 0.5 needs 7
                // steps, a width of 3.5. The start is lowered by 0.1, and the end becomes start +
                // 3.5.
                if (Math.Round(screenSteps - screenRange, fixeddecplace_1) != 0)
                {
                    var enlargement = Math.Round((screenSteps - screenRange) / 2, fixeddecplace_1);
                    screenFromH = Math.Round(screenFromH - enlargement, fixeddecplace_1);

                    screenToH = Math.Round(screenFromH + (hresolution * screenSteps_1), fixeddecplace_1);

                    screenRange = Math.Round(screenToH - screenFromH, fixeddecplace_1);

                    var modHRange = Math.Round(screenRange / hresolution, fixeddecplace_1) % 1;
                }



                // S bounds get the same treatment with vresolution and fixeddecplace_2. Here the
                // range itself is taken without rounding.
                var screenFromV = Rounding.Floor(dddmax.Item3, fixeddecplace_2);
                var screenToV = Rounding.Ceiling(dddmax.Item4, fixeddecplace_2);

                var screenVRange = screenToV - screenFromV;
                var screenVSteps_1 = Math.Ceiling(screenVRange / vresolution);


                var screenVSteps = Math.Round(screenVSteps_1 * vresolution, fixeddecplace_2);

                if (Math.Round(screenVSteps - screenVRange, fixeddecplace_2) != 0)
                {
                    var enlargement = Math.Round((screenVSteps - screenVRange) / 2, fixeddecplace_2);
                    screenFromV = Math.Round(screenFromV - enlargement, fixeddecplace_2);

                    screenToV = Math.Round(screenFromV + (vresolution * screenVSteps_1), fixeddecplace_2);

                    screenVRange = Math.Round(screenToV - screenFromV, fixeddecplace_2);

                    var modVRange = Math.Round(screenVRange / vresolution, fixeddecplace_2) % 1;
                }

                // FloatRange over the widened bounds. Dsteps and Ssteps come from Count and must
                // match what the enumerables yield, since ElementAt reads them by index.
                FloatRange Dxrange = new FloatRange((float)screenFromH, (float)screenToH, (float)hresolution);
                FloatRange Vyrange = new FloatRange((float)screenFromV, (float)screenToV, (float)vresolution);

                int Dsteps = Dxrange.Count;
                var Ssteps = Vyrange.Count;

                IEnumerable<float> D_array = Dxrange.GetEnumerable();
                IEnumerable<float> S_array = Vyrange.GetEnumerable();

                double percentage = 0;
                int percentageprecision = 1;
                int count = 1;
                double area = Dsteps * Ssteps;

                double[,] h_coords = new double[Dsteps, Ssteps];
                double[,] v_coords = new double[Dsteps, Ssteps];
                double[,] i_values = new double[Dsteps, Ssteps];

                double[,] measurementangles = new double[Dsteps, Ssteps];
                double[,] measurementdistances = new double[Dsteps, Ssteps];
                double[] D_values = new double[Dsteps];
                double[] S_values = new double[Ssteps];
                object locker = new object();

                count = 0;
                percentage = 0;
                // Each D value is rounded to fixeddecplace_1. Progress for this stage is printed
                // at whole percents of Dsteps.
                for (int D_index = 0; D_index < Dsteps; D_index++)
                {
                    double D = D_array.ElementAt(D_index);
                    Rounding.Round(ref D, fixeddecplace_1);
                    D_values[D_index] = D;
                    count++;
                    var newpercentage = Rounding.Round((double)count / (double)Dsteps * 100, 0);
                    if (newpercentage != percentage)
                    {
                        percentage = newpercentage;
                        Console.WriteLine("InterpolateRegularHVtoRegularDS (D_values): " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + Dsteps.ToString("N0") + ")");
                    }
                }

                count = 0;
                percentage = 0;
                // Holds the Ssteps − 1 differences between neighbouring S values. With Ssteps = 0
                // the length is −1, so the allocation throws and the outer catch rethrows.
                double[] Svalues_deltas = new double[Ssteps - 1];
                for (int S_index = 0; S_index < Ssteps; S_index++)
                {
                    double S = S_array.ElementAt(S_index);
                    // S values are rounded to five places, while their differences are rounded to
                    // fixeddecplace_2.
                    Rounding.Round(ref S, 5);
                    S_values[S_index] = S;
                    if (S_index > 0)
                    {
                        Svalues_deltas[S_index - 1] = Math.Round(S_values[S_index] - S_values[S_index - 1], fixeddecplace_2);
                    }

                    count++;
                    var newpercentage = Rounding.Round((double)count / (double)Ssteps * 100, 0);
                    if (newpercentage != percentage)
                    {
                        percentage = newpercentage;
                        Console.WriteLine("InterpolateRegularHVtoRegularDS (S_values): " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + Ssteps.ToString("N0") + ")");
                    }
                }

                var Serror = (float)Arrays.Mean(Svalues_deltas);

                // S becomes a circular axis and D a plain one; the result is built with them in
                // that order.
                CircularAngleList SangleList = new CircularAngleList(S_values, true);
                AngleList DangleList = new AngleList(D_values);

                count = 0;
                percentage = 0;

                Stopwatch computewatch = Stopwatch.StartNew();
                DateTime computestarttime = DateTime.Now;
                // Parallel branch. Each D/S node is mapped forward with ComputeHVFromDS inside the
                // locked block, then the source is sampled at the resulting H/V.
                if (MultiThreading)
                {
                    Parallel.For(0, Dsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, D_index =>
                    {
                        Parallel.For(0, Ssteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, S_index =>
                        {
    lock (locker)
                            {
                                var D = D_values[D_index];
                                var S = S_values[S_index];

                                double measurementdistance = 0;
                                double measurementangle = 0;

                                // The forward map's out values are the angle and distance that
                                // ComputeDSIlluminance uses.
                                var dddmax2 = ComputeHVFromDS(D, S, d, a, b, c, u, r, originX,originY, out measurementangle, out measurementdistance);

                                measurementangles[D_index, S_index] = measurementangle;
                                measurementdistances[D_index, S_index] = measurementdistance;
                                h_coords[D_index, S_index] = dddmax2.Item1;
                                v_coords[D_index, S_index] = dddmax2.Item2;

                                double nIntensity = 0;
                                if (HV_dist.CoordinateSystem is VHSystem)
                                {
                                    // VHSystem sources are sampled at (V, H) and AAlphaSystem
                                    // sources at (H, V), matching the axis swap used for the
                                    // bounds above.
                                    nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                                }
                                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                                {
                                    nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item1, dddmax2.Item2), true);

                                }
                                // computelux turns the interpolated value into illuminance at this
                                // node through BasicComputations.EfromI, using the node's distance
                                // and angle.
                                if (computelux)
                                {
                                    var luxvalue = ComputeDSIlluminance(nIntensity, measurementangle, measurementdistance);

                                    i_values[D_index, S_index] = luxvalue;
                                }
                                else
                                {
                                    i_values[D_index, S_index] = nIntensity;
                                }
                            }

                            // Progress and the time estimate follow the locked block, with the
                            // same elapsed-ticks-over-fraction projection as in the DS-to-HV
                            // resampling.
                            count++;
                            var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                            if (new_percentage != percentage)
                            {
                                percentage = new_percentage;
                                var ticksPassed = computewatch.ElapsedTicks;
                                var totalticks = (ticksPassed / (percentage / 100.0));
                                var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                Console.WriteLine("InterpolateRegularHVtoRegularDS: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                            }


                        });
                    });


                }
                else
                {

                    // Sequential branch: the same per-node work, but without a per-node try, so
                    // one exception aborts the method through the outer catch.
                    for (int D_index = 0; D_index < Dsteps; D_index++)
                    {
                        var D = D_values[D_index];
                        for (int S_index = 0; S_index < Ssteps; S_index++)
                        {
                            var S = S_values[S_index];

                            double measurementdistance = 0;
                            double measurementangle = 0;

                            var dddmax2 = ComputeHVFromDS(D, S, d, a, b, c, u, r, originX, originY, out measurementangle, out measurementdistance);

                            h_coords[D_index, S_index] = dddmax2.Item1;
                            v_coords[D_index, S_index] = dddmax2.Item2;
                            measurementangles[D_index, S_index] = measurementangle;
                            measurementdistances[D_index, S_index] = measurementdistance;

                            double nIntensity = 0;
                            if (HV_dist.CoordinateSystem is VHSystem)
                            {
                                nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                            }
                            else if (HV_dist.CoordinateSystem is AAlphaSystem)
                            {
                                nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item1, dddmax2.Item2), true);

                            }

                            if (computelux)
                            {
                                var luxvalue = ComputeDSIlluminance(nIntensity, measurementangle, measurementdistance);

                                i_values[D_index, S_index] = luxvalue;
                            }
                            else
                            {
                                i_values[D_index, S_index] = nIntensity;
                            }

                            count++;
                            var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                            if (new_percentage != percentage)
                            {
                                percentage = new_percentage;
                                var ticksPassed = computewatch.ElapsedTicks;
                                var totalticks = (ticksPassed / (percentage / 100.0));
                                var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                Console.WriteLine("InterpolateRegularHVtoRegularDS: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                            }


                        }
                    }


                }

                computewatch.Stop();
                Console.WriteLine("InterpolateRegularHVtoRegularDS: finished after " + computewatch.Elapsed.ToString());





                // The grid is transposed so S becomes the circular axis.
                if (HV_dist.CoordinateSystem is VHSystem)
                {
                    result_DS_dist = new IntensityDistribution(new VHSystem(),
                        SangleList,
                        DangleList,
                        Arrays.Transpose(i_values),
                        true);
                }
                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                {
                    // AAlphaSystem uses the same layout: circular S first and D second, with
                    // i_values transposed from [D, S] to [S, D].
                    result_DS_dist = new IntensityDistribution(new AAlphaSystem(),
                      new CircularAngleList(S_values, true),
                      new AngleList(D_values),
                      Arrays.Transpose(i_values),
                      true);
                }
            }
            catch (Exception error)
            {
                string message = error.Message;
                throw;
            }

            return result_DS_dist;


        }

        /// <summary>
        /// Same resampling as InterpolateRegularHVtoRegularDS, using the offset maps. Bounds come
        /// from FindMinMaxDSfromHVWithOffsets, and each node is mapped with
        /// ComputeHVFromDSWithOffsets, so carOffsetD and photometerOffsetS are added to D and S
        /// before the source is sampled.
        /// </summary>
        public static IntensityDistribution InterpolateRegularHVtoRegularDSWithOffsets(
        IntensityDistribution distribution_in_HV,
        float a, float b, float c,
        float d, float u, float r,
        double photometerOffsetD, double photometerOffsetS, double carOffsetD,
        bool computelux,
        bool clipboardcopy = false,
        float originX = 0, float originY = 0)
        {
            IntensityDistribution HV_dist = distribution_in_HV;
            IntensityDistribution result_DS_dist = HV_dist;

            try
            {


                var dddmax = new Tuple<float, float, float, float, float, float>(0, 0, 0, 0, 0, 0);

                if (HV_dist.CoordinateSystem is VHSystem)
                {
                    // The offset edge walk returns D/S bounds with the offsets already removed, so
                    // the D/S grid below is laid out in those coordinates.
                    dddmax = FindMinMaxDSfromHVWithOffsets((float)HV_dist.PolarAngles.Min, (float)HV_dist.PolarAngles.Max, (float)HV_dist.AzimuthAngles.Min, (float)HV_dist.AzimuthAngles.Max, (float)HV_dist.PolarAngles.StepSize, (float)HV_dist.AzimuthAngles.StepSize, a, b, c, d, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY);
                }
                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                {
                    dddmax = FindMinMaxDSfromHVWithOffsets((float)HV_dist.AzimuthAngles.Min, (float)HV_dist.AzimuthAngles.Max, (float)HV_dist.PolarAngles.Min, (float)HV_dist.PolarAngles.Max, (float)HV_dist.AzimuthAngles.StepSize, (float)HV_dist.PolarAngles.StepSize,  a, b, c, d, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY);
                }

                var rndbase = 0.00001;
                
                var minH = dddmax.Item1;
                var maxH = dddmax.Item2;
                var minV = dddmax.Item3;
                var maxV = dddmax.Item4;


                // Same decimal-place rule as the overload without offsets: one more than the
                // step's reported places, capped at 4.
                var fixeddecplace_1 = Math.Min(Rounding.GetNumberOfDecimalPlaces((decimal)dddmax.Item5) + 1, 4);
                var fixeddecplace_2 = Math.Min(Rounding.GetNumberOfDecimalPlaces((decimal)dddmax.Item6) + 1, 4);


                var hresolution = Math.Round(dddmax.Item5, fixeddecplace_1);
                var vresolution = Math.Round(dddmax.Item6, fixeddecplace_2);

                var screenFromH = Rounding.Floor(dddmax.Item1, fixeddecplace_1);
                var screenToH = Rounding.Ceiling(dddmax.Item2, fixeddecplace_1);


                var screenRange = Math.Round(screenToH - screenFromH, fixeddecplace_1);
                var screenSteps_1 = Math.Ceiling(screenRange / hresolution);


                var screenSteps = Math.Round(screenSteps_1 * hresolution, fixeddecplace_1);

                // Same widening: half of any overshoot moves the start down, and the end is
                // rebuilt from the whole step count.
                if (Math.Round(screenSteps - screenRange, fixeddecplace_1) != 0)
                {
                    var enlargement = Math.Round((screenSteps - screenRange) / 2, fixeddecplace_1);
                    screenFromH = Math.Round(screenFromH - enlargement, fixeddecplace_1);

                    screenToH = Math.Round(screenFromH + (hresolution * screenSteps_1), fixeddecplace_1);

                    screenRange = Math.Round(screenToH - screenFromH, fixeddecplace_1);

                    var modHRange = Math.Round(screenRange / hresolution, fixeddecplace_1) % 1;
                }



                var screenFromV = Rounding.Floor(dddmax.Item3, fixeddecplace_2);
                var screenToV = Rounding.Ceiling(dddmax.Item4, fixeddecplace_2);

                var screenVRange = screenToV - screenFromV;
                var screenVSteps_1 = Math.Ceiling(screenVRange / vresolution);


                var screenVSteps = Math.Round(screenVSteps_1 * vresolution, fixeddecplace_2);

                if (Math.Round(screenVSteps - screenVRange, fixeddecplace_2) != 0)
                {
                    var enlargement = Math.Round((screenVSteps - screenVRange) / 2, fixeddecplace_2);
                    screenFromV = Math.Round(screenFromV - enlargement, fixeddecplace_2);

                    screenToV = Math.Round(screenFromV + (vresolution * screenVSteps_1), fixeddecplace_2);

                    screenVRange = Math.Round(screenToV - screenFromV, fixeddecplace_2);

                    var modVRange = Math.Round(screenVRange / vresolution, fixeddecplace_2) % 1;
                }

                FloatRange Dxrange = new FloatRange((float)screenFromH, (float)screenToH, (float)hresolution);
                FloatRange Vyrange = new FloatRange((float)screenFromV, (float)screenToV, (float)vresolution);

                int Dsteps = Dxrange.Count;
                var Ssteps = Vyrange.Count;

                IEnumerable<float> D_array = Dxrange.GetEnumerable();
                IEnumerable<float> S_array = Vyrange.GetEnumerable();

                double percentage = 0;
                int percentageprecision = 1;
                int count = 1;
                double area = Dsteps * Ssteps;

                double[,] h_coords = new double[Dsteps, Ssteps];
                double[,] v_coords = new double[Dsteps, Ssteps];
                double[,] i_values = new double[Dsteps, Ssteps];

                double[,] measurementangles = new double[Dsteps, Ssteps];
                double[,] measurementdistances = new double[Dsteps, Ssteps];
                double[] D_values = new double[Dsteps];
                double[] S_values = new double[Ssteps];
                object locker = new object();

                count = 0;
                percentage = 0;
                for (int D_index = 0; D_index < Dsteps; D_index++)
                {
                    double D = D_array.ElementAt(D_index);
                    Rounding.Round(ref D, fixeddecplace_1);
                    D_values[D_index] = D;
                    count++;
                    var newpercentage = Rounding.Round((double)count / (double)Dsteps * 100, 0);
                    if (newpercentage != percentage)
                    {
                        percentage = newpercentage;
                        Console.WriteLine("InterpolateRegularHVtoRegularDS (D_values): " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + Dsteps.ToString("N0") + ")");
                    }
                }

                count = 0;
                percentage = 0;
                // With Ssteps = 0 this allocation throws, and the outer catch rethrows the
                // exception to the caller.
                double[] Svalues_deltas = new double[Ssteps - 1];
                for (int S_index = 0; S_index < Ssteps; S_index++)
                {
                    double S = S_array.ElementAt(S_index);
                    Rounding.Round(ref S, 5);
                    S_values[S_index] = S;
                    if (S_index > 0)
                    {
                        Svalues_deltas[S_index - 1] = Math.Round(S_values[S_index] - S_values[S_index - 1], fixeddecplace_2);
                    }

                    count++;
                    var newpercentage = Rounding.Round((double)count / (double)Ssteps * 100, 0);
                    if (newpercentage != percentage)
                    {
                        percentage = newpercentage;
                        Console.WriteLine("InterpolateRegularHVtoRegularDS (S_values): " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + Ssteps.ToString("N0") + ")");
                    }
                }

                var Serror = (float)Arrays.Mean(Svalues_deltas);

                CircularAngleList SangleList = new CircularAngleList(S_values, true);
                AngleList DangleList = new AngleList(D_values);

                count = 0;
                percentage = 0;

                Stopwatch computewatch = Stopwatch.StartNew();
                DateTime computestarttime = DateTime.Now;
                // Parallel branch with the node body under locker; the progress update after it
                // mirrors the overload without offsets.
                if (MultiThreading)
                {
                    Parallel.For(0, Dsteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, D_index =>
                    {
                        Parallel.For(0, Ssteps, new ParallelOptions { MaxDegreeOfParallelism = Cores }, S_index =>
                        {
    lock (locker)
                            {
                                var D = D_values[D_index];
                                var S = S_values[S_index];

                                double measurementdistance = 0;
                                double measurementangle = 0;

                                // The offset forward map adds carOffsetD to D and
                                // photometerOffsetS to S before the geometry, so the sampled H/V
                                // refer to the shifted pose.
                                var dddmax2 = ComputeHVFromDSWithOffsets(D, S, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX,originY, out measurementangle, out measurementdistance);

                                measurementangles[D_index, S_index] = measurementangle;
                                measurementdistances[D_index, S_index] = measurementdistance;
                                h_coords[D_index, S_index] = dddmax2.Item1;
                                v_coords[D_index, S_index] = dddmax2.Item2;

                                double nIntensity = 0;
                                if (HV_dist.CoordinateSystem is VHSystem)
                                {
                                    // VHSystem sources are sampled at (V, H) and AAlphaSystem
                                    // sources at (H, V), as in InterpolateRegularHVtoRegularDS.
                                    nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                                }
                                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                                {
                                    nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item1, dddmax2.Item2), true);

                                }
                                if (computelux)
                                {
                                    var luxvalue = ComputeDSIlluminance(nIntensity, measurementangle, measurementdistance);

                                    i_values[D_index, S_index] = luxvalue;
                                }
                                else
                                {
                                    i_values[D_index, S_index] = nIntensity;
                                }
                            }

                            count++;
                            var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                            if (new_percentage != percentage)
                            {
                                percentage = new_percentage;
                                var ticksPassed = computewatch.ElapsedTicks;
                                var totalticks = (ticksPassed / (percentage / 100.0));
                                var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                Console.WriteLine("InterpolateRegularHVtoRegularDS: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                            }


                        });
                    });


                }
                else
                {

                    for (int D_index = 0; D_index < Dsteps; D_index++)
                    {
                        var D = D_values[D_index];
                        for (int S_index = 0; S_index < Ssteps; S_index++)
                        {
                            var S = S_values[S_index];

                            double measurementdistance = 0;
                            double measurementangle = 0;

                            var dddmax2 = ComputeHVFromDSWithOffsets(D, S, d, a, b, c, u, r, photometerOffsetD, photometerOffsetS, carOffsetD, originX, originY, out measurementangle, out measurementdistance);

                            h_coords[D_index, S_index] = dddmax2.Item1;
                            v_coords[D_index, S_index] = dddmax2.Item2;
                            measurementangles[D_index, S_index] = measurementangle;
                            measurementdistances[D_index, S_index] = measurementdistance;

                            double nIntensity = 0;
                            if (HV_dist.CoordinateSystem is VHSystem)
                            {
                                nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item2, dddmax2.Item1), true);

                            }
                            else if (HV_dist.CoordinateSystem is AAlphaSystem)
                            {
                                nIntensity = HV_dist.InterpolateDirect(new Tuple<double, double>(dddmax2.Item1, dddmax2.Item2), true);

                            }

                            // Illuminance uses the angle and distance from the offset forward map,
                            // so both offsets reach the lux value.
                            if (computelux)
                            {
                                var luxvalue = ComputeDSIlluminance(nIntensity, measurementangle, measurementdistance);

                                i_values[D_index, S_index] = luxvalue;
                            }
                            else
                            {
                                i_values[D_index, S_index] = nIntensity;
                            }

                            count++;
                            var new_percentage = Rounding.Round((double)count / area * 100, percentageprecision);
                            if (new_percentage != percentage)
                            {
                                percentage = new_percentage;
                                var ticksPassed = computewatch.ElapsedTicks;
                                var totalticks = (ticksPassed / (percentage / 100.0));
                                var finishTime = computestarttime.Add(new TimeSpan((long)totalticks));

                                Console.WriteLine("InterpolateRegularHVtoRegularDS: " + percentage.ToString("f1") + "% (" + count.ToString("N0") + " of " + area.ToString("N0") + "), finished approx. at " + finishTime.ToLongTimeString() + " in " + new TimeSpan((long)(totalticks - ticksPassed)).ToString("hh\\:mm\\:ss\\.fff"));
                            }


                        }
                    }


                }

                computewatch.Stop();
                Console.WriteLine("InterpolateRegularHVtoRegularDS: finished after " + computewatch.Elapsed.ToString());





                // Both coordinate systems produce a transposed [S, D] grid with circular S as the
                // first axis, as in the overload without offsets.
                if (HV_dist.CoordinateSystem is VHSystem)
                {
                    result_DS_dist = new IntensityDistribution(new VHSystem(),
                        SangleList,
                        DangleList,
                        Arrays.Transpose(i_values),
                        true);
                }
                else if (HV_dist.CoordinateSystem is AAlphaSystem)
                {
                    result_DS_dist = new IntensityDistribution(new AAlphaSystem(),
                      new CircularAngleList(S_values, true),
                      new AngleList(D_values),
                      Arrays.Transpose(i_values),
                      true);
                }
            }
            catch (Exception error)
            {
                string message = error.Message;
                throw;
            }

            return result_DS_dist;


        }
    }
}
