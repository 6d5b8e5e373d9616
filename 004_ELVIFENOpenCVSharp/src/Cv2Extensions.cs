using ELVIFEN.Tools.Data;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.OpenCVSharp
{
    /// <summary>
    /// Extensions for OpenCV Bindings.
    /// </summary>
    public static class Cv2Extensions
    {
        /// <summary>
        /// Performs the affine transform of a float array of points src.
        /// </summary>
        /// <param name="src">Point array.</param>
        /// <param name="transform">Transform matrix.</param>
        /// <returns>The transformed points.</returns>
        public static Point2f[] AffineTransform(Point2f[] src, Mat transform)
        {
            // Stays null when the transform throws, so a null return signals failure.
            Point2f[] result = default;

            try
            {
                Mat<Point2f> src_vec = Mat.FromArray(src);
                Mat<Point2f> result_vec = new Mat<Point2f>();

                // Transform applies the matrix to each point; for 2D points a 2x3 matrix gives the
                // affine map, e.g. (1,2) with [[2,0,5],[0,2,0]] becomes (7,4).
                Cv2.Transform(src_vec, result_vec, transform);

                // Keeps the native-backed Mats reachable until the native call has finished.
                GC.KeepAlive(src_vec);
                GC.KeepAlive(result_vec);

                // Copies the native result into a managed array before returning.
                result = result_vec.ToArray();

            }
            catch (Exception e)
            {
                var x = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Performs the affine transform of a point array src.
        /// </summary>
        /// <param name="src">Point array.</param>
        /// <param name="transform">Transform matrix.</param>
        /// <returns>The transformed points.</returns>
        public static Point2d[] AffineTransform(IEnumerable<Point2d> src, Mat transform)
        {
            Point2d[] result = default;

            try
            {
                Mat<Point2d> src_vec = Mat.FromArray(src);
                Mat<Point2d> result_vec = new Mat<Point2d>();

                Cv2.Transform(src_vec, result_vec, transform);

                GC.KeepAlive(src_vec);
                GC.KeepAlive(result_vec);

                result = result_vec.ToArray();

            }
            catch (Exception e)
            {
                var x = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Performs the perspective transform of a point array src.
        /// </summary>
        /// <param name="src">Point array.</param>
        /// <param name="transform">Transform matrix.</param>
        /// <returns>The transformed points.</returns>
        public static Point2f[] PerspectiveTransform(IEnumerable<Point2f> src, Mat transform)
        {
            Point2f[] result = default;

            try
            {
                // The matrix is 3x3 and each point is divided by its projected w, so points
                // mapping to w near 0 give huge or infinite coordinates.
                result = Cv2.PerspectiveTransform(src, transform);
            }
            catch (Exception e)
            {
                var x = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Performs the perspective transform of a point array src.
        /// </summary>
        /// <param name="src">Point array.</param>
        /// <param name="transform">Transform matrix.</param>
        /// <returns>The transformed points.</returns>
        public static Point2d[] PerspectiveTransform(Point2d[] src, Mat transform)
        {
            Point2d[] result = default;

            try
            {
                // Any exception is swallowed, and the method returns null instead.
                result = Cv2.PerspectiveTransform(src, transform);
            }
            catch (Exception e)
            {
                var x = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Performs the perspective transform of a point array src.
        /// </summary>
        /// <param name="src">Point array.</param>
        /// <param name="transform">Transform matrix.</param>
        /// <returns>The transformed points.</returns>
        public static Point2f[,] PerspectiveTransform(Point2f[,] src, Mat transform, bool removezero = false)
        {
            Point2f[,] result = default;

            try
            {
                // Flattens the grid row by row so the flat order matches the Expand call below,
                // which splits by column count.
                var flat = src.Flatten2D(true);
                var tt = Cv2.PerspectiveTransform(flat, transform);
                // Rebuilds the grid using the source column count, so the result keeps the source
                // dimensions.
                result = tt.Expand(src.GetLength(1));

                // Blanking runs only on request; otherwise unset points receive projected
                // coordinates like any other point.
                if (removezero)
                    for (int i = 0; i < result.GetLength(0); i++)
                        for (int j = 0; j < result.GetLength(1); j++)
                        {
                            // Grid points with X+Y not above 0, such as the default (0,0), count
                            // as unset and are reset to (0,0) rather than keeping their projected
                            // location.
                            if (!(src[i, j].X + src[i, j].Y > 0))
                                result[i, j] = new Point2f();
                        }
            }
            catch (Exception e)
            {
                var x = e.Message;
            }

            return result;
        }
    }
}
