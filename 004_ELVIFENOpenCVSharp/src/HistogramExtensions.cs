using System.Collections.Generic;
using MathNet.Numerics.Statistics;

namespace ELVIFEN.Mathnet
{
    public static class HistogramExtensions
    {
        /// <summary>
        /// Number of buckets that hold at least one value.
        /// </summary>
        public static int GetNotNullCount(this Histogram histogram)
        {
            var centers = new List<double>();
            return histogram.GetNotNullCount(ref centers);
        }

        /// <summary>
        /// Number of buckets that hold at least one value; the centre of each such bucket is added to
        /// notnullcenters, so a histogram of these centres merges neighbouring buckets into clusters.
        /// </summary>
        public static int GetNotNullCount(this Histogram histogram, ref List<double> notnullcenters)
        {
            int count = 0;
            for (int i = 0; i < histogram.BucketCount; i++)
            {
                if (histogram[i].Count > 0)
                {
                    notnullcenters.Add((histogram[i].LowerBound + histogram[i].UpperBound) / 2);
                    count++;
                }
            }
            return count;
        }
    }
}
