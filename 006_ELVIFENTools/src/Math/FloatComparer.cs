namespace ELVIFEN.Tools.Math
{
    /// <summary>
    /// Compares floats within an absolute epsilon.
    /// </summary>
    public static class FloatComparer
    {
        public static bool AreSimilar(float a, float b, float epsilon)
        {
            return System.Math.Abs(a - b) <= epsilon;
        }

        /// <summary>
        /// The same test in double, for callers whose values are already double.
        /// </summary>
        public static bool AreSimilar(double a, double b, double epsilon)
        {
            return DoubleComparer.AreSimilar(a, b, epsilon);
        }

        public static bool IsSmallerOrSimilar(float a, float b, float epsilon)
        {
            return a < b || AreSimilar(a, b, epsilon);
        }

        public static bool IsGreaterOrSimilar(float a, float b, float epsilon)
        {
            return a > b || AreSimilar(a, b, epsilon);
        }
    }
}
