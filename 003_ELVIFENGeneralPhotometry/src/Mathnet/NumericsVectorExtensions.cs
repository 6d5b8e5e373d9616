using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace ELVIFEN.Mathnet.Numerics
{
    /// <summary>
    /// Extensions on three-component MathNet.Numerics vectors: components, angles, cross product
    /// and rotations. Angles are in degrees unless the name says radians.
    /// </summary>
    public static class NumericsVectorExtensions
    {
        public static double GetX(this Vector<double> v) => v[0];
        public static double GetY(this Vector<double> v) => v[1];
        public static double GetZ(this Vector<double> v) => v[2];

        /// <summary>Angle between the two vectors in degrees (0…180).</summary>
        public static double AngleTo(this Vector<double> v, Vector<double> other)
        {
            double c = v.DotProduct(other) / (v.L2Norm() * other.L2Norm());
            return Math.Acos(Math.Max(-1, Math.Min(1, c))) * 180 / Math.PI;
        }

        public static Vector<double> CrossProduct(this Vector<double> a, Vector<double> b)
        {
            return new DenseVector(new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] });
        }

        /// <summary>
        /// Rotation matrix (3×3) for a turn by radians about the axis (right hand rule, Rodrigues).
        /// </summary>
        public static double[,] BuildFreeRad(this Vector<double> axis, double radians)
        {
            var k = axis.Normalize(2);
            double c = Math.Cos(radians), s = Math.Sin(radians), t = 1 - c;
            double x = k[0], y = k[1], z = k[2];
            return new double[,]
            {
                { t * x * x + c,     t * x * y - s * z, t * x * z + s * y },
                { t * x * y + s * z, t * y * y + c,     t * y * z - s * x },
                { t * x * z - s * y, t * y * z + s * x, t * z * z + c     }
            };
        }

        /// <summary>Turns v by degrees about the axis (right hand rule).</summary>
        public static Vector<double> Rotate(this Vector<double> v, Vector<double> axis, double degrees)
        {
            return v.Rotate(axis.BuildFreeRad(degrees * Math.PI / 180));
        }

        /// <summary>Applies the rotation matrix R to v.</summary>
        public static Vector<double> Rotate(this Vector<double> v, double[,] R)
        {
            return DenseMatrix.OfArray(R) * v;
        }
    }
}
