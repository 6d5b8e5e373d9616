using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    /// <summary>
    /// A location in the room's coordinate system. Vectors convert to points implicitly (Vector.cs),
    /// points to vectors explicitly.
    /// </summary>
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// Returned by the intersection methods when a ray does not meet a surface.
        /// </summary>
        public static Point Infinity
        {
            get { return new Point(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity); }
        }

        public Point()
        {
        }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static bool operator ==(Point a, Point b)
        {
            if ((object)a == null || (object)b == null)
                return (object)a == (object)b;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        public static Point operator +(Point p, Vector v)
        {
            return new Point(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }

        public static Point operator +(Point p, double[] d)
        {
            return new Point(p.X + d[0], p.Y + d[1], p.Z + d[2]);
        }

        public static Vector operator -(Point a, Point b)
        {
            return new Vector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        /// <summary>
        /// True when every coordinate is at least that of b.
        /// </summary>
        public static bool operator >=(Point a, Point b)
        {
            return a.X >= b.X && a.Y >= b.Y && a.Z >= b.Z;
        }

        /// <summary>
        /// True when every coordinate is at most that of b.
        /// </summary>
        public static bool operator <=(Point a, Point b)
        {
            return a.X <= b.X && a.Y <= b.Y && a.Z <= b.Z;
        }

        public static explicit operator Vector(Point p)
        {
            return new Vector(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Bounds of the points as { xmin, xmax, ymin, ymax, zmin, zmax }.
        /// </summary>
        public static double[] CalcMinMax(List<Point> points)
        {
            return new double[] { points.Min(p => p.X), points.Max(p => p.X), points.Min(p => p.Y), points.Max(p => p.Y), points.Min(p => p.Z), points.Max(p => p.Z) };
        }
    }
}
