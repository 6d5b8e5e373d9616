/*
 * Binary search over an ascending float list that succeeds on the first probed element within
 * epsilon of the target, instead of needing exact equality.
 */
using System.Collections.Generic;

namespace ELVIFEN.Tools.Math.Searching
{
    public static class BinarySearch
    {
        /// <summary>
        /// True when the ascending list holds a value within epsilon of x.
        /// </summary>
        public static bool ContainsSimilar(IList<float> ascendingValues, float x, float epsilon)
        {
            int lo = 0;
            int hi = ascendingValues.Count - 1;
            while (lo <= hi)
            {
                // Computed as lo plus half the gap, so adding two large indices cannot overflow.
                int mid = lo + (hi - lo) / 2;
                float value = ascendingValues[mid];
                if (FloatComparer.AreSimilar(value, x, epsilon))
                {
                    return true;
                }
                // Elements within epsilon were already accepted, so a smaller value moves the
                // search right. An empty list starts with hi at -1 and returns false at once.
                if (value < x)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return false;
        }
    }
}
