using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.Mathnet.Spatial
{
    /// <summary>
    /// Extensions on MathNet.Spatial types; angles in degrees, counter-clockwise positive.
    /// </summary>
    public static class VectorExtensions
    {
        public static Vector3D NullVector3D => new Vector3D(0, 0, 0);

        public static Vector3D FromVector(this Vector<double> v) => new Vector3D(v[0], v[1], v[2]);

        /// <summary>Direction of the vector against +x in degrees (−180…180).</summary>
        public static double GetAngle(this Vector2D v) => Math.Atan2(v.Y, v.X) * 180 / Math.PI;
        public static double GetAngle(this Point2D p) => Math.Atan2(p.Y, p.X) * 180 / Math.PI;

        public static double GetLength(this Vector2D v) => v.Length;
        public static double GetLength(this Point2D p) => Math.Sqrt(p.X * p.X + p.Y * p.Y);
        public static double GetLength(this Vector3D v) => v.Length;

        /// <summary>Turns about the origin by degrees.</summary>
        public static Vector2D Rotate(this Vector2D v, double degrees) => v.Rotate(MathNet.Spatial.Units.Angle.FromDegrees(degrees));
        public static Point2D Rotate(this Point2D p, double degrees)
        {
            var r = new Vector2D(p.X, p.Y).Rotate(degrees);
            return new Point2D(r.X, r.Y);
        }

        /// <summary>Returns the ray turned about the axis through the origin.</summary>
        public static Ray3D Rotate(this Ray3D ray, UnitVector3D axis, MathNet.Spatial.Units.Angle angle)
        {
            return new Ray3D(ray.ThroughPoint.Rotate(axis, angle), ray.Direction.Rotate(axis, angle));
        }

        /// <summary>Angle between two vectors in degrees (0…180).</summary>
        public static double GetAngleBetweenVectors(this Vector3D v, Vector3D other) => v.AngleTo(other).Degrees;

        /// <summary>
        /// Like CoordinateSystem.TransformToCoordSys(Point3D) without the origin: the components
        /// are taken along the system's axes (x·XAxis + y·YAxis + z·ZAxis).
        /// </summary>
        public static Vector3D TransformToCoordSys(this CoordinateSystem cs, Vector3D v)
        {
            return v.X * cs.XAxis + v.Y * cs.YAxis + v.Z * cs.ZAxis;
        }

        /// <summary>The inverse of TransformToCoordSys (axes orthonormal).</summary>
        public static Vector3D TransformFromCoordSys(this CoordinateSystem cs, Vector3D v)
        {
            return new Vector3D(v.DotProduct(cs.XAxis), v.DotProduct(cs.YAxis), v.DotProduct(cs.ZAxis));
        }
    }
}
