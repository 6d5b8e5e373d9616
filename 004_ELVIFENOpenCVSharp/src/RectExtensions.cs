/*
 * Converts, rounds, normalises and perspective-transforms OpenCvSharp rectangles. The Rect2d and
 * Rect edge helpers accept a negative width or height, returning the smaller coordinate as Top or
 * Left and the larger as Bottom or Right, and ToRect2f relies on them to produce a positive size.
 * Corner helpers turn a rectangle into four points and any point set back into its bounding box.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ELVIFEN.OpenCVSharp
{
    public static class RectExtensions
    {
        /// <summary>
        /// Position and size pass through unchanged, because the Rect2f Left and Top helpers only
        /// return the stored values; a negative Rect2f width stays negative here.
        /// </summary>
        public static Rect2d ToRect2d(this Rect2f rectangle) => new Rect2d(Left(rectangle), Top(rectangle), rectangle.Width, rectangle.Height);
        /// <summary>
        /// Normalises while narrowing to float: for Rect2d(10, 0, -4, 2), Left returns 10 + (-4) =
        /// 6 and the width becomes 4, giving Rect2f(6, 0, 4, 2).
        /// </summary>
        public static Rect2f ToRect2f(this Rect2d rectangle) => new Rect2f((float)Left(rectangle), (float)Top(rectangle), (float)Math.Abs(rectangle.Width), (float)Math.Abs(rectangle.Height));


        /// <summary>
        /// Rounds the top-left and bottom-right corners separately and rebuilds the rectangle from
        /// them, so the size follows from the two rounded edges instead of being rounded on its
        /// own; the absolute differences keep the size non-negative.
        /// </summary>
        public static Rect2f Round(this Rect2f toround, float resolution)
        {
            Point2f p1 = toround.TopLeft.Round(resolution);
            Point2f p2 = PointExtensions.BottomRight(toround).Round(resolution);
            return new Rect2f(p1.X, p1.Y, Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }

        /// <summary>
        /// Same corner-based construction as Round, applying the point Ceiling extension to both
        /// corners.
        /// </summary>
        public static Rect2f Ceiling(this Rect2f toround, float resolution)
        {
            Point2f p1 = toround.TopLeft.Ceiling(resolution);
            Point2f p2 = PointExtensions.BottomRight(toround).Ceiling(resolution);
            return new Rect2f(p1.X, p1.Y, Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }

        public static Rect2d Round(this Rect2d toround, double resolution)
        {
            Point2d p1 = toround.TopLeft.Round(resolution);
            Point2d p2 = PointExtensions.BottomRight(toround).Round(resolution);
            return new Rect2d(p1.X, p1.Y, Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }

        /// <summary>
        /// Unlike the Rect2d and Rect overloads, these Rect2f edge helpers do not check the sign of
        /// the size, so a negative height puts Bottom above Top.
        /// </summary>
        public static float Top(this Rect2f rect)
        {
            return rect.Top;
        }

        public static float Bottom(this Rect2f rect)
        {
            return rect.Top + rect.Height;
        }

        public static float Left(this Rect2f rect)
        {
            return rect.Left;
        }

        public static float Right(this Rect2f rect)
        {
            return rect.Left + rect.Width;
        }

        /// <summary>
        /// OpenCvSharp's Top and Bottom are Y and Y + Height, so this comparison tests the sign of
        /// Height: Y = 5 with Height = -3 returns 2, and Height = 0 returns Y.
        /// </summary>
        public static double Top(this Rect2d rect)
        {
            if (rect.Top < rect.Bottom)
            {
                return rect.Top;
            }
            else
            {
                return rect.Top + rect.Height;
            }
        }

        /// <summary>
        /// Mirror of Top: Y = 5 with Height = -3 takes the first branch and returns 5; otherwise Y
        /// + Height.
        /// </summary>
        public static double Bottom(this Rect2d rect)
        {
            if (rect.Top > rect.Bottom)
            {
                return rect.Top;
            }
            else
            {
                return rect.Top + rect.Height;
            }
        }

        /// <summary>
        /// Same sign test on Width: X = 10 with Width = -4 gives Left 6 and Right 10.
        /// </summary>
        public static double Left(this Rect2d rect)
        {
            if (rect.Left < rect.Right)
            {
                return rect.Left;
            }
            else
            {
                return rect.Left + rect.Width;
            }
        }

        public static double Right(this Rect2d rect)
        {
            if (rect.Left < rect.Right)
            {
                return rect.Left + rect.Width;
            }
            else
            {
                return rect.Left;
            }
        }

        /// <summary>
        /// Integer versions of the Rect2d edge helpers, using the same sign tests on Width and
        /// Height.
        /// </summary>
        public static int Top(this Rect rect)
        {
            if (rect.Top < rect.Bottom)
            {
                return rect.Top;
            }
            else
            {
                return rect.Top + rect.Height;
            }
        }

        public static int Bottom(this Rect rect)
        {
            if (rect.Top > rect.Bottom)
            {
                return rect.Top;
            }
            else
            {
                return rect.Top + rect.Height;
            }
        }

        public static int Left(this Rect rect)
        {
            if (rect.Left < rect.Right)
            {
                return rect.Left;
            }
            else
            {
                return rect.Left + rect.Width;
            }
        }

        public static int Right(this Rect rect)
        {
            if (rect.Left < rect.Right)
            {
                return rect.Left + rect.Width;
            }
            else
            {
                return rect.Left;
            }
        }

        /// <summary>
        /// With startatposition false the order begins at (X, Y + H) and runs along that edge
        /// first, i.e. the default sequence with its two rows swapped; for Rect2f(0, 0, 2, 1) it
        /// yields (0, 1), (2, 1), (2, 0), (0, 0).
        /// </summary>
        public static Point2f[] GetCornerPoints(this Rect2f rect, bool startatposition = true)
        {
            Point2f[] ret = null;
            if (startatposition)
            {
                ret = new Point2f[] { new Point2f(rect.X, rect.Y),
                                      new Point2f(rect.X + rect.Width, rect.Y),
                                      new Point2f(rect.X + rect.Width, rect.Y + rect.Height),
                                      new Point2f(rect.X, rect.Y + rect.Height) };
            }
            else
            {
                ret = new Point2f[] { new Point2f(rect.X, rect.Y + rect.Height),
                                      new Point2f(rect.X + rect.Width, rect.Y + rect.Height),
                                      new Point2f(rect.X + rect.Width, rect.Y),
                                      new Point2f(rect.X, rect.Y) };
            }
            return ret;
        }

        /// <summary>
        /// Gives the axis-aligned bounding box of any number of points, not only four corners,
        /// scanning the sequence once per extreme; an empty sequence makes Min throw
        /// InvalidOperationException.
        /// </summary>
        public static Rect2f FromCornerPoints(this IEnumerable<Point2f> cornerpoints)
        {
            float minX = cornerpoints.Select(p => p.X).Min();
            float maxX = cornerpoints.Select(p => p.X).Max();
            float minY = cornerpoints.Select(p => p.Y).Min();
            float maxY = cornerpoints.Select(p => p.Y).Max();
            return new Rect2f(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// An empty Rect comes back when homography is null or sourcerect equals the default
        /// Rect2f.
        /// </summary>
        public static Rect PerspectiveTransform(Rect2f sourcerect, double[,] homography, bool roundtoinner = false)
        {
            Rect ret = new Rect();
            if (homography != null)
            {
                if (sourcerect != new Rect2f())
                {
                    PointExtensions.TopLeft(sourcerect).PerspectiveTransform(homography, false);
                    PointExtensions.TopRight(sourcerect).PerspectiveTransform(homography, false);
                    PointExtensions.BottomRight(sourcerect).PerspectiveTransform(homography, false);
                    PointExtensions.BottomLeft(sourcerect).PerspectiveTransform(homography, false);
                    // The result is the rectangle transformed by the two-argument
                    // PerspectiveTransform overload and then passed through RoundToInner.
                    ret = sourcerect.PerspectiveTransform(homography).RoundToInner();
                }
            }
            return ret;
        }

        public static Rect2f PerspectiveTransform(Rect pixelrect, double[,] homography, int innerrounddecimals)
        {
            Rect2f ret = new Rect2f();
            if (homography != null)
            {
                if (pixelrect != new Rect())
                {
                    PointExtensions.TopLeft(pixelrect).PerspectiveTransform(homography, false);
                    PointExtensions.TopRight(pixelrect).PerspectiveTransform(homography, false);
                    PointExtensions.BottomRight(pixelrect).PerspectiveTransform(homography, false);
                    PointExtensions.BottomLeft(pixelrect).PerspectiveTransform(homography, false);
                    // innerrounddecimals goes to RoundToInner together with the transformed
                    // rectangle.
                    ret = pixelrect.PerspectiveTransform(homography).RoundToInner(innerrounddecimals);
                }
            }
            return ret;
        }

        /// <summary>
        /// The "to" values may be smaller than the "from" values; the rectangle then starts at the
        /// smaller value and its width or height is the positive distance.
        /// </summary>
        public static Rect2f Rect2fFromXYMinMax(double horizontalFrom, double horizontalTo, double verticalFrom, double verticalTo)
        {
            // Width and height may be negative here; the conversion below normalises them, e.g.
            // horizontalFrom 10 and horizontalTo 4 give width -6, which ToRect2f turns into Left 4
            // with width 6.
            double width = horizontalTo - horizontalFrom;
            double height = verticalTo - verticalFrom;
            return new Rect2d(horizontalFrom, verticalFrom, width, height).ToRect2f();
        }
    }
}
