using System;
using System.Collections.Generic;
using System.Linq;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Enums;

namespace ELVIFEN.Tools.Data
{
    /// <summary>
    /// Array helpers. A 2D array is indexed [x, y]: a column is one x (array[x, *]), a row one y
    /// (array[*, y]); a 3D array is [x, y, z].
    /// </summary>
    public static class Arrays
    {
        #region statistics

        public static double Mean(this double[] values)
        {
            return values.Average();
        }

        public static float Mean(this IList<float> values)
        {
            return values.Average();
        }

        public static double Mean(this double[,] values)
        {
            return values.Cast<double>().Average();
        }

        public static double Mean2D(double[,] values)
        {
            return Mean(values);
        }

        /// <summary>
        /// Population standard deviation around the given mean.
        /// </summary>
        public static double StdDev(this double[] values, double mean)
        {
            return System.Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Length);
        }

        public static double Max2D(this double[,] values)
        {
            return values.Cast<double>().Max();
        }

        public static double Min2D(this double[,] values)
        {
            return values.Cast<double>().Min();
        }

        /// <summary>
        /// Largest value of column x (array[x, *]); position receives its y index.
        /// </summary>
        public static double Max1D(this double[,] values, int x, out int position)
        {
            position = 0;
            for (int y = 1; y < values.GetLength(1); y++)
            {
                if (values[x, y] > values[x, position])
                {
                    position = y;
                }
            }
            return values[x, position];
        }

        /// <summary>
        /// Returns {min, max}; the positions are {x, y, z} of their first occurrence.
        /// </summary>
        public static double[] MinMax3D(double[,,] values, out int[] minPosition, out int[] maxPosition)
        {
            minPosition = new int[3];
            maxPosition = new int[3];
            double min = double.MaxValue;
            double max = double.MinValue;
            for (int x = 0; x < values.GetLength(0); x++)
                for (int y = 0; y < values.GetLength(1); y++)
                    for (int z = 0; z < values.GetLength(2); z++)
                    {
                        double v = values[x, y, z];
                        if (v < min)
                        {
                            min = v;
                            minPosition = new[] { x, y, z };
                        }
                        if (v > max)
                        {
                            max = v;
                            maxPosition = new[] { x, y, z };
                        }
                    }
            return new[] { min, max };
        }

        /// <summary>
        /// Value-weighted centre {x, y} of layer z over the values above the threshold.
        /// </summary>
        public static double[] Centroid(double[,,] values, int z, double threshold)
        {
            double sum = 0, sumX = 0, sumY = 0;
            for (int x = 0; x < values.GetLength(0); x++)
                for (int y = 0; y < values.GetLength(1); y++)
                {
                    double v = values[x, y, z];
                    if (v > threshold)
                    {
                        sum += v;
                        sumX += v * x;
                        sumY += v * y;
                    }
                }
            return new[] { sumX / sum, sumY / sum };
        }

        /// <summary>
        /// Weighted mean: sum(value * weight) / sum(weight).
        /// </summary>
        public static double Weight(double[,] values, double[,] weights)
        {
            double sum = 0, weightSum = 0;
            for (int x = 0; x < values.GetLength(0); x++)
                for (int y = 0; y < values.GetLength(1); y++)
                {
                    sum += values[x, y] * weights[x, y];
                    weightSum += weights[x, y];
                }
            return sum / weightSum;
        }

        /// <summary>
        /// Differences of neighbours: 1, 3, 7 gives 2, 4.
        /// </summary>
        public static IEnumerable<float> Gradient(float[] values)
        {
            for (int i = 1; i < values.Length; i++)
            {
                yield return values[i] - values[i - 1];
            }
        }

