using System.Collections.Generic;

namespace ELVIFEN.Tools.Math
{
    public static class Monotonicity
    {
        /// <summary>
        /// True when every step goes the same way and none is zero, ascending or descending.
        /// </summary>
        public static bool IsStrictlyMonotonic(IList<float> values)
        {
            if (values.Count < 2)
            {
                return true;
            }
            int direction = System.Math.Sign(values[1] - values[0]);
            for (int i = 1; i < values.Count; i++)
            {
                int sign = System.Math.Sign(values[i] - values[i - 1]);
                if (sign == 0 || sign != direction)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
