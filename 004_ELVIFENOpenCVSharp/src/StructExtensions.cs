/*
 * Small Size2d helpers that scale a size, find its midpoint and convert it to integers.
 */
using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    public static class StructExtensions
    {

        public static Size2d Scale(this Size2d size, double factor)
        {
            return new Size2d(size.Width * factor, size.Height * factor);
        }

        public static Point2d GetCenterPoint2d(this Size2d size)
        {
            return new Point2d(size.Width / 2, size.Height / 2);
        }

        /// <summary>
        /// The casts truncate toward zero, so 3.9 by -1.5 becomes 3 by -1.
        /// </summary>
        public static Size GetSize(this Size2d size)
        {
            return new Size((int)size.Width, (int)size.Height);
        }
    }

}
