/*
 * Checks numeric and geometric helpers on small inputs whose answers can be worked out by hand.
 * The inputs cover one-dimensional k-means on three groups of values, clipping a line to a polygon
 * outline, polygon area and bounding rectangle, and mapping rectangles through a homography. They
 * also cover rectangle edges and construction when widths or bounds run backwards. Each test
 * builds its data inline and compares exact or rounded results.
 */
using System.Linq;
using OpenCvSharp;
using Xunit;

namespace ELVIFEN.OpenCVSharp.Tests
{
    public class ClusterAndShapeTests
    {
        [OpenCvFact]
        public void KMeansSortsCentersAndClusters()
        {
            // Three groups are given out of order: 0.9, 1 and 1.1; 4.8, 5 and 5.2; 10 and 10.2.
            // Their means are 1, 5 and 10.1.
            float[] data = { 10f, 1f, 5.2f, 0.9f, 10.2f, 4.8f, 1.1f, 5f };
            float[] centers = Kmeans.KMeans(data, 3);
            Assert.Equal(new[] { 1f, 5f, 10.1f }, centers.Select(c => (float)System.Math.Round(c, 2)));
            // Cluster indices follow the ascending centres, so index 0 holds the values near 1 and
            // index 2 those near 10. Members are sorted before comparing because their order
            // inside a cluster is not asserted.
            var clusters = Kmeans.KMeansClustered(data, 3);
            Assert.Equal(new[] { 0.9f, 1f, 1.1f }, clusters[0].OrderBy(v => v));
            Assert.Equal(new[] { 10f, 10.2f }, clusters[2].OrderBy(v => v));
        }

        [OpenCvFact]
        public void LinePolygonAndRectHelpers()
        {
            // a horizontal line through a 10 x 10 square (closed outline) gives the inner segment
            var square = new[] { new Point2f(0, 0), new Point2f(10, 0), new Point2f(10, 10), new Point2f(0, 10), new Point2f(0, 0) };
            Line2D[] inside = LineExtensions.GetLine(new Point2d(-5, 4), new Point2d(15, 4)).IntersectsWith(square);
            Assert.Single(inside);
            Assert.Equal(new Point2d(0, 4), inside[0].StartPoint());
            Assert.Equal(new Point2d(10, 4), inside[0].EndPoint());

            Assert.Equal(100, square.ComputeClosedPolyArea(), 3);
            Assert.Equal(new Rect2f(0, 0, 10, 10), square.FromCornerPoints());

            // a scale-and-shift homography moves a rectangle; the result is rounded to the inner pixels
            var h = new double[,] { { 2, 0, 0.5 }, { 0, 2, 0.5 }, { 0, 0, 1 } };
            // Corners (0, 0) and (10.2, 5.2) map to (0.5, 0.5) and (20.9, 10.9). The whole pixels
            // inside run from 1 to 20 across and from 1 to 10 down, which gives 19 by 9.
            Assert.Equal(new Rect(1, 1, 19, 9), RectExtensions.PerspectiveTransform(new Rect2f(0, 0, 10.2f, 5.2f), h));
            Assert.Equal(new Rect2f(1, 1, 19, 9), RectExtensions.PerspectiveTransform(new Rect(0, 0, 10, 5), h, 0));
        }

        [Fact]
        public void LineThroughAnOpenOrConcaveOutlineGivesTheInnerSegments()
        {
            // an open vertex list is closed by the edge from its last point back to its first
            var open = new[] { new Point2f(0, 0), new Point2f(10, 0), new Point2f(10, 10), new Point2f(0, 10) };
            Line2D[] across = LineExtensions.GetLine(new Point2d(-5, 4), new Point2d(15, 4)).IntersectsWith(open);
            Assert.Single(across);
            Assert.Equal(new Point2d(0, 4), across[0].StartPoint());
            Assert.Equal(new Point2d(10, 4), across[0].EndPoint());

            // a vertical line crosses a C-shaped outline four times: two pieces, bottom to top
            var c = new[] { new Point2f(10, 0), new Point2f(10, 3), new Point2f(3, 3), new Point2f(3, 7), new Point2f(10, 7),
                new Point2f(10, 10), new Point2f(0, 10), new Point2f(0, 0), new Point2f(10, 0) };
            // The line crosses the outline at y = 0, 3, 7 and 10. The notch reaching from x = 3 to
            // 10 between y = 3 and 7 lies outside, so that stretch is dropped.
            Line2D[] inside = LineExtensions.GetLine(new Point2d(5, -5), new Point2d(5, 15)).IntersectsWith(c);
            Assert.Equal(new[] { new Point2d(5, 0), new Point2d(5, 7) }, inside.Select(l => l.StartPoint()));
            Assert.Equal(new[] { new Point2d(5, 3), new Point2d(5, 10) }, inside.Select(l => l.EndPoint()));
        }

        [Fact]
        public void RightOfARectWithNegativeWidthIsItsX()
        {
            // With width -4 the rectangle spans x 6 to 10, so Right is the larger of X and X +
            // Width and Left the smaller.
            Assert.Equal(10, RectExtensions.Right(new Rect(10, 0, -4, 2)));
            Assert.Equal(6, RectExtensions.Left(new Rect(10, 0, -4, 2)));
            Assert.Equal(10.0, RectExtensions.Right(new Rect2d(10, 0, -4, 2)));
            Assert.Equal(6.0, RectExtensions.Left(new Rect2d(10, 0, -4, 2)));
        }

        [Fact]
        public void RectFromDecreasingBoundsCoversTheSpanBetweenThem()
        {
            // The bounds 10 and 6 give x 6 and width 4, and the bounds 3 and 1 give y 1 and height
            // 2.
            Assert.Equal(new Rect2f(6, 1, 4, 2), RectExtensions.Rect2fFromXYMinMax(10, 6, 3, 1));
            Assert.Equal(new Rect2f(6, 1, 4, 2), new Rect2d(10, 3, -4, -2).ToRect2f());
        }
    }
}
