/*
 * Checks camera-geometry helpers against data whose answers are known by construction. A
 * homography from a quadrilateral to the unit square is checked together with its inverse, and a
 * pose is recovered from points projected with a known pose. A point distorted by hand is
 * undistorted, and shuffled grid points are sorted into columns and rows. Quad corners are put in
 * order, segments are converted to polar form, and points are rounded.
 */
using System.Collections.Generic;
using System.Linq;
using OpenCvSharp;
using Xunit;

namespace ELVIFEN.OpenCVSharp.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// This is the intrinsic matrix shared by the camera tests, with a focal length of 800
        /// pixels and a principal point of (320, 240).
        /// </summary>
        static readonly double[,] camera = { { 800, 0, 320 }, { 0, 800, 240 }, { 0, 0, 1 } };

        [OpenCvFact]
        public void HomographyMapsTheCornersAndInverts()
        {
            var quad = new[] { new Point2f(100, 50), new Point2f(300, 60), new Point2f(310, 250), new Point2f(90, 240) };
            // Each quad corner is mapped onto the matching corner of the unit square, so passing
            // the quad through h must give those corners back to 4 decimals.
            double[,] h = quad.ComputeHomography(PointExtensions.ZeroToOneRectanglePoint2f);
            var mapped = PointExtensions.PerspectiveTransform(quad, h).ToArray();
            var unit = PointExtensions.ZeroToOneRectanglePoint2f.ToArray();
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(unit[i].X, mapped[i].X, 4);
                Assert.Equal(unit[i].Y, mapped[i].Y, 4);
            }
            // The centre of the unit square, sent back through the inverse, must land inside the
            // quad's bounding box.
            Point2f back = new Point2f(0.5f, 0.5f).PerspectiveTransform(PointExtensions.InvertHomography(h));
            Assert.InRange(back.X, 90, 310);
            Assert.InRange(back.Y, 50, 250);
        }

        [OpenCvFact]
        public void SolvePnPFindsThePoseOfAProjectedGrid()
        {
            var grid = new Point3f[4, 3];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    grid[i, j] = new Point3f(20 * i, 20 * j, 0);
            // The planar grid is projected with a known rotation vector and translation.
            // FindExtrinsics must then recover the translation to 1 decimal and the rotation to 3.
            double[] rotation = { 0.1, -0.2, 0.05 }, translation = { 5, -3, 500 }, distortion = { 0, 0, 0, 0, 0 };
            Point2f[,] pixels = PointExtensions.ProjectPoints(grid, rotation, translation, camera, distortion);

            Assert.True(PointExtensions.FindExtrinsics(grid, pixels, camera, distortion, out double[] t, out double[] r));
            for (int k = 0; k < 3; k++)
            {
                Assert.Equal(translation[k], t[k], 1);
                Assert.Equal(rotation[k], r[k], 3);
            }
        }

        [OpenCvFact]
        public void UndistortRemovesRadialDistortion()
        {
            double[] distortion = { 0.1, 0, 0, 0, 0 };
            // Only k1 = 0.1 is set, so (0.2, -0.1) has r² = 0.05 and a factor of 1.005. The
            // distorted pixel is then (480.8, 159.6), and the undistorted one should be (480,
            // 160).
            double x = 0.2, y = -0.1, factor = 1 + 0.1 * (x * x + y * y);
            var distorted = new Point2f((float)(800 * x * factor + 320), (float)(800 * y * factor + 240));
            Point2f undistorted = distorted.Undistort(camera, distortion);
            Assert.Equal(800 * x + 320, undistorted.X, 1);
            Assert.Equal(800 * y + 240, undistorted.Y, 1);
        }

        [OpenCvFact]
        public void MarkerGridIsClassifiedByColumnAndRow()
        {
            // a 4 x 3 marker grid, seen slightly in perspective, in shuffled order
            var h = new double[,] { { 1.2, 0.1, 40 }, { 0.05, 1.1, 30 }, { 0.0002, 0.0001, 1 } };
            var points = new List<Point2f>();
            // Rows and columns are added out of order, so the classification cannot lean on input
            // order.
            foreach (int j in new[] { 2, 0, 1 })
                foreach (int i in new[] { 3, 1, 0, 2 })
                    points.Add(new Point2f(100 * i, 100 * j).PerspectiveTransform(h));

            // The result is indexed [column, row], here 4 by 3, and each cell holds the point seen
            // at that place.
            Point2f?[,] grid = PointExtensions.ClassifyPointsHomography(points, out double[,] homography);

            Assert.Equal(4, grid.GetLength(0));
            Assert.Equal(3, grid.GetLength(1));
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(new Point2f(100 * i, 100 * j).PerspectiveTransform(h), grid[i, j]);
        }

        [Fact]
        public void QuadCornersAreOrderedFromTopLeftClockwise()
        {
            // integer corners near the centre: their angles must not be cut to whole radians
            var ints = new[] { new Point(3, 1), new Point(0, 0), new Point(1, 3), new Point(4, 4) };
            // Corners are ordered clockwise as the image shows them, with y pointing down: (0, 0),
            // then (3, 1), (4, 4) and (1, 3).
            Assert.Equal(new[] { new Point(0, 0), new Point(3, 1), new Point(4, 4), new Point(1, 3) }, ints.EnsureTopLeftClockwiseOrder());

            // the bottom-left corner lies lower than the bottom-right one
            var doubles = new[] { new Point2d(0, 10), new Point2d(10, 9), new Point2d(10, 0), new Point2d(0, 0) };
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 9), new Point2d(0, 10) }, doubles.EnsureTopLeftClockwiseOrder());
        }

        [Fact]
        public void SegmentToPolarGivesTheLinesNormalForm()
        {
            // a horizontal segment at y = 1: its line is 1 from the origin, the normal points along y
            var horizontal = new LineSegmentPoint(new Point(2, 1), new Point(7, 1)).ToLineSegmentPolar();
            Assert.Equal(1, horizontal.Rho, 5);
            Assert.Equal(System.Math.PI / 2, horizontal.Theta, 5);

            // both ends of a slanted segment lie on its polar line x cos(theta) + y sin(theta) = rho
            foreach (var segment in new[] { new LineSegmentPoint(new Point(0, 0), new Point(3, 4)), new LineSegmentPoint(new Point(1, 2), new Point(4, 6)) })
            {
                var polar = segment.ToLineSegmentPolar();
                foreach (var p in new[] { segment.P1, segment.P2 })
                    Assert.Equal(polar.Rho, p.X * System.Math.Cos(polar.Theta) + p.Y * System.Math.Sin(polar.Theta), 4);
            }
        }

        [Fact]
        public void FloatAndDoublePointsRoundToTheirOwnResolution()
        {
            var f = new Point2f(1.23456f, 2.34567f);
            Assert.Equal(new Point2f(1.2f, 2.3f), f.Round(0.1f));
            Assert.Equal(new Point2d(1.235, 2.346), new Point2d(1.23456, 2.34567).Round(0.001));
            // The same call a second time must give the same result.
            Assert.Equal(new Point2f(1.2f, 2.3f), f.Round(0.1f));
        }
    }
}
