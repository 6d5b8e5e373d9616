namespace ELVIFEN.Tools.Math
{
    public static class Interpolation
    {
        /// <summary>
        /// Value at x on the line through (x0, y0) and (x1, y1), e.g. Linear(45, 0, 90, 1, 3) gives 2.
        /// </summary>
        public static double Linear(double x, double x0, double x1, double y0, double y1)
        {
            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }
    }
}
