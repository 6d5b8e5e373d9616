/*
 * Exercises luminance-image arithmetic, rotation and Lxy conversion, then round-trips images
 * through the PF file format. Each test builds ramp images whose pixel values encode their column
 * and row, writes them into a temporary directory and reads them back through the generic file
 * helper or the PF loader. xUnit constructs the class once per test and disposes it afterwards, so
 * every test gets a fresh directory, which is deleted recursively with all files written into it.
 */
using System;
using System.IO;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.IO;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// Luminance images: arithmetic, rotation, Lxy, and the PF file format.
    /// </summary>
    public class SpatialLuminanceImageTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps repeated or parallel runs from sharing a directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "SpatialTests_" + Guid.NewGuid().ToString("N"));

        public SpatialLuminanceImageTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        static LuminanceImage Ramp(int w, int h)
        {
            // A pixel's value is 10·x + y, so every value names its pixel: Ramp(3, 2) holds 0, 1,
            // 10, 11, 20 and 21, with 21 at [2, 1].
            var v = new double[w, h];
            for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) v[x, y] = 10 * x + y;
            // The image spans -1 to 1 horizontally and 2 down to -2 vertically, the limits the PF
            // round trip checks.
            return new LuminanceImage(v, -1, 1, 2, -2);
        }

        [Fact]
        public void Arithmetic_Rotate_Lxy()
        {
            var a = Ramp(3, 2);
            var sum = a + a;
            // 21 + 21 = 42 at the last pixel, read from the first plane of the third index.
            Assert.Equal(42, sum.Values[2, 1, 0]);
            Assert.Equal(0, (sum - a - a).Max);
            // 21 · 3 / 2 = 31.5.
            Assert.Equal(31.5, (a * 3 / 2).Values[2, 1, 0]);
            // The 3 x 2 and 2 x 3 images differ in size, and the sum comes back null rather than
            // throwing.
            Assert.Null(a + Ramp(2, 3));                                  // sizes differ

            // Turning swaps width and height, so 3 x 2 becomes 2 x 3, and it keeps every value, so
            // Max is unchanged.
            var r = LuminanceImage.Rotate90(a, true);
            Assert.Equal(new[] { 2, 3 }, new[] { r.Width, r.Height });
            Assert.Equal(a.Max, r.Max);

            // equal-energy white in CIE RGB: x = y = 1/3
            var white = new LuminanceImage(new double[2, 2, 3] { { { 1, 1, 1 }, { 1, 1, 1 } }, { { 1, 1, 1 }, { 1, 1, 1 } } });
            // Plane 0 holds the luminance and planes 1 and 2 hold the x and y chromaticity.
            var lxy = white.GetDoubleLxyValues();
            Assert.Equal(1.0 / 3, lxy[1, 1, 1], 3);
            Assert.Equal(1.0 / 3, lxy[1, 1, 2], 3);
            Assert.True(lxy[0, 0, 0] > 0);
        }

        [Fact]
        public void PfFile_WriteAndReadBack()
        {
            var image = Ramp(4, 3);
            var pf = new PF(image) { Quantity = "L", Unit = "cd/m²", NameX = "H", UnitX = "°", NameKS = "test", iX2 = 4, dY3 = -2.5 };
            string path = Path.Combine(dir, "ramp.pf");
            // WriteFile gets both the path and an already open stream; the using block closes the
            // stream before FromFile reopens the file.
            using (var fs = new FileStream(path, FileMode.Create))
                Assert.True(pf.WriteFile(path, fs));

            var back = (PF)ILuminanceImageFileHelper.FromFile(path);
            Assert.Equal(image.Values, back.LuminanceImage.Values);
            Assert.Equal(new[] { 4, 3 }, new[] { back.Columns, back.Lines });
            // The name read back is the file name without its extension.
            Assert.Equal(new object[] { "L", "cd/m²", "H", "°", "test", 4, -2.5, "ramp" }, new object[] { back.Quantity, back.Unit, back.NameX, back.UnitX, back.NameKS, back.iX2, back.dY3, back.LuminanceImage.Name });
            Assert.Equal(new[] { -1.0, 1, 2, -2 }, new[] { back.LuminanceImage.HorizontalFrom, back.LuminanceImage.HorizontalTo, back.LuminanceImage.VerticalFrom, back.LuminanceImage.VerticalTo });
        }

        [Fact]
        public void PfFile_ReadWhileOpenInAnotherReader()
        {
            var image = Ramp(4, 3);
            string path = Path.Combine(dir, "open.pf");
            using (var fs = new FileStream(path, FileMode.Create))
                Assert.True(new PF(image).WriteFile(path, fs));

            // a viewer holds the file open for reading and lets others only read it
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal(image.Values, ILuminanceImageFileHelper.FromFile(path).LuminanceImage.Values);
        }

        [Fact]
        public void SaveAsPF_WithCaptureInfo_AndGetLuminanceImage()
        {
            // Names and values pair by index: CaptureType 4 is read as ColorHighDyn and
            // CaptureTime as an OLE Automation date.
            var info = CaptureInfo.Parse(new[] { "Success", "CaptureType", "MaxLoad", "CaptureTime", "ModulationFrequency" },
                                         new[] { "1", "4", "87.5", "45000.5", "50" }).Value;
            Assert.True(info.Success);
            Assert.Equal(CaptureTypes.ColorHighDyn, info.CaptureType);
            Assert.Contains("color", info.CaptureType.ToString().ToLower());
            Assert.Equal(87.5, info.MaxLoad);
            Assert.Equal(DateTime.FromOADate(45000.5), info.CaptureTime);

            string path = Path.Combine(dir, "capture.pf");
            Assert.True(Ramp(5, 2).SaveAsPF(info, path));
            var pf = PF.GetLuminanceImage(path);
            Assert.Equal(Ramp(5, 2).Values, pf.LuminanceImage.Values);
            Assert.Equal("L", pf.Quantity);
        }

        [Fact]
        public void FaultPaths()
        {
            // not a PF file: no image; unwritable target: false; names and values that don't pair: null
            string path = Path.Combine(dir, "text.pf");
            File.WriteAllText(path, "no luminance image");
            Assert.Null(ILuminanceImageFileHelper.FromFile(path).LuminanceImage);
            // The missing subdirectory is never created, so the save reports false instead of
            // throwing.
            Assert.False(Ramp(2, 2).SaveAsPF(new CaptureInfo(), Path.Combine(dir, "missing", "x.pf")));
            // One name with no value to pair with gives null.
            Assert.Null(CaptureInfo.Parse(new[] { "Success" }, new string[0]));
        }
    }
}
