/*
 * Provides a three-component double vector for the raytracer: built from components, from two
 * points, or from azimuth, polar angle and radius, with arithmetic, dot and cross products, length
 * and angle queries, linear-dependence tests and rotation about a coordinate axis or any axis.
 * Components live in one double array that X, Y, Z and the indexer read. Every operator and static
 * helper returns a new Vector and leaves its inputs unchanged. Equality compares components
 * exactly, and rotations turn a degree angle into a 3x3 matrix that multiplies the vector as a
 * column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using MathNet.Numerics.LinearAlgebra.Double;
using log4net;
using MathNet.Spatial.Euclidean;
using MathNet.Spatial.Units;
using ELVIFEN.Tools.Math.Geometry;

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    public class Vector
    {
        /// <summary>
        /// Backing array for all component access; the three-component constructors always create
        /// it with length 3.
        /// </summary>
        private double[] _direction;

        public static Vector Null { get { return _null; } }
        public double[] Direction
        {
            get { return _direction; }
            private set { if (value != _direction) _direction = value; }
        }

        public double X
        {
            get { return Direction[0]; }
            private set { Direction[0] = value; }
        }

        public double Y
        {
            get { return Direction[1]; }
            private set { Direction[1] = value; }
        }

        public double Z
        {
            get { return Direction[2]; }
            private set { Direction[2] = value; }
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared zero vector returned by Null.
        /// </summary>
        private static Vector _null = new Vector(0d, 0d, 0d);

        public Vector()
        {
            Direction = new double[3];
        }

        /// <summary>
        /// Builds a unit vector along one axis of a space with dimensioncount entries, e.g. (1, 3)
        /// gives {0;1;0}; an index outside 0..dimensioncount-1 leaves all entries zero.
        /// </summary>
        public Vector(int onedirectiondimension, int dimensioncount)
        {
            var Direction = new double[dimensioncount];
            for (int i = 0; i < dimensioncount; i++)
            {
                if (i == onedirectiondimension)
                {
                    Direction[i] = 1;
                    break;
                }
            }
            this.Direction = Direction;
        }

        public Vector(double x, double y, double z) : this(new double[] { x, y, z })
        {
        }

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so later writes to that array show up in
        /// this vector.
        /// </summary>
        public Vector(double[] direction)
        {
            Direction = direction;
        }

        /// <summary>
        /// Direction from point x to point y (y minus x).
        /// </summary>
        public Vector(Point x, Point y)
        {
            Direction = new double[] { y.X - x.X, y.Y - x.Y, y.Z - x.Z };
        }

        public short Dimensions
        {
            get { return 3; }
        }

        public double this[Int32 index]
        {
            get { return Direction[index]; }
        }

        /// <summary>
        /// Copies the components into a new Math.NET DenseVector, so changes to it don't reach this
        /// vector.
        /// </summary>
        public MathNet.Numerics.LinearAlgebra.Double.DenseVector DenseVector
        {
            get { return new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { X, Y, Z }); }
        }

        /// <summary>
        /// Negating X and Z while keeping Y equals a 180 degree rotation about the Y axis, e.g.
        /// {1;2;3} becomes (-1, 2, -3).
        /// </summary>
        public MathNet.Numerics.LinearAlgebra.Double.DenseVector LampVector
        {
            get
            {
                //it is part of a bigger transposition
                return new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { -X, Y, -Z });
            }
        }

        public static Vector FromPolarCoordinates(double azimuth, double polar, double r)
        {
            return FromPolarCoordinates(new double[] { azimuth, polar, r });
        }

        /// <summary>
        /// Expects {azimuth, polar, r}; each angle is passed through Trigonometry.Radian before
        /// Math.Sin or Math.Cos is applied. Because azimuthmirror is set to 1, the mirrored branch
        /// always replaces phi, so phi = 90 - azimuth: azimuth 30 gives phi 60, and azimuth 0 gives
        /// phi 90, which puts the horizontal part onto X. The z component is negated at the end.
        /// </summary>
        public static Vector FromPolarCoordinates(double[] polarcoordinates)
        {
            //see http://en.wikipedia.org/wiki/Polar_coordinate_system
            double addangle = 90;
            //azimuth is mirrored in the coordinate system because of axes orientation
            int azimuthmirror = 1;

            double r = polarcoordinates[2];
            double theta = polarcoordinates[1];
            double phi = polarcoordinates[0] + addangle;
            if (azimuthmirror != 0)
            {
                phi = -1 * polarcoordinates[0] + addangle;
            }

            double x = 0;
            double y = 0;
            double z = 0;

            //x=r * sin(theta)* sin(phi);
            x = r
                * Math.Sin(Trigonometry.Radian(theta))
                * Math.Sin(Trigonometry.Radian(phi));
            //y= r * sin(theta)* cos(phi);
            y = r
                * Math.Sin(Trigonometry.Radian(theta))
                * Math.Cos(Trigonometry.Radian(phi));
            //z= r * cos(theta);
            z = r
                * Math.Cos(Trigonometry.Radian(theta));
            z = z * -1;

            return new Vector(x, y, z);
        }

        #region Compare

        /// <summary>
        /// Null checks go through object casts so that they don't call this operator again; two
        /// nulls are equal, one null is unequal, and otherwise the components are compared.
        /// </summary>
        public static bool operator ==(Vector a, Vector b)
        {
            // If both are null, or both are same instance, return true.
            bool notaisnull = (object)a == null;
            bool notbisnull = (object)b == null;

            if (notaisnull && notbisnull) return true;

            // If one is null, but not both, return false.
            if (notaisnull || notbisnull) return false;

            return a.Equals(b);
        }

        public static bool operator !=(Vector a, Vector b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Components are compared with exact ==, with no tolerance, so results that differ only by
        /// rounding are unequal; -0.0 and 0.0 count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is Vector)
            {
                var notaisnull = (object)this == null;
                var notbisnull = (object)(obj as Vector) == null;
                if (notaisnull && notbisnull) return true;
                // If one is null, but not both, return false.
                if (notaisnull || notbisnull) return false;

                result = this.X == (obj as Vector).X && this.Y == (obj as Vector).Y && this.Z == (obj as Vector).Z;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Each zero, including -0.0, is replaced by 0d before hashing because -0.0 == 0.0 but
            // their bit patterns differ; without this, vectors that are equal could hash
            // differently. Multiplying by 397 and XOR-ing mixes the three component hashes, and
            // unchecked lets the multiply wrap.
            unchecked
            {
                int hash = (X == 0 ? 0d : X).GetHashCode();
                hash = (hash * 397) ^ (Y == 0 ? 0d : Y).GetHashCode();
                hash = (hash * 397) ^ (Z == 0 ? 0d : Z).GetHashCode();
                return hash;
            }
        }
        #endregion

        #region operators

        public static Vector operator +(Vector x, Vector y)
        {
            return new Vector(x.X + y.X, x.Y + y.Y, x.Z + y.Z);
        }

        public static Vector operator -(Vector x, Vector y)
        {
            return new Vector(x.X - y.X, x.Y - y.Y, x.Z - y.Z);
        }

        public static Vector operator *(Vector x, double mult)
        {
            return new Vector(x.X * mult, x.Y * mult, x.Z * mult);
        }

        public static Vector operator *(double mult, Vector x)
        {
            return new Vector(x.X * mult, x.Y * mult, x.Z * mult);
        }

        public static Vector operator /(Vector x, double div)
        {
            return new Vector(x.X / div, x.Y / div, x.Z / div);
        }

        /// <summary>
        /// Divides component by component; LinearlyDependent relies on this: 0/0 gives NaN and a
        /// nonzero value over 0 gives an infinity.
        /// </summary>
        public static Vector operator /(Vector x, Vector y)
        {
            return new Vector(new double[] { x.X / y.X, x.Y / y.Y, x.Z / y.Z });
        }
        public static implicit operator Point(Vector x)
        {
            return new Point(x.X, x.Y, x.Z);
        }

        public static Vector Abs(Vector vector)
        {
            return new Vector(Math.Abs(vector.X), Math.Abs(vector.Y), Math.Abs(vector.Z));
        }

        /// <summary>
        /// Right-handed cross product, e.g. {1;0;0} x {0;1;0} = {0;0;1}.
        /// </summary>
        public static Vector CrossProduct(Vector a, Vector b)
        {
            double x = (a.Y * b.Z) - (a.Z * b.Y);
            double y = (a.Z * b.X) - (a.X * b.Z);
            double z = (a.X * b.Y) - (a.Y * b.X);
            return new Vector(x, y, z);
        }

        public static double DotProduct(Vector a, Vector b)
        {
            return (a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z);
        }

        #endregion
        #region calcs

        /// <summary>
        /// Tests whether a is a scalar multiple of b through the component ratios a/b. A NaN ratio
        /// (both components zero) matches anything, and the result is true if some ratio that is
        /// not NaN and not zero equals every other ratio that is not NaN. Example: a={2;0;4},
        /// b={1;0;2} gives {2;NaN;2}, so true. a={0;1;0}, b={1;1;0} gives {0;1;NaN}, so false. A
        /// zero a is never dependent. Ratios are compared exactly, and an infinite ratio still
        /// counts as a valid factor.
        /// </summary>
        public static bool LinearlyDependent(Vector a, Vector b)
        {
            bool result = false;
            Vector division = a / b;
            if (!Double.IsNaN(division.X) && division.X != 0 && (division.Y == division.X || Double.IsNaN(division.Y)) && (division.Z == division.X || Double.IsNaN(division.Z)))
                result = true;
            if (!Double.IsNaN(division.Y) && division.Y != 0 && (division.X == division.Y || Double.IsNaN(division.X)) && (division.Z == division.Y || Double.IsNaN(division.Z)))
                result = true;
            if (!Double.IsNaN(division.Z) && division.Z != 0 && (division.X == division.Z || Double.IsNaN(division.X)) && (division.Y == division.Z || Double.IsNaN(division.Y)))
                result = true;

            return result;
        }

        /// <summary>
        /// Returns the factor k with a = k*b, or 0 when LinearlyDependent is false. The NaN slots
        /// of the ratio vector are filled with the matching ratio so that all three entries agree.
        /// Example: {2;NaN;2} becomes {2;2;2}, and the result is 2. The 0 for "not dependent" can't
        /// be told apart from a real zero factor.
        /// </summary>
        public static double LinearDependence(Vector a, Vector b)
        {
            if (!LinearlyDependent(a, b)) return 0;

            var division = a / b;
            // Holds the array of the temporary ratio vector, so the writes below change only that
            // temporary.
            var dir = division.Direction;
            if (!Double.IsNaN(division.X) && division.X != 0 && (division.Y == division.X || Double.IsNaN(division.Y)) && (division.Z == division.X || Double.IsNaN(division.Z)))
            {
                if (Double.IsNaN(division.Y)) dir[1] = dir[0];
                if (Double.IsNaN(division.Z)) dir[2] = dir[0];
            }
            if (!Double.IsNaN(division.Y) && division.Y != 0 && (division.X == division.Y || Double.IsNaN(division.X)) && (division.Z == division.Y || Double.IsNaN(division.Z)))
            {
                if (Double.IsNaN(division.X)) dir[0] = dir[1];
                if (Double.IsNaN(division.Z)) dir[2] = dir[1];
            }
            if (!Double.IsNaN(division.Z) && division.Z != 0 && (division.X == division.Z || Double.IsNaN(division.X)) && (division.Y == division.Z || Double.IsNaN(division.Y)))
            {
                if (Double.IsNaN(division.X)) dir[0] = dir[2];
                if (Double.IsNaN(division.Y)) dir[1] = dir[2];
            }
            if (dir[0] == dir[1] && dir[0] == dir[2])
                return dir[0];

            return 0;
        }

        /// <summary>
        /// Vector from center to each point, in list order.
        /// </summary>
        public static Vector[] CalcVectors(Point center, List<Point> points)
        {
            var result = new Vector[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                result[i] = new Vector(center, points[i]);
            }
            return result;
        }

        /// <summary>
        /// Same as the list overload, keeping the grid's two dimensions.
        /// </summary>
        public static Vector[,] CalcVectors(Point center, Point[,] points)
        {
            var result = new Vector[points.GetLength(0), points.GetLength(1)];
            for (int i = 0; i < points.GetLength(0); i++)
            {
                for (int j = 0; j < points.GetLength(1); j++)
                {
                    result[i, j] = new Vector(center, points[i, j]);
                }
            }
            return result;
        }

        /// <summary>
        /// Angle between the vector and +Z, going through Trigonometry.Degree; a zero vector
        /// returns 0 instead of dividing by zero.
        /// </summary>
        public double Theta
        {
            get
            {
                if (r == 0)
                    return 0;
                return Trigonometry.Degree(Math.Acos(Z / r));
            }
        }

        /// <summary>
        /// Angle in the XY plane from Atan2(-X, -Y), shifted into [0, 2π) before the degree
        /// conversion. Examples: {0;-1;z} gives 0, {-1;0;z} gives π/2 (90 degrees), and {1;0;z}
        /// gives -π/2 + 2π = 3π/2 (270 degrees).
        /// </summary>
        public double Phi
        {
            get
            {
                double phi = Math.Atan2(-X, -Y);
                if (phi < 0)
                    phi += 2 * Math.PI;
                return Trigonometry.Degree(phi);
            }
        }

        public double r
        {
            get { return Math.Sqrt(r2); }
        }

        public double Length
        {
            get { return r; }
        }

        public double r2
        {
            get { return X * X + Y * Y + Z * Z; }
        }

        public double LengthSquared
        {
            get { return r2; }
        }

        /// <summary>
        /// No zero-length guard: a zero vector gives 0/0 and thus NaN, unlike IntersectionAngleRad,
        /// which returns 0.
        /// </summary>
        public static double AngleTo(Vector a, Vector b)
        {
            return Trigonometry.Degree(Math.Acos(DotProduct(a, b) / (a.Length * b.Length)));
        }

        /// <summary>
        /// For each vector, stores 180 minus its angle to normal: a vector pointing along normal
        /// gives 180, one pointing against it gives 0, and a zero-length vector gives 180 because
        /// IntersectionAngleRad returns 0 for it.
        /// </summary>
        public static double[,] CalcAngles(Vector normal, Vector[,] vectors)
        {
            var result = new double[vectors.GetLength(0), vectors.GetLength(1)];
            for (int i = 0; i < vectors.GetLength(0); i++)
            {
                for (int j = 0; j < vectors.GetLength(1); j++)
                {
                    result[i, j] = 180 - Vector.IntersectionAngleDeg(normal, vectors[i, j]);
                }
            }
            return result;
        }

        /// <summary>
        /// Exact zero test, so rounding error makes nearly perpendicular vectors report false.
        /// </summary>
        public static bool PerpendicularTo(Vector a, Vector b)
        {
            return DotProduct(a, b) == 0;
        }

        public static Vector Min(Vector a, Vector b)
        {
            return new Vector(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        }

        public static Vector Max(Vector a, Vector b)
        {
            return new Vector(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }

        /// <summary>
        /// Returns 0 when either vector has zero length rather than producing NaN.
        /// </summary>
        public static double IntersectionAngleRad(Vector a, Vector b)
        {
            double divider = Vector.DotProduct(a, b);
            double denominator = a.Length * b.Length;
            if (denominator == 0)
                return 0;
            return Math.Acos(divider / denominator);
        }

        public static double IntersectionAngleDeg(Vector a, Vector b)
        {
            return Trigonometry.Degree(IntersectionAngleRad(a, b));
        }

        /// <summary>
        /// True for each nonzero component; a new array is built on every read.
        /// </summary>
        public bool[] ActiveDirections
        {
            get { return new bool[] { !(this[0] == 0), !(this[1] == 0), !(this[2] == 0) }; }
        }
        /// <summary>
        /// Lazy caches for HasOneDirection and OneDirectionIndex, filled on the first read of
        /// HasOneDirection.
        /// </summary>
        private bool? _hasonedirection = null;
        private short? _position = null;
        /// <summary>
        /// True when exactly one component is nonzero. It also records the index of the last
        /// nonzero component into _position, so OneDirectionIndex stays null until this is read,
        /// and it holds an index even when the count is 2 or 3. Example: {0;5;0} gives true and
        /// index 1.
        /// </summary>
        public bool HasOneDirection
        {
            get
            {
                if (!_hasonedirection.HasValue)
                {
                    int count = 0;
                    for (short i = 0; i < ActiveDirections.Length; i++)
                    {
                        if (ActiveDirections[i])
                        {
                            count++;
                            _position = i;
                        }
                    }
                    if (count == 1)
                        _hasonedirection = true;
                    else
                        _hasonedirection = false;
                }
                return _hasonedirection.Value;
            }
        }

        public short? OneDirectionIndex
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// Lazy caches for HasAZeroDirection and its two index properties.
        /// </summary>
        private bool? _hasazerodirection = null;
        private short? _zeroposition = null;
        private short? _nonzeroposition = null;
        /// <summary>
        /// Records the last zero index and the first nonzero index. Example: {0;5;0} sets the zero
        /// index to 2, the nonzero index to 1, and returns true. The flag is stored only when a
        /// zero exists, so a vector with no zero runs the scan again on every read and returns
        /// false. Both index properties stay null until this is read.
        /// </summary>
        public bool HasAZeroDirection
        {
            get
            {
                if (!_hasazerodirection.HasValue)
                {
                    short count = 0;
                    for (short i = 0; i < ActiveDirections.Length; i++)
                    {
                        if (!ActiveDirections[i])
                        {
                            count++;
                            _zeroposition = i;
                        }
                        else if (!_nonzeroposition.HasValue)
                            _nonzeroposition = i;
                    }
                    if (count > 0)
                        _hasazerodirection = true;
                }
                return _hasazerodirection.HasValue && _hasazerodirection.Value;
            }
        }

        public short? ZeroDirectionIndex
        {
            get
            {
                return _zeroposition;
            }
        }

        public short? NonZeroDirectionIndex
        {
            get
            {
                return _nonzeroposition;
            }
        }

        /// <summary>
        /// Rotates by angle degrees about a coordinate axis using the standard right-handed
        /// matrices. Example: rotating {1;0;0} by 90 about Z gives about {0;1;0}. An Axis value
        /// other than X, Y or Z keeps the identity matrix and returns an equal copy.
        /// </summary>
        public static Vector Rotate(Vector vector, Axis axis, double angle)
        {
            var rad = Math.PI / 180.00 * angle;
            //see http://en.wikipedia.org/wiki/Rotation_matrix
            double[,] rotation = { { 1, 0, 0 }, 
                { 0, 1, 0 }, 
                { 0, 0, 1 } };
            //based on http://www.euclideanspace.com/
            switch (axis)
            {
                case Axis.X: rotation = BuildRxRad(rad); break;
                case Axis.Y: rotation = BuildRyRad(rad); break;
                case Axis.Z: rotation = BuildRzRad(rad); break;
            }

            var erg = new Vector(
            vector.X * rotation[0, 0] + vector.Y * rotation[0, 1] + vector.Z * rotation[0, 2],
            vector.X * rotation[1, 0] + vector.Y * rotation[1, 1] + vector.Z * rotation[1, 2],
            vector.X * rotation[2, 0] + vector.Y * rotation[2, 1] + vector.Z * rotation[2, 2]);
            return erg;
        }

        /// <summary>
        /// Same matrix multiplication as the coordinate-axis overload, with a matrix for any axis
        /// from BuildFreeRad.
        /// </summary>
        public static Vector Rotate(Vector vector, Vector axis, double angle)
        {
            var rad = Math.PI / 180.00 * angle;
            //see http://en.wikipedia.org/wiki/Rotation_matrix
            //based on http://www.euclideanspace.com/
            double[,] rotation = { { 1, 0, 0 }, 
                { 0, 1, 0 }, 
                { 0, 0, 1 } };
            rotation = BuildFreeRad(axis, rad);

            var erg = new Vector(
            vector.X * rotation[0, 0] + vector.Y * rotation[0, 1] + vector.Z * rotation[0, 2],
            vector.X * rotation[1, 0] + vector.Y * rotation[1, 1] + vector.Z * rotation[1, 2],
            vector.X * rotation[2, 0] + vector.Y * rotation[2, 1] + vector.Z * rotation[2, 2]);
            return erg;
        }

        /// <summary>
        /// Axis-angle rotation matrix, R = cos·I + sin·[u]× + (1-cos)·u·uᵀ, for the unit axis u.
        /// Because the axis length is compared exactly with 1, a nearly unit axis is normalized
        /// again, and a zero axis yields NaN entries.
        /// </summary>
        private static double[,] BuildFreeRad(Vector axis, double rad)
        {
            Vector u = axis;
            if (axis.Length != 1)
                u = axis.Normalize();
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);

            double[,] rotation = {{(u[0]*u[0]*(1-cos))+   cos, u[0]*u[1]*(1-cos)-u[2]*sin, u[0]*u[2]*(1-cos)+u[1]*sin},
                                 {u[0]*u[1]*(1-cos)+u[2]*sin, (u[1]*u[1]*(1-cos))+   cos, u[1]*u[2]*(1-cos)-u[0]*sin},
                                 {u[2]*u[0]*(1-cos)-u[1]*sin, u[2]*u[1]*(1-cos)+u[0]*sin, (u[2]*u[2]*(1-cos))+   cos}};
            return rotation;
        }

        private static double[,] BuildRxRad(double rad)
        {
            double[,] rotation = { { 1, 0, 0 }, 
                { 0, Math.Cos(rad), -Math.Sin(rad) }, 
                { 0, Math.Sin(rad), Math.Cos(rad) } };
            return rotation;
        }

        private static double[,] BuildRyRad(double rad)
        {
            double[,] rotation = { { Math.Cos(rad), 0, Math.Sin(rad) }, 
                { 0, 1, 0 }, 
                { -Math.Sin(rad), 0, Math.Cos(rad) } };
            return rotation;
        }

        private static double[,] BuildRzRad(double rad)
        {
            double[,] rotation = { { Math.Cos(rad), -Math.Sin(rad), 0 }, 
                { Math.Sin(rad), Math.Cos(rad), 0 }, 
                { 0, 0, 1 } };
            return rotation;
        }

        public static Vector RotateX(Vector vector, double angle)
        {
            return Rotate(vector, Axis.X, angle);
        }

        public static Vector RotateY(Vector vector, double angle)
        {
            return Rotate(vector, Axis.Y, angle);
        }

        public static Vector RotateZ(Vector vector, double angle)
        {
            return Rotate(vector, Axis.Z, angle);
        }

        /// <summary>
        /// Scales the vector to the given length. A zero vector gives length/0 = infinity, then
        /// 0·infinity = NaN in each component.
        /// </summary>
        public Vector Normalize(double length = 1)
        {
            double lengthV = this.Length;
            double rlength = length / lengthV;
            return this * rlength;
        }

        /// <summary>
        /// Same as Normalize() with length 1, computed by division; a zero vector gives NaN
        /// components.
        /// </summary>
        public Vector Normalized
        {
            get
            {
                return this / Length;
            }
        }

        #endregion

        /// <summary>
        /// Uses the invariant culture and ';' separators, so {1.5;0;-2} prints the same in every
        /// locale.
        /// </summary>
        public override string ToString()
        {
            return "{" + X.ToString(CultureInfo.InvariantCulture) + ";" + Y.ToString(CultureInfo.InvariantCulture) + ";" + Z.ToString(CultureInfo.InvariantCulture) + "}";
        }

        /// <summary>
        /// Returns the index in {0,1,2} that is neither argument, e.g. (0,2) gives 1. Equal
        /// arguments return 0. Any other pair calls Debugger.Break and then returns 0.
        /// </summary>
        internal static int GetFreeIndex(int index1, int index2)
        {
            //this function is valid for 3 entries
            if (index1 == index2) return 0;
            if (index1 == 0 && index2 == 1) return 2;
            if (index1 == 1 && index2 == 0) return 2;
            if (index1 == 0 && index2 == 2) return 1;
            if (index1 == 2 && index2 == 0) return 1;
            if (index1 == 1 && index2 == 2) return 0;
            if (index1 == 2 && index2 == 1) return 0;
            System.Diagnostics.Debugger.Break();
            return 0;
        }
    }
}
