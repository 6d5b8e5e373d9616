using ELVIFEN.Mathnet;
using log4net;
using MathNet.Numerics.Statistics;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;



namespace ELVIFEN.OpenCVSharp
{
    public static class PointExtensions
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static double[,] last_cameraMatrix;
        public static InputArray last_cammatrix;
        public static double[] last_distortionMatrix;
        public static InputArray last_distortionmatrix;

        private static bool SaveImages
        {
            get { return Log.Logger.IsEnabledFor(log4net.Core.Level.Debug); }
        }

        private static bool BuildDebugStrings
        {
            get { return Log.Logger.IsEnabledFor(log4net.Core.Level.Debug); }
        }

        public static IEnumerable<Point> EnsureRange(this IEnumerable<Point> source, double width, double height)
        {
            Point[] result = new Point[source.Count()];
            for (int i = 0; i < source.Count(); i++)
            {
                result[i] = new Point(Math.Max(0, Math.Min(source.ElementAt(i).X, width)), Math.Max(0, Math.Min(source.ElementAt(i).Y, height)));                
            }
            return result;
        }

        public static IEnumerable<Point2f> EnsureRange(this IEnumerable<Point2f> source, double width, double height)
        {
            Point2f[] result = new Point2f[source.Count()];
            for (int i = 0; i < source.Count(); i++)
            {
                result[i] = new Point2f((float)Math.Max(0, Math.Min(source.ElementAt(i).X, width)), (float)Math.Max(0, Math.Min(source.ElementAt(i).Y, height)));
            }
            return result;
        }

        public static IEnumerable<Point2d> EnsureRange(this IEnumerable<Point2d> source, double width, double height)
        {
            Point2d[] result = new Point2d[source.Count()];
            for (int i = 0; i < source.Count(); i++)
            {
                result[i] = new Point2d(Math.Max(0, Math.Min(source.ElementAt(i).X, width)), Math.Max(0, Math.Min(source.ElementAt(i).Y, height)));
            }
            return result;
        }

        public static List<Point> PointsFromTuples(List<Tuple<int,int>> points)
        {
            List<Point> result = new List<Point>();
            for (int i = 0; i < points.Count; i++)
            {
                result.Add(new Point(points[i].Item1, points[i].Item2));
            }
            if (!((result.Last().X == result.First().X) && (result.Last().Y == result.First().Y)))
            {
                result.Add(result.First());
            }            
            return result;
        }

        public static Vec2d VectorTo(this Point2d p1, Point2d p2)
        {
            return new Vec2d(p2.X - p1.X, p2.Y - p1.Y);
        }

        public static Point ToPoint(this Point2f point, int shift = 0)
        {
            if (shift == 0)
                return new Point((int)point.X, (int)point.Y);
            double factor = Math.Pow(2, -shift);
            double newx = point.X / factor;
            double newy = point.Y / factor;
            Point ret = new Point(newx, newy);
            return ret;
        }

        public static IEnumerable<Point> ToPoint(this IEnumerable<Point2f> points)
        {
            Point[] result = new Point[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint(points.ElementAt(i));
            }
            return result;
        }

        public static Point ToPoint(this Point2d point, int shift = 0)
        {
            if (shift == 0)
                return new Point(point.X, point.Y);
            double factor = Math.Pow(2, -shift);
            double newx = point.X / factor;
            double newy = point.Y / factor;
            Point ret = new Point(newx, newy);
            return ret;
        }

        public static IEnumerable<Point> ToPoint(this IEnumerable<Point2d> points, int shift = 0)
        {
            Point[] result = new Point[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint(points.ElementAt(i),shift);
            }
            return result;
        }

        public static Point2f ToPoint2f(this Point2d point)
        {
            return new Point2f((float)point.X,(float)point.Y);
        }

        public static IEnumerable<Point2f> ToPoint2f(this IEnumerable<Point2d> points)
        {
            Point2f[] result = new Point2f[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint2f(points.ElementAt(i));
            }
            return result;
        }        

