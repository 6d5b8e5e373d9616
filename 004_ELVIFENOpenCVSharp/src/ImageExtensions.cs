/*
 * Turns OpenCV matrices and .NET value arrays into grey, color and float images for display, turns
 * images back into arrays, and saves images to files. Most value converters divide by the image
 * maximum, or by max - min, raise the 0..1 result to the power exp, scale to 0..255 and saturate
 * to bytes. Color outputs then go through a PNG encode and decode to gain three channels. Array
 * overloads can reorient the data with the Arrays helpers before wrapping it in a Mat. Many
 * methods catch exceptions, log them through the shared Log field and return null or a
 * preallocated Mat, while SaveColorImage logs and rethrows. Intermediate Mats are released inside
 * using blocks; the returned Mat belongs to the caller.
 */
using System;
using System.Linq;

using log4net;
using log4net.Repository.Hierarchy;

using ELVIFEN.Tools.Data;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;

using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Logger named after this class; every catch block below writes the exception message and
        /// the exception itself through it.
        /// </summary>
        readonly static ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region "ToGreyByteImage"
        /// <summary>
        ///  Converts a double matrix to type 8Bit.
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static Mat ToGreyByteImage(this Mat doublevaluemat, double exp = 1 / 3.0, double maxclip = 0)
        {
            // Stays null if any step throws, so callers get null rather than an exception; the
            // error is only logged.
            Mat matEncOut = null;

            try
            {
               doublevaluemat.MinMaxLoc(out double min, out double max);
                var divmax = max;

                // A positive maxclip replaces the image maximum as the divisor, so values above
                // maxclip end up above 1.0 and are cut back by the threshold below; zero or a
                // negative value keeps the true maximum.
                if (maxclip > 0) { divmax = maxclip; }
                // Scaled in double, so 8- and 16-bit input is not cut to 0 and 1.
                using (Mat greyimage = new Mat())
                {
                    doublevaluemat.ConvertTo(greyimage, MatType.CV_64FC1, 1.0 / divmax);
                    greyimage.MinMaxLoc(out  min, out  max);

                    // Trunc with threshold 1.0 caps every value at 1.0 and leaves smaller values
                    // unchanged, which keeps the range 0..1 before the power and the 255 scale.
                    using (Mat greyimagethreshold = greyimage.Threshold(1.0, 1.0, ThresholdTypes.Trunc))
                    {
                        //out = in^exp; in domain [0,1]; exaple exp=1/3=3 (just to see something brighter)
                        if (doublevaluemat.Type() == MatType.CV_16UC1)
                        {
                            // 16-bit input skips the power, so exp has no effect here: a value of
                            // 1000 with maximum 4000 gives 0.25 * 255 = 63.75, which becomes 64.
                            using (Mat matmax = greyimagethreshold * 255)
                            {
                                matmax.MinMaxLoc(out  min, out  max);

                                // ConvertScaleAbs with scale 1 takes absolute values and saturates
                                // to 8-bit unsigned; this new Mat is the result that outlives the
                                // block.
                                matEncOut = matmax.ConvertScaleAbs(1);
                                matmax.Release();
                            }
                        }
                        else
                        {
                            // Other types get the power curve: with maximum 200 and exp 1/3, a
                            // value of 43.2 gives 0.216, whose cube root is 0.6, and 0.6 * 255 =
                            // 153.
                            using (Mat matpow= greyimagethreshold.Pow(exp)*255)
                            {
                                matpow.MinMaxLoc(out  min, out  max);

                                //the max value of power double image can exceed 255, so use
                                matEncOut = matpow.ConvertScaleAbs(1);
                                matpow.Release();
                            }
                        }
                        // Release frees the pixel data at once; the enclosing using still disposes
                        // the wrapper afterwards.
                        greyimagethreshold.Release();
                    }
                    greyimage.Release();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }

        /// <summary>
        /// Divides by the image maximum, applies the power exp and scales to 32767, half of the
        /// 16-bit range, before converting to CV_16UC1.
        /// </summary>
        public static Mat ToGreyShortImage(this Mat doublevaluemat, double exp = 1.0)
        {
            // Allocated before the try, so on failure the caller gets this Mat with unset pixels
            // instead of null.
            Mat matEncOut = new(doublevaluemat.Size(), MatType.CV_16UC1);

            try
            {
                doublevaluemat.MinMaxLoc(out double min, out double max);
                var divmax = max;

                // Example with exp 1: maximum 1000 and a value of 250 give 0.25, then 0.25 * 32767
                // = 8191.75, which ConvertTo rounds to 8192.
                using (Mat greyimage = doublevaluemat / divmax)
                {
                    using (Mat greyimagepow = greyimage.Pow(exp))
                    {
                        // The divided image is no longer needed once the power image exists, so
                        // its data is freed before the scaled copy is allocated.
                        greyimage.Release();
                        using (Mat matmax = greyimagepow * 32767)
                        {
                            matmax.MinMaxLoc(out  min, out  max);
                            // ConvertTo rounds and saturates into the preallocated matEncOut; for
                            // nonnegative input the scaled values stay within 0..32767.
                            matmax.ConvertTo(matEncOut, MatType.CV_16UC1);
                            matmax.Release();
                        }
                        greyimagepow.Release();
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }

        /// <summary>
        /// Normalizes values in range 0..1 and converts to byte value array
        /// </summary>
        /// <param name="valuearray"></param>
        /// <param name="exp"></param>
        /// <param name="rotate90"></param>
        /// <param name="rotate180"></param>
        /// <returns></returns>
        public static Mat ToGreyByteImage(this double[,] valuearray, double exp = 1 / 3.0, Boolean rotate90 = true, bool rotate180 = false)
        {

            Mat matEncOut = null;

            try
            {
                // valarray starts as the caller's array and is reassigned by each reorientation
                // step below.
                var valarray = valuearray;

                // rotate90 applies Arrays.Rotate90 with isRight false and then an X flip;
                // rotate180 adds a Y flip, and when both flags are set both steps run in that
                // order.
                if (rotate90)
                {
                    valarray = Arrays.Rotate90(valuearray, false);
                    valarray = Arrays.Flip(valarray, isXflip: true, isYflip: false);
                }
                if (rotate180)
                {
                    valarray = Arrays.Flip(valarray, isXflip: false, isYflip: true);
                }

                // Mat<double>.FromArray takes the first array index as the row, so the array's
                // first dimension becomes the image height.
                using (var colorimage = Mat<double>.FromArray(valarray))
                {
                    colorimage.MinMaxLoc(out double mincolor, out double maxcolor);

                    // Dividing by the maximum alone, not by max - min, keeps zero at zero: a value
                    // of 8 with maximum 64 gives 0.125, which exp 1/3 lifts to 0.5.
                    using (Mat colorone = (colorimage / maxcolor))
                    {
                        colorone.MinMaxLoc(out double min3, out double max3);

                        //out = in^exp; in domain [0,1]; exaple exp=1/3=3 (just to see something brighter)
                        using (Mat matpow= colorone.Pow(exp) * 255)
                        {
                            //out = in^exp; in domain [0,1]; exaple exp=1/3=3 (just to see something brighter)
                            matpow.MinMaxLoc(out  min3, out max3);
                            // ConvertScaleAbs rounds and saturates the 0..255 doubles into an
                            // 8-bit Mat, which is the returned result.
                            matEncOut = matpow.ConvertScaleAbs(1);
                            matpow.Release();
                        }
                        colorone.Release();
                    }
                    colorimage.Release();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }

        /// <summary>
        /// Normalizes values in range 0..1 and converts to byte value array
        /// </summary>
        /// <param name="valuearray"></param>
        /// <param name="exp"></param>
        /// <param name="rotate90"></param>
        /// <param name="rotate180"></param>
        /// <returns></returns>
        public static Mat ToGreyByteImage(this double[,,] valuearray, double exp = 1 / 3.0, bool rotate90 = true, bool rotate180 = false)
        {
            Mat matEncOut = null;

            try
            {
                // Only the z plane with index 0 becomes the image; other planes are not read.
                double[,] imagearray = null;

                // With rotate90 plane 0 is rotated right; otherwise the whole three-dimensional
                // array is flipped along X first and plane 0 is taken from the flipped copy.
                if (rotate90)
                {
                    imagearray = Arrays.Rotate90
                        (Arrays.GetDimensionZ(valuearray, 0), isRight: true);
                }
                else
                {
                    imagearray = Arrays.GetDimensionZ
                        (Arrays.Flip(valuearray, isXflip:true,isYflip: false, isZflip: false), 0);
                }

                using (var colorimage = Mat<double>.FromArray(imagearray))
                {
                    colorimage.MinMaxLoc(out double mincolor, out double maxcolor);

                    // Same scaling as the two-dimensional overload: divide by the maximum, raise
                    // to exp, multiply by 255 and saturate to bytes.
                    using (Mat colorone = colorimage / maxcolor)
                    {
                        colorone.MinMaxLoc(out double min3, out double max3);

                        //out = in^exp; in domain [0,1]; exaple exp=1/3=3 (just to see something brighter);

                        using (Mat matpow = colorone.Pow(exp) * 255)
                        {
                            matpow.MinMaxLoc(out  min3, out  max3);
                            matEncOut = matpow.ConvertScaleAbs(1);
                            matpow.Release();
                        }
                        colorone.Release();
                    }
                    colorimage.Release();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }
        /// <summary>
        /// Converts a 16 bit monochrome image to an 8 bit monochrome image.
        /// </summary>
        /// <param name="greyshortimage"></param>
        /// <returns></returns>
        public static Mat GreyShortToGreyByteImage(this Mat greyshortimage)
        {
            // Replaced below by the converted Mat; this method has no catch, so errors reach the
            // caller.
            Mat matEncOut =new Mat();

            using (Mat shortmat = new(greyshortimage.Size(), MatType.CV_8UC1, Scalar.Black))
            {
                double min = 0;
                double max = 0;
                greyshortimage.MinMaxIdx(out min, out max);

                using (Mat greyimage = new Mat())
                {
                    // Dividing by the maximum first puts values in 0..1 for ConvertScaleAbs(255):
                    // with maximum 3000 a value of 600 becomes 0.2 and then 51.
                    greyshortimage.ConvertTo(greyimage, MatType.CV_64FC1, 1.0 / max);
                    greyimage.MinMaxLoc(out  min, out  max);

                    matEncOut = greyimage.ConvertScaleAbs(255);
                    greyimage.Release();
                }
                shortmat.Release();
            }
            return matEncOut;
        }
        #endregion

        #region "ToColorByteImage"
        /// <summary>
        /// Normalizes values in range 0..1 and converts to byte value array
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="zeromin"></param>
        /// <returns></returns>
        public static Mat ToColorByteImage(this Mat doublevaluemat, double exp = 1 / 3.0, bool zeromin = true)
        {
            Mat matEncOut = null;

            // A null input returns null without logging.
            if (doublevaluemat == null) return null;

            try
            {
                doublevaluemat.MinMaxIdx(out  double min, out  double max);

                //make valid
                var delta = max - min;
                // A constant image has delta 0; falling back to max keeps the min..max path from
                // dividing by zero when max is nonzero.
                if (delta <= 0) delta = max;
                // Checked after delta is computed, so it changes only the divisor of the zeromin
                // path; an all-zero image then divides by 1 and stays black.
                if (max == 0) max = 1;

          
                // zeromin maps 0..max onto 0..1, otherwise min..max is used: with min 2, max 10
                // and a value of 4, (4 - 2) / 8 = 0.25, which exp 1/3 turns into about 0.63 and
                // 255 scaling into 161.
                using (Mat matone = zeromin ? doublevaluemat / max : (doublevaluemat - (Scalar)min) / delta)
                {
                    matone.MinMaxLoc(out  min, out  max);

                    using (Mat matpow= matone.Pow(exp) )
                    {
                        matpow.MinMaxLoc(out  min, out  max);

                        // ConvertScaleAbs(255) both scales 0..1 to 0..255 and saturates to 8-bit
                        // unsigned.
                        using (Mat matconv= matpow.ConvertScaleAbs(255))
                        {
                            matconv.MinMaxLoc(out  min, out  max);

                            // Encoding to PNG and decoding with ImreadModes.Color turns a
                            // single-channel byte image into a three-channel BGR image of the same
                            // size.
                            matEncOut = Mat.FromImageData(matconv.ToBytes(".png"), ImreadModes.Color);
                            matconv.Release();
                        }
                        matpow.Release();
                    }
                    matone.Release();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }

        public static Mat ToColormapColorByteImage(this Mat doublevaluemat,  ColormapTypes colormap= ColormapTypes.Jet, bool zeromin = true)
        {
            if (doublevaluemat == null) return null;

            // Preallocated, so a failure in the grey conversion or the colormap returns this Mat
            // with unset pixels instead of null.
            Mat matEncOut = new Mat( doublevaluemat.Size(), MatType.CV_8UC3 );

            try
            {
                // exp 1 and maxclip 0 give a linear 0..255 stretch by the maximum, so the colormap
                // spreads over 0..max.
                using (var image = ToGreyByteImage(doublevaluemat, exp: 1, maxclip: 0))
                {
                    // ApplyColorMap looks up each 8-bit grey level in the chosen map, Jet by
                    // default, and writes three-channel colors into matEncOut.
                    Cv2.ApplyColorMap(image, matEncOut,colormap );
                    image.Release();
                }
              
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;
        }

        /// <summary>
        /// Rescales an 8-bit three-channel image with the same 0..max or min..max rule, power curve
        /// and PNG round trip as the double overload.
        /// </summary>
        public static Mat ToColorByteImage(this Mat<Vec3b> vec3bvaluemat, double exp = 1 / 3.0, bool zeromin = true)
        {
            Mat matEncOut = null;

            try
            {
                ((Mat)vec3bvaluemat).MinMaxIdx(out  double min, out double max);

                // For zeromin false the ConvertTo below computes v / delta - min / delta: with min
                // 50 and max 250, a byte of 100 becomes 100/200 - 50/200 = 0.25.
                var delta = max - min;

                // Scaled in double, so the bytes are not cut to 0 and 1, and min is taken off every
                // channel.
                using (Mat matone = new Mat())
                {
                    ((Mat)vec3bvaluemat).ConvertTo(matone, MatType.CV_64FC3, zeromin ? 1.0 / max : 1.0 / delta, zeromin ? 0 : -min / delta);
                    matone.MinMaxLoc(out  min, out  max);

                    using (Mat matpow = matone.Pow(exp))
                    {
                        matpow.MinMaxLoc(out  min, out  max);

                        using (Mat matconv = matpow.ConvertScaleAbs(255))
                        {
                            matconv.MinMaxLoc(out  min, out  max);

                            // The PNG round trip gives a fresh three-channel image that does not
                            // depend on the intermediates disposed below.
                            matEncOut = Mat.FromImageData(matconv.ToBytes(".png"), ImreadModes.Color);
                            matconv.Release();
                        }
                        matpow.Release();
                    }
                    matone.Release();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return matEncOut;

        }

        /// <summary>
        /// PNG encode and decode with ImreadModes.Color copy a grey byte image into three equal
        /// channels; there is no catch, so errors reach the caller.
        /// </summary>
        public static Mat GreyByteToColorByteImage(this Mat greybyteimage)
        {
            return Mat.FromImageData(greybyteimage.ToBytes(".png"), ImreadModes.Color);
        }


        /// <summary>
        /// BGR2BGRA appends an alpha channel set to 255 for 8-bit input, so the result is fully
        /// opaque.
        /// </summary>
        public static Mat ToTransparentColorByteImage(this Mat colorbytemat)
        {

           return colorbytemat.CvtColor(ColorConversionCodes.BGR2BGRA);
        }


        /// <summary>
        /// Converts image mat to byte array
        /// </summary>
        /// <param name="imagemat"></param>
        /// <returns></returns>
        public static byte[,,] ToByteArray(Mat imagemat)
        {
            // Stays null for any type other than CV_8UC1 and CV_8UC3, and null is then returned.
            byte[,,] imageBytes = null;
            MatType matType = imagemat.Type();

            if (matType == MatType.CV_8UC1)
            {
                // Indexed [x, y, channel], width first, which is the transpose of OpenCV's
                // row-major layout.
                imageBytes = new byte[imagemat.Width, imagemat.Height, 1];
            }
            if (matType == MatType.CV_8UC3)
            {
                imageBytes = new byte[imagemat.Width, imagemat.Height, 3];
            }

            try
            {
                // A grey image is read as single bytes into channel 0.
                if (matType == MatType.CV_8UC1)
                {
                    // The flat array is row-major: pixel (x, y) sits at x + y * Width, so with
                    // width 4 the pixel (1, 2) is element 9.
                    imagemat.GetArray(out byte[] byte1);
                    for (int x = 0; x < imagemat.Width; x++)
                        for (int y = 0; y < imagemat.Height; y++)
                            imageBytes[x, y, 0] = byte1[x + (y * imagemat.Width)];
                    return imageBytes;
                }

                Vec3b[] byte3 = new Vec3b[imagemat.Width * imagemat.Height];

                imagemat.GetArray(out byte3);

                for (int x = 0; x < imagemat.Width; x++)
                {
                    for (int y = 0; y < imagemat.Height; y++)
                    {
                        var offset = x + (y * imagemat.Width);
                        // Channels are written in reverse, Item0 to index 2 and Item2 to index 0,
                        // turning BGR order into RGB.
                        imageBytes[x, y, 2] = byte3[offset].Item0;
                        imageBytes[x, y, 1] = byte3[offset].Item1;
                        imageBytes[x, y, 0] = byte3[offset].Item2;
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return imageBytes;
        }

        /// <summary>
        /// Returns grey levels as doubles indexed [x, y], the same width-first layout as
        /// ToByteArray.
        /// </summary>
        public static double[,] ToGrayDoubleArray(Mat mat)
        {
            var matype = mat.Type();
            // Any type other than CV_8UC1 is first passed through ToGrayScale, which needs three
            // or four channels.
            if (mat.Type() != MatType.CV_8UC1)
            {
                mat = mat.ToGrayScale();
            }
            double[,] grayFloatArray = null;
            try
            {
                using (var grayMat = new Mat(new Size(mat.Width, mat.Height), MatType.CV_64FC1))
                {
                    // No scale factor, so values keep the 0..255 grey range rather than 0..1.
                    mat.ConvertTo(grayMat, MatType.CV_64FC1);
                    grayFloatArray = new double[mat.Height, mat.Width];
                    // GetRectangularArray yields [row, column], that is [y, x]; the Transpose on
                    // return turns it into [x, y].
                    grayMat.GetRectangularArray(out grayFloatArray);
                    grayMat.Release();


                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return Arrays.Transpose(grayFloatArray);
        }


        /// <summary>
        /// Builds the grey byte image with the same exp and orientation flags and widens it to
        /// three channels through a PNG round trip; with no catch here, a null from ToGreyByteImage
        /// surfaces as a NullReferenceException at ToBytes.
        /// </summary>
        public static Mat ToColorImage(this double[,,] valuearray, double exp = 1 / 3.0, bool rotate90 = true, bool rotate180 = false)
        {
            var mat = new Mat();

            using (var bytemat = ToGreyByteImage(valuearray, exp, rotate90,rotate180))
            {
                mat = Mat.FromImageData(bytemat.ToBytes(".png"), ImreadModes.Color);
                bytemat.Release();
            }

            return mat;
        }

        /// <summary>
        /// Same as the three-dimensional overload; rotate180 stays at its default false.
        /// </summary>
        public static Mat ToColorImage(this double[,] valuearray, double exp = 1 / 3.0, bool rotate90 = true)
        {
            var mat = new Mat();

            using (var bytemat = ToGreyByteImage(valuearray, exp, rotate90))
            {
                mat = Mat.FromImageData(bytemat.ToBytes(".png"), ImreadModes.Color);
                bytemat.Release();
            }

            return mat;
        }

        /// <summary>
        /// RGB2GRAY weights channel 0 as red and channel 2 as blue, and OpenCV throws unless the
        /// input has three or four channels.
        /// </summary>
        public static Mat ToGrayScale(this Mat colorimage)
        {
            return colorimage.CvtColor(ColorConversionCodes.RGB2GRAY);
        }
        #endregion


        #region "Double value image"

        /// <summary>
        /// Wraps the raw values in a CV_64FC1 Mat without any scaling.
        /// </summary>
        public static Mat ToGreyDoubleImage(this double[,] valuearray, bool rotate90 = true)
        {

            Mat doubleimg = null;

            try
            {
                // rotate90 rotates right with Arrays.Rotate90 and then flips the Mat around the x
                // axis, which reverses the row order.
                if (rotate90)
                {
                    doubleimg = Mat<double>.FromArray(Arrays.Rotate90(valuearray, isRight: true));
                    doubleimg = doubleimg.Flip(FlipMode.X);
                }
                else
                {
                    doubleimg = Mat<double>.FromArray(valuearray);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            // Null if building the Mat failed; the error is only logged.
            return doubleimg;
        }
        /// <summary>
        /// Uses only z plane 0; rotate90 rotates it right with no flip, unlike the two-dimensional
        /// overload, which also flips.
        /// </summary>
        public static Mat<double> ToGreyDoubleImage(this double[,,] valuearray, bool rotate90 = true)
        {
            Mat<double> doubleimg = null;

            try
            {
                if (rotate90)
                {
                    doubleimg =  Mat<double>.FromArray(Arrays.Rotate90(Arrays.GetDimensionZ(valuearray, 0), isRight: true));
                }
                else
                {
                    doubleimg = Mat<double>.FromArray(Arrays.GetDimensionZ(valuearray, 0));
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return doubleimg;
        }

        /// <summary>
        /// The result is single-precision CV_32FC1: every pixel is divided by MatExtensions.Max of
        /// the input, so 50 with a maximum of 200 becomes 0.25.
        /// </summary>
        public static Mat ToGreyDoubleImage(this Mat greybyteimage, bool rotate90 = true)
        {

            Mat doubleimg = null;

            try
            {
                var max = MatExtensions.Max(greybyteimage);

                doubleimg = new Mat(greybyteimage.Size(), MatType.CV_32FC1);
                greybyteimage.ConvertTo(doubleimg, MatType.CV_32FC1, 1.0 / max);

                var maxvalue = MatExtensions.Max(doubleimg);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return doubleimg;
        }

        /// <summary>
        /// Produces a CV_64FC3 Mat from a three-dimensional array whose third dimension has length
        /// 1 or 3; any other length makes ToVec3dArray throw, which is caught here and gives null.
        /// </summary>
        public static Mat ToColorDoubleImage(this double[,,] valuearray, bool rotate90 = true)
        {

            Mat coldoubleimg = null;
            try
            {
                // With rotate90 true the transposed layout from ToVec3dArray's default is kept;
                // with false the array is first rotated by Arrays.Rotate90 and run through
                // ToVec3dArray again, replacing this result.
                Vec3d[,] c = ToVec3dArray(valuearray);

                //for show in image treat with transpose and rotate90
                if (!rotate90)
                {
                    c = ToVec3dArray(Arrays.Rotate90(valuearray, isRight: true));
                }

                coldoubleimg = Mat<Vec3d>.FromArray(c);
                c = null;

            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
            }
            return coldoubleimg;
        }

        /// <summary>
        /// Packs the planes of a three-dimensional array into a two-dimensional Vec3d array,
        /// optionally transposed, for wrapping as a three-channel Mat.
        /// </summary>
        public static Vec3d[,] ToVec3dArray(this double[,,] valuearray, bool rotate90=true)
        {

            // Sized like the first two input dimensions; with rotate90 Arrays.Rotate90 replaces it
            // before filling, and the loops take their bounds from the replacement.
            var vec3Array = new Vec3d[valuearray.GetLength(0), valuearray.GetLength(1)];

            // Length 3 copies the three planes into Item0..Item2, length 1 copies plane 0 into all
            // three items, and any other length throws NotImplementedException outside every try
            // block.
            if (valuearray.GetLength(2) == 3)
            {
                try
                {

                    if (rotate90) { vec3Array = Arrays.Rotate90(vec3Array, isRight: true); }


                    for (int i0 = 0; i0 < vec3Array.GetLength(0); i0++)
                    {
                        for (int i1 = 0; i1 < vec3Array.GetLength(1); i1++)
                        {
                            // Each element has its own catch, so an index outside the input is
                            // logged, that element stays (0, 0, 0) and the loop goes on.
                            try
                            {
                                if (rotate90)
                                {
                                    // With rotate90 the output element [i0, i1] takes input [i1,
                                    // i0], a transpose of the input.
                                    vec3Array[i0, i1] = new Vec3d(valuearray[i1, i0, 0], valuearray[i1, i0, 1], valuearray[i1, i0, 2]);
                                }
                                else
                                {
                                    vec3Array[i0, i1] = new Vec3d(valuearray[i0, i1, 0], valuearray[i0, i1, 1], valuearray[i0, i1, 2]);
                                }
                            }
                            catch (Exception ex)
                            {
                                var message = ex.Message;
                                Log.Error(message, ex);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                    Log.Error(message, ex);
                }
            }
            else if (valuearray.GetLength(2) == 1)
            {
                try
                {

                    if (rotate90) { vec3Array = Arrays.Rotate90(vec3Array, isRight: true); }


                    for (int i0 = 0; i0 < vec3Array.GetLength(0); i0++)
                    {
                        for (int i1 = 0; i1 < vec3Array.GetLength(1); i1++)
                        {
                            try
                            {
                                if (rotate90)
                                {
                                    // Grey input: the single plane value is repeated in all three
                                    // items.
                                    vec3Array[i0, i1] = new Vec3d(valuearray[i1, i0, 0], valuearray[i1, i0, 0], valuearray[i1, i0, 0]);
                                }
                                else
                                {
                                    vec3Array[i0, i1] = new Vec3d(valuearray[i0, i1, 0], valuearray[i0, i1, 0], valuearray[i0, i1, 0]);
                                }
                            }
                            catch (Exception ex)
                            {
                                var message = ex.Message;
                                Log.Error(message, ex);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                    Log.Error(message, ex);
                }
            }
            else
            {
                throw new NotImplementedException("Third dimension is expected to have a length of 3. But it actually is " + valuearray.GetLength(2));
            }

            return vec3Array;
        }
        #endregion

        /// <summary>
        ///  Saves the image to a file.
        ///  8 bit color images are saved as they are, single channel byte, float and double images as grey byte images.
        ///  All other images are raised to the power exp and rescaled to 0..255:
        ///  In case zeromin is TRUE the range 0..max is used, otherwise the range min..max.
        /// </summary>
        /// <param name="image">Input image</param>
        /// <param name="filename">Target file</param>
        /// <param name="exp">Power function of double value before rescaling to 0..255</param>
        /// <param name="zeromin">Start display at 0 or at lowest value</param>
        public static void SaveColorImage(this Mat image, string filename, double exp = 1 / 3.0, bool zeromin = true)
        {
            // Errors, including a null result from a converter or a file OpenCV cannot write, are
            // logged and rethrown, so the caller is told that nothing was saved.
            try
            {
                // The branch depends only on the Mat type; CV_16UC1 and multi-channel float types
                // fall through to ToColorByteImage.
                MatType matType = image.Type();

                if (matType == MatType.CV_8UC3)
                {
                    // SaveImage returns false rather than throwing when OpenCV cannot write; the
                    // file format follows the filename extension.
                    if (!image.SaveImage(filename)) throw new System.IO.IOException("Could not write " + filename);
                    return;
                }


                if (matType == MatType.CV_8UC1)
                {
                    // exp 1 and maxclip 0 give a linear stretch by the maximum, so exp is ignored
                    // and even 8-bit input is rescaled: with maximum 100 a value of 20 is saved as
                    // 51.
                    if (!image.ToGreyByteImage(exp:1,maxclip:0).SaveImage(filename)) throw new System.IO.IOException("Could not write " + filename);
                    return;
                }


                if (matType == MatType.CV_32FC1)
                {
                    // Single-channel float images get the same linear stretch as the byte case.
                    if (!image.ToGreyByteImage(exp:1,maxclip:0).SaveImage(filename)) throw new System.IO.IOException("Could not write " + filename);
                    return;
                }

                // Double images are stretched linearly too; only types not matched above reach
                // ToColorByteImage with the caller's exp and zeromin.
                if (matType == MatType.CV_64FC1)
                {
                    if (!image.ToGreyByteImage(exp:1,maxclip:0).SaveImage(filename)) throw new System.IO.IOException("Could not write " + filename);
                    return;
                }

                //only works for double values, others should be scaled before
                if (!image.ToColorByteImage(exp, zeromin).SaveImage(filename)) throw new System.IO.IOException("Could not write " + filename);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                Log.Error(message, ex);
                // Rethrowing with a bare throw keeps the original stack trace after the error has
                // been logged.
                throw;
            }
        }
    }
}
