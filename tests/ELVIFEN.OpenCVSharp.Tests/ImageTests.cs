/*
 * Checks conversions between luminance images and OpenCV matrices, and the 8-bit grey, colour and
 * false-colour images made from them and written to disk. It also checks colour-space conversion
 * of three-channel images. Images are built in memory and saved to a fresh temporary folder per
 * file name. They are then read back with OpenCV and compared pixel by pixel or at their extremes.
 * A failed save is expected to surface as an exception.
 */
using System;
using System.IO;
using ELVIFEN.GeneralPhotometry.Spatial;
using OpenCvSharp;
using Xunit;

namespace ELVIFEN.OpenCVSharp.Tests
{
    public class ImageTests
    {
        // 4 x 3 image, values[x, y] = 10 x + y, so 0..32
        static LuminanceImage Ramp()
        {
            // The first index is x, so the matrix made from this is 4 wide and 3 high and pixel
            // (x, y) sits at row y, column x. The maximum, 32, is at (3, 2) and the minimum, 0, at
            // (0, 0).
            var values = new double[4, 3];
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 3; y++)
                    values[x, y] = 10 * x + y;
            return new LuminanceImage(values);
        }

        static string TempFile(string name)
        {
            // A new folder is made on each call so that tests do not overwrite each other's files.
            // It is created here because saving into a folder that does not exist fails.
            string dir = Path.Combine(Path.GetTempPath(), "opencvsharp-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [OpenCvFact]
        public void LuminanceImageIsSavedAsGreyColourAndFalseColourImage()
        {
            using (Mat mat = Ramp().LuminanceImage2Mat())
            {
                Assert.Equal(new Size(4, 3), mat.Size());
                string grey = TempFile("grey.png"), colour = TempFile("colour.png"), falsecolour = TempFile("false.png");

                // Saving scales to 8-bit grey by the maximum, so a value v becomes round(v / 32 *
                // 255); for example, 10 becomes 80.
                mat.SaveColorImage(grey);
                using (Mat read = Cv2.ImRead(grey, ImreadModes.Unchanged))
                {
                    Assert.Equal(MatType.CV_8UC1, read.Type());
                    for (int r = 0; r < 3; r++)
                        for (int c = 0; c < 4; c++)
                            Assert.Equal(Math.Round(mat.At<double>(r, c) / 32 * 255), read.At<byte>(r, c), 0);
                }

                // After conversion to a three-channel byte image, the maximum comes out white and
                // the minimum black.
                mat.ToColorByteImage(exp: 1).SaveColorImage(colour);
                using (Mat read = Cv2.ImRead(colour, ImreadModes.Unchanged))
                {
                    Assert.Equal(MatType.CV_8UC3, read.Type());
                    mat.MinMaxLoc(out double min, out double max, out Point minloc, out Point maxloc);
                    Assert.Equal(new Vec3b(255, 255, 255), read.At<Vec3b>(maxloc.Y, maxloc.X));
                    Assert.Equal(new Vec3b(0, 0, 0), read.At<Vec3b>(minloc.Y, minloc.X));
                }

                mat.ToColormapColorByteImage(ColormapTypes.Jet).SaveColorImage(falsecolour);
                using (Mat read = Cv2.ImRead(falsecolour, ImreadModes.Color))
                {
                    mat.MinMaxLoc(out double min, out double max, out Point minloc, out Point maxloc);
                    // OpenCV keeps colour pixels in blue, green, red order, so Item2 is red and
                    // Item0 is blue.
                    Vec3b hot = read.At<Vec3b>(maxloc.Y, maxloc.X), cold = read.At<Vec3b>(minloc.Y, minloc.X);
                    Assert.True(hot.Item2 > hot.Item0, "the maximum is red in the jet map");
                    Assert.True(cold.Item0 > cold.Item2, "the minimum is blue in the jet map");
                }
            }
        }

        [OpenCvFact]
        public void LuminanceImageToMatAndColourSpaces()
        {
            LuminanceImage ramp = Ramp();
            using (Mat<double> mat = ramp.LuminanceImage2MatDouble())
            {
                // The round trip back to a luminance image must keep the size and the maximum.
                LuminanceImage back = PhotometrySpatialExtensions.Mat2LuminanceImage(mat);
                Assert.Equal(ramp.Width, back.Width);
                Assert.Equal(ramp.Height, back.Height);
                Assert.Equal(ramp.Max, back.Max);
            }

            // CIE RGB pixels (1, 0, 0) and (1, 1, 1)
            var rgb = new double[2, 1, 3];
            rgb[0, 0, 0] = 1;
            rgb[1, 0, 0] = rgb[1, 0, 1] = rgb[1, 0, 2] = 1;
            var image = new LuminanceImage(rgb);
            Assert.Equal(ColorSpaces.CieRgb, image.ColorSpace);

            // first(space, x) converts the whole image and returns channel 0 of pixel (x, 0).
            Func<ColorSpaces, int, double> first = (space, x) => image.ConvertColorSpace(space).Values[x, 0, 0];
            Assert.Equal(2.7689, first(ColorSpaces.XYZ, 0), 4);              // X of red
            Assert.Equal(1.0, first(ColorSpaces.xyY, 0), 4);                 // Y of red, first channel of xyY
            // The Y of white is the sum of the CIE RGB luminance weights, 1 + 4.5907 + 0.0601 =
            // 5.6508, and xyY stores Y in its first channel.
            Assert.Equal(5.6508, first(ColorSpaces.xyY, 1), 4);              // Y of white
            Assert.Equal(1.0, first(ColorSpaces.CieRgb, 1), 2);              // back to CIE RGB
            double X = 5.6509, Y = 5.6508, Z = 5.6508;
            // These use linear sRGB and EBU RGB: the first row of each XYZ-to-RGB matrix, applied
            // to the XYZ of white with no gamma.
            Assert.Equal(3.2406 * X - 1.5372 * Y - 0.4986 * Z, first(ColorSpaces.sRGB, 1), 3);
            Assert.Equal(3.0596 * X - 1.3927 * Y - 0.4747 * Z, first(ColorSpaces.EbuRgb, 1), 3);
            Func<double, double> p = v => Math.Pow(v, 0.43);
            double L = 0.4002 * X + 0.7075 * Y - 0.0807 * Z, M = -0.2280 * X + 1.1500 * Y + 0.0612 * Z, S = 0.9184 * Z;
            Assert.Equal(0.4 * p(L) + 0.4 * p(M) + 0.2 * p(S), first(ColorSpaces.IPT, 1), 3);
        }

        [OpenCvFact]
        public void XyzSourceIsConvertedWithoutAMatrix()
        {
            var xyz = new double[1, 1, 3];
            xyz[0, 0, 0] = 0.3; xyz[0, 0, 1] = 0.4; xyz[0, 0, 2] = 0.3;
            var image = new LuminanceImage(xyz);
            // nothing in the repo sets ColorSpace (private setter), so the test sets it
            typeof(LuminanceImage).GetProperty("ColorSpace").SetValue(image, ColorSpaces.XYZ);

            LuminanceImage srgb = image.ConvertColorSpace(ColorSpaces.sRGB);
            Assert.NotNull(srgb);
            Assert.Equal(3.2406 * 0.3 - 1.5372 * 0.4 - 0.4986 * 0.3, srgb.Values[0, 0, 0], 6);
            // Converting to the space the image is already in leaves the values as they are.
            Assert.Equal(0.3, image.ConvertColorSpace(ColorSpaces.XYZ).Values[0, 0, 0], 6);
        }

        [OpenCvFact]
        public void EightAndSixteenBitGreyImagesKeepTheirGreyLevels()
        {
            using (Mat bytes = new Mat(1, 3, MatType.CV_8UC1, new Scalar(0)))
            using (Mat shorts = new Mat(1, 3, MatType.CV_16UC1, new Scalar(0)))
            {
                bytes.Set(0, 1, (byte)100); bytes.Set(0, 2, (byte)200);
                shorts.Set(0, 1, (ushort)1000); shorts.Set(0, 2, (ushort)4000);

                using (Mat grey = bytes.ToGreyByteImage(exp: 1))
                    Assert.Equal(128, grey.At<byte>(0, 1));      // 100 / 200 * 255, not 0
                using (Mat grey = shorts.ToGreyByteImage())
                    Assert.Equal(64, grey.At<byte>(0, 1));       // 16 bit: linear, 1000 / 4000 * 255
                using (Mat grey = shorts.GreyShortToGreyByteImage())
                    Assert.Equal(64, grey.At<byte>(0, 1));

                string file = TempFile("grey8.png");
                // Saving an 8-bit grey image also scales by its maximum, 200, so 100 is read back
                // as 128.
                bytes.SaveColorImage(file);
                using (Mat read = Cv2.ImRead(file, ImreadModes.Grayscale))
                    Assert.Equal(128, read.At<byte>(0, 1));

                // The byte array is indexed [x, y, channel], so column 1 of the row is array[1, 0,
                // 0].
                byte[,,] array = ImageExtensions.ToByteArray(bytes);
                Assert.Equal(new byte[] { 0, 100, 200 }, new[] { array[0, 0, 0], array[1, 0, 0], array[2, 0, 0] });
            }
        }

        [OpenCvFact]
        public void ColourByteImagesKeepTheirLevelsInEveryChannel()
        {
            using (var bytes = new Mat<Vec3b>(1, 3))
            {
                bytes.Set(0, 0, new Vec3b(40, 40, 40)); bytes.Set(0, 1, new Vec3b(100, 50, 20)); bytes.Set(0, 2, new Vec3b(255, 255, 255));
                using (Mat colour = bytes.ToColorByteImage(exp: 1))
                    Assert.Equal(new Vec3b(100, 50, 20), colour.At<Vec3b>(0, 1));     // 100 / 255 * 255 ..., not 0
                // The minimum, 20, and the maximum, 255, are taken over every pixel and channel
                // together, so each channel uses a range of 235. Thus 50 gives 30 / 235 * 255 ≈
                // 32.6, read as 33, and 20 gives 0.
                using (Mat colour = bytes.ToColorByteImage(exp: 1, zeromin: false))
                    Assert.Equal(new Vec3b(87, 33, 0), colour.At<Vec3b>(0, 1));       // (100 - 20) / 235 * 255 ...
            }
        }

        [OpenCvFact]
        public void AnImageThatCannotBeSavedRaisesTheFailure()
        {
            // This path lies under a folder that is never created.
            string missingfolder = Path.Combine(Path.GetDirectoryName(TempFile("x")), "missing", "spot.png");
            using (Mat mat = Ramp().LuminanceImage2Mat())
            {
                Assert.ThrowsAny<Exception>(() => mat.SaveColorImage(missingfolder));
                // An unknown extension fails too, with an exception rather than a return value.
                Assert.ThrowsAny<Exception>(() => mat.SaveColorImage(TempFile("spot.unknownformat")));
                using (Mat colour = mat.ToColorByteImage())
                    Assert.ThrowsAny<Exception>(() => colour.SaveColorImage(missingfolder));
            }
        }
    }
}
