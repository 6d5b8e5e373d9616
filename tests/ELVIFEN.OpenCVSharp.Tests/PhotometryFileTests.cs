/*
 * Writes an OpenCV matrix to a PF file, reads it back as a luminance image, turns that into an
 * intensity distribution in the A-alpha system and back into a PF, and checks the grid
 * coefficients, sample values and NaN handling at each step. It runs under OpenCvFact, so it is
 * skipped where the native OpenCV library can't load.
 */
using System;
using System.IO;
using ELVIFEN.GeneralPhotometry;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using OpenCvSharp;
using Xunit;

namespace ELVIFEN.OpenCVSharp.Tests
{
    public class PhotometryFileTests
    {
        [OpenCvFact]
        public void MatIsSavedAsPFAndReadAsIntensityDistribution()
        {
            // 21 columns (A -10..10) x 11 lines (alpha -5..5), value = 100 + column
            var mat = new Mat(11, 21, MatType.CV_64FC1);
            for (int r = 0; r < 11; r++)
                for (int c = 0; c < 21; c++)
                    mat.Set(r, c, 100.0 + c);
            // One NaN cell at matrix row 3, column 4; the read-back image holds 0 there at index
            // [4, 3], column first.
            mat.Set(3, 4, double.NaN);
            string file = Path.Combine(Path.GetTempPath(), "opencvsharp-tests-" + Guid.NewGuid().ToString("N"), "id.pf");

            Assert.True(mat.SaveAsPF(file, "I", "cd", "°", "A", "alpha", -10f, 10f, -5f, 5f));

            PF pf = PF.GetLuminanceImage(file);
            // A11 and A13 hold the column step and start given to SaveAsPF (1 and -10); the line
            // pair holds -1 and 5 for the -5..5 range.
            Assert.Equal(new[] { 1.0, -10, -1, 5 }, new[] { pf.A11, pf.A13, pf.A22, pf.A23 });
            Assert.Equal("I", pf.Quantity);
            Assert.Equal(21, pf.Columns);
            Assert.Equal(11, pf.Lines);
            // Values is indexed [column, line, channel]: column 15 holds 100 + 15 = 115.
            Assert.Equal(115.0, pf.LuminanceImage.Values[15, 2, 0]);
            Assert.Equal(0.0, pf.LuminanceImage.Values[4, 3, 0]);       // NaN written as 0

            IntensityDistribution id = pf.GetIntensityDistribution(new AAlphaSystem());
            Assert.Equal(21, id.AzimuthAngles.Count);
            Assert.Equal(new[] { -5.0, 5.0 }, new[] { id.PolarAngles.Min, id.PolarAngles.Max });
            // A = 5 falls on column 15 (-10 + 15), so the value is 115 whatever the polar angle.
            Assert.Equal(115.0, id[5.0, 0.0], 6);

            PF back = PhotometrySpatialExtensions.IntensityDistributionToPF(id);
            // Turning the distribution back into a PF swaps the axes: the column start becomes -5
            // and the line start 10.
            Assert.Equal(new[] { 1.0, -5, -1, 10 }, new[] { back.A11, back.A13, back.A22, back.A23 });

            // An image built from a plain 21 x 11 array with the same bounds gives 11 polar
            // angles, one for each line.
            IntensityDistribution fromimage = new LuminanceImage(new double[21, 11], -10, 10, -5, 5).GetIntensityDistribution(new AAlphaSystem());
            Assert.Equal(11, fromimage.PolarAngles.Count);
        }
    }
}
