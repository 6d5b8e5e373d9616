/*
 * Performs 3-D and 2-D vector arithmetic on OpenCvSharp Vec types and converts them to and from
 * arrays. The angle and ray–plane intersection routines are built from the dot product, length,
 * subtraction and scaling helpers in this class, so changes to those carry through.
 */
using OpenCvSharp;
using System;
using System.Runtime.CompilerServices;

namespace ELVIFEN.OpenCVSharp
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Reads only the first three elements; a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public static Vec3d GetVector(double[] CIEXYZs)
        {
            return new Vec3d(CIEXYZs[0], CIEXYZs[1], CIEXYZs[2]);
        }

        public static Vec3d GetVector(MathNet.Numerics.LinearAlgebra.Vector<double> vector)
        {
            return new Vec3d(vector[0], vector[1], vector[2]);
        }

        public static double[] ToArray(this Vec3d vector)
        {
            return new double[] { vector.Item0, vector.Item1, vector.Item2 };
        }

        public static float[] ToArray(this Vec3f vector)
        {
            return new float[] { vector.Item0, vector.Item1, vector.Item2 };
        }

        public static Vec3d Add(this Vec3d lhs, Vec3d rhs)
        {
            return new Vec3d(lhs.Item0 + rhs.Item0, lhs.Item1 + rhs.Item1, lhs.Item2 + rhs.Item2);
        }

        public static Vec3d Subtract(this Vec3d lhs, Vec3d rhs)
        {
            return new Vec3d(lhs.Item0 - rhs.Item0, lhs.Item1 - rhs.Item1, lhs.Item2 - rhs.Item2);
        }

        /// <summary>
        /// Cross product: (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
        /// </summary>
        public static Vec3d Product(this Vec3d lhs, Vec3d rhs)
        {
            return new Vec3d(lhs.Item1 * rhs.Item2 - lhs.Item2 * rhs.Item1,
                             lhs.Item2 * rhs.Item0 - lhs.Item0 * rhs.Item2,
                             lhs.Item0 * rhs.Item1 - lhs.Item1 * rhs.Item0);
        }

        /// <summary>
        /// The z component of the 2-D cross product, positive when rhs lies counterclockwise of lhs
        /// in a y-up frame: (1, 0) with (0, 1) gives 1.
        /// </summary>
        public static double Product(this Vec2d lhs, Vec2d rhs)
        {
            return lhs.Item0 * rhs.Item1 - lhs.Item1 * rhs.Item0;
        }

        public static Vec3d Multiply(this double value, Vec3d vector)
        {
            return new Vec3d(value * vector.Item0, value * vector.Item1, value * vector.Item2);
        }

        public static double Dot(this Vec3d lhs, Vec3d rhs)
        {
            return lhs.Item0 * rhs.Item0 + lhs.Item1 * rhs.Item1 + lhs.Item2 * rhs.Item2;
        }
        public static double Dot(this Vec2d lhs, Vec2d rhs)
        {
            return lhs.Item0 * rhs.Item0 + lhs.Item1 * rhs.Item1;
        }

        /// <summary>
        /// Result is in degrees from 0 to 180; a zero-length vector makes the ratio NaN or
        /// infinite, so the result is NaN.
        /// </summary>
        public static double AngleBetween(Vec3d vector1, Vec3d vector2)
        {
            double cos = Dot(vector1, vector2);                         //v0⋅v1 = |v0| ⋅ |v1| cos(α)
            double length1 = vector1.Length();                          //|v0|
            double length2 = vector2.Length();                          //|v1|
            double angle = Math.Acos(cos / (length1 * length2));
            return 180 / Math.PI * angle;
        }

        /// <summary>
        /// Atan2 gives -180 to 180 degrees from the positive x axis: (0, 1) gives 90 and (-1, 0)
        /// gives 180.
        /// </summary>
        public static double Angle(Vec2d vector)
        {
            return 180 / Math.PI * Math.Atan2(vector.Item1, vector.Item0);
        }

        /// <summary>
        /// Solves (raypoint - t·rayvector - planepoint)·planenormal = 0 for t, which is why the
        /// scaled vector is subtracted. A ray at (0, 0, 5) along (0, 0, 1) meets the plane through
        /// the origin with normal (0, 0, 1) at t = 5, giving (0, 0, 0). A parallel ray divides by
        /// zero.
        /// </summary>
        public static Vec3d IntersectPoint(Vec3d raypoint, Vec3d rayvector, Vec3d planepoint, Vec3d planenormal)
        {
            double t = Dot(raypoint.Subtract(planepoint), planenormal) / Dot(rayvector, planenormal);
            var ti = Multiply(t, rayvector);
            return raypoint.Subtract(ti);
        }

        /// <summary>
        /// p-norm, Euclidean by default: (3, 4, 0) gives 5.
        /// </summary>
        public static double Length(this Vec3d vector, double p = 2)
        {
            return Math.Pow(Math.Pow(vector.Item0, p) + Math.Pow(vector.Item1, p) + Math.Pow(vector.Item2, p), 1 / p);
        }
    }
}
