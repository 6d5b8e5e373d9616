/*
 * Tests the data library's static helpers on small inputs whose results can be worked out by hand.
 * The helpers covered are 2D array reshaping, slicing, flipping and row writing; 3D extremum
 * search, sub-array windows, centroids and flat-kernel convolution; regex-driven parsing of
 * numbers and dates from LDT-style text lines; and a data-file format whose reader returns no
 * data. The first test changes its array part-way through, so its last three asserts see the row
 * written there.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.IO;
using ELVIFEN.Tools.Math.Enums;
using Xunit;

namespace ELVIFEN.Tools.Tests
{
    public class DataTests
    {
        [Fact]
        public void ArraysReshapeAndSliceAsTheCallersUseThem()
        {
            // LDT reading: one flat list, Ng = 3 values per C plane, reshaped to [C, gamma].
            double[,] e2D = Arrays.Expand(new double[] { 1, 2, 3, 4, 5, 6 }, 3);
            // Expand with 3 fills e2D[0,*] with 1,2,3 and e2D[1,*] with 4,5,6. As these asserts
            // show, GetColumn(i) reads e2D[i,*] and GetRow(j) reads e2D[*,j].
            Assert.Equal(new double[] { 1, 2, 3 }, e2D.GetColumn(0));
            Assert.Equal(new double[] { 2, 5 }, e2D.GetRow(1));
            // Mirroring along dimension 0 swaps the two first-index slices. Flatten2D then
            // concatenates them in first-index order, giving 4,5,6,1,2,3.
            Assert.Equal(new double[] { 4, 5, 6, 1, 2, 3 }, Arrays.Flatten2D(Arrays.Mirror(e2D, 0), true));
            // Taking one slice from first index 1 keeps it two-dimensional, as a 1 x 3 array.
            Assert.Equal(new double[,] { { 4, 5, 6 } }, Arrays.GetColumns(e2D, 1, 1));

            // Image display: rotating left and flipping along X is a transpose.
            Assert.Equal(e2D.Transpose(), Arrays.Flip(Arrays.Rotate90(e2D, false), isXflip: true, isYflip: false));
            // A vertical flip reverses the second index inside each first-index slice: 1,2,3
            // becomes 3,2,1.
            Assert.Equal(new double[,] { { 3, 2, 1 }, { 6, 5, 4 } }, e2D.Flip(horizontally: false, vertically: true));

            // Writing the 'row' at second index 2 sets e2D[0,2] = 0 and e2D[1,2] = 9, giving
            // {{1,2,0},{4,5,9}}.
            e2D.SetRow(new double[] { 0, 9 }, 2);
            Assert.Equal(9, e2D.Max2D());
            // Ranges 0..1 on the first index and 1..2 on the second are inclusive, so the 2 x 2
            // block is {{2,0},{5,9}}.
            Assert.Equal(new double[,] { { 2, 0 }, { 5, 9 } }, e2D.GetRange(0, 1, 1, 2));
            // Only the second-index-0 values 1 and 4 are checked, each doubled.
            Assert.Equal(new double[] { 2, 8 }, e2D.ArrayMultiply(2, 0).GetRow(0));
        }

        [Fact]
        public void ArraysImageWindowCentroidAndSmoothing()
        {
            var image = new double[5, 4, 1];
            image[3, 1, 0] = 2;
            image[4, 1, 0] = 2;
            // Two cells share the maximum 2; maxpos reports the first one in index order, [3,1,0].
            var minmax = Arrays.MinMax3D(image, out int[] minpos, out int[] maxpos);
            Assert.Equal(new[] { 0d, 2d }, minmax);
            Assert.Equal(new[] { 3, 1, 0 }, maxpos);

            var window = Arrays.GetSubArray(image, 2, 4, 0, 2, 0, 1, false);
            Assert.Equal(new[] { 3, 3, 1 }, new[] { window.GetLength(0), window.GetLength(1), window.GetLength(2) });
            // Inside the window the two 2s sit at [1,1,0] and [2,1,0], so their mean position is
            // 1.5 on the first axis and 1.0 on the second.
            Assert.Equal(new[] { 1.5, 1.0 }, Arrays.Centroid(window, 0, 0d));

            var kernel = Arrays.ComputeFilterWeights(3, SmoothingShape.Flat);
            Assert.Equal(1.0, kernel.Sum(), 12);
            // A constant stays constant, also at the ends; a step is smoothed.
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, Arrays.Convolution(new double[] { 1, 1, 1 }, kernel).Select(v => System.Math.Round(v, 12)));
            // At index 1 the flat kernel averages 0, 0 and 9, which gives 3.
            Assert.Equal(3.0, Arrays.Convolution(new double[] { 0, 0, 9, 9 }, kernel)[1], 12);
        }

        [Fact]
        public void ParsingReadsLdtLinesWithDecimalComma()
        {
            // The lines mimic an LDT file: a quoted text line, a comma decimal with leading
            // spaces, a point decimal, an empty line and a line holding three values.
            var lines = new List<string> { "\"Company\"", "  12,5", "7.25", "", "1 2,5 3" };
            Assert.Equal(12.5, Parsing.FindParse<double>(lines[1], "\\d*[,.]*\\d*", CultureInfo.InvariantCulture));
            Assert.Equal(7.25m, Parsing.FindParse<decimal>(lines[2]));
            Assert.Equal(4, Parsing.FindParse<int>("4", "\\d{1,1}"));
            // Three lines are read from index 1, one value each; the empty line yields 0.
            Assert.Equal(new[] { 12.5, 7.25, 0 }, Parsing.FindParse<double>(lines, 1, 3, "\\d*[,.]*\\d*", CultureInfo.InvariantCulture, false));
            // With the last argument true, every match on the line is returned, not only the
            // first.
            Assert.Equal(new[] { 1, 2.5, 3 }, Parsing.FindParse<double>(lines, 4, 1, "\\d*[,.]*\\d*", CultureInfo.InvariantCulture, true));

            string value = "13.12.2026 10:15 Miller";
            var date = Parsing.FindDateTime(value, out string rest);
            Assert.Equal(new System.DateTime(2026, 12, 13, 10, 15, 0), date);
            // rest is the matched date text; cutting it out of the input leaves only the name.
            Assert.Equal("Miller", value.Remove(value.IndexOf(rest), rest.Length).Trim());
            Assert.Null(Parsing.FindDateTime("no date", out rest));
        }

        public class Unreadable { }

        // a format whose reader fails on every stream
        public class UnreadableFile : DataFile<Unreadable>
        {
            public override Unreadable Data => new Unreadable();
            public override Unreadable[] DataArray { get; set; }
            /// <summary>
            /// The extension matches the "a.unreadable" names used in the stream test below.
            /// </summary>
            public override List<string> SupportedExtensions => new List<string> { "unreadable" };
        }

        [Fact]
        public void AStreamTheReaderCannotParseGivesNoData()
        {
            var stream = new System.IO.MemoryStream(new byte[] { 1, 2, 3 });
            Assert.Null(DataFile<Unreadable>.DataFromStream("a.unreadable", stream));
            // The same stream is passed again after the first read; the single-item reader must
            // also give null.
            Assert.Null(DataFile<Unreadable>.SingleDataFromStream("a.unreadable", stream));
        }
    }
}
