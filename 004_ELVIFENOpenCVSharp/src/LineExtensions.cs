using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using OpenCvSharp;
using System.Reflection;

namespace ELVIFEN.OpenCVSharp
{
    public static class LineExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static Line2D GetLine(Point2d p1, Point2d p2)
        {
            // The direction is the full difference p2 - p1, not a unit vector, so X1 + Vx lands on
            // p2. Contains and EndPoint depend on this.
            return new Line2D(p2.X - p1.X, p2.Y - p1.Y, p1.X, p1.Y);
        }
        public static Line2D GetLine(Point2f p1, Point2f p2)
        {
            return new Line2D(p2.X - p1.X, p2.Y - p1.Y, p1.X, p1.Y);
        }

        public static Line2D[] IntersectsWith(this Line2D line, IEnumerable<Point2f> polygon)
        {
            try
            {
                // 和多边形都交点
                var intersects = new List<Point2d>();
                // 和哪个点相交
                var intersectionIndex = new List<int>();
                // 多边形点
                var points = polygon.ToList();
                // Edge i runs from point i-1 to point i.
                for (int i = 1; i <= polygon.Count(); i++)
                {
                    // 每两点之间的线
                    var line1 = GetLine(polygon.ElementAt(i - 1), polygon.ElementAt(i % polygon.Count()));
                    // 两线相交点
                    var cross = line.IntersectsWith(line1);
                    // 两线有焦点（相交）,且交点在每条线之内。
                    if (cross != null && line.Contains(cross.Value) && line1.Contains(cross.Value))
                    {
                        intersects.Add(cross.Value);
                        intersectionIndex.Add(i);
                    }
                }
                // 保证交点为偶数，满足成对出现
                if (intersects.Count >= 2)
                {
                    // With an odd count, control falls through to the final return null.
                    if (intersects.Count % 2 == 0)
                    {
                        // Sorting by X pairs the crossings left to right. Crossings at x = 1, 3,
                        // 6, 8 give the segments 1–3 and 6–8.
                        var sIntersects = intersects.OrderBy(p => p.X).ThenBy(p => p.Y);
                        var lineList = new List<Line2D>();
                        // 成对的交点对应的线
                        for (int p = 0; p < sIntersects.Count(); p += 2)
                        {
                            lineList.Add(GetLine(sIntersects.ElementAt(p), sIntersects.ElementAt(p + 1)));
                        }
                        return lineList.ToArray();
                    }
                }
                else
                {
                    // 直接不相交
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the method returns null.
                Log.Error($"{ex.Message}{Environment.NewLine}{ex.StackTrace}", ex);
            }
            return null;
        }
        // 点Pt包含在Line之内
        public static bool Contains(this Line2D line, Point2d p)
        {
            bool res = false;
            try
            {
                double minX = line.X1;
                double minY = line.Y1;
                double maxX = line.X1 + line.Vx;
                double maxY = line.Y1 + line.Vy;
                // 保证数值前大后小
                double minX1 = Math.Min(minX, maxX);
                double maxX1 = Math.Max(minX, maxX);
                double minY1 = Math.Min(minY, maxY);
                double maxY1 = Math.Max(minY, maxY);
                // The bounds are inclusive, so the segment's endpoints count as contained.
                if (p.X >= minX1 && p.X <= maxX1 && p.Y >= minY1 && p.Y <= maxY1)
                {
                    res = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error($"{ex.Message}{Environment.NewLine}{ex.StackTrace}", ex);
            }
            return res;
        }
        public static bool IsParallelTo(this Line2D line1, Line2D line2)
        {
            // A vertical line gives an infinite slope, so two vertical lines compare equal. A
            // zero-length line gives NaN, which never compares equal.
            var line1_k = line1.Vy / line1.Vx;
            var line2_k = line2.Vy / line2.Vx;
            // Slopes that match to five decimals count as parallel, for example 0.500001 and
            // 0.500004.
            if (Math.Round(line1_k, 5) == Math.Round(line2_k, 5))
            {
                return true;
            }
            return false;
        }
        // 计算两直线的交点,如果平行则返回 null
        public static Point2d? IntersectsWith(this Line2D line1, Line2D line2)
        {
            if (IsParallelTo(line1, line2)) //平行线直接返回空
            {
                return null;
            }
            var p1 = line1.StartPoint();
            var q1 = line2.StartPoint();
            var v1 = line1.StartPoint().VectorTo(line1.EndPoint());
            var v2 = line2.StartPoint().VectorTo(line2.EndPoint());
            var vector1 = (q1 - p1).CrossProduct(v2) / v1.Product(v2);
            // vector1 scales v1 from p1 and is not limited to 0..1, so the point may lie outside
            // either segment.
            var x = p1.X + vector1 * v1.Item0;
            var y = p1.Y + vector1 * v1.Item1;
            return new Point2d(x, y);
        }

        public static Point2d StartPoint(this Line2D line)
        {
            return new Point2d(line.X1, line.Y1);
        }

        public static Point2d EndPoint(this Line2D line)
        {
            return new Point2d(line.X1 + line.Vx, line.Y1 + line.Vy);
        }
    }
}
