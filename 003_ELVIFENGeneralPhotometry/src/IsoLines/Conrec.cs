using System.Collections.Generic;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.GeneralPhotometry.IsoLines
{
    /// <summary>
    /// Contour lines after the CONREC scheme: every grid cell is split at its centre (mean of the
    /// four corners) into four triangles, and within each triangle the level is crossed on at
    /// most two edges, which gives one straight segment.
    /// </summary>
    public static class Conrec
    {
        /// <summary>
        /// d is indexed [x, y] (azimuth, polar). One array per level; its points come in pairs,
        /// each pair one segment (x = azimuth, y = polar angle).
        /// </summary>
        public static Point2D[][] ComputeContour(double[,] d, double[] x, double[] y, double[] levels)
        {
            int nx = System.Math.Min(d.GetLength(0), x.Length), ny = System.Math.Min(d.GetLength(1), y.Length);
            var result = new Point2D[levels.Length][];
            for (int k = 0; k < levels.Length; k++)
            {
                double h = levels[k];
                var segments = new List<Point2D>();
                for (int i = 0; i < nx - 1; i++)
                {
                    for (int j = 0; j < ny - 1; j++)
                    {
                        var corners = new[]
                        {
                            new Point3D(x[i], y[j], d[i, j]), new Point3D(x[i + 1], y[j], d[i + 1, j]),
                            new Point3D(x[i + 1], y[j + 1], d[i + 1, j + 1]), new Point3D(x[i], y[j + 1], d[i, j + 1])
                        };
                        var centre = new Point3D((x[i] + x[i + 1]) / 2, (y[j] + y[j + 1]) / 2,
                            (d[i, j] + d[i + 1, j] + d[i + 1, j + 1] + d[i, j + 1]) / 4);
                        for (int m = 0; m < 4; m++)
                            AddTriangleSegment(segments, h, corners[m], corners[(m + 1) % 4], centre);
                    }
                }
                result[k] = segments.ToArray();
            }
            return result;
        }

        static void AddTriangleSegment(List<Point2D> segments, double h, Point3D a, Point3D b, Point3D c)
        {
            var crossings = new List<Point2D>(2);
            AddCrossing(crossings, h, a, b);
            AddCrossing(crossings, h, b, c);
            AddCrossing(crossings, h, c, a);
            if (crossings.Count == 2) segments.AddRange(crossings);
        }

        static void AddCrossing(List<Point2D> crossings, double h, Point3D p, Point3D q)
        {
            // A vertex exactly on the level counts as above, so every crossing is found once.
            if ((p.Z >= h) == (q.Z >= h)) return;
            double t = (h - p.Z) / (q.Z - p.Z);
            crossings.Add(new Point2D(p.X + t * (q.X - p.X), p.Y + t * (q.Y - p.Y)));
        }
    }
}
