using System;
using MathNet.Numerics.LinearAlgebra;
using ELVIFEN.Mathnet.Numerics;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Quaternion w + xi + yj + zk. Intensity grids keep the intensity in the real part and the
    /// unit direction in the imaginary part; as a rotation it is a unit quaternion.
    /// </summary>
    public struct Quaternion
    {
        public double w, x, y, z;

        public Quaternion(double real, double imagX, double imagY, double imagZ)
        {
            w = real; x = imagX; y = imagY; z = imagZ;
        }

        public double Real => w;
        public double ImagX => x;
        public double ImagY => y;
        public double ImagZ => z;

        public static Quaternion Identity => new Quaternion(1, 0, 0, 0);

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w);
        }

        /// <summary>Scales all four parts.</summary>
        public static Quaternion operator *(Quaternion q, double factor) => new Quaternion(q.w * factor, q.x * factor, q.y * factor, q.z * factor);

        /// <summary>
        /// The rotation that turns +z onto forward and +y onto up (up is made perpendicular to
        /// forward first).
        /// </summary>
        public static Quaternion LookRotation(Vector<double> forward, Vector<double> up)
        {
            var f = forward.Normalize(2);
            var r = up.CrossProduct(f).Normalize(2);
            var u = f.CrossProduct(r);
            // Columns of the rotation matrix are r, u, f; converted to a quaternion.
            double m00 = r[0], m01 = u[0], m02 = f[0], m10 = r[1], m11 = u[1], m12 = f[1], m20 = r[2], m21 = u[2], m22 = f[2];
            double trace = m00 + m11 + m22;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1) * 2;
                return new Quaternion(s / 4, (m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s);
            }
            if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1 + m00 - m11 - m22) * 2;
                return new Quaternion((m21 - m12) / s, s / 4, (m01 + m10) / s, (m02 + m20) / s);
            }
            if (m11 > m22)
            {
                double s = Math.Sqrt(1 + m11 - m00 - m22) * 2;
                return new Quaternion((m02 - m20) / s, (m01 + m10) / s, s / 4, (m12 + m21) / s);
            }
            double t = Math.Sqrt(1 + m22 - m00 - m11) * 2;
            return new Quaternion((m10 - m01) / t, (m02 + m20) / t, (m12 + m21) / t, t / 4);
        }

        /// <summary>
        /// The shortest rotation that turns the direction from onto the direction to.
        /// </summary>
        public static Quaternion FromVectors(Vector<double> from, Vector<double> to)
        {
            var a = from.Normalize(2);
            var b = to.Normalize(2);
            double d = a.DotProduct(b);
            var c = a.CrossProduct(b);
            if (d < -1 + 1e-12)
            {
                // Opposite directions: half a turn about any axis at right angles to from.
                c = a.CrossProduct(Math.Abs(a[0]) < 0.9 ? Vec(1, 0, 0) : Vec(0, 1, 0)).Normalize(2);
                return new Quaternion(0, c[0], c[1], c[2]);
            }
            return Normalize(new Quaternion(1 + d, c[0], c[1], c[2]));
        }

        /// <summary>
        /// Turns from towards to by at most maxDegreesDelta degrees (spherical interpolation).
        /// </summary>
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, double maxDegreesDelta)
        {
            double dot = from.w * to.w + from.x * to.x + from.y * to.y + from.z * to.z;
            if (dot < 0) { to = new Quaternion(-to.w, -to.x, -to.y, -to.z); dot = -dot; }
            double angle = 2 * Math.Acos(Math.Min(1, dot)) * 180 / Math.PI;
            if (angle == 0 || maxDegreesDelta >= angle) return to;
            double t = maxDegreesDelta / angle;
            double theta = Math.Acos(Math.Min(1, dot));
            double s0 = Math.Sin((1 - t) * theta) / Math.Sin(theta), s1 = Math.Sin(t * theta) / Math.Sin(theta);
            return new Quaternion(s0 * from.w + s1 * to.w, s0 * from.x + s1 * to.x, s0 * from.y + s1 * to.y, s0 * from.z + s1 * to.z);
        }

        public override string ToString() => $"({w}; {x}, {y}, {z})";

        static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt(q.w * q.w + q.x * q.x + q.y * q.y + q.z * q.z);
            return new Quaternion(q.w / n, q.x / n, q.y / n, q.z / n);
        }

        static Vector<double> Vec(double x, double y, double z) => new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new[] { x, y, z });
    }
}
