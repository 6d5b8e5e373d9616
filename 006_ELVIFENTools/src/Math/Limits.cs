/*
 * Limits a comparable value to a closed range. Min is tested first, so if min exceeds max, an x
 * below min still gets min.
 */
using System;

namespace ELVIFEN.Tools.Math
{
    public static class Limits
    {
        /// <summary>
        /// Limits x to min..max, e.g. Clamp(0, 10, 12) gives 10.
        /// </summary>
        public static T Clamp<T>(T min, T max, T x) where T : IComparable<T>
        {
            if (x.CompareTo(min) < 0)
            {
                return min;
            }
            if (x.CompareTo(max) > 0)
            {
                return max;
            }
            return x;
        }
    }
}
