/*
 * Grows integer sizes by fixed amounts and computes areas in the numeric type of the size given.
 */
using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    public static class SizeExtensions
    {
        public static Size Inflate(this Size size, int width, int height)
        {
            return new Size(size.Width + width, size.Height + height);
        }

        /// <summary>
        /// The product is computed in int, so in an unchecked context a result above int.MaxValue
        /// wraps around.
        /// </summary>
        public static int Area(this Size size)
        {
            return size.Width * size.Height;
        }

        public static float Area(this Size2f size)
        {
            return size.Width * size.Height;
        }

        public static double Area(this Size2d size)
        {
            return size.Width * size.Height;
        }
    }
}
