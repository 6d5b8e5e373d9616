using OpenCvSharp;
using ELVIFEN.Tools.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.OpenCVSharp
{
    /// <summary>
    /// Thin static wrappers over Cv2.Kmeans; each call allocates native Mats for labels and centers
    /// and releases them before returning.
    /// </summary>
    public class Kmeans
    {
        private const bool builddebugstrings = true;

        /// <summary>
        /// Clusters the values into k clusters using k-means.
        /// </summary>
        /// <param name="data">Values to cluster.</param>
        /// <param name="k">Number of clusters.</param>
        /// <returns>The cluster centers in ascending order.</returns>
        public static float[] KMeans(float[] data, int k)
        {
            // 3.0 Init clusters and input data
            Mat data_vec = new Mat(new Size(1, data.Length), MatType.CV_32F);
            Mat cluster_centers = new Mat(new Size(1, k), MatType.CV_32F);
            var points = InputArray.Create(data);

            // 4. Run kmeans algorithm
            Cv2.Kmeans(points, k, data_vec, new TermCriteria(CriteriaTypes.Count, 100, 1.0), 100, KMeansFlags.PpCenters, cluster_centers);

            // 5. Get the sorted cluster centers
            float[] center = new float[k];
            cluster_centers.GetArray(out center);
            // OpenCV numbers clusters in no particular order, so centers are sorted to give
            // callers a stable ascending sequence.
            center = center.OrderBy(f => f).ToArray();

            data_vec.Release();
            cluster_centers.Release();

            points.Dispose();

            return center;
        }

        /// <summary>
        /// Clusters the values into k clusters using k-means.
        /// </summary>
        /// <param name="data">Values to cluster.</param>
        /// <param name="k">Number of clusters.</param>
        /// <returns>The cluster label of each value.</returns>
        public static int[] KMeansIndizes(float[] data, int k)
        {
            // 3.0 Init clusters and input data
            Mat data_vec = new Mat(new Size(1, data.Length), MatType.CV_32F);
            Mat cluster_centers = new Mat(new Size(1, k), MatType.CV_32F);
            var points = InputArray.Create(data);

            // 4. Run kmeans algorithm
            Cv2.Kmeans(points, k, data_vec, new TermCriteria(CriteriaTypes.Count, 100, 1.0), 100, KMeansFlags.PpCenters, cluster_centers);

            // 5. Get the data points of each clusters
            int[] indizes = new int[data.Length];
            // One label per input value, each in the range 0 to k-1.
            data_vec.GetArray(out indizes);

            data_vec.Release();
            cluster_centers.Release();

            points.Dispose();

            return indizes;
        }

        /// <summary>
        /// Clusters the values into k clusters using k-means.
        /// </summary>
        /// <param name="data">Values to cluster.</param>
        /// <param name="k">Number of clusters.</param>
        /// <returns>The values of each cluster, ordered by ascending cluster center.</returns>
        public static List<float>[] KMeansClustered(float[] data, int k)
        {
            // 3.0 Init clusters and input data
            Mat data_vec = new Mat(new Size(1, data.Length), MatType.CV_32F);
            Mat cluster_centers = new Mat(new Size(1, k), MatType.CV_32F);
            var points = InputArray.Create(data);

            // 4. Run kmeans algorithm
            Cv2.Kmeans(points, k, data_vec, new TermCriteria(CriteriaTypes.Count, 100, 1.0), 100, KMeansFlags.PpCenters, cluster_centers);

            // 5. Get the data points of each clusters
            int[] indizes = new int[data.Length];
            data_vec.GetArray(out indizes);

            float[] center = new float[k];
            cluster_centers.GetArray(out center);
            float[] sortedcenter = center.OrderBy(f => f).ToArray();

            int[] clustertrans = new int[sortedcenter.Length];

            for(int i = 0; i < sortedcenter.Length; i++)
            {
                // Maps sorted position i to the raw cluster id whose center has that value; if two
                // centers are equal, both sorted slots may map to the same raw cluster.
                int ix = Tools.Data.Arrays.GetIndex(center, sortedcenter[i]);
                clustertrans[i] = ix;
            }

            List<float>[] clustereddata = new List<float>[k];

            for (int i = 0; i < data.Length; i++)
            {
                // Labels come from the raw k-means numbering, which does not follow center order.
                var index = indizes[i];

                // Lists are created lazily, so only clusters with at least one assigned value get
                // a list.
                if (clustereddata[index] == null)
                    clustereddata[index] = new List<float>();

                clustereddata[index].Add(data[i]);
            }

            List<float>[] result = new List<float>[k];

            for (int i = 0; i < clustertrans.Length; i++)
            {
                // Reorders clusters so result[0] holds the values of the smallest center; a
                // cluster that received no values stays null.
                result[i] = clustereddata[clustertrans[i]];
            }

            data_vec.Release();
            cluster_centers.Release();

            points.Dispose();

            return result;
        }

        /// <summary>
        /// Clusters the 2D points into the expected number of clusters using k-means.
        /// </summary>
        /// <param name="threshmat">Unused.</param>
        /// <param name="pointstocluster">Points to cluster.</param>
        /// <param name="expectednumberofpoints">Number of clusters.</param>
        /// <param name="crit">Termination criteria; its MaxCount is also used as the number of attempts.</param>
        /// <param name="kmeans_centers">The cluster centers.</param>
        /// <param name="halt">Unused.</param>
        /// <returns>The compactness measure returned by k-means.</returns>
        public static double KMeans(Mat threshmat, Point[] pointstocluster, int expectednumberofpoints, TermCriteria crit,
            out List<Point2f> kmeans_centers, bool halt)
        {
            // 2. Populate a float[] for the point coordinates
            float[,] dataset = new float[pointstocluster.Length, 2];

            // Each point becomes one row of two float features, X then Y, so clustering works on
            // both coordinates together.
            for (int i = 0; i < pointstocluster.Length; i++)
            {
                dataset[i, 0] = pointstocluster[i].X;
                dataset[i, 1] = pointstocluster[i].Y;
            }

            int number_of_clusters = expectednumberofpoints;
            int number_of_inputpoints = pointstocluster.Length;

            // Created before the call, so the out list is never null; it stays empty when k-means
            // throws.
            kmeans_centers = new List<Point2f>();

            Mat data_vec = new Mat(new Size(1, number_of_inputpoints), MatType.CV_32FC1);
            Mat cluster_centers = new Mat(new Size(2, number_of_clusters), MatType.CV_32FC1);

            // Stays 0 when k-means throws, so callers cannot tell a failure from a perfect fit by
            // this value alone.
            double result = default;

            // 3. Create the dataset
            using (var points = InputArray.Create(dataset))
            {
                try
                {
                    // 4. Run kmeans algorithm
                    result = Cv2.Kmeans(points, number_of_clusters, data_vec, crit, crit.MaxCount, KMeansFlags.PpCenters, cluster_centers);

                    // 5. Get the data points of each clusters
                    float[,] centers = new float[number_of_clusters, 2];
                    // Centers come back as a k-by-2 matrix, one row per cluster holding X and Y.
                    cluster_centers.GetRectangularArray(out centers);

                    for (int i = 0; i < number_of_clusters; i++)
                    {
                        kmeans_centers.Add(new Point2f(centers[i, 0], centers[i, 1]));
                    }

                    // Labels are read here but are not returned to the caller.
                    int[] indexes = new int[(data_vec.Width * data_vec.Height)];
                    data_vec.GetArray(out indexes);
                }
                catch (Exception e)
                {
                    var x = e.Message;
                }
            }

            // Runs on both the success path and the failure path, because the exception is caught
            // above.
            data_vec.Release();

            cluster_centers.Release();

            return result;
        }
    }
}
