using System;
using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    /// <summary>
    /// Small Mat helpers used by the image and photometry extensions.
    /// </summary>
    public static class MatExtensions
    {
        /// <summary>
        /// Largest value over all elements and channels.
        /// </summary>
        public static double Max(Mat mat)
        {
            mat.MinMaxIdx(out double min, out double max);
            return max;
        }

        /// <summary>
        /// Values as double[row, column]; of a multi-channel Mat only the first channel is taken.
        /// </summary>
        public static double[,] To2dDoubleArray(Mat mat)
        {
            using (var channel = new Mat())
            using (var doublemat = new Mat())
            {
                Cv2.ExtractChannel(mat, channel, 0);
                channel.ConvertTo(doublemat, MatType.CV_64FC1);
                doublemat.GetRectangularArray(out double[,] values);
                return values;
            }
        }

        /// <summary>
        /// Replaces NaN values by 0 in a new double Mat; infinities are left as they are.
        /// </summary>
        public static void FilterNaNInf(ref Mat mat)
        {
            var values = To2dDoubleArray(mat);
            for (int i = 0; i < values.GetLength(0); i++)
                for (int j = 0; j < values.GetLength(1); j++)
                    if (double.IsNaN(values[i, j]))
                        values[i, j] = 0;
            mat = Mat.FromArray(values);
        }

        /// <summary>
        /// Multiplies every pixel's three channels by the 3 x 3 colour matrix (channel i of the result
        /// is row i of the matrix times the channels 0..2 of the source).
        /// </summary>
        public static Mat<double> ConvertColor(Mat source, double[,] colormatrix)
        {
            var result = new Mat<double>();
            using (var doublesource = new Mat())
            using (var matrix = Mat.FromArray(colormatrix))
            {
                source.ConvertTo(doublesource, MatType.CV_64FC3);
                Cv2.Transform(doublesource, result, matrix);
            }
            return result;
        }

        public static void Dispose(Mat[] mats)
        {
            foreach (var mat in mats)
                mat.Dispose();
        }
    }
}
