/*
 * Holds a multi-channel luminance image as an [x, y, channel] array of doubles and derives results
 * from it. These include cached minimum and maximum values with their pixel positions, a
 * horizontal and vertical coordinate span, luminance and chromaticity planes computed through 3x3
 * colour matrices, and arithmetic between images. Constructors scan the array once to fill the
 * min/max caches. The Values setter clears those caches, so the Min and Max getters rescan lazily
 * after the array is replaced. The static bake helpers copy a window around a bright image's
 * maximum into a target image and report the window's centroid in image coordinates, while the
 * file-name helpers read two angles from names of the form 'word angle angle'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using log4net;
using ELVIFEN.Tools.Data;
using Data = ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry.Spatial
{
    /// <summary>
    /// Pixel data is indexed [x, y, channel]; Width, Height and Depth are the lengths of those
    /// three dimensions and all read 0 while no array is set.
    /// </summary>
    public class LuminanceImage : IDisposable
    {
        #region [PropertyPages]

        /// <summary>
        /// Luminance matrix gets or sets.
        /// </summary>
        public double[,,] Values
        {
            get => _values;
            set
            {
                // Only references are compared, so changes made inside the current array do not
                // reset the cached extremes; assigning a different array does.
                if (_values != value)
                {
                    _values = value;
                    // -1 marks Min and Max as not yet computed, and null marks the positions the
                    // same way, so the getters rescan on their next read.
                    Min = -1;
                    Max = -1;
                    MinPosition = null;
                    MaxPosition = null;
                }
            }
        }

        /// <summary>
        /// Returns a new array holding every channel value of pixel (x, y), so changing it does not
        /// touch the image.
        /// </summary>
        public double[] this[int x, int y]
        {
            get
            {
                if (Values != null)
                {
                    // Outside 0..Width-1 or 0..Height-1, or with no array set, the indexer returns
                    // null instead of throwing.
                    if (x >= 0 && y >= 0 && Width > x && Height > y)
                    {
                        double[] z = new double[Depth];
                        for (int i = 0; i < Depth; ++i)
                        {
                            z[i] = Values[x, y, i];
                        }
                        return z;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Lessons the calculation of min.
        /// </summary>
        public virtual double Min
        {
            // Runs a full scan only while _min holds the -1 marker. It keeps one minimum and its
            // first position per channel, then returns the smallest of those minima, so a
            // MinPosition filled here has Depth entries while the constructors store a single one.
            get
            {
                if (_min == -1 && Values != null)
                {
                    this._minPosition = new int[Depth][];

                    // Every channel starts at double.MaxValue, so the first pixel always replaces
                    // it when the image has at least one pixel.
                    double[] minValues = Enumerable.Repeat(double.MaxValue, Depth).ToArray();
                    for (int x = 0; x < Width; ++x)
                        for (int y = 0; y < Height; ++y)
                            for (int d = 0; d < Depth; ++d)
                                if (Values[x, y, d] < minValues[d])
                                {
                                    minValues[d] = Values[x, y, d];
                                    this._minPosition[d] = new int[] { x, y };
                                }

                    // Example: per-channel minima {0.4, 0.1, 0.7} give Min = 0.1.
                    _min = minValues.Min();


                }
                return _min;
            }
            private set
            {
                _min = value;
            }
        }

        /// <summary>
        /// Lesson the calculation of minposition.
        /// </summary>
        public int[][] MinPosition
        {
            get
            {
                // Min is read only for its side effect of filling _minPosition; with no array set
                // both stay unset and null is returned.
                if (_minPosition == null)
                {
                    double min = Min;
                }
                return _minPosition;
            }
            private set
            {
                _minPosition = value;
            }
        }

        /// <summary>
        /// Lesson the calculation of max.
        /// </summary>
        public double Max
        {
            get
            {
                // Unlike Min, this uses one MinMax3D call over all channels and keeps only the
                // overall maximum position, so MaxPosition always holds a single [x, y] entry.
                // Index 1 of the result is the maximum, matching its use in the 3D constructor.
                if (_max == -1 && Values != null)
                {
                    var sw = Stopwatch.StartNew();
                    int[] locmaxpos;
                    int[] locminpos;
                    double[] locresults = Data.Arrays.MinMax3D(Values, out locminpos, out locmaxpos);

                    this._maxPosition = new int[][] { locmaxpos };
                    _max = locresults[1];

                    sw.Stop();
                    double valuesinsec = (Width * Height * Depth) / (((double)sw.ElapsedMilliseconds) / 1000);
                }

                return _max;
            }
            private set => _max = value;
        }

        /// <summary>
        /// Lesson the calculation of maxposition.
        /// </summary>
        public int[][] MaxPosition
        {
            get
            {
                if (_maxPosition == null)
                {
                    // Max is read only to fill _maxPosition as a side effect.
                    var valmax = Max;
                }
                return _maxPosition;
            }
            private set => _maxPosition = value;
        }

        /// <summary>
        /// Each geometry getter runs CheckAndCalcGeometry first, so an axis whose from and to are
        /// still equal reads as the pixel range.
        /// </summary>
        public double HorizontalFrom
        {
            get { this.CheckAndCalcGeometry(); return _horizontalFrom; }
            private set => _horizontalFrom = value;
        }

        public double HorizontalTo
        {
            get { this.CheckAndCalcGeometry(); return _horizontalTo; }
            private set => _horizontalTo = value;
        }

        public double VerticalFrom
        {
            get { this.CheckAndCalcGeometry(); return _verticalFrom; }
            private set => _verticalFrom = value;
        }
        public double VerticalTo
        {
            get { this.CheckAndCalcGeometry(); return _verticalTo; }
            private set => _verticalTo = value;
        }

        /// <summary>
        /// Name gets or sets.
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Width is dimension 0 of the array, so x always indexes the first dimension.
        /// </summary>
        public int Width => (Values == null) ? 0 : Values.GetLength(0);

        /// <summary>
        /// Image height.
        /// </summary>
        public int Height => (Values == null) ? 0 : Values.GetLength(1);

        /// <summary>
        /// Image depth, correlates to the number of single color components.
        /// </summary>
        public int Depth => (Values == null) ? 0 : Values.GetLength(2);

        /// <summary>
        /// Selects which conversion the luminance and chromaticity methods apply to multi-channel
        /// images.
        /// </summary>
        public ColorSpaces ColorSpace
        {
            get => _colorSpace;
            private set => _colorSpace = value;
        }

        #endregion [PropertyPages]

        /// <summary>
        /// Makes sure the image defines a valid geometry. If the horizontal or vertical from and to values are equal,
        /// they are replaced by the pixel range of the image (0 to width - 1, resp. 0 to height - 1).
        /// </summary>
        private void CheckAndCalcGeometry()
        {
            // With no pixels there is no range to substitute, so the stored values are left as
            // they are.
            if (Width <= 0) return;
            if (Height <= 0) return;
            // Only an axis with from equal to to is replaced. Example: a 640 x 480 image with all
            // four values at 0 becomes 0..639 and 0..479, while an explicit 10..20 horizontal span
            // with 5..5 vertical changes only the vertical span to 0..479.
            if (_horizontalFrom != _horizontalTo && _verticalFrom != _verticalTo) return;
            if (_horizontalFrom == _horizontalTo)
            {
                this.HorizontalFrom = 0;
                this.HorizontalTo = Width - 1;
            }
            if (_verticalFrom == _verticalTo)
            {
                this.VerticalFrom = 0;
                this.VerticalTo = Height - 1;
            }

        }

        public static LuminanceImage Rotate90(LuminanceImage source, bool cw)
        {
            // Rotates a copy of the pixel array, so the source stays unchanged. The new image gets
            // freshly scanned extremes and the default geometry, and takes neither the name nor
            // the colour space of the source.
            double[,,] sourceRotated = Data.Arrays.Rotate90(source.Values.Clone() as double[,,], cw);
            return new LuminanceImage(sourceRotated);
        }

        #region Operators

        public static LuminanceImage operator +(LuminanceImage image1, LuminanceImage image2)
        {
            // All three dimensions must match; otherwise null is returned instead of an exception,
            // so callers must check the result.
            if (image1.Height != image2.Height ||
                image1.Width != image2.Width ||
                image1.Depth != image2.Depth)
                return null;

            // The result is named from both operands, e.g. "a + b".
            return new LuminanceImage(Data.Arrays.ArrayAdd(image1.Values, image2.Values)) { Name = image1.Name + " + " + image2.Name };
        }

        public static LuminanceImage operator -(LuminanceImage image1, LuminanceImage image2)
        {
            if (image1.Height != image2.Height ||
                image1.Width != image2.Width ||
                image1.Depth != image2.Depth)
                return null;

            return new LuminanceImage(Data.Arrays.ArraySubstract(image1.Values, image2.Values, true)) { Name = image1.Name + " - " + image2.Name };
        }

        /// <summary>
        /// The first image is the canvas: the returned object is that same list element, not a
        /// copy, and its Values are the target handed to SetSubArray. Each later image whose
        /// maximum exceeds the threshold contributes the window around its maximum and one
        /// centroid, while darker images are only logged. The centroid list can therefore be
        /// shorter than the image list, and its entries do not line up with image indices. An empty
        /// list throws from First().
        /// </summary>
        public static LuminanceImage BakeImages(List<LuminanceImage> luminanceimages, int submatsize, double minmaxluminancethreshold, out List<Tuple<double, double>> centroids)
        {
            var luminancebakeimage = luminanceimages.First();
            centroids = new List<Tuple<double, double>>();
            for (int i = 1; i < luminanceimages.Count; i++)
            {
                if (luminanceimages[i].Max > minmaxluminancethreshold)
                {
                    var maxpos = luminanceimages[i].MaxPosition[0];
                    // The window reaches submatsize / 2 (integer division) pixels either side of
                    // the maximum, clamped into the image. Example: submatsize 10, maximum at x =
                    // 3 and Width 100 give fromx 0 and tox 8, so windows near an edge are
                    // narrower.
                    var fromx = Math.Max(0, Math.Min(luminanceimages[i].Width - 1, maxpos[0] - submatsize / 2));
                    var tox = Math.Max(0, Math.Min(luminanceimages[i].Width - 1, maxpos[0] + submatsize / 2));
                    var fromy = Math.Max(0, Math.Min(luminanceimages[i].Height - 1, maxpos[1] - submatsize / 2));
                    var toy = Math.Max(0, Math.Min(luminanceimages[i].Height - 1, maxpos[1] + submatsize / 2));

                    var submat = Data.Arrays.GetSubArray(luminanceimages[i].Values, fromx, tox, fromy, toy, 0, 1, false);
                    Data.Arrays.SetSubArray(luminancebakeimage.Values, submat, fromx, fromy, 0);
                    // The centroid is computed in window coordinates and shifted by fromx/fromy
                    // below; e.g. a window centroid of (4.2, 5.0) with fromx 0 and fromy 37
                    // becomes (4.2, 42.0).
                    var centroid = Data.Arrays.Centroid(submat, 0, 0d);
                    centroids.Add(new Tuple<double, double>(centroid[0] + fromx, centroid[1] + fromy));
                    // Log positions are one-based, and the first image is never logged because it
                    // is the canvas.
                    Log.Info($"centroid {i + 1} of {luminanceimages.Count} = {centroids.Last().Item1.ToString("f1")} | {centroids.Last().Item2.ToString("f1")}");
                }
                else
                {
                    Log.Info($"No.{i + 1} is too dark");
                }
            }
            return luminancebakeimage;
        }

        /// <summary>
        /// Does the work of one BakeImages loop pass for a single image; resultimage is written
        /// through its Values and is not reassigned despite being passed by ref. It returns false
        /// with a null centroid when the image's maximum does not exceed the threshold.
        /// </summary>
        public static bool AddToBakeImage(ref LuminanceImage resultimage, LuminanceImage luminanceimage, int submatsize, double minmaxluminancethreshold, out Tuple<double, double> centroid)
        {
            centroid = null;
            if (luminanceimage.Max > minmaxluminancethreshold)
            {
                var maxpos = luminanceimage.MaxPosition[0];
                var fromx = Math.Max(0, Math.Min(luminanceimage.Width - 1, maxpos[0] - submatsize / 2));
                var tox = Math.Max(0, Math.Min(luminanceimage.Width - 1, maxpos[0] + submatsize / 2));
                var fromy = Math.Max(0, Math.Min(luminanceimage.Height - 1, maxpos[1] - submatsize / 2));
                var toy = Math.Max(0, Math.Min(luminanceimage.Height - 1, maxpos[1] + submatsize / 2));

                var submat = Data.Arrays.GetSubArray(luminanceimage.Values, fromx, tox, fromy, toy, 0, 1, false);
                Data.Arrays.SetSubArray(resultimage.Values, submat, fromx, fromy, 0);
                var cent = Data.Arrays.Centroid(submat, 0, 0d);
                centroid = new Tuple<double, double>(cent[0] + fromx, cent[1] + fromy);
                Log.Info($"centroid = {centroid.Item1.ToString("f1")} | {centroid.Item2.ToString("f1")}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name without extension is split on single spaces and must have exactly three parts:
        /// the second is the horizontal angle and the third the vertical one. Both are parsed with
        /// invariant culture, so a dot is the decimal separator. Example: 'img 12.5 -30.png' gives
        /// (12.5, -30), while 'img 12.5' or a name with a double space is skipped.
        /// </summary>
        public static List<Tuple<double, double>> GetImageNameAngles(IEnumerable<string> filenames)
        {
            List<Tuple<double, double>> imageanglenames = new List<Tuple<double, double>>();
            for (int i = 0; i < filenames.Count(); ++i)
            {
                var filename = filenames.ElementAt(i);
                var wlessname = Path.GetFileNameWithoutExtension(filename);
                var words = wlessname.Split(' ');
                if (words.Length != 3) continue; //not valid image name for measured images
                double hangle = 0, vangle = 0;
                var parsehflag = double.TryParse(words[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out hangle);
                // The vertical angle is parsed only if the horizontal one succeeded; a name where
                // either parse fails is skipped silently.
                var parsevflag = parsehflag && double.TryParse(words[2], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out vangle);
                if (parsehflag && parsevflag)
                {
                    imageanglenames.Add(new Tuple<double, double>(hangle, vangle));
                }
            }
            return imageanglenames;
        }

        /// <summary>
        /// Uses the same parsing as GetImageNameAngles, but each entry also keeps i, the position
        /// in the input sequence counting skipped names, so results map back to the original file
        /// list. Example: ['a.txt', 'img 1 2.png'] gives one entry, (1, 2, 1).
        /// </summary>
        public static List<Tuple<double, double, int>> GetImageNameAnglesIndex(IEnumerable<string> filenames)
        {
            List<Tuple<double, double, int>> imageanglenames = new List<Tuple<double, double, int>>();
            for (int i = 0; i < filenames.Count(); ++i)
            {
                var filename = filenames.ElementAt(i);
                var wlessname = Path.GetFileNameWithoutExtension(filename);
                var words = wlessname.Split(' ');
                if (words.Length != 3) continue; //not valid image name for measured images
                double hangle = 0, vangle = 0;
                var parsehflag = double.TryParse(words[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out hangle);
                var parsevflag = parsehflag && double.TryParse(words[2], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out vangle);
                if (parsehflag && parsevflag)
                {
                    imageanglenames.Add(new Tuple<double, double, int>(hangle, vangle, i));
                }
            }
            return imageanglenames;
        }

        public static LuminanceImage operator *(LuminanceImage image1, double factor)
        {
            // The factor is written into the name using the current culture's number format.
            return new LuminanceImage(Data.Arrays.ArrayMultiply(image1.Values, factor, 99)) { Name = image1.Name + " * " + factor.ToString() };
        }

        public static LuminanceImage operator /(LuminanceImage image1, double factor)
        {
            // Division is done as multiplication by the reciprocal; a factor of 0 gives an
            // infinite reciprocal rather than an exception.
            double factorinv = 1.0 / factor;
            return new LuminanceImage(Data.Arrays.ArrayMultiply(image1.Values, factorinv, 99)) { Name = image1.Name + " / " + factor.ToString() };
        }

        #endregion Operators

        /// <summary>
        /// Gives the flat index for column-major storage; example: c = 2, r = 3, rows = 10 gives
        /// 23.
        /// </summary>
        private int GetIndex(int c, int r, int columns, int rows)
        {
            return c * rows + r;
        }

        public LuminanceImage Clone()
        {
            // Requires Values to be set. It copies the array of doubles and rescans the extremes,
            // but name, geometry and colour space are not carried over.
            return new LuminanceImage(Values.Clone() as double[,,]);
        }

        /// <summary>
        /// Returns a Width x Height luminance plane. A single-channel image returns channel 0 as
        /// is. The RGB colour spaces multiply each pixel by their forward matrix and keep output
        /// row 1, XYZ returns stored channel 1 and Lxy channel 0. Any other colour space returns
        /// the zero-filled matrix.
        /// </summary>
        public double[,] GetDoubleLuminanceValues()
        {
            if (Depth == 1) return Data.Arrays.GetDimensionZ(Values, 0);

            var sw = Stopwatch.StartNew();

            var resultmatrix = new double[Width, Height];
            switch (ColorSpace)
            {
                case ColorSpaces.CIERGB:
                    resultmatrix = ComputeMatrix(Values, colormatrix_CIEBGR2XYZ, 1);
                    break;
                case ColorSpaces.sRGB:
                    resultmatrix = ComputeMatrix(Values, colormatrix_sBGR2XYZ, 1);
                    break;
                case ColorSpaces.EBURGB:
                    resultmatrix = ComputeMatrix(Values, colormatrix_EBUBGR2XYZ, 1);
                    break;
                case ColorSpaces.XYZ:
                    resultmatrix = Data.Arrays.GetDimensionZ(Values, 1);
                    break;
                case ColorSpaces.Lxy:
                    resultmatrix = Data.Arrays.GetDimensionZ(Values, 0);
                    break;
            }

            sw.Stop();

            return resultmatrix;
        }

        public double[,] GetDoublexValues()
        {
            return GetDoubleLxyComponent(1);
        }

        public double[,] GetDoubleyValues()
        {
            return GetDoubleLxyComponent(2);
        }

        /// <summary>
        /// For CIERGB, component 0 is the row-1 product plane, while 1 and 2 are row 0 and row 1
        /// divided by the sum of all three rows. Depth 1 gives null. XYZ returns channel 1 and Lxy
        /// channel 0 whatever component is asked for, and other colour spaces return the
        /// zero-filled matrix.
        /// </summary>
        public double[,] GetDoubleLxyComponent(int component)
        {
            if (Depth == 1) return null;

            var sw = Stopwatch.StartNew();

            var resultmatrix = new double[Width, Height];
            switch (ColorSpace)
            {
                case ColorSpaces.CIERGB:

                    // Despite its name, X holds output row 1 of the matrix product.
                    var X = ComputeMatrix(Values, colormatrix_CIEBGR2XYZ, 1);

                    if (component == 0) return X;
                    if (component >= 1 && component <= 2)
                    {
                        var Y = ComputeMatrix(Values, colormatrix_CIEBGR2XYZ, 0);
                        var Z = ComputeMatrix(Values, colormatrix_CIEBGR2XYZ, 2);

                        // Example: row products 2, 3 and 5 at one pixel sum to 10, so component 1
                        // is 0.2 and component 2 is 0.3.
                        var denominator = Data.Arrays.ArrayAdd(Data.Arrays.ArrayAdd(Y, X), Z);
                        if (component == 1) resultmatrix = Data.Arrays.ArrayDivide(Y, denominator, true);
                        else if (component == 2) resultmatrix = Data.Arrays.ArrayDivide(X, denominator, true);
                    }
                    else
                    {
                        // Components outside 0 to 2 are logged and the zero-filled matrix is
                        // returned.
                        Log.Error("wrong number of components");
                    }

                    break;
                case ColorSpaces.XYZ:
                    resultmatrix = Data.Arrays.GetDimensionZ(Values, 1);
                    break;
                case ColorSpaces.Lxy:
                    resultmatrix = Data.Arrays.GetDimensionZ(Values, 0);
                    break;
            }

            sw.Stop();

            return resultmatrix;
        }

        /// <summary>
        /// Multiplies every pixel by the 3x3 matrix and keeps only output row singledimensionindex,
        /// so building several planes repeats the whole multiplication each time. It needs at least
        /// three channels per pixel.
        /// </summary>
        private double[,] ComputeMatrix(double[,,] values, double[,] colormatrix, int singledimensionindex)
        {
            var resultmatrix = new double[values.GetLength(0), values.GetLength(1)];
            for (int i = 0; i < values.GetLength(0); ++i)
                for (int j = 0; j < values.GetLength(1); ++j)
                {
                    // Stored channels are R, G, B (as the camera delivers them) and are fed to
                    // the matrix in that order.
                    var color = new double[] { values[i, j, 0], values[i, j, 1], values[i, j, 2] };
                    var x = ComputeMatrix(color, colormatrix);
                    var xyz = new double[] { x[2], x[1], x[0] };
                    resultmatrix[i, j] = x[singledimensionindex];
                }
            return resultmatrix;
        }

        /// <summary>
        /// Computes result[k] as row k of colormatrix dotted with src. Example with the sRGB matrix
        /// and src = {1, 1, 1}: result[1] = 0.2126 + 0.7152 + 0.0722 = 1.0.
        /// </summary>
        private double[] ComputeMatrix(double[] src, double[,] colormatrix)
        {
            double[] result = new double[3];
            double m00 = colormatrix[0, 0];
            double m01 = colormatrix[0, 1];
            double m10 = colormatrix[1, 0];
            double m11 = colormatrix[1, 1];
            double m20 = colormatrix[2, 0];
            double m21 = colormatrix[2, 1];

            result[0] = colormatrix[0, 0] * src[0] + colormatrix[0, 1] * src[1] + colormatrix[0, 2] * src[2];
            result[1] = colormatrix[1, 0] * src[0] + colormatrix[1, 1] * src[1] + colormatrix[1, 2] * src[2];
            result[2] = colormatrix[2, 0] * src[0] + colormatrix[2, 1] * src[1] + colormatrix[2, 2] * src[2];

            return result;
        }

        /// <summary>
        /// Only three-channel images are accepted; other depths give null. Plane 0 comes from
        /// GetDoubleLuminanceValues and planes 1 and 2 from GetDoubleLxyComponent, so the result
        /// follows the colour-space rules of both.
        /// </summary>
        public double[,,] GetDoubleLxyValues()
        {
            if (Depth != 3) return null;

            var sw = Stopwatch.StartNew();

            var valuesL = GetDoubleLuminanceValues();
            var valuesx = GetDoublexValues();
            var valuesy = GetDoubleyValues();
            var resultmatrix = new double[Width, Height, 3];
            Data.Arrays.Set2DArray(resultmatrix, valuesL, 0);
            Data.Arrays.Set2DArray(resultmatrix, valuesx, 1);
            Data.Arrays.Set2DArray(resultmatrix, valuesy, 2);

            sw.Stop();

            return resultmatrix;
        }

        public float[,] GetFloatLuminanceValues()
        {
            // Returns the same plane as GetDoubleLuminanceValues, converted to float by
            // Arrays.Convert.
            return Tools.Data.Arrays.Convert<double, float>(GetDoubleLuminanceValues(), null);
        }

        #region Member

        private string _name;
        private double[,,] _values;
        private ColorSpaces _colorSpace;
        private int[][] _minPosition;
        private int[][] _maxPosition;
        private double _horizontalFrom;
        private double _horizontalTo;
        private double _verticalFrom;
        private double _verticalTo;

        /// <summary>
        /// -1 is the not-computed marker checked by the Min and Max getters.
        /// </summary>
        private double _min = -1;
        private double _max = -1;

        /// <summary>
        /// One logger, named after this class, is shared by all instances.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Member

        #region Ctor

        public LuminanceImage()
        {
        }

        /// <summary>
        /// Wraps the plane into a single-channel [x, y, 0] array and finds min and max in the same
        /// pass. Strict comparisons keep the first position reached on ties, with x in the outer
        /// loop. An empty array leaves min at double.MaxValue, max at double.MinValue and both
        /// positions at (0, 0), and a null plane is logged and leaves the image empty.
        /// </summary>
        public LuminanceImage(double[,] values)
            : this()
        {
            if (values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values is null");
                return;
            }
            var sw = Stopwatch.StartNew();
            double max = double.MinValue;
            int[] maxpos = new int[2];
            double min = double.MaxValue;
            int[] minpos = new int[2];
            double[,,] locvalues = new double[values.GetLength(0), values.GetLength(1), 1];
            for (int i = 0; i < locvalues.GetLength(0); i++)
            {
                for (int j = 0; j < locvalues.GetLength(1); j++)
                {
                    locvalues[i, j, 0] = values[i, j];
                    if (values[i, j] < min)
                    {
                        min = values[i, j];
                        minpos[0] = i;
                        minpos[1] = j;
                    }
                    if (values[i, j] > max)
                    {
                        max = values[i, j];
                        maxpos[0] = i;
                        maxpos[1] = j;
                    }
                }
            }
            sw.Stop();

            // Values must be assigned first because its setter resets Min, Max and the positions;
            // assigning it afterwards would discard what the scan found.
            this.Values = locvalues;
            this.Max = max;
            this.MaxPosition = new int[][] { maxpos };
            this.Min = min;
            this.MinPosition = new int[][] { minpos };

            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// The array is kept by reference, not copied, so later writes through the caller's array
        /// show in this image. Min, Max and their single positions come from one MinMax3D call.
        /// </summary>
        public LuminanceImage(double[,,] values)
            : this()
        {
            this.Values = values;
            if (Values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values[,,] is null");
                return;
            }
            var sw = Stopwatch.StartNew();
            var maxpos = new int[2];
            var minpos = new int[2];
            var minmax = Data.Arrays.MinMax3D(Values, out minpos, out maxpos);
            this.Max = minmax[1];
            this.MaxPosition = new int[][] { maxpos };
            this.Min = minmax[0];
            this.MinPosition = new int[][] { minpos };
            sw.Stop();

            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Caller-supplied min and max replace the scanned ones, while MinPosition and MaxPosition
        /// keep the positions found by the chained constructor's scan.
        /// </summary>
        public LuminanceImage(double[,] values, double min, double max)
            : this(values)
        {
            if (Values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values[,] is null");
                return;
            }
            this.Min = min;
            this.Max = max;
            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Behaves like the 2D variant: the given extremes override the scanned ones, and the
        /// scanned positions stay.
        /// </summary>
        public LuminanceImage(double[,,] values, double min, double max)
            : this(values)
        {
            if (Values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values[,,] is null");
                return;
            }
            this.Min = min;
            this.Max = max;
            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Sets an explicit coordinate span; an axis given with equal from and to is replaced by
        /// CheckAndCalcGeometry. Example: fromH = toH = 3 on a 100-pixel-wide image gives 0..99
        /// horizontally.
        /// </summary>
        public LuminanceImage(double[,] values, double fromH, double toH, double fromV, double toV)
            : this(values)
        {
            if (values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values is null");
                return;
            }

            this.HorizontalFrom = fromH;
            this.VerticalFrom = fromV;
            this.HorizontalTo = toH;
            this.VerticalTo = toV;

            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Same as the 2D geometry constructor, for multi-channel arrays.
        /// </summary>
        public LuminanceImage(double[,,] values, double fromH, double toH, double fromV, double toV)
            : this(values)
        {
            if (values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values is null");
                return;
            }

            this.HorizontalFrom = fromH;
            this.VerticalFrom = fromV;
            this.HorizontalTo = toH;
            this.VerticalTo = toV;

            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Combines the extreme override with an explicit span; the extremes are set by the chained
        /// constructor before the span.
        /// </summary>
        public LuminanceImage(double[,] values, double min, double max, double fromH, double toH, double fromV, double toV)
            : this(values, min, max)
        {
            if (values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values is null");
                return;
            }
            this.HorizontalFrom = fromH;
            this.VerticalFrom = fromV;
            this.HorizontalTo = toH;
            this.VerticalTo = toV;
            this.CheckAndCalcGeometry();
        }

        /// <summary>
        /// Multi-channel form of the constructor above.
        /// </summary>
        public LuminanceImage(double[,,] values, double min, double max, double fromH, double toH, double fromV, double toV)
            : this(values, min, max)
        {
            if (values == null)
            {
                LuminanceImage.Log.Warn("LuminanceImage ctor: values is null");
                return;
            }
            this.HorizontalFrom = fromH;
            this.VerticalFrom = fromV;
            this.HorizontalTo = toH;
            this.VerticalTo = toV;
            this.CheckAndCalcGeometry();
        }

        #endregion [Ctor]

        #region [IDisposable]

        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        protected bool _disposed;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Values is cleared last, and because its setter resets the caches, Min and Max end at -1
        /// after disposing a populated image while Width, Height and Depth read 0.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.Name = string.Empty;
                    this.MinPosition = null;
                    this.MaxPosition = null;
                    this.Min = 0.0;
                    this.Max = 0.0;
                    this.Values = null;
                }
                this._disposed = true;
            }
        }

        #endregion [IDisposable]

        #region Columnmatrix

        /// <summary>
        /// These forward matrices are applied to the stored channels R, G, B (see ComputeMatrix).
        /// </summary>
        private static double[,] colormatrix_CIEBGR2XYZ = {{2.7689, 1.7518, 1.1302},
{1.0000, 4.5907, 0.0601},
{0.0000, 0.0565, 5.5943}};

        /// <summary>
        /// Approximate inverse of the CIE forward matrix, mapping XYZ back to the three stored
        /// channels.
        /// </summary>
        private static double[,] colormatrix_XYZ2CIEBGR =
        {{ 0.4185, -0.1587, -0.0828},
{-0.0912,  0.2524,  0.0157},
{ 0.0009, -0.0026,  0.1786}};

        /// <summary>
        /// Row 1 weights sum to 1, so a pixel with all three channels at 1 gets a luminance of 1.
        /// </summary>
        private static double[,] colormatrix_sBGR2XYZ =
        {{0.4124,0.3576,0.1805},
{0.2126,0.7152,0.0722},
{0.0193,0.1192,0.9505}};

        /// <summary>
        /// Approximate inverse of the sRGB forward matrix.
        /// </summary>
        private static double[,] colormatrix_XYZ2sBGR =
        {{3.2406, -1.5372, -0.4986},
{-0.9689,  1.8758, 0.0415},
{ 0.0557, -0.2040,  1.0570}};

        /// <summary>
        /// Row 1 (0.222 + 0.707 + 0.071) also sums to 1.
        /// </summary>
        private static double[,] colormatrix_EBUBGR2XYZ =
        {{0.431, 0.342, 0.178},
{0.222, 0.707, 0.071},
{0.020, 0.130, 0.939}};

        /// <summary>
        /// Approximate inverse of the EBU forward matrix.
        /// </summary>
        private static double[,] colormatrix_XYZ2EBUBGR =
        {{ 3.0596, -1.3927, -0.4747},
{-0.9676,  1.8748,  0.0417},
{ 0.0688, -0.2299,  1.0693}};

        #endregion Columnmatrix
    }
}
