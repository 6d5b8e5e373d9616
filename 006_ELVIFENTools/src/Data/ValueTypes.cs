namespace ELVIFEN.Tools.Data
{
    public static class ValueTypes
    {
        /// <summary>
        /// True when the values differ by at most the tolerance.
        /// </summary>
        public static bool IsCloseTo(double value, double other, double tolerance)
        {
            return IsAbsCloseTo(value, other, tolerance);
        }

        public static bool IsAbsCloseTo(this double value, double other, double tolerance)
        {
            return ELVIFEN.Tools.Math.DoubleComparer.AreSimilar(value, other, tolerance);
        }
    }
}
