/*
 * Tolerance comparisons built on one absolute-difference check; the ordering tests accept either
 * strict order or nearness.
 */
namespace ELVIFEN.Tools.Math
{
    /// <summary>
    /// Compares doubles within an absolute epsilon.
    /// </summary>
    public static class DoubleComparer
    {
        public static bool AreSimilar(double a, double b, double epsilon)
        {
            // Absolute, not relative: with epsilon 0.01, 1000.005 and 1000 count as similar.
            return System.Math.Abs(a - b) <= epsilon;
        }

        public static bool IsSmallerOrSimilar(double a, double b, double epsilon)
        {
            return a < b || AreSimilar(a, b, epsilon);
        }

        public static bool IsGreaterOrSimilar(double a, double b, double epsilon)
        {
            return a > b || AreSimilar(a, b, epsilon);
        }
    }
}
