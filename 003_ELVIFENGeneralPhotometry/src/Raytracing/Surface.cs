/*
 * Models a flat patch in 3D space given by three or four points and converts it between point,
 * parametric (origin plus u and v), normal and coordinate (a·x + b·y + c·z = d) forms. Each
 * constructor except the parameterless one ends by assigning Points, whose setter records the
 * bounding box. The edge vectors u and v, the normal and the derived forms are computed from the
 * first three points on first read and then cached. Plane containment, ray hits mapped back to (a,
 * b) along u and v, and the raster grids obtained from RasterCalculation all build on those cached
 * values.
 */
using ELVIFEN.Tools.Math;
using Plane = MathNet.Spatial.Euclidean.Plane;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
	/// <summary>
	/// An instance is only usable after a constructor other than the parameterless one, since
	/// Points stays null there and the derived properties read it.
	/// </summary>
	public class Surface
	{
		#region Properties

		List<Point> _points;
		public List<Point> Points
		{
			get { return _points; }
			// Setting an empty list keeps the earlier bounds, which are zero and null on a fresh
			// instance; a null list throws on Count.
			private set
			{
				_points = value;
				if (_points.Count > 0)
				{
					// Seeding with the first point means Vector.Min and Vector.Max only ever
					// compare real points, while the per-axis doubles start from the extreme
					// double values instead.
					Vector min = (Vector)_points[0];
					Vector max = (Vector)_points[0];

					double xmin = double.MaxValue;
					double ymin = double.MaxValue;
					double zmin = double.MaxValue;
					double xmax = double.MinValue;
					double ymax = double.MinValue;
					double zmax = double.MinValue;
					foreach (Point p in _points)
					{
						min = Vector.Min((Vector)p, min);
						max = Vector.Max((Vector)p, max);
						xmin = Math.Min(xmin, p.X);
						ymin = Math.Min(ymin, p.Y);
						zmin = Math.Min(zmin, p.Z);
						xmax = Math.Max(xmax, p.X);
						ymax = Math.Max(ymax, p.Y);
						zmax = Math.Max(zmax, p.Z);
					}
					MinVector = min;
					MaxVector = max;

					XMin = xmin;
					YMin = ymin;
					ZMin = zmin;

					XMax = xmax;
					YMax = ymax;
					ZMax = zmax;
				}
			}
		}

		public double Reflectance
		{
			get { return _reflectance; }
			set
			{
				// Values outside 0..1 are dropped without an error, leaving the previous value,
				// initially 1.
				if ((0 <= value) && (value <= 1))
				{
					_reflectance = value;
				}
			}
		}

		/// <summary>
		/// Returns origin + u_fraction·u + v_fraction·v from ParameterForm; with singledirection
		/// false both fractions are shifted by 0.5, so (0, 0) then gives the parallelogram's
		/// centre, like Center does.
		/// </summary>
		public Vector GetVector(double u_fraction, double v_fraction, bool singledirection = true)
		{
			if (singledirection == true)
			{
				return ParameterForm[0] + u_fraction * ParameterForm[1] + v_fraction * ParameterForm[2];
			}
			else
			{
				return ParameterForm[0] + (u_fraction + 0.5) * ParameterForm[1] + (v_fraction + 0.5) * ParameterForm[2];
			}
		}

		public Vector MinVector
		{
			get { return _minvector; }
			private set { _minvector = value; }
		}

		public Vector MaxVector
		{
			get { return _maxvector; }
			private set { _maxvector = value; }
		}

		public double XMin
		{
			get { return _xMin; }
			private set { _xMin = value; }
		}

		public double YMin
		{
			get { return _yMin; }
			private set { _yMin = value; }
		}

		public double ZMin
		{
			get { return _zMin; }
			private set { _zMin = value; }
		}

		public double XMax
		{
			get { return _xMax; }
			private set { _xMax = value; }
		}

		public double YMax
		{
			get { return _yMax; }
			private set { _yMax = value; }
		}

		public double ZMax
		{
			get { return _zMax; }
			private set { _zMax = value; }
		}

		#endregion Properties

		#region Declarations

		private Vector _minvector;

		private Vector _maxvector;

		private double _xMin;

		private double _yMin;

		private double _zMin;

		private double _xMax;

		private double _yMax;

		private double _zMax;

		private string _name;

		/// <summary>
		/// Raster caches, each filled on the first read of its property below and never cleared.
		/// </summary>
		private Point[,] _din12464raster;

		private Point[,] _liTG35Raster;

		private Point[,] _liTG35RasterFine;

		private double _area;

		private double _reflectance = 1;

		public static double[,] CoordinateSystem = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
		#endregion Declarations

		#region Constructors

		public Surface()
		{
		}
		/// <summary>
		/// The three points become the origin, the end of u and the end of v; u and v are derived
		/// from them on first read.
		/// </summary>
		public Surface(Point point0, Point point1, Point point2)
			: this()
		{
			List<Point> pts = new List<Point>();
			pts.Add(point0);
			pts.Add(point1);
			pts.Add(point2);
			Points = pts;
		}

		public Surface(Point point0, Point point1, Point point2, Point point3)
			: this()
		{
			// u and v go through the private setters before Points is assigned, so the lazy
			// getters never replace them with Points[0]→Points[1] and Points[0]→Points[2].
			this.u = new Vector(point0, point1);
			this.v = new Vector(point0, point2);
			Vector vector = new Vector(point0, point3);
			// For rectangle corners (0,0,0), (1,0,0), (1,1,0), (0,1,0), the edge to point2 is the
			// diagonal (1,1,0) while the edge to point3, (0,1,0), is perpendicular to u and so
			// becomes v.
			if (Vector.PerpendicularTo(this.u, vector))
			{
				this.v = vector;
			}
			// If u and v are still parallel, point0→point3 is tried; when that is parallel too,
			// Debugger.Break is called and construction goes on with the parallel pair.
			if (Vector.LinearlyDependent(this.u, this.v))
			{
				this.v = new Vector(point0, point3);
				if (Vector.LinearlyDependent(this.u, this.v))
				{
					Debugger.Break();
				}
			}
			List<Point> pts = new List<Point>();
			pts.Add(point0);
			pts.Add(point1);
			pts.Add(point2);
			pts.Add(point3);
			Points = pts;
		}

		public Surface(Point point0, Point point1, Point point2, Point point3, string name)
			: this(point0, point1, point2, point3)
		{
			Name = name;
		}

		/// <summary>
		/// Axis-aligned rectangle in the plane z = origin.Z, with width along x and length along y.
		/// </summary>
		public Surface(Point origin, double width, double length)
			: this(origin, origin + new Vector(width, 0, 0), origin + new Vector(0, length, 0))
		{
		}

		/// <summary>
		/// The coordinate form is converted with normalizeuv false, so the origin is (0, 0, d / c)
		/// and c must be nonzero for finite points.
		/// </summary>
		public Surface(double a, double b, double c, double d)
		{
			var parameterform = Surface.CoordinateFormToParametricForm(new double[] { a, b, c, d });
			Point origin = (Point)parameterform[0];
			Vector u = parameterform[1];
			Vector v = parameterform[2];
			List<Point> pts = new List<Point>();
			pts.Add(origin);
			pts.Add(origin + u);
			pts.Add(origin + v);
			Points = pts;
		}

		public Surface(Vector origin, Vector u, Vector v)
			: this((Point)origin, (Point)origin + u, (Point)origin + v)
		{
		}

		public Surface(Point origin, Vector u, Vector v)
			: this(origin, origin + u, origin + v)
		{
		}

		/// <summary>
		/// The points are the returned origin plus the ends of its u and v, so the edges keep
		/// whatever lengths NormalFormToParametricForm gives.
		/// </summary>
		public Surface(Vector origin, Vector normalvector)
		{
			Vector[] normalform = { normalvector, origin };
			// Any exception, such as from an oblique normal that NormalFormToParametricForm gives
			// no u and v for, is raised here rather than leaving Points unset.
			try
			{
				Vector[] paramform = Surface.NormalFormToParametricForm(normalform);
				List<Point> pts = new List<Point>();
				pts.Add((Point)paramform[0]);
				pts.Add((Point)(paramform[0] + paramform[1]));
				pts.Add((Point)(paramform[0] + paramform[2]));
				Points = pts;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// With both_directions the patch is width × height centred on origin along the normalized
		/// u and v; otherwise origin is a corner and the edges are width / 2 and height / 2 long.
		/// Example: width 4, height 2 centred gives origin − 2û − v̂, origin + 2û − v̂ and origin −
		/// 2û + v̂.
		/// </summary>
		public Surface(Vector origin, Vector normalvector, double width, double height, bool both_directions = true)
		{
			Vector[] normalform = { normalvector, origin };
			try
			{
				Vector[] paramform = Surface.NormalFormToParametricForm(normalform);
				List<Point> pts = new List<Point>();
				if (both_directions)
				{
					var xdir = (width / 2) * paramform[1].Normalize();
					var ydir = (height / 2) * paramform[2].Normalize();
					var orig = origin - xdir - ydir;
					pts.Add((Point)orig);
					pts.Add((Point)orig + 2 * xdir);
					pts.Add((Point)orig + 2 * ydir);
				}
				else
				{
					pts.Add((Point)origin);
					pts.Add((Point)origin + width / 2 * paramform[1].Normalize());
					pts.Add((Point)origin + height / 2 * paramform[2].Normalize());
				}

				Points = pts;
			}
			catch (Exception)
			{
				throw;
			}
		}

		#endregion Constructors

		/// <summary>
		/// normalform[0] is the normal and normalform[1] a point on the plane; d is their dot
		/// product, so normal (0, 0, 1) with point (3, 4, 5) gives (0, 0, 1, 5).
		/// </summary>
		public static double[] NormalFormToCoordinateForm(Vector[] normalform)
		{
			var normalvector = normalform[0];
			var pointonsurface = normalform[1];

			var a = (double)normalvector[0];
			var b = (double)normalvector[1];
			var c = (double)normalvector[2];
			var d = Vector.DotProduct(normalvector, pointonsurface);

			double[] coordinateform = { a, b, c, d };
			return coordinateform;
		}

		/// <summary>
		/// Always divides by c, so c must be nonzero. u = (c, 0, −a) and v = (0, c, −b) have zero
		/// dot product with (a, b, c), so they lie in the plane; normalizeuv divides them by c.
		/// Example: z = 2 is (0, 0, 1, 2) and gives origin (0, 0, 2), u (1, 0, 0), v (0, 1, 0).
		/// </summary>
		public static Vector[] CoordinateFormToParametricForm(double[] coordinateform, bool normalizeuv = false)
		{
			double a = coordinateform[0];
			double b = coordinateform[1];
			double c = coordinateform[2];
			double d = coordinateform[3];

			int areAre0 = 2;
			double fix = coordinateform[areAre0];

			Point origin = new Point(0, 0, d / fix);

			Vector u = new Vector();
			if (normalizeuv)
			{
				u = new Vector((c) / fix, 0, (-a) / fix);
			}
			else
			{
				u = new Vector((c), 0, (-a));
			}

			Vector v = new Vector();
			if (normalizeuv)
			{
				v = new Vector(0, (c) / fix, (-b) / fix);
			}
			else
			{
				v = new Vector(0, (c), (-b));
			}

			return new Vector[] { (Vector)origin, u, v };
		}

		/// <summary>
		/// Returns { point, u, v }. With a normal that HasOneDirection, u and v come from
		/// Vector(index, Dimensions) for the first and second indices other than OneDirectionIndex,
		/// and further indices are skipped. If neither case applies, u and v are returned as null.
		/// </summary>
		public static Vector[] NormalFormToParametricForm(Vector[] normalform)
		{
			Vector normalvector = normalform[0];
			Vector pointonsurface = normalform[1];

			Vector u = null;
			Vector v = null;
			if (normalvector.HasOneDirection)
			{
				var index = normalvector.OneDirectionIndex.Value;
				for (int count = 0; count < normalvector.Dimensions; count++)
				{
					if (count != index)
					{
						if (u == null)
						{
							u = new Vector(count, (int)normalvector.Dimensions);
						}
						else
						{
							if (v == null)
							{
								v = new Vector(count, (int)normalvector.Dimensions);
							}
						}
					}
				}
			}
			else if (normalvector.HasAZeroDirection)
			{
				// The unit axis at ZeroDirectionIndex spans one direction, and its cross product
				// with the normal, perpendicular to the normal, spans the other.
				var guessOne = new Vector();
				var index = normalvector.ZeroDirectionIndex.Value;
				var Null = new double[] { 0, 0, 0 };
				Null[index] = 1;
				guessOne = new Vector(Null);
				// For index 2 the axis becomes v and axis × normal becomes u; for index 0 or 1 the
				// axis is u and normal × axis is v.
				if (index > 1)
				{
					var temp = Vector.CrossProduct(guessOne, normalvector);
					v = guessOne;
					u = temp;
				}
				else
				{
					var temp = Vector.CrossProduct(normalvector, guessOne);
					u = guessOne;
					v = temp;
				}
			}

			return new Vector[] { pointonsurface, u, v };
		}
		#region Vectors
		public Vector Origin
		{
			get { return (Vector)Points[0]; }
		}
		public Vector Center
		{
			get { return GetVector(0.5, 0.5); }
		}

		Vector _u;
		/// <summary>
		/// Cached on first read as Points[0]→Points[1] unless the four-point constructor preset it.
		/// </summary>
		public Vector u
		{
			get
			{
				if (_u == null)
				{
					_u = new Vector((Point)Origin, Points[1]);
				}
				return _u;
			}
			private set { _u = value; }
		}
		Vector _v;
		/// <summary>
		/// Cached on first read as Points[0]→Points[2] unless the four-point constructor preset it,
		/// possibly to Points[0]→Points[3].
		/// </summary>
		public Vector v
		{
			get
			{
				if (_v == null)
				{
					_v = new Vector((Point)Origin, Points[2]);
				}
				return _v;
			}
			private set { _v = value; }
		}

		/// <summary>
		/// Returns the extents along u and v, or null when the count is not 3 or 4, when an edge
		/// from Points[0] is not parallel to the stored u or v, or when anything throws. For the
		/// four-point rectangle example, the diagonal edge to Points[2] is not parallel to v and
		/// the result is null.
		/// </summary>
		public double[] TryGetWidthLength()
		{
			double[] widthOrHeigth = null;
			try
			{
				if (Points.Count == 3)
				{
					Vector u = new Vector(Points[0], Points[1]) { };
					Vector v = new Vector(Points[0], Points[2]) { };

					if (Vector.LinearlyDependent(u, this.u))
					{
						// The LinearDependence value is scaled by the stored u's length unless
						// that length is exactly 1; the same applies for v below.
						double spanU = Vector.LinearDependence(u, this.u);

						if (this.u.Length != 1)
						{
							spanU *= this.u.Length;
						}

						if (Vector.LinearlyDependent(v, this.v))
						{
							double spanV = Vector.LinearDependence(v, this.v);

							if (this.v.Length != 1)
							{
								spanV *= this.v.Length;
							}

							widthOrHeigth = new double[] { spanU, spanV };
						}
					}
				}
				else if (Points.Count == 4)
				{
					Vector u = new Vector(Points[0], Points[1]) { };
					Vector v = new Vector(Points[0], Points[2]) { };

					if (Vector.LinearlyDependent(u, this.u))
					{
						double spanU = Vector.LinearDependence(u, this.u);

						if (this.u.Length != 1)
						{
							spanU *= this.u.Length;
						}

						if (Vector.LinearlyDependent(v, this.v))
						{
							double spanV = Vector.LinearDependence(v, this.v);

							if (this.v.Length != 1)
							{
								spanV *= this.v.Length;
							}

							widthOrHeigth = new double[] { spanU, spanV };
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return widthOrHeigth;
		}
		#endregion Vectors

		#region Hesse norm Form ($0=Ax+By+Cz-D)
		/// <summary>
		/// Caches for the forms below; each is filled on first read and never cleared.
		/// </summary>
		Vector[] _normalform;
		Vector _normal;
		Vector[] _parameterform;

		double[] _coordinateform;
		/// <summary>
		/// Holds (n.X, n.Y, n.Z, d) with d = n · origin, where n is the unnormalized Normal.
		/// </summary>
		public double[] CoordinateForm
		{
			get
			{
				if (_coordinateform == null)
				{
					var normalform = NormalForm;
					var d = Vector.DotProduct(normalform[0], normalform[1]);

					_coordinateform = new double[] { normalform[0].X, normalform[0].Y, normalform[0].Z, d };
				}
				return _coordinateform;
			}
		}

		public Vector[] NormalForm
		{
			get
			{
				if (_normalform == null)
				{
					_normalform = new Vector[] { Normal, ParameterForm[0] };
				}
				return _normalform;
			}
		}
		/// <summary>
		/// u × v without normalizing, so u (2,0,0) and v (0,3,0) give (0,0,6). Setting it after
		/// NormalForm or CoordinateForm were read leaves those caches on the old normal, so it must
		/// be set before the first read.
		/// </summary>
		public Vector Normal
		{
			get
			{
				if (_normal == null)
				{
					var vector = Vector.CrossProduct(this.u, this.v);
					_normal = vector;
				}
				return _normal;
			}
			set { _normal = value; }
		}

		/// <summary>
		/// { Origin, u, v }, read by GetVector, Center and CalcParameterPoint.
		/// </summary>
		public Vector[] ParameterForm
		{
			get
			{
				if (_parameterform == null)
				{
					_parameterform = new Vector[] { Origin, u, v };
				}
				return _parameterform;
			}
		}
		#endregion Hesse norm Form ($0=Ax+By+Cz-D)

		#region Name
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		#endregion Name

		#region Contains
		/// <summary>
		/// Because the normal is not normalized, the 1e-6 bound applies to |n|·distance: with |n| =
		/// 100 a point must lie within 1e-8 of the plane. A point outside calls Debugger.Break
		/// before returning false.
		/// </summary>
		internal bool Contains(Point point)
		{
			bool back = false;
			if (Double.IsNaN(point.X)) { return false; }
			if (Double.IsNaN(point.Y)) { return false; }
			if (Double.IsNaN(point.Z)) { return false; }


			// The residual is taken as an absolute value, so only points within the tolerance on
			// either side of the plane pass.
			if (Math.Abs(CoordinateForm[0] * point.X + CoordinateForm[1] * point.Y + CoordinateForm[2] * point.Z - CoordinateForm[3]) < Math.Pow(10, -6))
			{
				back = true;
			}
			else
			{
				Debugger.Break();
			}
			return back;
		}
		#endregion Contains

		/// <summary>
		/// Returns Name, which is null unless a name was given or set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		public enum FaceDirections { Bottom = 0, Top = 1, North = 2, East = 3, South = 4, West = 5 };
		/// <summary>
		/// Enum.GetNames lists names in order of value, so names[k] names value k; matching is
		/// exact and case-sensitive. An unknown name calls Debugger.Break and falls back to Bottom.
		/// </summary>
		public static FaceDirections GetFaceDirection(string name)
		{
			string[] names = Enum.GetNames(typeof(FaceDirections));
			int index = -1;
			if (names[0] == name)
			{
				index = 0;
			}
			else if (names[1] == name)
			{
				index = 1;
			}
			else if (names[2] == name)
			{
				index = 2;
			}
			else if (names[3] == name)
			{
				index = 3;
			}
			else if (names[4] == name)
			{
				index = 4;
			}
			else if (names[5] == name)
			{
				index = 5;
			}

			if (0 <= index)
			{
				return (FaceDirections)index;
			}
			else
			{
				Debugger.Break();
				return FaceDirections.Bottom;
			}
		}

		/// <summary>
		/// Casts a Ray from p along Vector.Null − Normal; no hit (Point.Infinity) gives
		/// Vector.Null. Otherwise the hit is mapped to (a, b) along u and v, and the third
		/// component is the out value of IntersectWith divided by the normal's length.
		/// </summary>
		public Vector GetPointToFace(Point p)
		{
			var to = Vector.Null - Normal;
			Ray r = new Ray(p, to);
			double index = 0;
			var schnittpunkt = r.IntersectWith(this, out index, true);

			if (schnittpunkt == Point.Infinity)
			{
				return Vector.Null;
			}

			double[] UV = GetUVfromPointInFace(schnittpunkt);

			return new Vector(UV[0], UV[1], index / Normal.Length);
		}

		/// <summary>
		/// Solves hit − Origin = a·u + b·v. The general formulas divide two component equations by
		/// u's (or v's) components and subtract to eliminate one unknown, trying x and z, then y
		/// and z, for b when the result is infinite or NaN. With u (2,0,0), v (0,3,0) and offset
		/// (1, 1.5, 0) every pair gives NaN, which the branches below replace.
		/// </summary>
		public double[] GetUVfromPointInFace(Point schnittpunkt)
		{
			double a = 0;
			double b = 0;
			var vectorToOrigin = new Vector((Point)this.Origin, schnittpunkt);

			b = (((vectorToOrigin[0] / u[0]) - (vectorToOrigin[1] / u[1])) / ((v[0] / u[0]) - (v[1] / u[1])));
			if (Double.IsInfinity(b) || Double.IsNaN(b))
			{
				b = (((vectorToOrigin[0] / u[0]) - (vectorToOrigin[2] / u[2])) / ((v[0] / u[0]) - (v[2] / u[2])));// b in z
			}

			if (Double.IsInfinity(b) || Double.IsNaN(b))
			{
				b = (((vectorToOrigin[1] / u[1]) - (vectorToOrigin[2] / u[2])) / ((v[1] / u[1]) - (v[2] / u[2])));// b in z
			}

			a = (((vectorToOrigin[0] / v[0]) - (vectorToOrigin[1] / v[1])) / ((u[0] / v[0]) - (u[1] / v[1])));

			// If u's OneDirectionIndex is 0 and v's is 1, the example gives a = 1 / 2 = 0.5 and b
			// = 1.5 / 3 = 0.5.
			if (u.HasOneDirection)
			{
				var dirD = (int)(u.OneDirectionIndex.Value);
				a = ((vectorToOrigin[dirD]) / u[dirD]);

				if (v.HasOneDirection)
				{
					var z = (int)(v.OneDirectionIndex);
					b = ((vectorToOrigin[z]) / v[z]);
				}
				else if (v.HasAZeroDirection)
				{
					var NzD = (int)(v.NonZeroDirectionIndex);
					b = ((vectorToOrigin[NzD]) / v[NzD]);
					a = (((vectorToOrigin[NzD]) - (vectorToOrigin[dirD])) / u[dirD]);
				}
			}
			else if (u.HasAZeroDirection)
			{
				var dirD = (int)(u.NonZeroDirectionIndex);
				a = ((vectorToOrigin[dirD]) / u[dirD]);

				if (v.HasOneDirection)
				{
					var z = (int)(v.OneDirectionIndex);
					if (((int)(v.OneDirectionIndex) != (int)(u.ZeroDirectionIndex)))
					{
						a = ((vectorToOrigin[z]) / v[z]);
						b = (((vectorToOrigin[z]) - (vectorToOrigin[dirD])) / u[dirD]);
					}
					else
					{
						b = ((vectorToOrigin[(int)(v.OneDirectionIndex)]) / v[(int)(v.OneDirectionIndex)]);
					}
				}
				else if (v.HasAZeroDirection)
				{
					var j = (int)(v.NonZeroDirectionIndex);
					if (j == dirD)
					{
						j = Vector.GetFreeIndex(dirD, (int)(v.ZeroDirectionIndex));
					}
					b = ((vectorToOrigin[j]) / v[j]);
				}
			}
			else
			{
				// Neither special case for u: b is recomputed from the x and y equations and
				// replaced when v has a special direction.
				b = ((((vectorToOrigin[0] / u[0]) - (vectorToOrigin[1] / u[1]))) / ((v[0] / u[0]) - (v[1] / u[1])));
				// b in z
				if (v.HasOneDirection)
				{
					var z = (int)v.OneDirectionIndex;
					// a is read from component (z + 1) % 3, e.g. x when z is 2, and b then from
					// component z after removing a·u[z].
					a = ((vectorToOrigin[(z + 1) % 3]) / u[(z + 1) % 3]);
					b = ((vectorToOrigin[z] - a * u[z]) / v[z]);
				}
				else if (v.HasAZeroDirection)
				{
					a = ((vectorToOrigin[(int)v.NonZeroDirectionIndex]) / v[(int)v.NonZeroDirectionIndex]);
				}
			}

			return new double[] { a, b };
		}

		private bool IsValid(double value)
		{
			if (Double.IsInfinity(value) || Double.IsNaN(value))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Corners follow point order: Points[0] bottom left, Points[1] bottom right, Points[2] top
		/// left; missing points give Vector.Null.
		/// </summary>
		public Vector TopLeft()
		{
			if (Points.Count > 2)
			{
				return (Vector)Points[2];
			}
			else
			{
				return Vector.Null;
			}
		}

		/// <summary>
		/// Without a fourth point the corner is Origin + u + v, the parallelogram's far corner.
		/// </summary>
		public Vector TopRight()
		{
			if (Points.Count == 4)
			{
				return (Vector)Points[3];
			}
			else
			{
				TryGetWidthLength();
				return GetVector(1, 1);
			}
		}

		public Vector BottomLeft()
		{
			if (Points.Count > 0)
			{
				return (Vector)Points[0];
			}
			else
			{
				return Vector.Null;
			}
		}

		public Vector BottomRight()
		{
			if (Points.Count > 1)
			{
				return (Vector)Points[1];
			}
			else
			{
				return Vector.Null;
			}
		}

		#region Surface Irradiance from points

		/// <summary>
		/// Computed once by RasterCalculation on first read and then cached.
		/// </summary>
		public Point[,] DIN12464Raster
		{
			get
			{
				if (_din12464raster == null)
				{
					_din12464raster = RasterCalculation.Calc12464Raster(this, null);
				}
				return _din12464raster;
			}
		}

		/// <summary>
		/// Flattens the raster row by row and passes every point to Point.CalcMinMax; unlike the
		/// raster itself, this is recomputed on each read.
		/// </summary>
		public double[] DIN12464RasterLimits
		{
			get
			{
				List<Point> points = new List<Point>();
				for (int i = 0; i < DIN12464Raster.GetLength(0); i++)
				{
					for (int j = 0; j < DIN12464Raster.GetLength(1); j++)
					{
						points.Add(DIN12464Raster[i, j]);
					}
				}
				return Point.CalcMinMax(points);
			}
		}

		public Point[,] LiTG35Raster
		{
			get
			{
				if (_liTG35Raster == null)
				{
					_liTG35Raster = RasterCalculation.CalcLiTGRaster(this, null);
				}

				return _liTG35Raster;
			}
		}

		/// <summary>
		/// Built with the argument 100 and cached apart from LiTG35Raster, so the two grids never
		/// share a result.
		/// </summary>
		public Point[,] LiTG35RasterFine
		{
			get
			{
				if (_liTG35RasterFine == null)
				{
					_liTG35RasterFine = RasterCalculation.CalcLiTGRaster(this, new object[]{ 100 });
				}
				return _liTG35RasterFine;
			}
		}
		#endregion Surface Irradiance from points

		/// <summary>
		/// Zero marks "not computed", so a zero-length u or v recomputes on each read. The product
		/// of lengths equals the parallelogram's area when u and v are perpendicular; lengths 3 and
		/// 4 give 12.
		/// </summary>
		public double Area
		{
			get
			{
				if (_area == 0)
				{
					_area = u.Length * v.Length;
				}
				return _area;
			}
		}

		/// <summary>
		/// With four or more points the result is the point at absolute y on the ray joining the
		/// points at absolute x on edges 0→1 and 2→3. Otherwise r comes from x and u.X and s from y
		/// and v.Y, which must be nonzero, and only Z is taken from the parameter point. Example:
		/// origin (0,0,1), u (2,0,1), v (0,4,0), x 1, y 2 give r = s = 0.5 and (1, 2, 1.5).
		/// </summary>
		public Point BilinearInterpolation(double x, double y)
		{
			Point schnittpunkt = new Point(x, y, 0);
			if (Points.Count > 3)
			{
				Ray edge01 = new Ray(Points[0], Points[1]);
				Ray edge23 = new Ray(Points[2], Points[3]);
				var pointOnEdge01 = edge01.GetPointAbsX(x);
				var pointOnEdge23 = edge23.GetPointAbsX(x);
				var r = new Ray(pointOnEdge01, pointOnEdge23);
				schnittpunkt = r.GetPointAbsY(y);
			}
			else
			{
				var parameterform = ParameterForm;
				double r = (x - parameterform[0].X) / parameterform[1].X;
				double s = (y - parameterform[0].Y) / parameterform[2].Y;
				var parameterPoint = CalcParameterPoint(r, s);

				schnittpunkt = new Point(x, y, parameterPoint.Z);
			}
			return schnittpunkt;
		}

		/// <summary>
		/// Gives the same point as GetVector(r, s) with its default singledirection.
		/// </summary>
		private Vector CalcParameterPoint(double r, double s)
		{
			return ParameterForm[0] + r * ParameterForm[1] + s * ParameterForm[2];
		}
	}
}