        public static int GetIndex<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value);
        }

        #endregion

        #region arithmetic

        public static double[] ArrayAdd(this double[] a, double[] b)
        {
            return a.Select((v, i) => v + b[i]).ToArray();
        }

        public static double[,] ArrayAdd(this double[,] a, double[,] b)
        {
            return Map(a, (x, y) => a[x, y] + b[x, y]);
        }

        public static double[,,] ArrayAdd(this double[,,] a, double[,,] b)
        {
            return Map(a, (x, y, z) => a[x, y, z] + b[x, y, z]);
        }

        public static double[,] ArrayAdd(this double[,] a, double summand)
        {
            return Map(a, (x, y) => a[x, y] + summand);
        }

        /// <summary>
        /// a - b; with clipAtZero negative differences become 0.
        /// </summary>
        public static double[,] ArraySubstract(this double[,] a, double[,] b, bool clipAtZero)
        {
            return Map(a, (x, y) => Difference(a[x, y], b[x, y], clipAtZero));
        }

        public static double[,,] ArraySubstract(this double[,,] a, double[,,] b, bool clipAtZero)
        {
            return Map(a, (x, y, z) => Difference(a[x, y, z], b[x, y, z], clipAtZero));
        }

        private static double Difference(double a, double b, bool clipAtZero)
        {
            double d = a - b;
            return clipAtZero && d < 0 ? 0 : d;
        }

        /// <summary>
        /// Multiplies every value and rounds the products to the digits (no rounding by default
        /// or beyond 15 digits, see Rounding.Round).
        /// </summary>
        public static double[] ArrayMultiply(this double[] a, double factor, int round = 99)
        {
            return a.Select(v => Rounding.Round(v * factor, round)).ToArray();
        }

        public static double[,] ArrayMultiply(this double[,] a, double factor, int round = 99)
        {
            return Map(a, (x, y) => Rounding.Round(a[x, y] * factor, round));
        }

        public static double[,,] ArrayMultiply(this double[,,] a, double factor, int round = 99)
        {
            return Map(a, (x, y, z) => Rounding.Round(a[x, y, z] * factor, round));
        }

        public static double[,] ScaleArray(this double[,] a, double factor)
        {
            return ArrayMultiply(a, factor);
        }

        /// <summary>
        /// a / b; with zeroForZeroDivisor a 0 divisor gives 0 instead of infinity or NaN.
        /// </summary>
        public static double[,] ArrayDivide(this double[,] a, double[,] b, bool zeroForZeroDivisor)
        {
            return Map(a, (x, y) => zeroForZeroDivisor && b[x, y] == 0 ? 0 : a[x, y] / b[x, y]);
        }

        /// <summary>
        /// Sets values whose magnitude is below the threshold to zero (in place) and returns the
        /// array.
        /// </summary>
        public static double[,] ThresholdToZero(double[,] a, double threshold, double zero)
        {
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    if (System.Math.Abs(a[x, y]) < threshold)
                        a[x, y] = zero;
            return a;
        }

        #endregion

        #region filtering

        /// <summary>
        /// Odd-length weights summing to 1 (an even width becomes the next odd one).
        /// Rectangle/Flat are equal, Triangle falls linearly to the edges, Gauss has
        /// sigma = width / 6.
        /// </summary>
        public static double[] ComputeFilterWeights(int width, SmoothingShape shape)
        {
            if (width % 2 == 0) width++;
            int r = width / 2;
            double sigma = width / 6.0;
            var weights = new double[width];
            for (int i = 0; i < width; i++)
            {
                int d = System.Math.Abs(i - r);
                switch (shape)
                {
                    case SmoothingShape.Triangle:
                        weights[i] = r + 1 - d;
                        break;
                    case SmoothingShape.Gauss:
                        weights[i] = System.Math.Exp(-d * d / (2 * sigma * sigma));
                        break;
                    default:
                        weights[i] = 1;
                        break;
                }
            }
            double sum = weights.Sum();
            return weights.Select(w => w / sum).ToArray();
        }

        /// <summary>
        /// Centred convolution of the same length; at the ends only the samples inside the
        /// signal count and their weights are renormalised.
        /// </summary>
        public static double[] Convolution(double[] signal, double[] kernel)
        {
            int r = kernel.Length / 2;
            var result = new double[signal.Length];
            for (int i = 0; i < signal.Length; i++)
            {
                double sum = 0, weightSum = 0;
                for (int k = 0; k < kernel.Length; k++)
                {
                    int j = i + k - r;
                    if (j >= 0 && j < signal.Length)
                    {
                        sum += signal[j] * kernel[k];
                        weightSum += kernel[k];
                    }
                }
                result[i] = sum / weightSum;
            }
            return result;
        }

        #endregion

        #region reshaping

        public static T[,] Transpose<T>(this T[,] a)
        {
            var result = new T[a.GetLength(1), a.GetLength(0)];
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    result[y, x] = a[x, y];
            return result;
        }

        /// <summary>
        /// isXflip reverses the first index, isYflip the second.
        /// </summary>
        public static T[,] Flip<T>(this T[,] a, bool isXflip, bool isYflip)
        {
            int w = a.GetLength(0), h = a.GetLength(1);
            var result = new T[w, h];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    result[isXflip ? w - 1 - x : x, isYflip ? h - 1 - y : y] = a[x, y];
            return result;
        }

        /// <summary>
        /// horizontally reverses the first index (x), vertically the second (y).
        /// </summary>
        public static double[,] Flip(this double[,] a, bool horizontally, bool vertically)
        {
            return Flip<double>(a, horizontally, vertically);
        }

        public static T[,,] Flip<T>(this T[,,] a, bool isXflip, bool isYflip, bool isZflip)
        {
            int w = a.GetLength(0), h = a.GetLength(1), d = a.GetLength(2);
            var result = new T[w, h, d];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    for (int z = 0; z < d; z++)
                        result[isXflip ? w - 1 - x : x, isYflip ? h - 1 - y : y, isZflip ? d - 1 - z : z] = a[x, y, z];
            return result;
        }

        /// <summary>
        /// Reverses the order along the dimension (0 or 1).
        /// </summary>
        public static T[,] Mirror<T>(T[,] a, int dimension)
        {
            return Flip(a, dimension == 0, dimension == 1);
        }

        /// <summary>
        /// Rotates like a matrix [row, column] by 90°; isRight turns clockwise. The result has
        /// the two lengths swapped.
        /// </summary>
        public static T[,] Rotate90<T>(this T[,] a, bool isRight)
        {
            int rows = a.GetLength(0), columns = a.GetLength(1);
            var result = new T[columns, rows];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < columns; j++)
                {
                    if (isRight)
                        result[j, rows - 1 - i] = a[i, j];
                    else
                        result[columns - 1 - j, i] = a[i, j];
                }
            return result;
        }

        /// <summary>
        /// Rotates every z layer as Rotate90 does for 2D arrays.
        /// </summary>
        public static T[,,] Rotate90<T>(this T[,,] a, bool isRight)
        {
            int rows = a.GetLength(0), columns = a.GetLength(1), depth = a.GetLength(2);
            var result = new T[columns, rows, depth];
            for (int z = 0; z < depth; z++)
                Set2DArray(result, Rotate90(GetDimensionZ(a, z), isRight), z);
            return result;
        }

        /// <summary>
        /// Reshapes a flat array into [length / n, n]; the inverse of Flatten2D(array, true).
        /// </summary>
        public static T[,] Expand<T>(this T[] flat, int n)
        {
            var result = new T[flat.Length / n, n];
            for (int i = 0; i < result.Length; i++)
                result[i / n, i % n] = flat[i];
            return result;
        }

        /// <summary>
        /// With firstIndexOuter the second index runs fastest ([0,0], [0,1], ...), otherwise the
        /// first.
        /// </summary>
        public static T[] Flatten2D<T>(this T[,] a, bool firstIndexOuter)
        {
            int w = a.GetLength(0), h = a.GetLength(1);
            var result = new T[w * h];
            for (int x = 0; x < w; x++)
                for (int y = 0; y < h; y++)
                    result[firstIndexOuter ? x * h + y : y * w + x] = a[x, y];
            return result;
        }

        public static float[,] ToFloatDouble2D(this double[,] a)
        {
            return Convert<double, float>(a, v => (float)v);
        }

        /// <summary>
        /// Converts every value; a null converter uses System.Convert.
        /// </summary>
        public static TOut[,] Convert<TIn, TOut>(TIn[,] a, Func<TIn, TOut> converter)
        {
            converter = converter ?? (v => (TOut)System.Convert.ChangeType(v, typeof(TOut)));
            var result = new TOut[a.GetLength(0), a.GetLength(1)];
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    result[x, y] = converter(a[x, y]);
            return result;
        }

        #endregion

        #region rows, columns and parts

        /// <summary>
        /// Row y: array[*, y].
        /// </summary>
        public static T[] GetRow<T>(this T[,] a, int y)
        {
            var result = new T[a.GetLength(0)];
            for (int x = 0; x < result.Length; x++)
                result[x] = a[x, y];
            return result;
        }

        public static void SetRow<T>(this T[,] a, T[] row, int y)
        {
            for (int x = 0; x < row.Length; x++)
                a[x, y] = row[x];
        }

        /// <summary>
        /// Column x: array[x, *].
        /// </summary>
        public static T[] GetColumn<T>(this T[,] a, int x)
        {
            var result = new T[a.GetLength(1)];
            for (int y = 0; y < result.Length; y++)
                result[y] = a[x, y];
            return result;
        }

        public static void SetColumn<T>(this T[,] a, T[] column, int x)
        {
            for (int y = 0; y < column.Length; y++)
                a[x, y] = column[y];
        }

        /// <summary>
        /// count columns from start: array[start .. start + count - 1, *].
        /// </summary>
        public static T[,] GetColumns<T>(T[,] a, int start, int count)
        {
            return GetRange(a, start, start + count - 1, 0, a.GetLength(1) - 1);
        }

        /// <summary>
        /// The part from x0 to x1 and y0 to y1, bounds included.
        /// </summary>
        public static T[,] GetRange<T>(this T[,] a, int x0, int x1, int y0, int y1)
        {
            var result = new T[x1 - x0 + 1, y1 - y0 + 1];
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    result[x - x0, y - y0] = a[x, y];
            return result;
        }

        public static T[,] GetSubArray<T>(this T[,] a, int x0, int x1, int y0, int y1)
        {
            return GetRange(a, x0, x1, y0, y1);
        }

        /// <summary>
        /// result[i, j] = array[indices[i, j][0], indices[i, j][1]].
        /// </summary>
        public static T[,] GetSubArray<T>(this T[,] a, int[,][] indices)
        {
            var result = new T[indices.GetLength(0), indices.GetLength(1)];
            for (int i = 0; i < indices.GetLength(0); i++)
                for (int j = 0; j < indices.GetLength(1); j++)
                    result[i, j] = a[indices[i, j][0], indices[i, j][1]];
            return result;
        }

        /// <summary>
        /// x0..x1 and y0..y1 are included; z runs from z0 to z1, z1 only with includeZ1 (so
        /// 0, 1, false takes layer 0).
        /// </summary>
        public static T[,,] GetSubArray<T>(this T[,,] a, int x0, int x1, int y0, int y1, int z0, int z1, bool includeZ1)
        {
            int depth = z1 - z0 + (includeZ1 ? 1 : 0);
            var result = new T[x1 - x0 + 1, y1 - y0 + 1, depth];
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = 0; z < depth; z++)
                        result[x - x0, y - y0, z] = a[x, y, z0 + z];
            return result;
        }

        /// <summary>
        /// Writes the part into the array with its [0, 0, 0] at [x0, y0, z0].
        /// </summary>
        public static void SetSubArray<T>(T[,,] a, T[,,] part, int x0, int y0, int z0)
        {
            for (int x = 0; x < part.GetLength(0); x++)
                for (int y = 0; y < part.GetLength(1); y++)
                    for (int z = 0; z < part.GetLength(2); z++)
                        a[x0 + x, y0 + y, z0 + z] = part[x, y, z];
        }

        public static T[,] GetDimensionZ<T>(this T[,,] a, int z)
        {
            var result = new T[a.GetLength(0), a.GetLength(1)];
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    result[x, y] = a[x, y, z];
            return result;
        }

        public static void Set2DArray<T>(T[,,] a, T[,] layer, int z)
        {
            for (int x = 0; x < layer.GetLength(0); x++)
                for (int y = 0; y < layer.GetLength(1); y++)
                    a[x, y, z] = layer[x, y];
        }

        #endregion

        private static double[,] Map(double[,] a, Func<int, int, double> f)
        {
            var result = new double[a.GetLength(0), a.GetLength(1)];
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    result[x, y] = f(x, y);
            return result;
        }

        private static double[,,] Map(double[,,] a, Func<int, int, int, double> f)
        {
            var result = new double[a.GetLength(0), a.GetLength(1), a.GetLength(2)];
            for (int x = 0; x < a.GetLength(0); x++)
                for (int y = 0; y < a.GetLength(1); y++)
                    for (int z = 0; z < a.GetLength(2); z++)
                        result[x, y, z] = f(x, y, z);
            return result;
        }
    }
}