        public static Point2f[,] ToPoint2f(this Point2d[,] points)
        {
            Point2f[,] result = new Point2f[points.GetLength(0), points.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = ToPoint2f(points[i, j]);
                }
            }
            return result;
        }

        public static Point3f[,] ToPoint3f(this Point3d[,] points)
        {
            Point3f[,] result = new Point3f[points.GetLength(0), points.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = ToPoint3f(points[i, j]);
                }
            }
            return result;
        }

        public static Point3d[,] ToPoint3d(this Point3f[,] points)
        {
            Point3d[,] result = new Point3d[points.GetLength(0), points.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = ToPoint3d(points[i, j]);
                }
            }
            return result;
        }

        public static Point3f ToPoint3f(this Point3d point)
        {
            return new Point3f((float)point.X,(float)point.Y,(float)point.Z);
        }

        public static Point2f ToPoint2f(this Point point)
        {
            return new Point2f((float)point.X,(float)point.Y);
        }

        public static IEnumerable<Point2f> ToPoint2f(this IEnumerable<Point> points)
        {
            Point2f[] result = new Point2f[points.Count()];
            for (int i = 0; i < result.Count(); i++)
            {
                result[i] = ToPoint2f(points.ElementAt(i));
            }
            return result;
        }

        public static Point2d ToPoint2d(this Point2f point)
        {
            return new Point2d(point.X, point.Y);
        }

        public static IEnumerable<Point2d> ToPoint2d(this IEnumerable<Point2f> points)
        {
            Point2d[] result = new Point2d[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint2d(points.ElementAt(i));
            }
            return result;
        }

        public static Point2d[,] ToPoint2d(this Point2f[,] points)
        {
            Point2d[,] result = new Point2d[points.GetLength(0), points.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = ToPoint2d(points[i, j]);
                }
            }
            return result;
        }

        public static Point2d ToPoint2d(this Point point)
        {
            return new Point2d((float)point.X, (float)point.Y);
        }

        public static IEnumerable<Point2d> ToPoint2d(this IEnumerable<Point> points)
        {
            Point2d[] result = new Point2d[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint2d(points.ElementAt(i));
            }
            return result;
        }

        public static Point3d ToPoint3d(this Point3f point)
        {
            return new Point3d(point.X, point.Y, point.Z);
        }

        public static IEnumerable<Point3d> ToPoint3d(this IEnumerable<Point3f> points)
        {
            Point3d[] result = new Point3d[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                result[i] = ToPoint3d(points.ElementAt(i));
            }
            return result;
        }

        public static Size ToSize(this Size2f size, int shift = 0)
        {
            if (shift == 0)
                return new Size((int)size.Width, (int)size.Height);
            double factor = Math.Pow(2, -shift);
            double newx = size.Width / factor;
            double newy = size.Height / factor;
            Size ret = new Size(newx, newy);
            return ret;
        }

        public static double GetAngle(this Point2d vector)
        {
            double result = (180.0 / Math.PI) * Math.Atan2(vector.Y, vector.X);
            return result;
        }

        public static double GetAngleBetweenVectors(Point3d vector1, Point3d vector2)
        {
            double alpha = Math.Acos((vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z) / (vector1.GetLength() * vector2.GetLength()));
            if(double.IsNaN(alpha))
            {
                return 0;
            }
            double camera_angle = 180.0 - (180.0 / Math.PI) * alpha;
            return camera_angle;
        }

        public static double GetLength(this Point2d vector)
        {
            return Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y));
        }

        public static double GetLength(this Point3d vector)
        {
            return Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z));
        }

        public static Point2d Rotate(this Point2d point, double angle)
        {
            double alpha = ELVIFEN.GeneralPhotometry.Conversions.Deg2Rad * angle;
            double x = (point.X * Math.Cos(alpha)) - (point.Y * Math.Sin(alpha));
            double y = (point.X * Math.Sin(alpha)) + (point.Y * Math.Cos(alpha));
            return new Point2d(x,y);
        }

        public static double ComputeMinimumDistance(IEnumerable<Point> points)
        {
            double minimum = double.MaxValue;
            foreach (Point point in points)
            {
                foreach (Point p in points)
                {
                    if (p != point)
                    {
                        double distance = point.DistanceTo(p);
                        if (minimum > distance)
                        {
                            minimum = distance;
                        }
                    }
                }
            }
            return minimum;
        }

        public static string HomographyToExcelString(double[,] homographymatrix)
        {
            string result = "";
            result += "" + homographymatrix[0, 0].ToString() + "\t" + homographymatrix[1, 0].ToString() + "\t" + homographymatrix[2, 0].ToString() + "\n";
            result += homographymatrix[0, 1].ToString() + "\t" + homographymatrix[1, 1].ToString() + "\t" + homographymatrix[2, 1].ToString() + "\n";
            result += homographymatrix[0, 2].ToString() + "\t" + homographymatrix[1, 2].ToString() + "\t" + homographymatrix[2, 2].ToString();
            return result;
        }

        public static Point2f[,] GetNotNullable(Point2f?[,] source)
        {
            Point2f[,] result = new Point2f[source.GetLength(0), source.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    if (source[i, j].HasValue)
                    {
                        result[i, j] = source[i, j].Value;
                    }
                }
            }
            return result;
        }

        public static IEnumerable<IEnumerable<Point>> ToMultiContour(this IEnumerable<Point2f> points)
        {
            return new Point[][] { ToPoint(points).ToArray() };
        }

        public static IEnumerable<IEnumerable<Point>> ToMultiContour(this IEnumerable<Point> points)
        {
            return new Point[][] { points.ToArray() };
        }

        public static Point2f ToPolar(this Point2f point, bool clockwise = false,bool allownegativeangles = true)
        {
            double r = Math.Sqrt(point.X * point.X + point.Y * point.Y);
            double phi = 0.0;
            if(clockwise)
            {
                phi = -Math.Atan2(point.Y, point.X);
            }
            else
            { 
                phi = Math.Atan2(point.Y, point.X);
            }
            if(!allownegativeangles)
            { 
                while (phi < 0)
                {
                    phi = phi + 2 * Math.PI;
                }
            }
            return new Point2f((float)r, (float)phi);
        }

        public static Point2d ToPolar(this Point2d point, bool clockwise = false, bool allownegativeangles = true)
        {
            double r = Math.Sqrt(point.X * point.X + point.Y * point.Y);
            double phi = 0.0;
            if (clockwise)
            {
                phi = -Math.Atan2(point.Y, point.X);
            }
            else
            {
                phi = Math.Atan2(point.Y, point.X);
            }
            if (!allownegativeangles)
            {
                while (phi < 0)
                {
                    phi = phi + 2 * Math.PI;
                }
            }
            return new Point2d(r, phi);
        }

        public static Point ToPolar(this Point point, bool clockwise = false, bool allownegativeangles = true)
        {
            double r = Math.Sqrt(point.X * point.X + point.Y * point.Y);
            double phi = 0.0;
            if (clockwise)
            {
                phi = -Math.Atan2(point.Y, point.X);
            }
            else
            {
                phi = Math.Atan2(point.Y, point.X);
            }
            if (!allownegativeangles)
            {
                while (phi < 0)
                {
                    phi = phi + 2 * Math.PI;
                }
            }
            return new Point(r, phi);
        }

        public static Point2f TopLeft(this Rect2f rect)
        {
            return new Point2f(rect.Left(), rect.Top());
        }

        public static Point2f TopRight(this Rect2f rect)
        {
            return new Point2f(rect.Right(), rect.Top());
        }
        public static Point2f BottomLeft(this Rect2f rect)
        {
            return new Point2f(rect.Left(), rect.Bottom());
        }

        public static Point2f BottomRight(this Rect2f rect)
        {
            return new Point2f(rect.Right(), rect.Bottom());
        }

        public static Point2d TopLeft(this Rect2d rect)
        {
            return new Point2d(rect.Left(), rect.Top());
        }

        public static Point2d TopRight(this Rect2d rect)
        {
            return new Point2d(rect.Right(), rect.Top());
        }
        public static Point2d BottomLeft(this Rect2d rect)
        {
            return new Point2d(rect.Left(), rect.Bottom());
        }

        public static Point2d BottomRight(this Rect2d rect)
        {
            return new Point2d(rect.Right(), rect.Bottom());
        }

        public static Point TopLeft(this Rect rect)
        {
            return new Point(rect.Left(), rect.Top());
        }

        public static Point TopRight(this Rect rect)
        {
            return new Point(rect.Right(), rect.Top());
        }
        public static Point BottomLeft(this Rect rect)
        {
            return new Point(rect.Left(), rect.Bottom());
        }

        public static Point BottomRight(this Rect rect)
        {
            return new Point(rect.Right(), rect.Bottom());
        }

        public static Point2f[] ShiftScale(this Point2f[] sourcepoints, Point2f offset, float scalefactor)
        {
            Point2f[] result = new Point2f[sourcepoints.Length];
            for (int i=0;i<sourcepoints.Length;i++)
            {
                result[i] = (sourcepoints[i] - offset) * scalefactor;
            }
                        
            return result;
        }

        public static IEnumerable<Point2f> Inflate(this IEnumerable<Point2f> source, float inflation)
        {
            if (source.Count() != 4)
            {
                return null;
            }
            List<Point2f> tmpsrc = source.EnsureTopLeftClockwiseOrder().ToList();
            Point2f[] intermediate = new Point2f[4];
            intermediate[0] = new Point2f(tmpsrc.ElementAt(0).X - inflation, tmpsrc.ElementAt(0).Y - inflation);
            intermediate[1] = new Point2f(tmpsrc.ElementAt(1).X + inflation, tmpsrc.ElementAt(1).Y - inflation);
            intermediate[2] = new Point2f(tmpsrc.ElementAt(2).X + inflation, tmpsrc.ElementAt(2).Y + inflation);
            intermediate[3] = new Point2f(tmpsrc.ElementAt(3).X - inflation, tmpsrc.ElementAt(3).Y + inflation);

            List<Point2f> result = new List<Point2f>();
            for (int i = 0; i < source.Count(); i++)
            {
                int resi = tmpsrc.IndexOf(source.ElementAt(i));
                if (resi >= 0)
                {
                    result.Add(intermediate[resi]);
                }
            }
            return result;
        }

        public static IEnumerable<Point2f> Inflate(this IEnumerable<Point2f> source, float inflation_x,float inflation_y)
        {
            if (source.Count() != 4)
            {
                return null;
            }
            List<Point2f> tmpsrc = source.EnsureTopLeftClockwiseOrder().ToList();
            Point2f[] intermediate = new Point2f[4];
            intermediate[0] = new Point2f(tmpsrc.ElementAt(0).X - inflation_x, tmpsrc.ElementAt(0).Y - inflation_y);
            intermediate[1] = new Point2f(tmpsrc.ElementAt(1).X + inflation_x, tmpsrc.ElementAt(1).Y - inflation_y);
            intermediate[2] = new Point2f(tmpsrc.ElementAt(2).X + inflation_x, tmpsrc.ElementAt(2).Y + inflation_y);
            intermediate[3] = new Point2f(tmpsrc.ElementAt(3).X - inflation_x, tmpsrc.ElementAt(3).Y + inflation_y);

            List<Point2f> result = new List<Point2f>();
            for (int i = 0; i < source.Count(); i++)
            {
                int resi = tmpsrc.IndexOf(source.ElementAt(i));
                if (resi >= 0)
                {
                    result.Add(intermediate[resi]);
                }
            }
            return result;
        }

        public static Tuple<int,int> GetGridIndizes(this Point2f[,] pointgrid, Point2f point)
        {
            for (int i=0;i<pointgrid.GetLength(0);i++)
            {
                for (int j = 0; j < pointgrid.GetLength(1); j++)
                {
                    if (pointgrid[i,j] == point)
                    {
                        return new Tuple<int, int>(i, j);
                    }
                }
            }
            return null;
        }

        public static IEnumerable<Point2f> GetOutline(Point2f?[,] source)
        {
            List<Point2f> result = new List<Point2f>();
            int minx = 0;
            int maxx = source.GetLength(1) - 1;
            int miny = 0;
            int maxy = source.GetLength(0) - 1;
            for (int i = 0; i <= maxy; i++)
            {
                if (source[i,minx] != null)
                {
                    result.Add(source[i, minx].Value);
                }
            }
            for (int i= 0;i<=maxx;i++)
            {
                if(source[maxy,i]!=null && !result.Contains(source[maxy, i].Value))
                {
                    result.Add(source[maxy, i].Value);
                }
            }
            for (int i = maxy; i >= 0; i--)
            {
                if (source[i, maxx] != null && !result.Contains(source[i, maxx].Value))
                {
                    result.Add(source[i, maxx].Value);
                }
            }
            for (int i = maxx; i >= 0; i--)
            {
                if (source[miny, i] != null && !result.Contains(source[miny, i].Value))
                {
                    result.Add(source[miny, i].Value);
                }
            }
            return result;
        }
        public static Point2d[] Convert(this Point[] points)
        {
            Point2d[] result = new Point2d[points.Length];
            for(int i = 0;i<points.Length;i++)
            {
                result[i] = new Point2d((double)points[i].X, (double)points[i].Y);
            }
            return result;
        }
        public static Point2d[] Convert(this Point2f[] points)
        {
            Point2d[] result = new Point2d[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = new Point2d((double)points[i].X, (double)points[i].Y);
            }
            return result;
        }

        public static Rect GetBoundingRect(this Point2f[] pointarray)
        {
            return Cv2.BoundingRect(pointarray);
        }
        public static RotatedRect GetBoundingRotatedRect(this Point2f[] pointarray)
        {
            return Cv2.MinAreaRect(pointarray);
        }

        public static Point2f[] GetBoundingRect(this Point2f[,] pointarray)
        {
            int[] xindexestoextract = new int[] { 0, pointarray.GetLength(0) - 1 };
            int[] yindexestoextract = new int[] { 0, pointarray.GetLength(1) - 1 };
            Point2f[] result = new Point2f[]
            {
                pointarray[xindexestoextract[0],yindexestoextract[0]],
                pointarray[xindexestoextract[1],yindexestoextract[0]],
                pointarray[xindexestoextract[0],yindexestoextract[1]],
                pointarray[xindexestoextract[1],yindexestoextract[1]]

            };
            return result;
        }

        public static IEnumerable<Point2f> GetConvexHullOpenCV(this IEnumerable<Point2f> points)
        {
            return Cv2.ConvexHull(points, true);
        }

        public static IEnumerable<Point2f> GetConvexHull(this IEnumerable<Point2f> points)
        {
            var hullPoints = new List<Point2f>();
            points = points.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();

            // Step 1: Build lower hull
            foreach (var point in points)
            {
                while (hullPoints.Count >= 2)
                {
                    // Check if counter-clockwise
                    var pointA = hullPoints[hullPoints.Count - 1];
                    var pointB = hullPoints[hullPoints.Count - 2];
                    if (!((pointA.X - pointB.X) * (point.Y - pointB.Y) >= (pointA.Y - pointB.Y) * (point.X - pointB.X)))
                        break;
                    hullPoints.RemoveAt(hullPoints.Count - 1);
                }
                hullPoints.Add(point);
            }
            hullPoints.RemoveAt(hullPoints.Count - 1);

            // Step 2: Build upper hull
            var upperHullPoints = new List<Point2f>();
            for (int t = points.Count() - 1; t >= 0; t--)
            {
                var point = points.ElementAt(t);
                while (upperHullPoints.Count >= 2)
                {
                    // Check if counter-clockwise
                    var pointA = upperHullPoints[upperHullPoints.Count - 1];
                    var pointB = upperHullPoints[upperHullPoints.Count - 2];
                    if (!((pointA.X - pointB.X) * (point.Y - pointB.Y) >= (pointA.Y - pointB.Y) * (point.X - pointB.X)))
                        break;
                    upperHullPoints.RemoveAt(upperHullPoints.Count - 1);
                }
                upperHullPoints.Add(point);
            }
            upperHullPoints.RemoveAt(upperHullPoints.Count - 1);

            // Combine hulls
            if (hullPoints.Count == 1 && hullPoints.SequenceEqual(upperHullPoints)) { }
            else
                hullPoints.AddRange(upperHullPoints);

            return hullPoints;
        }

        public static Point2f[] EnsureTopLeftClockwiseOrder(this IEnumerable<Point2f> source)
        {            
            float mx = source.Select(p => p.X).Average();
            float my = source.Select(p => p.Y).Average();
            var loc_pol = source.Select(p => new Point2f(p.X - mx, p.Y - my)).Select(p => p.ToPolar(false, false));
            float angularoffset = (float)Math.PI;
            var offset_loc_pol = loc_pol.Select(p => (p.Y < angularoffset) ? new Point2f(p.X, p.Y - angularoffset + (float)(2 * Math.PI)) : new Point2f(p.X, p.Y - angularoffset));
            IEnumerable<Point2f> ordered_offset_loc_pol = offset_loc_pol.OrderBy(p => p.Y);
            List<Point2f> cartesiantemp = offset_loc_pol.ToList();
            List<Point2f> cartesian_result = new List<Point2f>();
            for (int i=0;i<ordered_offset_loc_pol.Count();i++)
            {
                Point2f loc_pol_point = ordered_offset_loc_pol.ElementAt(i);
                int index = cartesiantemp.IndexOf(loc_pol_point);
                cartesian_result.Add(source.ElementAt(index));
            }
            return cartesian_result.ToArray();
        }

        public static Point[] EnsureTopLeftClockwiseOrder(this IEnumerable<Point> source)
        {
            double mx = source.Select(p => p.X).Average();
            double my = source.Select(p => p.Y).Average();
            var loc_pol = source.Select(p => new Point2d(p.X - mx, p.Y - my)).Select(p => p.ToPolar(false, false));
            float angularoffset = (float)Math.PI;
            var offset_loc_pol = loc_pol.Select(p => (p.Y < angularoffset) ? new Point2d(p.X, p.Y - angularoffset + (float)(2 * Math.PI)) : new Point2d(p.X, p.Y - angularoffset));
            IEnumerable<Point2d> ordered_offset_loc_pol = offset_loc_pol.OrderBy(p => p.Y);
            List<Point2d> cartesiantemp = offset_loc_pol.ToList();
            List<Point> cartesian_result = new List<Point>();
            for (int i = 0; i < ordered_offset_loc_pol.Count(); i++)
            {
                Point2d loc_pol_point = ordered_offset_loc_pol.ElementAt(i);
                int index = cartesiantemp.IndexOf(loc_pol_point);
                cartesian_result.Add(source.ElementAt(index));
            }
            return cartesian_result.ToArray();
        }

        public static string GetPointGridString(Point2f?[,] pointgrid,string cellseperator ="\t",string newline = "\r\n")
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("X");
            sb.Append(newline);
            for (int i = 0; i < pointgrid.GetLength(1); i++)
            {
                for (int j = 0; j < pointgrid.GetLength(0); j++)
                {
                    if (pointgrid[j, i] != null)
                    {
                        sb.Append(pointgrid[j, i].Value.X);
                    }
                    if (j < pointgrid.GetLength(0) - 1)
                    {
                        sb.Append(cellseperator);
                    }
                }
                sb.Append(newline);
            }
            sb.Append(newline);
            sb.Append(newline);
            sb.Append("Y");
            sb.Append(newline);
            for (int i = 0; i < pointgrid.GetLength(1); i++)
            {
                for (int j = 0; j < pointgrid.GetLength(0); j++)
                {
                    if (pointgrid[j, i] != null)
                    {
                        sb.Append(pointgrid[j, i].Value.Y);
                    }
                    if (j < pointgrid.GetLength(0) - 1)
                    {
                        sb.Append(cellseperator);
                    }
                }
                sb.Append(newline);
            }
            return sb.ToString();
        }

        public static Point2d[] EnsureTopLeftClockwiseOrder(this IEnumerable<Point2d> source)
        {
            if (source.Count() != 4)
            {
                return null;
            }
            Point2d[] templatesource = source.Select(p => p).OrderBy(p => p.X).OrderBy(p => p.Y).ToArray();
            return new Point2d[4]
            {
                templatesource[0].X<templatesource[1].X ? templatesource[0] : templatesource[1],
                templatesource[0].X<templatesource[1].X ? templatesource[1] : templatesource[0],
                templatesource[2].X<templatesource[3].X ? templatesource[3] : templatesource[2],
                templatesource[2].X<templatesource[3].X ? templatesource[2] : templatesource[3]
            };
        }

        public static float Width(this Point2f[] pointarray)
        {
            float maxx = pointarray.Max(p => p.X);
            float minx = pointarray.Min(p => p.X);
            float result = maxx - minx;
            return result;
        }

        public static float Height(this Point2f[] pointarray)
        {
            float maxy = pointarray.Max(p => p.Y);
            float miny = pointarray.Min(p => p.Y);
            float result = maxy - miny;
            return result;
        }

        public static Point2f Round(this Point2f toround, float resolution)
        {            
            int digits = 0;
            if (resolution == ELVIFEN.OpenCVSharp.Statics.lastresolutionf)
            {
                digits = ELVIFEN.OpenCVSharp.Statics.lastdigits;
            }
            else
            {
                double digs = Math.Log10(resolution);
                digits = (int)Math.Round(digs) * -1;
            }
            Point2f rounded = new Point2f((float)Math.Round(toround.X, digits), (float)Math.Round(toround.Y, digits));
            ELVIFEN.OpenCVSharp.Statics.lastresolutionf = resolution;
            ELVIFEN.OpenCVSharp.Statics.lastresolutiond = double.NaN;
            ELVIFEN.OpenCVSharp.Statics.lastdigits = digits;
            return rounded;

        }

        public static Point2f Ceiling(this Point2f toround, float resolution)
        {
            int digits = 0;
            if (resolution == ELVIFEN.OpenCVSharp.Statics.lastresolutionf)
            {
                digits = ELVIFEN.OpenCVSharp.Statics.lastdigits;
            }
            else
            {
                double digs = Math.Log10(resolution);
                digits = (int)Math.Round(digs) * -1;
            }
            double signx = toround.X < 0.0 ? -1.0 : 1.0;
            double signy = toround.Y < 0.0 ? -1.0 : 1.0;
            Point2f rounded = new Point2f((float)((signx * Math.Ceiling((Math.Abs(toround.X) * Math.Pow(10, digits)))) / Math.Pow(10, digits)), (float)((signy * Math.Ceiling((Math.Abs(toround.Y) * Math.Pow(10, digits))))) / (float)Math.Pow(10, digits));            
            ELVIFEN.OpenCVSharp.Statics.lastresolutionf = resolution;
            ELVIFEN.OpenCVSharp.Statics.lastresolutiond = double.NaN;
            ELVIFEN.OpenCVSharp.Statics.lastdigits = digits;
            return rounded;
        }

        public static Point2d Round(this Point2d toround, double resolution)
        {
            int digits = 0;
            if (resolution == ELVIFEN.OpenCVSharp.Statics.lastresolutiond)
            {
                digits = ELVIFEN.OpenCVSharp.Statics.lastdigits;
            }
            else
            {
                double digs = Math.Log10(resolution);
                digits = (int)Math.Round(digs) * -1;
            }
            Point2d rounded = new Point2d(Math.Round(toround.X, digits), Math.Round(toround.Y, digits));
            ELVIFEN.OpenCVSharp.Statics.lastresolutiond = resolution;
            ELVIFEN.OpenCVSharp.Statics.lastresolutionf = float.NaN;
            ELVIFEN.OpenCVSharp.Statics.lastdigits = digits;
            return rounded;

        }

        public static float Distance(this Point2f point1, Point2f point2)
        {
            double dx = point2.X - point1.X;
            double dy = point2.Y - point1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static IEnumerable<Point2f> ZeroToOneRectanglePoint2f
                { get { return GenerateScaledZeroToOneRectangle2f(); } }

        public static IEnumerable<Point2d> ZeroToOneRectanglePoint2d
                { get { return GenerateScaledZeroToOneRectangle2d(); } }

        public static IEnumerable<Point> ZeroToOneRectanglePoint
                { get { return GenerateScaledZeroToOneRectangle(); } }

        public static IEnumerable<Point2f> GenerateScaledZeroToOneRectangle2f(float width = 1f, float height = 1f, float xoffset = 0f, float yoffset = 0f)
        {
            return new Point2f[] { new Point2f(xoffset, yoffset), new Point2f(xoffset + width, yoffset), new Point2f(xoffset + width, yoffset + height), new Point2f(xoffset, yoffset + height) };
        }
        public static IEnumerable<Point2d> GenerateScaledZeroToOneRectangle2d(double width = 1.0, double height = 1.0, double xoffset = 0.0, double yoffset = 0.0)
        {
            return new Point2d[] { new Point2d(xoffset, yoffset), new Point2d(xoffset + width, yoffset), new Point2d(xoffset + width, yoffset + height), new Point2d(xoffset, yoffset + height) };
        }

        public static IEnumerable<Point> GenerateScaledZeroToOneRectangle(double width = 1.0, double height = 1.0, double xoffset = 0.0, double yoffset = 0.0)
        {
             return new Point[] { new Point(xoffset, yoffset), new Point(xoffset + width, yoffset), new Point(xoffset + width, yoffset + height), new Point(xoffset, yoffset + height) };
        }

        public static double[,] ComputeHomography(this IEnumerable<Point2d> sourcepoints, IEnumerable<Point2d> destinationpoints)
        {
            IEnumerable<Point2d> dummy = null;
            return ComputeHomography(sourcepoints, destinationpoints,out dummy);
        }
        public static double[,] ComputeHomography(this IEnumerable<Point2f> sourcepoints, IEnumerable<Point2f> destinationpoints)
        {
            IEnumerable<Point2d> dummy = null;
            return ComputeHomography(PointExtensions.ToPoint2d(sourcepoints), PointExtensions.ToPoint2d(destinationpoints),out dummy);
        }
        public static double[,] ComputeHomography(this IEnumerable<Point2d> sourcepoints, IEnumerable<Point2d> destinationpoints, out IEnumerable<Point2d> usedsourcepoints)
        {
            double[,] result = null;
            usedsourcepoints = new List<Point2d>();
            if (sourcepoints.Count() != destinationpoints.Count())
            {
                return result;
            }
            else
            {
                if (sourcepoints.Count() == 4)
                {
                    Cv2.GetPerspectiveTransform(PointExtensions.ToPoint2f(sourcepoints), PointExtensions.ToPoint2f(destinationpoints)).GetRectangularArray<double>(out result);
                }
                else
                {
                    HomographyMethods homographymethod = ELVIFEN.OpenCVSharp.PointExtensions.HomographyMethod;
                    double ransacReprojThreshold = 1;
                    
                    Mat outm = new Mat();
                    byte[] bok = new byte[sourcepoints.Count()];
                    result = MatExtensions.To2dDoubleArray(Cv2.FindHomography(sourcepoints, destinationpoints, homographymethod, ransacReprojThreshold, outm));
                    outm.GetArray<byte>(out bok);
                    for(int i=0;i<bok.Length;i++)
                    {
                        if(bok[i]>0)
                        {
                            ((List<Point2d>)usedsourcepoints).Add(sourcepoints.ElementAt(i));
                        }
                    }
                }
            }
            return result;
        }

        public static double[,] ComputeHomography(this IEnumerable<Point2f> sourcepoints, IEnumerable<Point2f> destinationpoints, out IEnumerable<Point2f> usedsourcepoints)
        {
            List<Point2f> sourcelist = sourcepoints.ToList();
            List<Point2f> destinationlist = destinationpoints.ToList();
            List<int> exceptionpointsindizes = new List<int>();            

            List<int> indizestoremove = exceptionpointsindizes.OrderByDescending(x => x).ToList();
            for (int i = 0; i < indizestoremove.Count; i++)
            {
                try
                {
                    int ind = indizestoremove[i];
                    sourcelist.RemoveAt(ind);
                    destinationlist.RemoveAt(ind);
                }
                catch(Exception e)
                {
                    Log.Error(e.Message, e);
                }
            }

            IEnumerable<Point2d> usedpoints2d;
            double[,] result = ComputeHomography(PointExtensions.ToPoint2d(sourcelist), PointExtensions.ToPoint2d(destinationlist),out usedpoints2d);
            usedsourcepoints = PointExtensions.ToPoint2f(usedpoints2d);
            return result;
        }

        public static double[,] ComputeHomography(Size size, Rect subrect)
        {
            double scalex = 1.0;
            double scaley = 1.0;
            double transx = -1 * (subrect.X);
            double transy = -1 * (subrect.Y);

            return new double[,] { { scalex, 0, transx }, { 0, scaley, transy }, { 0, 0, 1 } };
        }
        /// <summary>
        /// Extension function to project 3d points as 2d points using camera calibration
        /// </summary>
        public static Point2f[,] ProjectPoints(Point3f[,] pointsgrid, double[] rotation, double[] translation, double[,] cameraMatrix, double[] distortion)
        {
            Point3f[] projectionpoints = ELVIFEN.Tools.Data.Arrays.Flatten2D(pointsgrid, true);
            Point2f[] projectionpoints2d = new Point2f[projectionpoints.Length];
            double[,] jac = null;
            Cv2.ProjectPoints(projectionpoints, rotation, translation, cameraMatrix, distortion, out projectionpoints2d, out jac);
            Point2f[,] result = new Point2f[pointsgrid.GetLength(0), pointsgrid.GetLength(1)];
            for (int i = 0; i < pointsgrid.GetLength(0); i++)
            {
                for (int j = 0; j < pointsgrid.GetLength(1); j++)
                {
                    var ind = ELVIFEN.Tools.Data.Arrays.GetIndex(projectionpoints, pointsgrid[i, j]);
                    result[i, j] = projectionpoints2d[ind];
                }
            }
            return result;
        }

        public static void DecomposeHomography(double[,] homography, double[,] cameramatrix)
        {
            Mat[] rotations = new Mat[0];
            Mat[] translations = new Mat[0];
            Mat[] planenormals = new Mat[0];
            if (homography == null)
            {
                homography = new double[3, 3];
                homography[0, 0] = 1;
                homography[1, 1] = 1;
                homography[2, 2] = 1;
            }
            if (cameramatrix == null)
            {
                double focalLength = 1000; // Approximate focal length.
                double centerx = 1000 / 2;
                double centery = 1000 / 2;
                cameramatrix = new double[3, 3];
                cameramatrix[0, 0] = focalLength;
                cameramatrix[1, 1] = focalLength;
                cameramatrix[0, 2] = centerx;
                cameramatrix[1, 2] = centery;
            }

            Cv2.DecomposeHomographyMat(Mat.FromArray<double>(homography), Mat.FromArray<double>(cameramatrix), out rotations, out translations, out planenormals);
            double[][] rotationsarr = new double[rotations.Length][];
            double[][] translationsarr = new double[translations.Length][];
            double[][] planenormalsarr = new double[planenormals.Length][];

            for (int i = 0; i < rotations.Length; i++)
            {
                rotations[i].GetArray<double>(out rotationsarr[i]);
            }
            for (int i = 0; i < translations.Length; i++)
            {
                translations[i].GetArray<double>(out translationsarr[i]);
            }
            for (int i = 0; i < planenormals.Length; i++)
            {
                planenormals[i].GetArray<double>(out planenormalsarr[i]);
            }
            double[][] angles = new double[rotationsarr.Length][];
            for (int i = 0; i < rotationsarr.Length; i++)
            {
                angles[i] = new double[rotationsarr[i].Length];
                for (int j = 0; j < rotationsarr[i].Length; j++)
                {
                    angles[i][j] = rotationsarr[i][j] * (180.0 / Math.PI);
                }
            }
        }


        public static Rect RoundToInner(this Rect2f outer)
        {
            float minx = Math.Min(Math.Min(outer.TopLeft().X, outer.TopRight().X), Math.Min(outer.BottomLeft().X, outer.BottomRight().X));
            float maxx = Math.Max(Math.Max(outer.TopLeft().X, outer.TopRight().X), Math.Max(outer.BottomLeft().X, outer.BottomRight().X));
            float miny = Math.Min(Math.Min(outer.TopLeft().Y, outer.TopRight().Y), Math.Min(outer.BottomLeft().Y, outer.BottomRight().Y));
            float maxy = Math.Max(Math.Max(outer.TopLeft().Y, outer.TopRight().Y), Math.Max(outer.BottomLeft().Y, outer.BottomRight().Y));

            int left = minx < 0.0 ? (int)Math.Floor(minx) : (int)Math.Ceiling(minx);
            int top = miny < 0.0 ? (int)Math.Floor(miny) : (int)Math.Ceiling(miny);
            int right = maxx < 0.0 ? (int)Math.Ceiling(maxx) : (int)Math.Floor(maxx);
            int bottom = maxy < 0.0 ? (int)Math.Ceiling(maxy) : (int)Math.Floor(maxy);
            return new Rect(left, top, right - left, bottom - top);
        }

        public static Rect2f RoundToInner(this Rect2f outer, int rounddecimals)
        {
            float minx = Math.Min(Math.Min(outer.TopLeft().X, outer.TopRight().X), Math.Min(outer.BottomLeft().X, outer.BottomRight().X));
            float maxx = Math.Max(Math.Max(outer.TopLeft().X, outer.TopRight().X), Math.Max(outer.BottomLeft().X, outer.BottomRight().X));
            float miny = Math.Min(Math.Min(outer.TopLeft().Y, outer.TopRight().Y), Math.Min(outer.BottomLeft().Y, outer.BottomRight().Y));
            float maxy = Math.Max(Math.Max(outer.TopLeft().Y, outer.TopRight().Y), Math.Max(outer.BottomLeft().Y, outer.BottomRight().Y));

            float left = (float)ELVIFEN.Tools.Math.Rounding.Ceiling(minx, rounddecimals);
            float top = (float)ELVIFEN.Tools.Math.Rounding.Ceiling(miny, rounddecimals);
            float right = maxx < 0.0 ? (float)ELVIFEN.Tools.Math.Rounding.Ceiling(maxx, rounddecimals) : (float)(ELVIFEN.Tools.Math.Rounding.Floor(maxx, rounddecimals));
            float bottom = maxy < 0.0 ? (float)ELVIFEN.Tools.Math.Rounding.Ceiling(maxy, rounddecimals) : (float)(ELVIFEN.Tools.Math.Rounding.Floor(maxy, rounddecimals));
            return new Rect2f(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Extension function to invert a homography matrix
        /// </summary>
        public static double[,] InvertHomography(double[,] homography)
        {
            double[,] result = new double[3, 3];
            try
            {
                Mat inverted = Mat.FromArray<double>(homography).Inv();
                inverted.GetRectangularArray<double>(out result);
            }
            catch (Exception e)
            {
                string errortext = e.Message;
            }
            return result;
        }
        /// <summary>
        /// Extension function to transform a distorted point to an undistorted point
        /// </summary>
        public static Point2d PerspectiveTransform(this Point2d sourcepoint, double[,] homography, bool zerostayszero = false)
        {
            if (zerostayszero && sourcepoint.X + sourcepoint.Y == 0)
            {
                return default(Point2d);
            }
            else
            {
                double x = sourcepoint.X* homography[0, 0] + sourcepoint.Y* homography[0, 1] + (1) * homography[0, 2];
                double y = sourcepoint.X* homography[1, 0] + sourcepoint.Y* homography[1, 1] + (1) * homography[1, 2];
                double w = sourcepoint.X* homography[2, 0] + sourcepoint.Y* homography[2, 1] + (1) * homography[2, 2];
                return new Point2d(x / w, y / w);
            }
        }
        /// <summary>
        /// Extension function to transform a distorted point to an undistorted point
        /// </summary>
        public static Point2f PerspectiveTransform(this Point2f sourcepoint, double[,] homography, bool zerostayszero =false)
        {
            if(zerostayszero && sourcepoint.X+sourcepoint.Y==0)
            {
                return default(Point2f);
            }
            else
            {
                double x = sourcepoint.X * homography[0, 0] + sourcepoint.Y * homography[0, 1] + (1) * homography[0, 2];
                double y = sourcepoint.X * homography[1, 0] + sourcepoint.Y * homography[1, 1] + (1) * homography[1, 2];
                double w = sourcepoint.X * homography[2, 0] + sourcepoint.Y * homography[2, 1] + (1) * homography[2, 2];
                return new Point2f((float)(x / w), (float)(y / w));
            }
        }
        public static Point2f PerspectiveTransform(this Point sourcepoint, double[,] homography, bool zerostayszero = false)
        {
            if (zerostayszero && sourcepoint.X + sourcepoint.Y == 0)
            {
                return default(Point2f);
            }
            else
            {
                double x = sourcepoint.X * homography[0, 0] + sourcepoint.Y * homography[0, 1] + (1) * homography[0, 2];
                double y = sourcepoint.X * homography[1, 0] + sourcepoint.Y * homography[1, 1] + (1) * homography[1, 2];
                double w = sourcepoint.X * homography[2, 0] + sourcepoint.Y * homography[2, 1] + (1) * homography[2, 2];
                return new Point2f((float)(x / w), (float)(y / w));
            }
        }

        /// <summary>
        /// Extension function to tansform a distorted point set to an undistorted point set
        /// </summary>
        public static IEnumerable<Point2f> PerspectiveTransform(IEnumerable<Point2f> sourcepoints, double[,] homography , bool zerostayszero=false)
        {
            if (sourcepoints == null)
            {
                return null;
            }
            else
            {
                Point2f[] undistorted = new Point2f[sourcepoints.Count()];
                try
                {
                    for (int i = 0; i < undistorted.Length; i++)
                    {
                        undistorted[i] = PerspectiveTransform(sourcepoints.ElementAt(i), homography, zerostayszero);
                    }
                }
                catch (Exception e)
                {
                    string errormessage = e.Message;
                }
                return undistorted;
            }

        }
        public static IEnumerable<Point2d> PerspectiveTransform(IEnumerable<Point2d> sourcepoints, double[,] homography, bool zerostayszero = false)
        {
            if (sourcepoints == null)
            {
                return null;
            }
            else
            {
                Point2d[] undistorted = new Point2d[sourcepoints.Count()];
                try
                {
                    for (int i = 0; i < undistorted.Length; i++)
                    {
                        undistorted[i] = PerspectiveTransform(sourcepoints.ElementAt(i), homography, zerostayszero);
                    }
                }
                catch (Exception e)
                {
                    string errormessage = e.Message;
                }
                return undistorted;
            }

        }


        public static Point2d[,] PerspectiveTransform(Point2d[,] sourcepoints, double[,] homography, bool zerostayszero = false)
        {
            Point2d[,] result = new Point2d[sourcepoints.GetLength(0), sourcepoints.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    result[i, j] = PerspectiveTransform(sourcepoints[i, j], homography, zerostayszero);
                }
            }
            return result;
        }

        public static Point2f[,] PerspectiveTransform(Point2f[,] sourcepoints, double[,] homography, bool zerostayszero = false)
        {
            Point2f[,] result = new Point2f[sourcepoints.GetLength(0), sourcepoints.GetLength(1)];
            for (int i=0;i<result.GetLength(0);i++)
            {
                for(int j=0;j<result.GetLength(1);j++)
                {
                    result[i,j] = PerspectiveTransform(sourcepoints[i,j], homography, zerostayszero);
                }
            }
            return result;
        }

        public static Point2f?[,] PerspectiveTransform(Point2f?[,] sourcepoints, double[,] homography, bool zerostayszero = false)
        {
            Point2f?[,] result = new Point2f?[sourcepoints.GetLength(0), sourcepoints.GetLength(1)];
            for (int i = 0; i < result.GetLength(0); i++)
            {
                for (int j = 0; j < result.GetLength(1); j++)
                {
                    if(sourcepoints[i, j] != null)
                    {
                    result[i, j] = PerspectiveTransform(sourcepoints[i, j].Value, homography, zerostayszero);
                    }
                }
            }
            return result;
        }

        public static Rect2f PerspectiveTransform(this Rect2f sourcerect,double[,] homography)
	    {            
            if(homography[0,1]> 0.000000001 || homography[1,0]> 0.000000001 || homography[2,0]> 0.000000001 || homography[2,1]> 0.000000001)
            {
                Log.Warn("The homography matrix consists of more than just shifting and scaling, so a Rectangle will result in a Trapezoid");
            }
            Point2f tl = PerspectiveTransform(sourcerect.TopLeft(), homography,false);
            Point2f tr = PerspectiveTransform(sourcerect.TopRight(), homography, false);
            Point2f br = PerspectiveTransform(sourcerect.BottomRight(), homography, false);
            Point2f bl = PerspectiveTransform(sourcerect.BottomLeft(), homography, false);
            float resultx = Math.Min(Math.Min(tl.X,tr.X), Math.Min(bl.X,br.X));
            float resultwidth = Math.Max(Math.Max(tl.X, tr.X), Math.Max(bl.X, br.X))- resultx;
            float resulty = Math.Min(Math.Min(tl.Y, tr.Y), Math.Min(bl.Y, br.Y));
            float resultheight = Math.Max(Math.Max(tl.Y, tr.Y), Math.Max(bl.Y, br.Y))-resulty;
            return new Rect2f(resultx,resulty,resultwidth,resultheight);
        }
        public static Rect2f PerspectiveTransform(this Rect sourcerect, double[,] homography)
        {
            if (homography[0, 1] > 0.000000001 || homography[1, 0] > 0.000000001 || homography[2, 0] > 0.000000001 || homography[2, 1] > 0.000000001)
            {
                Log.Warn("The homography matrix consists of more than just shifting and scaling, so a Rectangle will result in a Trapezoid");
            }
            Point2f tl = PerspectiveTransform(sourcerect.TopLeft(), homography,false);
            Point2f tr = PerspectiveTransform(sourcerect.TopRight(), homography, false);
            Point2f br = PerspectiveTransform(sourcerect.BottomRight(), homography, false);
            Point2f bl = PerspectiveTransform(sourcerect.BottomLeft(), homography, false);
            float resultx = Math.Min(Math.Min(tl.X,tr.X), Math.Min(bl.X,br.X));
            float resultwidth = Math.Max(Math.Max(tl.X, tr.X), Math.Max(bl.X, br.X))- resultx;
            float resulty = Math.Min(Math.Min(tl.Y, tr.Y), Math.Min(bl.Y, br.Y));
            float resultheight = Math.Max(Math.Max(tl.Y, tr.Y), Math.Max(bl.Y, br.Y))-resulty;
            return new Rect2f(resultx,resulty,resultwidth,resultheight);
        }

        public static bool FindExtrinsics(Point3f[,] physicalPointsGrid, Point2f[,] pixelPositionsGrid, double[,] cameraMatrix, double[] distortion, out double[] translation, out double[] rotation)
        {
            bool extrinsics = false;
            Point2f[] imgpts = Flatten2D<Point2f>(pixelPositionsGrid, true);
            Point3f[] objpts = Flatten2D<Point3f>(physicalPointsGrid, true);
            translation = new double[3];
            rotation = new double[3];
            try
            {
                Cv2.SolvePnP(objpts, imgpts, cameraMatrix, distortion, ref rotation, ref translation, false, SolvePnPMethod.Iterative);
                if (rotation != null && translation != null)
                {
                    extrinsics = true;
                }
            }
            catch (Exception e)
            {
                string exceptionmsg = e.Message;
                extrinsics = false;
                Log.Error(exceptionmsg, e);
            }
            return extrinsics;
        }

        static private T[] Flatten2D<T>(T[,] source, bool xfirst = true)
        {
            if (source == null)
            {
                return null;
            }
            int size1 = source.GetLength(0);
            int size2 = source.GetLength(1);
            T[] result = new T[size1 * size2];
            try
            {
                int indout = 0;
                if (xfirst == true)
                {
                    for (int i = 0; i < size1; i++)
                    {
                        int index1_source = i * size2;
                        for (int j = 0; j < size2; j++)
                        {
                            indout = index1_source + j;
                            result[indout] = source[i, j];
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < size2; i++)
                    {
                        int index1_source = i * size1;
                        for (int j = 0; j < size1; j++)
                        {
                            indout = index1_source + j;
                            result[indout] = source[j, i];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string exceptionmsg = e.Message;
                Log.Error(exceptionmsg, e);
            }
            return result;
        }

        public static Point2f Undistort(this Point2f distorted, double[,] cameraMatrix, double[] distortionMatrix)
        {
            InputArray campartner = null;
            InputArray distortpartner = null;
            if (last_cameraMatrix == cameraMatrix && last_distortionMatrix == distortionMatrix)
            {
                campartner = last_cammatrix;
                distortpartner = last_distortionmatrix;
            }
            else
            {
                campartner = InputArray.Create(cameraMatrix);
                distortpartner = InputArray.Create(distortionMatrix);
            }
            double cameramatrix_fx = cameraMatrix[0, 0];
            double cameramatrix_fy = cameraMatrix[1, 1];
            double cameramatrix_cx = cameraMatrix[0, 2];
            double cameramatrix_cy = cameraMatrix[1, 2];
            OutputArray ppoints = OutputArray.Create(new List<Point2f>(1));
            Cv2.UndistortPoints(InputArray.Create(new Point2f[] { distorted }), ppoints, campartner, distortpartner, null,null);
            var matres = ppoints.GetMat();
            Point2f ros = new Point2f();
            if (matres.Type() == MatType.CV_32FC2)
            {
                Point2f[] resultpoints = new Point2f[matres.Width * matres.Height];
                matres.GetArray(out resultpoints);
                ros = resultpoints[0];
            }
            else
            {
                double[] resultpoints = new double[2];
                matres.GetArray(out resultpoints);
                ros = new Point2f((float)resultpoints[0], (float)resultpoints[1]);
            }
            matres.Release();
            Point2f resultpoint = new Point2f(ros.X * (float)cameramatrix_fx + (float)cameramatrix_cx, ros.Y * (float)cameramatrix_fy + (float)cameramatrix_cy);
            if (campartner != last_cammatrix)
            {
                if (last_cammatrix != null)
                {
                    last_cammatrix.Dispose();
                }
                last_cammatrix = campartner;
                last_cameraMatrix = cameraMatrix;
            }
            if (distortpartner != last_distortionmatrix)
            {
                if (last_distortionmatrix != null)
                {
                    last_distortionmatrix.Dispose();
                }
                last_distortionmatrix = distortpartner;
                last_distortionMatrix = distortionMatrix;
            }
            return resultpoint;
        }

        public static List<Point2f> Undistort(List<Point2f> distorted, double[,] cameraMatrix, double[] distortionMatrix)
        {
            List<Point2f> result = new List<Point2f>();
            for (int i = 0; i < distorted.Count(); i++)
            {
                Point2f resval = Undistort(distorted.ElementAt(i), cameraMatrix, distortionMatrix);
                result.Add(resval);
            }
            return result;
        }
        public static Point2f?[,] Undistort(Point2f?[,] distorted, double[,] cameraMatrix, double[] distortionMatrix)
        {
            Point2f?[,] result = new Point2f?[distorted.GetLength(0), distorted.GetLength(1)];
            for (int i = 0; i < distorted.GetLength(0); i++)
            {
                for (int j = 0; j < distorted.GetLength(1); j++)
                {
                    if (distorted[i,j]!=null)
                    {
                        result[i, j] = new Point2f?(Undistort(distorted[i, j].Value, cameraMatrix, distortionMatrix));
                    }
                    else
                    {
                        result[i, j] = null;
                    }
                }
            }
            return result;
        }

        public static void ExtractAllButZero(Point2f[,] pointswithzero, Point2d[,] pointswithoutzero, out IEnumerable<Point2d> targetpoints, out IEnumerable<Point2d> destinationpoints)
        {
            targetpoints = new List<Point2d>();
            destinationpoints = new List<Point2d>();
            List<Point2d> targetlist = new List<Point2d>();
            List<Point2d> destinationlist = new List<Point2d>();
            for (int i = 0; i < pointswithoutzero.GetLength(0); i++)
            {
                for (int j = 0; j < pointswithoutzero.GetLength(1); j++)
                {
                    Point2f zero = pointswithzero[i, j];
                    Point2d nonzero = pointswithoutzero[i, j];
                    if (zero.X + zero.Y > 0)
                    {
                        targetlist.Add(zero.ToPoint2d());
                        destinationlist.Add(nonzero);
                    }
                }
            }
            targetpoints = targetlist;
            destinationpoints = destinationlist;
        }

        public static void ExtractAllButZero(Point2f[,] pointswithzero, Point2f[,] pointswithoutzero, out IEnumerable<Point2f> targetpoints, out IEnumerable<Point2f> destinationpoints)
        {
            targetpoints = new List<Point2f>();
            destinationpoints = new List<Point2f>();
            List<Point2f> targetlist = new List<Point2f>();
            List<Point2f> destinationlist = new List<Point2f>();
            for (int i = 0; i < pointswithoutzero.GetLength(0); i++)
            {
                for (int j = 0; j < pointswithoutzero.GetLength(1); j++)
                {
                    Point2f zero = pointswithzero[i, j];
                    Point2f nonzero = pointswithoutzero[i, j];
                    if (zero.X + zero.Y > 0)
                    {
                        targetlist.Add(zero);
                        destinationlist.Add(nonzero);
                    }
                }
            }
            targetpoints = targetlist;
            destinationpoints = destinationlist;
        }

        public static Point2f?[,] ClassifyPoints(IEnumerable<Point2f> points, double[,] homography, Size patternSize, int counttolerance = 0)
        {
            if (homography == null || ELVIFEN.Tools.Data.Arrays.Flatten2D(homography, true).Sum() == 0)
            {
                homography = DefaultHomographyMatrix;
            }
            Point2f?[,] result = new Point2f?[patternSize.Width, patternSize.Height];
            int[,] pointresultindizes = new int[patternSize.Width, patternSize.Height];
            for (int i = 0; i < pointresultindizes.GetLength(0); i++)
            {
                for (int j = 0; j < pointresultindizes.GetLength(1); j++)
                {
                    pointresultindizes[i, j] = -1;
                }
            }

            List<int> takenresultindizes = new List<int>();
            try
            {
                IEnumerable<Point2f> destinationpoints = PerspectiveTransform(points, homography);
                List<Point2f> destinationlist = destinationpoints.ToList();
                
                List<float>[] x_clusters = Kmeans.KMeansClustered(destinationpoints.Select(p => p.X).ToArray(),patternSize.Width);
                List<float>[] y_clusters = Kmeans.KMeansClustered(destinationpoints.Select(p => p.Y).ToArray(), patternSize.Height);

                float[] xmean = new float[x_clusters.Length];
                for (int i = 0; i < x_clusters.Length; i++)
                {
                    xmean[i] = ELVIFEN.Tools.Data.Arrays.Mean(x_clusters[i]);
                }
                IEnumerable<float> xmeangrad = ELVIFEN.Tools.Data.Arrays.Gradient(xmean);
                float xtolerance = xmeangrad.Min() / 2f;
                float[] ymean = new float[y_clusters.Length];
                for (int i = 0; i < y_clusters.Length; i++)
                {
                    ymean[i] = ELVIFEN.Tools.Data.Arrays.Mean(y_clusters[i]);
                }
                IEnumerable<float> ymeangrad = ELVIFEN.Tools.Data.Arrays.Gradient(ymean);
                float ytolerance = ymeangrad.Min() / 2f;
                bool x_clusters_ok = true;
                bool y_clusters_ok = true;
                for (int i = 0; i < x_clusters.Length; i++)
                {
                    if(counttolerance < Math.Abs(x_clusters[i].Count - patternSize.Height))
                    {
                        x_clusters_ok = false;
                        break;
                    }
                }
                for (int i = 0; i < y_clusters.Length; i++)
                {
                    if (counttolerance < Math.Abs(y_clusters[i].Count - patternSize.Width))
                    {
                        y_clusters_ok = false;
                        break;
                    }
                }

                float tolerancefactor = 0.6f;

                bool useclusters = true;
                if (useclusters)
                {
                    for (int i = 0; i < patternSize.Width; i++)
                    {
                        for (int j = 0; j < patternSize.Height; j++)
                        {
                            var adjacentpoints = destinationpoints.Select(p => p).Where(p => ELVIFEN.Tools.Math.Rounding.IsCloseTo(p.X,xmean[i], xtolerance * tolerancefactor)).Where(p => ELVIFEN.Tools.Math.Rounding.IsCloseTo(p.Y, ymean[j], ytolerance * tolerancefactor));
                            int numpointsatgridposition = 0;
                            if (adjacentpoints!=null)
                                numpointsatgridposition = adjacentpoints.Count();
                            if (numpointsatgridposition > 0)
                            {
                                if (numpointsatgridposition == 1)
                                {
                                    Point2f transformedpoint_atgridposition = adjacentpoints.First();
                                    int referenceindex = destinationlist.IndexOf(transformedpoint_atgridposition);
                                    pointresultindizes[i, j] = referenceindex;
                                }
                                else
                                {
                                    var modxtolerance = xtolerance * tolerancefactor;
                                    var modytolerance = ytolerance * tolerancefactor;
                                    {
                                        int iterations = 0;
                                        while (numpointsatgridposition > 1)
                                        {
                                            modxtolerance = modxtolerance / 2;
                                            modytolerance = modytolerance / 2;
                                            iterations++;
                                            adjacentpoints = destinationpoints.Select(p => p).Where(p => ELVIFEN.Tools.Math.Rounding.IsCloseTo(p.X, xmean[i], modxtolerance * tolerancefactor)).Where(p => ELVIFEN.Tools.Math.Rounding.IsCloseTo(p.Y, ymean[j], modytolerance * tolerancefactor));
                                            numpointsatgridposition = adjacentpoints.Count();
                                            if (iterations > 100)
                                            {
                                                break;
                                            }
                                        }
                                        if (numpointsatgridposition == 1)
                                        {
                                            pointresultindizes[i, j] = destinationlist.IndexOf(adjacentpoints.First());
                                        }
                                    }
                                    continue;
                                }

                            }
                            else
                            {
                                Log.Info("ClassifyPoints: no Point found, closely matching pos x=" + xmean[i] +", y=" + ymean[j]);
                            }
                        }
                    }
                }
                else if(x_clusters_ok&y_clusters_ok)
                {
                    for (int xi = 0; xi < x_clusters.Length; xi++)
                    {
                        for (int yi = 0; yi < y_clusters.Length; yi++)
                        {
                            List<float> x_values = x_clusters[xi];
                            List<float> y_values = y_clusters[yi];
                            var candidates = destinationpoints.Select(p => p).Where(p => x_values.Contains(p.X) && y_values.Contains(p.Y));
                            int referenceindex = 0;
                            if (candidates.Count() > 0)
                            {
                                Point2f referencepoint = candidates.ElementAt(referenceindex);
                                int denserindex = destinationlist.IndexOf(referencepoint);
                                if (candidates.Count() > 1)
                                {
                                    while (takenresultindizes.Contains(denserindex))
                                    {
                                        referenceindex++;
                                        referencepoint = candidates.ElementAt(referenceindex);
                                        denserindex = destinationlist.IndexOf(referencepoint);
                                    }
                                }
                                if (denserindex >= 0)
                                {
                                    result[xi, yi] = points.ElementAt(denserindex);
                                    pointresultindizes[xi, yi] = denserindex;
                                    takenresultindizes.Add(denserindex);
                                }
                            }
                        }
                    }
                }
                else if(x_clusters_ok)
                {
                    for (int xi = 0; xi < x_clusters.Length; xi++)
                    {
                        List<float> x_values = x_clusters[xi];
                        for (int yi = 0; yi < x_values.Count; yi++)
                        {
                            var candidates = destinationpoints.Where(p => p.X == x_values[yi]);
                            int referenceindex = 0;
                            Point2f referencepoint = candidates.ElementAt(referenceindex);
                            int denserindex = destinationlist.IndexOf(referencepoint);
                            if (candidates.Count()>1)
                            {

                                while (takenresultindizes.Contains(denserindex))
                                {
                                    referenceindex++;
                                    referencepoint = candidates.ElementAt(referenceindex);                            
                                    denserindex = destinationlist.IndexOf(referencepoint);
                                }

                            }
                            if (denserindex >= 0)
                            {
                                result[xi, yi] = points.ElementAt(denserindex);
                                pointresultindizes[xi, yi] = denserindex;
                                takenresultindizes.Add(denserindex);
                            }
                        }
                    }
                }
                else if(y_clusters_ok)
                {
                    for (int yi = 0; yi < y_clusters.Length; yi++)
                    {
                        List<float> y_values = y_clusters[yi];
                        for (int xi = 0; xi < y_values.Count; xi++)
                        {
                            double yvalue = y_values[xi];
                            var candidates = destinationpoints.Where(p => p.Y == yvalue).Where(p => ELVIFEN.Tools.Math.Rounding.IsCloseTo(p.X, xmean[xi], 0.001f));
                           
                            int candidatecount = 0;
                            if (candidates != null)
                            {
                                candidatecount = candidates.Count();
                            }
                            if (candidatecount  > 0)
                            {
                                int referenceindex = 0;
                                Point2f referencepoint = candidates.ElementAt(referenceindex);
                                int denserindex = destinationlist.IndexOf(referencepoint);
                                if (candidates.Count() > 1)
                                {
                                    while (takenresultindizes.Contains(denserindex) && referenceindex< destinationlist.Count()+1)
                                    {
                                        referenceindex++;
                                        referencepoint = candidates.ElementAt(referenceindex);
                                        denserindex = destinationlist.IndexOf(referencepoint);
                                    }

                                }
                                if (denserindex >= 0)
                                {
                                    result[xi, yi] = points.ElementAt(denserindex);
                                    pointresultindizes[xi, yi] = denserindex;
                                    takenresultindizes.Add(denserindex);
                                }
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
                for (int i = 0; i < pointresultindizes.GetLength(0); i++)
                {
                    for (int j = 0; j < pointresultindizes.GetLength(1); j++)
                    {
                        if (pointresultindizes[i, j] != -1)
                        {
                            result[i, j] = points.ElementAt(pointresultindizes[i, j]);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                string exceptiontext = e.Message;
            }
            return result;
        }
        public static Point2f?[,] ClassifyPoints(IEnumerable<Point2f> points, IEnumerable<Point2f> boundingtrapezoid, OpenCvSharp.Size patternSize,int counttolerance=0)
        {
            Point2f?[,] result = new Point2f?[patternSize.Width,patternSize.Height];
            try
            {
                double[,] hom = ComputeHomography(boundingtrapezoid, ZeroToOneRectanglePoint2f);
                result = ClassifyPoints(points, hom, patternSize, counttolerance);                
            }
            catch (Exception e)
            {
                string exceptiontext = e.Message;
            }
            return result;
        }

        private static readonly double[,] DefaultHomographyMatrix = new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        public static HomographyMethods HomographyMethod = HomographyMethods.None;

        public static Point2f?[,] ClassifyPoints(List<Point2f> points)
        {
            return ClassifyPointsHistogram(points, 80, 10);
        }

        public static Point2f?[,] ClassifyPointsHomography(List<Point2f> points, out double[,] homographymatrix)
        {
            Point2f?[,] result = null;
            homographymatrix = new double[3, 3];
            try
            {
                Point2f[] boundingsource = points.GetBoundingTrapezoid();
                homographymatrix = ComputeHomography(boundingsource, ZeroToOneRectanglePoint2f);
                IEnumerable<Point2f> testpoints = PerspectiveTransform(points, homographymatrix);
                Histogram xhistogram = new Histogram(testpoints.Select(p => (double)p.X), 500);
                List<double> xbincounts = new List<double>();
                xhistogram.GetNotNullCount(ref xbincounts);
                int xcluster_count = new Histogram(xbincounts, xbincounts.Count).GetNotNullCount();
                Histogram yhistogram = new Histogram(testpoints.Select(p => (double)p.Y), 500);
                List<double> ybincounts = new List<double>();
                yhistogram.GetNotNullCount(ref ybincounts);
                int ycluster_count = new Histogram(ybincounts, ybincounts.Count).GetNotNullCount();
                int counttolerance = Math.Max(xcluster_count, ycluster_count) / 2;
                result = ClassifyPoints(points, homographymatrix, new Size(xcluster_count, ycluster_count), counttolerance);
            }
            catch (Exception e)
            {
                string messge = e.Message;
            }

            return result;
        }

        public static Point2f?[,] ClassifyPointsDirectly(List<Point2f> points)
        {
            Point2f?[,] result = null;
            try
            {
                Point2f[] boundingsource = points.GetBoundingTrapezoid();
                Point2f[] boundingtarget = SimplifyToTrapezoid(points, GetSize(boundingsource));
                int xbincount = 200;
                int ybincount = 200;
                Histogram xhistogram = new Histogram(points.Select(p => (double)p.X), xbincount);
                List<double> xbincounts = new List<double>();
                xhistogram.GetNotNullCount(ref xbincounts);
                int xcluster_count = new Histogram(xbincounts, xbincounts.Count).GetNotNullCount();
                Histogram yhistogram = new Histogram(points.Select(p => (double)p.Y), ybincount);
                List<double> ybincounts = new List<double>();
                yhistogram.GetNotNullCount(ref ybincounts);
                int ycluster_count = new Histogram(ybincounts, ybincounts.Count).GetNotNullCount();
                int counttolerance = Math.Max(xcluster_count, ycluster_count) / 2;
                result = PointExtensions.ClassifyPoints(points, PointExtensions.DefaultHomographyMatrix, new Size(xcluster_count, ycluster_count), counttolerance);
            }
            catch (Exception e)
            {
                string exceptiontext = e.Message;
            }
            return result;
        }

        public static Point2f?[,] ClassifyPointsHistogram(List<Point2f> points, int widthcount, int heightcount)
        {
            Point2f?[,] result = new Point2f?[widthcount, heightcount];
            try
            {
                result = ClassifyPoints(points, (double[,])null, new Size(widthcount,heightcount), 0);
            }
            catch (Exception e)
            {
                string exceptiontext = e.Message;
            }
            return result;
        }

        private static Size GetSize(Point2f[] boundingbox)
        {
            float minx = boundingbox.Select(p => p.X).Min();
            float maxx = boundingbox.Select(p => p.X).Max();
            float miny = boundingbox.Select(p => p.Y).Min();
            float maxy = boundingbox.Select(p => p.Y).Max();
            return new Size(maxx - minx, maxy - miny);
        }

        public static Point2f[,] ClassifyPointsWithoutNull(IEnumerable<Point2f> points, double[,] homography, Size patternSize, int counttolerance = 0)
        {
            Point2f?[,] result = ClassifyPoints(points,homography,patternSize,counttolerance);
            Point2f[,] resultnotnull = new Point2f[result.GetLength(0), result.GetLength(1)];
            for (int z = 0; z < result.GetLength(0); z++)
            {
                for (int k = 0; k < result.GetLength(1); k++)
                {
                    if (result[z, k] != null)
                    {
                        resultnotnull[z, k] = result[z, k].Value;
                    }
                }
            }
            return resultnotnull;
        }
        
        public static void GetOutmost(this Point[][] contour, out int xmin, out int xmax, out int ymin, out int ymax)
        {
            xmin = contour[0][0].X;
            xmax = contour[0][0].X;
            ymin = contour[0][0].Y;
            ymax = contour[0][0].Y;
            foreach (var c1 in contour)
            {
                foreach (var c2 in c1)
                {
                    xmin = Math.Min(xmin, c2.X);
                    xmax = Math.Max(xmax, c2.X);
                    ymin = Math.Min(ymin, c2.Y);
                    ymax = Math.Max(ymax, c2.Y);
                }
            }
        }

        public static IEnumerable<Point> GetUniquePoints(this IEnumerable<Point> points, double thresholddistance = 6.0)
        {
            List<Point> resultvalues = new List<Point>();
            resultvalues.Add(points.First());
            Dictionary<Point, List<Point>> resultdictionary = new Dictionary<Point, List<Point>>();
            resultdictionary.Add(points.First(), new List<Point>() { points.First() });
            for (int i = 1; i < points.Count(); i++)
            {
                Point curpoint = points.ElementAt(i);
                List<double> distances = ComputeDistances(curpoint, resultvalues);
                double mindist = distances.Min();
                if (mindist > thresholddistance)
                {
                    resultvalues.Add(curpoint);
                    resultdictionary.Add(curpoint, new List<Point>() { curpoint });
                }
                else
                {
                    int imindist = distances.IndexOf(mindist);
                    Point otherpoint = resultvalues[imindist];
                    if (resultdictionary.ContainsKey(otherpoint))
                    {
                        resultdictionary[otherpoint].Add(curpoint);
                    }
                }
            }
            for (int ind = 0; ind < resultdictionary.Count; ind++)
            {
                Point pt = resultdictionary.Keys.ElementAt(ind);
                var valstoaverage = resultdictionary[pt];
                int xsum = 0;
                int ysum = 0;
                for (int i = 0; i < valstoaverage.Count; i++)
                {
                    xsum += valstoaverage[i].X;
                    ysum += valstoaverage[i].Y;
                }
                xsum /= valstoaverage.Count;
                ysum /= valstoaverage.Count;
                resultvalues[ind] = new Point(xsum, ysum);
            }
            return resultvalues.ToArray();
        }

        public static IEnumerable<Point2f> GetUniquePoints(this IEnumerable<Point2f> points, double thresholddistance = 6.0)
        {
            List<Point2f> resultvalues = new List<Point2f>();
            resultvalues.Add(points.First());
            Dictionary<Point2f, List<Point2f>> resultdictionary = new Dictionary<Point2f, List<Point2f>>();
            resultdictionary.Add(points.First(), new List<Point2f>() { points.First() });
            for (int i = 1; i < points.Count(); i++)
            {
                Point2f curpoint = points.ElementAt(i);
                List<double> distances = ComputeDistances(curpoint, resultvalues);
                double mindist = distances.Min();
                if (mindist > thresholddistance)
                {
                    resultvalues.Add(curpoint);
                    resultdictionary.Add(curpoint, new List<Point2f>() { curpoint });
                }
                else
                {
                    int imindist = distances.IndexOf(mindist);
                    Point2f otherpoint = resultvalues[imindist];
                    if (resultdictionary.ContainsKey(otherpoint))
                    {
                        resultdictionary[otherpoint].Add(curpoint);
                    }
                }                
            }
            for (int ind = 0; ind < resultdictionary.Count; ind++)
            {
                Point2f pt = resultdictionary.Keys.ElementAt(ind);
                var valstoaverage = resultdictionary[pt];
                float xsum = 0;
                float ysum = 0;
                for (int i = 0; i < valstoaverage.Count; i++)
                {
                    xsum += valstoaverage[i].X;
                    ysum += valstoaverage[i].Y;
                }
                xsum /= valstoaverage.Count;
                ysum /= valstoaverage.Count;
                resultvalues[ind] = new Point2f(xsum, ysum);
            }
            return resultvalues.ToArray();
        }

        public static IEnumerable<Point2d> GetUniquePoints(this IEnumerable<Point2d> points, double thresholddistance = 6.0)
        {
            List<Point2d> resultvalues = new List<Point2d>();
            resultvalues.Add(points.First());
            Dictionary<Point2d, List<Point2d>> resultdictionary = new Dictionary<Point2d, List<Point2d>>();
            resultdictionary.Add(points.First(), new List<Point2d>() { points.First() });
            for (int i = 1; i < points.Count(); i++)
            {
                Point2d curpoint = points.ElementAt(i);
                List<double> distances = ComputeDistances(curpoint, resultvalues);
                double mindist = distances.Min();
                if (mindist > thresholddistance)
                {
                    resultvalues.Add(curpoint);
                    resultdictionary.Add(curpoint, new List<Point2d>() { curpoint });
                }
                else
                {
                    int imindist = distances.IndexOf(mindist);
                    Point2d otherpoint = resultvalues[imindist];
                    if (resultdictionary.ContainsKey(otherpoint))
                    {
                        resultdictionary[otherpoint].Add(curpoint);
                    }
                }                
            }
            for (int ind = 0; ind < resultdictionary.Count; ind++)
            {
                Point2d pt = resultdictionary.Keys.ElementAt(ind);
                var valstoaverage = resultdictionary[pt];
                double xsum = 0;
                double ysum = 0;
                for (int i = 0; i < valstoaverage.Count; i++)
                {
                    xsum += valstoaverage[i].X;
                    ysum += valstoaverage[i].Y;
                }
                xsum /= valstoaverage.Count;
                ysum /= valstoaverage.Count;
                resultvalues[ind] = new Point2d(xsum, ysum);
            }
            return resultvalues.ToArray();
        }

        public static Point2d[] GetUniquePoints(this Point2d[] points, double thresholddistance = 6.0)
        {
            List<Point2d> resultvalues = new List<Point2d>();
            resultvalues.Add(points[0]);
            Dictionary<Point2d, List<Point2d>> resultdictionary = new Dictionary<Point2d, List<Point2d>>();
            resultdictionary.Add(points[0], new List<Point2d>() { points[0] });
            for (int i = 1; i < points.Length; i++)
            {
                Point2d curpoint = points[i];
                List<double> distances = ComputeDistances(curpoint, resultvalues);
                double mindist = distances.Min();
                if (mindist > thresholddistance)
                {
                    resultvalues.Add(curpoint);
                    resultdictionary.Add(curpoint, new List<Point2d>() { curpoint });
                }
                else
                {
                    int imindist = distances.IndexOf(mindist);
                    Point2d otherpoint = resultvalues[imindist];
                    if (resultdictionary.ContainsKey(otherpoint))
                    {
                        resultdictionary[otherpoint].Add(curpoint);
                    }
                }                              
            }
            for (int ind = 0; ind < resultdictionary.Count; ind++)
            {
                Point2d pt = resultdictionary.Keys.ElementAt(ind);
                var valstoaverage = resultdictionary[pt];
                double xsum = 0;
                double ysum = 0;
                for (int i = 0; i < valstoaverage.Count; i++)
                {
                    xsum += valstoaverage[i].X;
                    ysum += valstoaverage[i].Y;
                }
                xsum /= valstoaverage.Count;
                ysum /= valstoaverage.Count;
                resultvalues[ind] = new Point2d(xsum, ysum);
            }
            return resultvalues.ToArray();
        }

        public static List<double> ComputeDistances(this Point testpoint, List<Point> resultpoints)
        {
            List<double> result = new List<double>();
            for (int i = 0; i < resultpoints.Count; i++)
            {
                double dx = resultpoints[i].X - testpoint.X;
                double dy = resultpoints[i].Y - testpoint.Y;
                result.Add(Math.Sqrt(dx * dx + dy * dy));
            }
            return result;
        }

        public static List<double> ComputeDistances(this Point2f testpoint, List<Point2f> resultpoints)
        {
            List<double> result = new List<double>();
            for (int i = 0; i < resultpoints.Count; i++)
            {
                double dx = resultpoints[i].X - testpoint.X;
                double dy = resultpoints[i].Y - testpoint.Y;
                result.Add(Math.Sqrt(dx * dx + dy * dy));
            }
            return result;
        }

        public static List<double> ComputeDistances(this Point2d testpoint, List<Point2d> resultpoints)
        {
            List<double> result = new List<double>();
            for (int i = 0; i < resultpoints.Count; i++)
            {
                double dx = resultpoints[i].X - testpoint.X;
                double dy = resultpoints[i].Y - testpoint.Y;
                result.Add(Math.Sqrt(dx * dx + dy * dy));
            }
            return result;
        }


        public static Point2f[] GetBoundingTrapezoid(this IEnumerable<Point2f> points, Size imagesize = new Size())
        {
            Point2f[] result = new Point2f[4];
            try
            {
                IEnumerable<Point2f> convexhull = points.GetConvexHullOpenCV();
                if (convexhull != null && convexhull.Count() > 0)
                {
                    IEnumerable<Point2f> boundingbox = convexhull.SimplifyPolygon(4, 50);
                    if (boundingbox != null && boundingbox.Count() > 0)
                    {
                        Point2f[] ordered = boundingbox.EnsureTopLeftClockwiseOrder();
                        if (ordered != null && ordered.Length > 0)
                        {
                            result = ordered.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }

            return result;
        }

        public static IEnumerable<Point2f> SimplifyPolygon(this IEnumerable<Point2f> points, int targetpointcount = 4, int maxiterations = 50)
        {
            double epsilon = 0.01 * Cv2.ArcLength(points, true);
            Point2f[] boundingbox = Cv2.ApproxPolyDP(points, epsilon, true);
            int iteration = 1;            
            double epsstep = 10;
            List<double> steps = new List<double>();
            List<int> boxpointcounts = new List<int>();
            while (boundingbox.Length != targetpointcount)
            {
                while (epsstep > epsilon)
                {
                    epsstep /= 2;
                }
                if (boundingbox.Length > targetpointcount)
                {
                    epsilon += epsstep;
                    boundingbox = Cv2.ApproxPolyDP(points, epsilon, true);
                }
                else if (boundingbox.Length < targetpointcount)
                {
                    epsilon -= epsstep;
                    boundingbox = Cv2.ApproxPolyDP(points, epsilon, true);
                }
                iteration++;
                steps.Add(epsilon);
                boxpointcounts.Add(boundingbox.Count());
                if (steps.Count > 5)
                {
                    if (steps[steps.Count - 1] == steps[steps.Count - 3] && steps[steps.Count - 2] == steps[steps.Count - 4])
                    {
                        epsstep /= 2;
                    }
                }
                if (iteration >= maxiterations)
                {
                    break;
                }
            }
            return boundingbox;

        }

        public static Point2f[] SimplifyToTrapezoid(IEnumerable<Point2f> polygon, Size imagesize)
        {
            Point2f[] result = new Point2f[4];
            List<Point2f> source = new List<Point2f>();
            source.AddRange(polygon);
            try
            {
                if (polygon.Count() == 4)
                {
                    return polygon.EnsureTopLeftClockwiseOrder();
                }
                if (polygon.Count() > 4)
                {
                    //Line definitions for each line of the polygons edges
                    List<LineDefinition> lsps = new List<LineDefinition>();
                    //define the line through each couple points as y=mx+b
                    for (int i = 0; i < polygon.Count(); i++)
                    {
                        if (i + 1 >= polygon.Count())
                        {
                            lsps.Add(new LineDefinition(polygon.ElementAt(i), polygon.ElementAt(0)));
                        }
                        else
                        {
                            lsps.Add(new LineDefinition(polygon.ElementAt(i), polygon.ElementAt(i + 1)));
                        }
                    }


                    List<LineDefinition> removecandidates = new List<LineDefinition>();

                    List<float> logms = lsps.Where(l => !removecandidates.Contains(l)).Select(l => (float)Math.Log10(System.Math.Abs(l.m))).ToList();

                    //clean infinity
                    for(int i=0;i<logms.Count;i++)
                    {
                        if(float.IsInfinity(logms[i]))
                        {
                            if (float.IsNegativeInfinity(logms[i]))
                            {
                                logms[i] = -10000;
                            }
                            else
                            {
                                logms[i] = 10000;
                            }
                        }
                    }


                    List<float>[] means = ELVIFEN.OpenCVSharp.Kmeans.KMeansClustered(logms.ToArray(),3);
                    if ((means[0].Count + means[2].Count) != 4)
                    {                        
                        while ((lsps.Count - removecandidates.Count) > 4)
                        {
                            double minlength = lsps.Where(l => !removecandidates.Contains(l)).Select(l => l.Length).Min();
                            LineDefinition maxslopeline = lsps.Select(l => l).Where(l => l.Length == minlength).FirstOrDefault();
                            removecandidates.Add(maxslopeline);
                        }
                    }
                    else
                    {
                    float[] mstoremove = means[1].ToArray();
                    for (int i = 0; i < mstoremove.Length; i++)
                    { 
                        foreach (var val in lsps.Select(l => l).Where(l => (float)Math.Log10(System.Math.Abs(l.m)) == mstoremove[i]))
                        {
                            if (!removecandidates.Contains(val))
                            {
                                removecandidates.Add(val);
                            }
                        }
                    }
                    }

                    int tryremoveindex = -1;
                    int resultindex = -1;
                    for (int i = 0; i < removecandidates.Count; i++)
                    {
                        try
                        {
                            tryremoveindex = lsps.IndexOf(removecandidates[i]);
                            OpenCvSharp.Point2f intersect;
                            bool skip = CanRemoveLine(lsps, tryremoveindex, imagesize, out intersect);
                            if (skip)
                            {
                                LineDefinition value = lsps[tryremoveindex];
                                resultindex = source.IndexOf(value.P1);
                                if (resultindex >= 0)
                                {
                                    source.Remove(value.P1);
                                    source.Remove(value.P2);
                                    if (resultindex > source.Count)
                                    {
                                        source.Add(intersect);
                                    }
                                    else
                                    {
                                        source.Insert(resultindex, intersect);
                                    }


                                    lsps.Remove(lsps[tryremoveindex]);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            string exceptionmessage = e.Message;
                        }
                    }
                    if (source.Count > 4)
                    {
                        source = source.ToArray().GetBoundingRotatedRect().Points().EnsureTopLeftClockwiseOrder().ToList();

                    }
                    result = source.ToArray();
                }
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
                Log.Error(exceptionmessage, e);
            }
            return result;
        }


        public struct LineDefinition
        {
            public OpenCvSharp.Point2f P1;
            public OpenCvSharp.Point2f P2;

            public double Length
            {
                get
                {
                    double dx = P2.X - P1.X;
                    double dy = P2.Y - P1.Y;
                    return Math.Sqrt(dx * dx + dy * dy);
                }
            }
            public double GetY(double x)
            {
                return m * x + b;
            }
            public bool IntersectsWith(LineDefinition candidate)
            {
                if (this.m == candidate.m)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            public Point2f Intersection(LineDefinition candidate)
            {
                if (this.IntersectsWith(candidate))
                {
                    double x = (candidate.b - this.b) / (this.m - candidate.m);
                    return new Point2f((float)x, (float)this.GetY(x));
                }
                else
                {
                    return default(Point2f);
                }

            }
            public double m;
            public double b;
            public LineDefinition(OpenCvSharp.Point2f p1, OpenCvSharp.Point2f p2)
            {
                this.P1 = p1;
                this.P2 = p2;
                float dx = p2.X - p1.X;
                float dy = p2.Y - p1.Y;
                if (dx == 0)
                {
                    dx = 0.000000001f;
                }
                this.m = dy / dx;
                this.b = p1.Y - this.m * p1.X;
            }
            public LineDefinition(double _m, double _b)
            {
                m = _m;
                b = _b;
                P1 = new OpenCvSharp.Point2f(0, (float)b);
                P2 = new OpenCvSharp.Point2f(1, (float)(m + b));
            }
        }

        private static bool CanRemoveLine(List<LineDefinition> lsps, int tryremoveindex, Size imagesize, out OpenCvSharp.Point2f intersect)
        {
            intersect = new Point2f();
            bool result = false;
            int previousindex = tryremoveindex - 1;
            if (previousindex < 0)
            {
                previousindex += lsps.Count;
            }
            int nextindex = tryremoveindex + 1;
            if (nextindex >= lsps.Count)
            {
                nextindex -= lsps.Count;
            }
            LineDefinition previousline = lsps[previousindex];
            LineDefinition nextline = lsps[nextindex];

            if (previousline.IntersectsWith(nextline))
            {
                intersect = previousline.Intersection(nextline);
                if (intersect.X >= -50 && intersect.X < (imagesize.Width + 50) && intersect.Y >= -50 && intersect.Y < (imagesize.Height + 50))
                {
                    result = true;
                }
            }

            return result;
        }

        public static T[,] ExtractPointsByIndex<T>(T[,] allpoints, Point[,] indexpoints)
        {
            if (allpoints == null)
            {
                return null;
            }
            T[,] result = new T[indexpoints.GetLength(0), indexpoints.GetLength(1)];
            for (int i = 0; i < indexpoints.GetLength(0); i++)
            {
                for (int j = 0; j < indexpoints.GetLength(1); j++)
                {
                    try
                    {
                        int x = indexpoints[i, j].X;
                        int y = indexpoints[i, j].Y;
                        result[i, j] = allpoints[x, y];
                    }
                    catch (Exception e)
                    {
                        string exceptionmessage = e.Message;
                    }
                }
            }
            return result;
        }



        public static double ComputeClosedPolyArea(this IEnumerable<Point2f> poly)
        {
            List<Point2f> points = poly.ToList();
            if (points.Last().X != points.First().X || points.Last().Y != points.First().Y)
            {
                points.Add(points.ElementAt(0));
            }
            return Math.Abs(points.Take(points.Count - 1).Select((p, i) => (points[i + 1].X - p.X) * (points[i + 1].Y + p.Y)).Sum() / 2);
        }

        public static string ToExcelString(this IEnumerable<Point> points, string firstline = "", string celldelimiter = "\t")
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(firstline))
                {
                    sb.AppendLine(firstline);
                }
                for (int i = 0; i < points.Count(); i++)
                {
                    sb.AppendLine(points.ElementAt(i).X.ToString(System.Globalization.CultureInfo.CurrentUICulture) + celldelimiter + points.ElementAt(i).Y.ToString(System.Globalization.CultureInfo.CurrentUICulture));
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }
            return result;
        }

        public static string ToExcelString(this IEnumerable<Point2d> points, string firstline = "", string celldelimiter = "\t")
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(firstline))
                {
                    sb.AppendLine(firstline);
                }
                for (int i = 0; i < points.Count(); i++)
                {
                    sb.AppendLine(points.ElementAt(i).X.ToString(System.Globalization.CultureInfo.CurrentUICulture) + celldelimiter + points.ElementAt(i).Y.ToString(System.Globalization.CultureInfo.CurrentUICulture));
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }
            return result;
        }

        public static string ToExcelString(this IEnumerable<Point2f> points, string firstline = "", string celldelimiter = "\t")
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(firstline))
                {
                    sb.AppendLine(firstline);
                }
                for (int i = 0; i < points.Count(); i++)
                {
                    sb.AppendLine(points.ElementAt(i).X.ToString(System.Globalization.CultureInfo.CurrentUICulture) + celldelimiter + points.ElementAt(i).Y.ToString(System.Globalization.CultureInfo.CurrentUICulture));
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }
            return result;
        }

        public static string ToExcelString(this Point2f?[,] points, string linedelimiter = "\r\n", string celldelimiter = "\t")
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("X");
                sb.Append(linedelimiter);
                for (int i = 0; i < points.GetLength(1); i++)
                {
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        if (points[j, i] != null)
                        {
                            sb.Append(points[j, i].Value.X);
                        }
                        if (j < points.GetLength(0) - 1)
                        {
                            sb.Append(celldelimiter);
                        }
                    }
                    if (i < points.GetLength(1) - 1)
                    {
                        sb.Append(linedelimiter);
                    }
                }
                sb.Append(linedelimiter);
                sb.Append(linedelimiter);
                sb.Append("Y");
                sb.Append(linedelimiter);
                for (int i = 0; i < points.GetLength(1); i++)
                {
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        if (points[j, i] != null)
                        {
                            sb.Append(points[j, i].Value.Y);
                        }
                        if (j < points.GetLength(0) - 1)
                        {
                            sb.Append(celldelimiter);
                        }
                    }
                    if (i < points.GetLength(1) - 1)
                    {
                        sb.Append(linedelimiter);
                    }
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }
            return result;
        }

        public static string ToExcelString(this Point2f[,] points, string linedelimiter = "\r\n", string celldelimiter = "\t")
        {
            string result = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("X");
                sb.Append(linedelimiter);
                for (int i = 0; i < points.GetLength(1); i++)
                {
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        sb.Append(points[j, i].X);
                        if (j < points.GetLength(0) - 1)
                        {
                            sb.Append(celldelimiter);
                        }
                    }
                    if (i < points.GetLength(1) - 1)
                    {
                        sb.Append(linedelimiter);
                    }
                }
                sb.Append(linedelimiter);
                sb.Append("Y");
                sb.Append(linedelimiter);
                for (int i = 0; i < points.GetLength(1); i++)
                {
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        sb.Append(points[j, i].Y);
                        if (j < points.GetLength(0) - 1)
                        {
                            sb.Append(celldelimiter);
                        }
                    }
                    if (i < points.GetLength(1) - 1)
                    {
                        sb.Append(linedelimiter);
                    }
                }
                result = sb.ToString();
            }
            catch (Exception e)
            {
                string exceptionmessage = e.Message;
            }
            return result;
        }

        public static double[] CalcFitError(Point2f?[,] points, double debugtoleranceX = 3.0, double debugtoleranceY = 3.0)
        {
            double[,] fiterrors_x = new double[points.GetLength(0), points.GetLength(1)];
            Tuple<double, double>[] fitcoeffs_x = new Tuple<double, double>[points.GetLength(0)];
            double[,] fiterrors_y = new double[points.GetLength(0), points.GetLength(1)];
            Tuple<double, double>[] fitcoeffs_y = new Tuple<double, double>[points.GetLength(1)];
            for (int i = 0; i < points.GetLength(0); i++)
            {
                int minindex = 0;
                Point2f? minpoint = points[i, minindex];
                while (minpoint == null && minindex < points.GetLength(1) - 1)
                {
                    minindex++;
                    minpoint = points[i, minindex];
                }
                int maxindex = points.GetLength(1) - 1;
                Point2f? maxpoint = points[i, maxindex];
                while (maxpoint == null && maxindex > 0)
                {
                    maxindex--;
                    maxpoint = points[i, maxindex];
                }

                if (minpoint != null && maxpoint != null)
                {
                    Tuple<double, double> fitcoeff = ELVIFEN.Tools.Math.Interpolations.LinearInterpolation.FitLine(new double[] { minpoint.Value.Y, maxpoint.Value.Y }, new double[] { minpoint.Value.X, maxpoint.Value.X });
                    fitcoeffs_x[i] = fitcoeff;
                    for (int j = 1; j < points.GetLength(1) - 1; j++)
                    {
                        Point2f? compare = points[i, j];
                        if (compare != null)
                        {
                            double fitx = fitcoeff.Item2 * compare.Value.Y + fitcoeff.Item1;
                            Point2f fitpoint = new Point2f((float)fitx, compare.Value.Y);
                            fiterrors_x[i, j] = fitpoint.DistanceTo(compare.Value);
                        }
                    }
                }
            }
            for (int j = 0; j < points.GetLength(1); j++)
            {
                int minindex = 0;
                Point2f? minpoint = points[minindex, j];
                while (minpoint == null && minindex < points.GetLength(0) - 1)
                {
                    minindex++;
                    minpoint = points[minindex, j];
                }
                int maxindex = points.GetLength(0) - 1;
                Point2f? maxpoint = points[maxindex, j];
                while (maxpoint == null && maxindex > 0)
                {
                    maxindex--;
                    maxpoint = points[maxindex, j];
                }

                if (minpoint != null && maxpoint != null)
                {
                    Tuple<double, double> fitcoeff = ELVIFEN.Tools.Math.Interpolations.LinearInterpolation.FitLine(new double[] { minpoint.Value.X, maxpoint.Value.X }, new double[] { minpoint.Value.Y, maxpoint.Value.Y });
                    fitcoeffs_y[j] = fitcoeff;
                    for (int i = 1; i < points.GetLength(0) - 1; i++)
                    {
                        Point2f? compare = points[i, j];
                        if (compare != null)
                        {
                            double fity = fitcoeff.Item2 * compare.Value.X + fitcoeff.Item1;
                            Point2f fitpoint = new Point2f(compare.Value.X, (float)fity);
                            fiterrors_y[i, j] = fitpoint.DistanceTo(compare.Value);
                        }
                    }
                }
            }

            double tol = 10;
            double minx = ELVIFEN.Tools.Data.Arrays.Min2D(fiterrors_x);
            double maxx = ELVIFEN.Tools.Data.Arrays.Max2D(fiterrors_x);
            double meanx = ELVIFEN.Tools.Data.Arrays.Mean2D(fiterrors_x);
            if (maxx > tol * meanx)
            {
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    for (int j = 0; j < points.GetLength(1); j++)
                    {
                        if (fiterrors_x[i, j] == maxx)
                        {
                            fiterrors_x[i, j] = 0;
                        }
                    }
                }
                meanx = ELVIFEN.Tools.Data.Arrays.Mean2D(fiterrors_x);
                maxx = ELVIFEN.Tools.Data.Arrays.Max2D(fiterrors_x);
            }
            double miny = ELVIFEN.Tools.Data.Arrays.Min2D(fiterrors_y);
            double maxy = ELVIFEN.Tools.Data.Arrays.Max2D(fiterrors_y);
            double meany = ELVIFEN.Tools.Data.Arrays.Mean2D(fiterrors_y);
            if (maxy > tol * meany)
            {
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    for (int j = 0; j < points.GetLength(1); j++)
                    {
                        if (fiterrors_y[i, j] == maxy)
                        {
                            fiterrors_y[i, j] = 0;
                        }
                    }
                }
                meany = ELVIFEN.Tools.Data.Arrays.Mean2D(fiterrors_y);
                maxy = ELVIFEN.Tools.Data.Arrays.Max2D(fiterrors_y);
            }
            Log.Info("maximum FitError in x-axis: " + maxx.ToString("f2"));
            Log.Info("maximum FitError in y-axis: " + maxy.ToString("f2"));
            return new double[] { minx, maxx, meanx, miny, maxy, meany };
        }


        public static IEnumerable<Point2f> Round(this IEnumerable<Point2f> points, int decimalplaces)
        {
            Point2f[] result = new Point2f[points.Count()];
            for (int i = 0; i < result.Length; i++)
            {
                Point2f cur = points.ElementAt(i);
                result[i] = new Point2f((float)Math.Round(cur.X, decimalplaces), (float)Math.Round(cur.Y, decimalplaces));
            }
            return result;
        }

        public static IEnumerable<Point2d> Round(this IEnumerable<Point2d> points, int decimalplaces)
        {
            Point2d[] result = new Point2d[points.Count()];
            for (int i = 0; i < result.Length; i++)
            {
                Point2d cur = points.ElementAt(i);
                result[i] = new Point2d(Math.Round(cur.X, decimalplaces), Math.Round(cur.Y, decimalplaces));
            }
            return result;
        }

        public static List<Point2d> RemoveDuplicates(List<Point2d> points)
        {
            Dictionary<Tuple<double, double>, Point2d> resultpoints = new Dictionary<Tuple<double, double>, Point2d>();

            for (int i = 0; i < points.Count; i++)
            {
                Tuple<double, double> key = new Tuple<double, double>(points[i].X, points[i].Y);
                if (!resultpoints.ContainsKey(key))
                {
                    resultpoints.Add(key, points[i]);
                }
            }
            if (resultpoints.Count == points.Count)
            {
                return points;
            }
            else
            {
                return resultpoints.Values.ToList();
            }
        }

        public static Point2d[] PointsFromJaggedArray(double[][] points)
        {
            Point2d[] result = new Point2d[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = new Point2d(points[i][0], points[i][1]);
            }
            return result;
        }

        public static Point2d[] Smooth(Point2d[] points, int smoothingWidth, ELVIFEN.Tools.Math.Enums.SmoothingShape shape = Tools.Math.Enums.SmoothingShape.Flat, bool smoothX = false)
        {
            double[] convarray = ELVIFEN.Tools.Data.Arrays.ComputeFilterWeights(smoothingWidth, shape);
            double[] x_array = points.Select(p => p.X).ToArray();
            double[] y_array = points.Select(p => p.Y).ToArray();
            double[] conv_x_array = null;
            if (smoothX)
            {
                conv_x_array = ELVIFEN.Tools.Data.Arrays.Convolution(x_array, convarray);
            }
            double[] conv_y_array = ELVIFEN.Tools.Data.Arrays.Convolution(y_array, convarray);
            Point2d[] result = new Point2d[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                if (smoothX)
                {
                    result[i] = new Point2d(conv_x_array[i], conv_y_array[i]);
                }
                else
                {
                    result[i] = new Point2d(x_array[i], conv_y_array[i]);
                }
            }
            return result;
        }

        public static Vec2d[] GetVectors(Point2d[] line)
        {
            Vec2d[] result = new Vec2d[line.Length - 1];
            for (int i = 1; i < line.Length; i++)
            {
                result[i - 1] = new Vec2d(line[i].X - line[i - 1].X, line[i].Y - line[i - 1].Y);
            }
            return result;
        }
    }
}
