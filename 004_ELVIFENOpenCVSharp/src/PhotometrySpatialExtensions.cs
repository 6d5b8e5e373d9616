/*
 * Static extension helpers that move photometric data between OpenCvSharp matrices,
 * LuminanceImage, IntensityDistribution and the PF file format, and convert colour images between
 * colour spaces. One path goes from PF header fields or LuminanceImage axis ranges to angle lists
 * and an IntensityDistribution. IntensityDistributionToPF goes the other way and writes the start
 * and step fields A13/A11 and A23/A22 that GetIntensityDistribution(PF) reads back. The SaveAsPF
 * and SaveDistibutionAsPF overloads give a Mat axis metadata and write it to disk through a
 * FileStream. ConvertColorSpace routes every supported source through XYZ using the static 3x3
 * matrices, which, with the logger, are the only shared state. Several converters catch every
 * exception and return null or false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ELVIFEN.GeneralPhotometry;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using ELVIFEN.OpenCVSharp;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.IO;
using ELVIFEN.Tools.Math;
using log4net;
using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    /// <summary>
    /// Some convenience methods
    /// </summary>
    public static class PhotometrySpatialExtensions
    {
        #region __Logger

        /// <summary>
        /// Logger named after the declaring type; only the LuminanceImage overload of
        /// GetIntensityDistribution, Mat2LuminanceImage and ConvertColorSpace write to it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region __ColorMatrices__

        /// colormatrices will be use for conversation of images via matrix-transformation

        private static double[,] colormatrix_CIERGB2XYZ = new double[,] { { 2.7689, 1.7518, 1.1302 }, { 1, 4.5907, 0.0601 }, { 0, 0.0565, 5.5943 } };

        /// <summary>
        /// Inverse of colormatrix_CIERGB2XYZ: its first row times the forward matrix's first column
        /// gives 0.4185·2.7689 − 0.1587·1 − 0.0828·0 ≈ 1.0001, and times the second column ≈
        /// −0.0001. ConvertColorSpace uses the forward matrix to reach XYZ and this one to leave
        /// it, so the two must be edited together.
        /// </summary>
        private static double[,] colormatrix_XYZ2CIERGB = new double[,] { { 0.4185, -0.1587, -0.0828 }, { -0.0912, 0.2524, 0.0157 }, { 0.0009, -0.0026, 0.1786 } };

        /// <summary>
        /// Forward matrix for ColorSpaces.sRGB sources; its second row sums to 0.2126 + 0.7152 +
        /// 0.0722 = 1, so with one row per output channel an input of (1, 1, 1) gives a middle
        /// channel of exactly 1.
        /// </summary>
        private static double[,] colormatrix_sRGB2XYZ = new double[,] { { 0.4124, 0.3576, 0.1805 }, { 0.2126, 0.7152, 0.0722 }, { 0.0193, 0.1192, 0.9505 } };

        /// <summary>
        /// Inverse of colormatrix_sRGB2XYZ: first row times first column is 3.2406·0.4124 −
        /// 1.5372·0.2126 − 0.4986·0.0193 ≈ 1.0000, so a value taken to XYZ and back returns almost
        /// unchanged.
        /// </summary>
        private static double[,] colormatrix_XYZ2sRGB = new double[,] { { 3.2406, -1.5372, -0.4986 }, { -0.9689, 1.8758, 0.0415 }, { 0.0557, -0.2040, 1.0570 } };

        /// <summary>
        /// Forward matrix for ColorSpaces.EbuRgb sources; it pairs with colormatrix_XYZ2EBURGB,
        /// which ConvertColorSpace uses when EbuRgb is the target.
        /// </summary>
        private static double[,] colormatrix_EBURGB2XYZ = new double[,] { { 0.431, 0.342, 0.178 }, { 0.222, 0.707, 0.071 }, { 0.020, 0.130, 0.939 } };

        private static double[,] colormatrix_XYZ2EBURGB = new double[,] { { 3.0596, -1.3927, -0.4747 }, { -0.9676, 1.8748, 0.0417 }, { 0.0688, -0.2299, 1.0693 } };

        /// IPT (Ebner and Fairchild 1998): XYZ to cone responses LMS, signed power 0.43, then LMS' to IPT.
        private static double[,] colormatrix_XYZ2LMS = new double[,] { { 0.4002, 0.7075, -0.0807 }, { -0.2280, 1.1500, 0.0612 }, { 0.0, 0.0, 0.9184 } };

        private static double[,] colormatrix_LMS2IPT = new double[,] { { 0.4000, 0.4000, 0.2000 }, { 4.4550, -4.8510, 0.3960 }, { 0.8056, 0.3572, -1.1628 } };

        #endregion



        /// <summary>
        /// Saves the <see cref="double[,]"/>-Array as image
        /// </summary>
        /// <param name="values"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool SaveImage(this double[,] values, string filename)
        {
            // Stays false if any step throws, because the catch block only resets it and reads the
            // message.
            bool isSaved = false;

            try
            {
                // Transposes before building the Mat, so the second index of values becomes the
                // Mat row index.
                var mat = Mat<double>.FromArray(values.Transpose()); // Mat
                double min, max;
                mat.MinMaxLoc(out min, out max);

                // Scales by 255/max so the largest value maps to 255: with max 4.0 a value of 2.0
                // becomes 127.5. The offset from min is not applied, so negative values stay
                // negative. OpenCvSharp's SaveImage picks the file format from the filename
                // extension.
                isSaved = ((Mat)(mat / (max) * 255.0)).SaveImage(filename);
            }
            catch (Exception ex)
            {
                isSaved = false;

                ex.Message.ToString();
            }

            return isSaved;
        }

        /// <summary>
        /// Trys to transform <see cref="PF"/> to <see cref="IntensityDistribution"/>
        /// </summary>
        /// <param name="intensitydistribution"></param>
        /// <param name="coordinatesystem"></param>
        /// <returns></returns>
        /// See IntensityDistributionToPF Method
        /// <see cref="IntensityDistribution"/>
        public static IntensityDistribution GetIntensityDistribution(this PF intensitydistribution, ISystemOfPlanes coordinatesystem)
        {
            // Remains null when the coordinate system is none of AAlpha, BBeta or CGamma, or when
            // a step throws.
            IntensityDistribution id = null;
            try
            {
                // get polar angles
                var start = (float)intensitydistribution.A13;
                // A11 is the column step and A13 the first column angle; the end is derived from
                // the column count: A13 = −90, A11 = 5, Columns = 37 gives end = −90 + 5·36 = 90.
                var step = (float)intensitydistribution.A11;
                var end = start + (float)(step * (intensitydistribution.Columns - 1));

                // get azimut angles
                var start2 = (float)intensitydistribution.A23;
                // A22 is written negative by IntensityDistributionToPF and the SaveAsPF methods,
                // because rows run downward from A23; taking the absolute value and subtracting
                // gives the last row: A23 = 90, A22 = −5, Lines = 37 gives end2 = 90 − 5·36 = −90.
                var step2 = (float)Math.Abs(intensitydistribution.A22);
                var end2 = start2 - step2 * (intensitydistribution.Lines - 1);
                // Only the first Z plane of the luminance values becomes the intensity table.
                var id_values = intensitydistribution.LuminanceImage.Values.GetDimensionZ(0);// pass single value

                if (coordinatesystem is AAlphaSystem)
                {
                    // For AAlpha the columns form the circular angle list, and the row angles are
                    // rebuilt in ascending order from end2 up to start2.
                    var altitude = new CircularAngleList(start, end, step); // is mandatory for correct usage
                    var phi = new AngleList(end2, start2, step2);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
                else if (coordinatesystem is BBetaSystem)
                {
                    // For BBeta and CGamma the roles swap: the rows, from end2 up to start2,
                    // become the circular list and the columns the plain angle list.
                    var altitude = new CircularAngleList(end2, start2, step2); // is mandatory for correct usage
                    var phi = new AngleList(start, end, step);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
                else if (coordinatesystem is CGammaSystem)
                {
                    var altitude = new CircularAngleList(end2, start2, step2); // polar angle is mandatory for correct usage
                    var phi = new AngleList(start, end, step);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception is swallowed, so callers must treat a null result as failure.
                ex.Message.ToString();
            }

            return id;
        }

        /// <summary>
        /// Trys to transform <see cref="LuminanceImage"/> to <see cref="IntensityDistribution"/>
        /// </summary>
        /// <param name="luminanceImage"></param>
        /// <param name="coordinatesystem"></param>
        /// <returns></returns>
        /// See IntensityDistributionToPF Method
        /// <see cref="IntensityDistribution"/>
        /// <see cref="LuminanceImage"/>
        /// <see cref="IntensityDistributionToPF"/>
        public static IntensityDistribution GetIntensityDistribution(this LuminanceImage luminanceImage, ISystemOfPlanes coordinatesystem)
        {
            IntensityDistribution id = null;
            try
            {
                // get polar angles
                var start = (float)luminanceImage.HorizontalFrom;
                var end = (float)luminanceImage.HorizontalTo;
                // Step is the range divided by the number of gaps: HorizontalFrom −90,
                // HorizontalTo 90, Width 181 gives (90 − (−90)) / 180 = 1.
                var step = (float)((luminanceImage.HorizontalTo - luminanceImage.HorizontalFrom) / (luminanceImage.Width - 1));

                // get azimut angles
                var start2 = (float)luminanceImage.VerticalFrom;
                var end2 = (float)luminanceImage.VerticalTo;
                var step2 = (float)((luminanceImage.VerticalTo - luminanceImage.VerticalFrom) / (luminanceImage.Height - 1));
                var id_values = luminanceImage.GetDoubleLuminanceValues();

                // The flip runs whenever VerticalTo, taken as a float, differs from VerticalFrom,
                // so every image with a vertical extent has its values flipped before the angle
                // lists are attached.
                if (end2 != luminanceImage.VerticalFrom)// jpg and png need this swap
                {
                    id_values = id_values.Flip(false, true); // do not found oout why this happens
                }

                // Unlike the PF overload, the vertical list runs from VerticalFrom to VerticalTo
                // as stored, without reversing.
                if (coordinatesystem is AAlphaSystem)
                {
                    var altitude = new CircularAngleList(start, end, step); // is mandatory for correct usage
                    var phi = new AngleList(start2, end2, step2);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
                else if (coordinatesystem is BBetaSystem)
                {
                    var altitude = new CircularAngleList(start2, end2, step2); // is mandatory for correct usage
                    var phi = new AngleList(start, end, step);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
                else if (coordinatesystem is CGammaSystem)
                {
                    var altitude = new CircularAngleList(start2, end2, step2); // polar angle is mandatory for correct usage
                    var phi = new AngleList(start, end, step);

                    id = new IntensityDistribution(coordinatesystem, altitude, phi, id_values, true);
                }
                else
                {
                    // Any other system returns null after this warning.
                    Log.Warn("coordinatesystem could not be identified, so no conversion is done");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed and null is returned.
                ex.Message.ToString();
            }

            return id;
        }

        public static bool SaveAsPF(this Mat mat, string filename)
        {
            // A null Mat gives false before any file or directory is touched.
            if (mat == null)
            {
                return false;
            }

            // run the code for simple resaving the data

            var pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(mat).Transpose()));

            // The PF above carries only values; no axis names, units or angle fields are set, so
            // the header keeps whatever the PF constructor provides.
            var isSaved = false;

            var max = pf.LuminanceImage.Max;

            // Creates the target directory first, because the FileStream below cannot create
            // missing folders.
            var fi = new FileInfo(filename);
            if (!fi.Directory.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
            }

            // open filestream in write mode
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                // FileMode.Create truncates an existing file; WriteFile receives both the path and
                // the open stream, and its return value becomes the result.
                isSaved = pf.WriteFile(filename, fs);

                // cleanup
                fs.Flush();
                fs.Close();
                fs.Dispose();
            }

            return isSaved;
        }


        public static bool SaveAsPF(this Mat mat, string filename, string quantity, string valueunit, string axisunit, string xaxistitle, string yaxistitle, float xfrom, float xto, float yfrom, float yto)
        {
            // Steps, start values and corner coordinates below are all rounded to four decimal
            // places.
            var roundingdigits = 4;

            if (mat == null)
            {
                return false;
            }

            // if max of mat is greater than float max reduce to valid max
            var maxvalue = MatExtensions.Max(mat);
            var floatmax = float.MaxValue;
            if (maxvalue > floatmax)
            {
                // TozeroInv sets every element above float.MaxValue to 0 and keeps the rest, so an
                // element of 1e39 becomes 0 rather than float.MaxValue. The threshold writes into
                // the caller's Mat.
                Cv2.Threshold(mat, mat, floatmax, 0, ThresholdTypes.TozeroInv);
                maxvalue = MatExtensions.Max(mat);
            }

            // Runs before the copy to a double array, so the copy starts from the filtered values.
            MatExtensions.FilterNaNInf(ref mat);

            {
                var dmat = MatExtensions.To2dDoubleArray(mat);

                // Any infinity still present in the copy becomes 0, and infinitycounter counts how
                // many were replaced.
                int infinitycounter = 0;
                for (int i = 0; i < dmat.GetLength(0); i++)
                {
                    for (int j = 0; j < dmat.GetLength(1); j++)
                    {
                        if (double.IsInfinity(dmat[i, j]))
                        {
                            dmat[i, j] = 0;
                            infinitycounter++;
                        }
                    }
                }



                // Transposed so that the PF columns follow the Mat columns, as in the simpler
                // SaveAsPF.
                var pf = new PF(new LuminanceImage(dmat.Transpose()));
                pf.NameX = xaxistitle;
                pf.UnitX = axisunit;

                pf.NameY = yaxistitle;
                pf.UnitY = axisunit;

                pf.Quantity = quantity;
                pf.Unit = valueunit;
                pf.UnitL = valueunit;


                // The A, Z and unit fields that have no parameter get fixed values.
                pf.UnitA = "";
                pf.NameZ = "z";
                pf.UnitZ = "";

                var size = mat.Size();

                double fromtodifference = xto - xfrom;
                double heightwidthdifference = yto - yfrom;

                // Assumes square cells: a 201×101 Mat with x −10..10 and y −5..5 gives horstep
                // 20/200 = 0.1 and versstep 10/100 = 0.1, a ratio of 1.
                var horstep = fromtodifference / (size.Width - 1);
                var versstep = heightwidthdifference / (size.Height - 1);

                var check = Math.Abs(horstep) / Math.Abs(versstep);

                var isTransponed = false;

                // If the ratio is outside 0.99–1.01, the ranges are taken as given for the swapped
                // axes: x −5..5 and y −10..10 on the same 201×101 Mat give 0.05/0.2 = 0.25, so the
                // steps are recomputed as 10/100 and 20/200, both 0.1.
                if (check > 1.01 || check < 0.99)
                {
                    horstep = fromtodifference / (size.Height - 1);
                    versstep = heightwidthdifference / (size.Width - 1);

                    check = Math.Abs(horstep) / Math.Abs(versstep);
                    isTransponed = true;
                }

                // After a detected swap the x and y ranges are exchanged, so xfrom..xto follows
                // the Mat width from here on.
                if (isTransponed)
                {
                    var tempx = xfrom;
                    xfrom = yfrom;
                    var tempy = xto;
                    xto = yto;

                    yfrom = (float)tempx;
                    yto = (float)tempy;
                }



                var horfloatstep = (float)horstep;
                var versfloatstep = (float)versstep;

                // Rounds the float steps to four digits before they are widened back to double, so
                // the stored steps and the start values use the same precision.
                Rounding.Round(ref horfloatstep, roundingdigits);
                Rounding.Round(ref versfloatstep, roundingdigits);

                pf.A11 = Math.Round(horfloatstep, roundingdigits);
                pf.A13 = Math.Round(xfrom, roundingdigits);

                // A negative A22 together with A23 = yto means row 0 sits at yto and each row
                // steps down by versstep; GetIntensityDistribution(PF) uses the same rule to
                // rebuild the angles.
                pf.A22 = -Math.Round(versfloatstep, roundingdigits);
                pf.A23 = Math.Round(yto, roundingdigits);

                // Corners 0–3 in data units: (xfrom, yfrom), (xto, yfrom), (xto + horstep, yto),
                // (xfrom, yto).
                pf.dX0 = Math.Round(xfrom, roundingdigits);
                pf.dY0 = Math.Round(yfrom, roundingdigits);

                pf.dX1 = Math.Round(xto, roundingdigits);
                pf.dY1 = Math.Round(yfrom, roundingdigits);

                pf.dX2 = Math.Round(xto + horfloatstep, roundingdigits);
                pf.dY2 = Math.Round(yto, roundingdigits);

                pf.dX3 = Math.Round(xfrom, roundingdigits);
                pf.dY3 = Math.Round(yto, roundingdigits);

                // The index corners form a unit square (0,0), (1,0), (1,1), (0,1) and not the
                // pixel counts used by IntensityDistributionToPF.
                pf.iX0 = 0;
                pf.iY0 = 0;

                pf.iX1 = 1;
                pf.iY1 = 0;

                pf.iX2 = 1;
                pf.iY2 = 1;

                pf.iX3 = 0;
                pf.iY3 = 1;

                

                // write file    
                PathHelper.EnsureDirectoriesExist(filename);


                // open filestream in write mode

                var isSaved = false;
                using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    // Same write step as the simpler overload: an existing file is truncated and
                    // WriteFile's result is returned.
                    isSaved = pf.WriteFile(filename, fs);

                    // cleanup
                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                }

                return isSaved;
            }
        }

        public static bool SaveAsPF(this Mat mat, string filename, string quantity, string valueunit, string axisunit, string xaxistitle, string yaxistitle, Rect2f datarange)
        {
            // Turns the rectangle into from/to ranges: Rect2f(−90, −45, 180, 90) gives x −90..90
            // and y −45..45.
            var xfrom = datarange.X;
            var xto = datarange.X + datarange.Width;
            var yfrom = datarange.Y;
            var yto = datarange.Y + datarange.Height;

            return mat.SaveAsPF(filename, quantity, valueunit, axisunit, xaxistitle, yaxistitle, xfrom, xto, yfrom, yto);
        }

        public static bool SaveDistibutionAsPF(this Mat mat, string filename, string quantity, string valueunit, string axisunit, string xaxistitle, string yaxistitle, float xfrom, float xto, float yfrom, float yto)
        {
            // Same as the full SaveAsPF except that no NaN or infinity filtering is done and the
            // corners start at the top left.
            var roundingdigits = 4;

            if (mat == null)
            {
                return false;
            }

            // if max of mat is greater than float max reduce to valid max
            var maxvalue = MatExtensions.Max(mat);
            var floatmax = float.MaxValue;
            if (maxvalue > floatmax)
            {
                // Elements above float.MaxValue become 0 in the caller's Mat, as in SaveAsPF.
                Cv2.Threshold(mat, mat, floatmax, 0, ThresholdTypes.TozeroInv);
                maxvalue = MatExtensions.Max(mat);
            }

            {
                var pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(mat).Transpose()));
                pf.NameX = xaxistitle;
                pf.UnitX = axisunit;

                pf.NameY = yaxistitle;
                pf.UnitY = axisunit;

                pf.Quantity = quantity;
                pf.Unit = valueunit;
                pf.UnitL = valueunit;
                pf.UnitA = "";
                pf.NameZ = "z";
                pf.UnitZ = "";

                var size = mat.Size();

                double fromtodifference = xto - xfrom;
                double heightwidthdifference = yto - yfrom;

                var horstep = fromtodifference / (size.Width - 1);
                var versstep = heightwidthdifference / (size.Height - 1);

                var check = Math.Abs(horstep) / Math.Abs(versstep);

                var isTransponed = false;

                // Same ratio test and axis swap as SaveAsPF: steps outside 0.99–1.01 of each other
                // are read as ranges for swapped axes.
                if (check > 1.01 || check < 0.99)
                {
                    horstep = fromtodifference / (size.Height - 1);
                    versstep = heightwidthdifference / (size.Width - 1);
                    check = Math.Abs(horstep) / Math.Abs(versstep);
                    isTransponed = true;
                }

                if (isTransponed)
                {
                    var tempx = xfrom;
                    xfrom = yfrom;
                    var tempy = xto;
                    xto = yto;

                    yfrom = (float)tempx;
                    yto = (float)tempy;
                }



                var horfloatstep = (float)horstep;
                var versfloatstep = (float)versstep;

                Rounding.Round(ref horfloatstep, roundingdigits);
                Rounding.Round(ref versfloatstep, roundingdigits);

                pf.A11 = Math.Round(horfloatstep, roundingdigits);
                pf.A13 = Math.Round(xfrom, roundingdigits);

                pf.A22 = -Math.Round(versfloatstep, roundingdigits);
                pf.A23 = Math.Round(yto, roundingdigits);

                // Corners 0–3 run clockwise from the top left: (xfrom, yto), (xto, yto), (xto,
                // yfrom), (xfrom, yfrom).
                pf.dX0 = Math.Round(xfrom, roundingdigits);
                pf.dY0 = Math.Round(yto, roundingdigits);

                pf.dX1 = Math.Round(xto, roundingdigits);
                pf.dY1 = Math.Round(yto, roundingdigits);

                pf.dX2 = Math.Round(xto, roundingdigits);
                pf.dY2 = Math.Round(yfrom, roundingdigits);

                pf.dX3 = Math.Round(xfrom, roundingdigits);
                pf.dY3 = Math.Round(yfrom, roundingdigits);

                pf.iX0 = 0;
                pf.iY0 = 0;

                pf.iX1 = 1;
                pf.iY1 = 0;

                pf.iX2 = 1;
                pf.iY2 = 1;

                pf.iX3 = 0;
                pf.iY3 = 1;
                

                // write file
               

                PathHelper.EnsureDirectoriesExist(filename);

                var isSaved = false;
                using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    isSaved = pf.WriteFile(filename, fs);

                    // cleanup
                    fs.Flush();
                    fs.Close();
                    fs.Dispose();
                }

                return isSaved;
            }
        }

        public static bool SaveDistibutionAsPF(this Mat mat, string filename, string quantity, string valueunit, string axisunit, string xaxistitle, string yaxistitle, Rect2f datarange)
        {
            // Reads the rectangle into from/to ranges just like the SaveAsPF overload, then
            // delegates.
            var width = mat.Width;
            var height = mat.Height;

            var xfrom = datarange.X;
            var xto = datarange.X + datarange.Width;
            var yfrom = datarange.Y;
            var yto = datarange.Y + datarange.Height;

            return mat.SaveDistibutionAsPF(filename, quantity, valueunit, axisunit, xaxistitle, yaxistitle, xfrom, xto, yfrom, yto);
        }



        /// <summary>
        /// Converts <see cref="IntensityDistribution"/> to <see cref="PF"/>-object. Use <see cref="PF.SaveToFile(string)"/> to store.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <see cref="IntensityDistribution"/>
        /// <see cref="IntensityDistribution.DIntensities"/>
        /// <see cref="PF"/>
        /// <see cref="PF.SaveToFile(string)"/>
        /// <see cref="PF.ReloadFromFile(string)"/>
        public static PF IntensityDistributionToPF(IntensityDistribution id)
        {
            var sw = Stopwatch.StartNew();

            var cs = id.CoordinateSystem;

            var matdouble = new Mat();

            // The intensity table goes straight into a double Mat and then back to a 2D array for
            // the PF; only the Flip direction differs per system.
            matdouble = Mat<double>.FromArray(id.DIntensities);
            PF pf = null;
            // Any coordinate system without a case, for example one not handled here, leaves pf
            // null and returns it.
            switch (id.CoordinateSystem)
            {
                case AAlphaSystem ac:
                    // AAlpha and CGamma pass (false, true) to Flip, while VH and BBeta pass (true,
                    // false).
                    pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(matdouble).Flip(false, true)));
                    pf.Unit = "cd";
                    pf.Quantity = "I";
                    pf.NameKS = "Luminous intensity";
                    pf.NameX = "alpha";
                    pf.UnitX = "°";
                    pf.NameY = "A";
                    pf.UnitY = "°";
                    pf.UnitL = "°";
                    pf.UnitA = "";
                    pf.NameZ = "z";
                    pf.UnitZ = "";

                    // Polar angles fill the columns (A13 start, A11 step) and azimuth angles the
                    // rows, starting at the maximum with a negative step, which
                    // GetIntensityDistribution(PF) reverses to rebuild the lists.
                    pf.A11 = id.PolarAngles.StepSize; // polar angle
                    pf.A13 = id.PolarAngles.Min; // polar angle
                    pf.A22 = -id.AzimuthAngles.StepSize;
                    pf.A23 = id.AzimuthAngles.Max;

                    pf.dX0 = id.PolarAngles.Min; // polar angle
                    pf.dY0 = id.AzimuthAngles.Max;

                    pf.dX1 = id.PolarAngles.Min + id.PolarAngles.StepSize; // polar angle
                    pf.dY1 = id.AzimuthAngles.Max;

                    pf.dX2 = id.PolarAngles.Min + id.PolarAngles.StepSize; // polar angle
                    pf.dY2 = id.AzimuthAngles.Max - id.AzimuthAngles.StepSize;

                    pf.dX3 = id.PolarAngles.Min; // polar angle
                    pf.dY3 = id.AzimuthAngles.Max - id.AzimuthAngles.StepSize;

                    pf.dX0 = id.PolarAngles.Min;
                    pf.dY0 = id.AzimuthAngles.Min;

                    pf.dX1 = id.PolarAngles.Max;
                    pf.dY1 = id.AzimuthAngles.Max;

                    pf.iX1 = id.PolarAngles.Angles.Length;
                    pf.iY2 = id.AzimuthAngles.Angles.Length;

                    // Index corners span the full grid in samples, from (0,0) to (polar count,
                    // azimuth count).
                    pf.iX0 = 0;
                    pf.iY0 = 0;

                    pf.iX1 = id.PolarAngles.Count;
                    pf.iY1 = 0;

                    pf.iX2 = id.PolarAngles.Count;
                    pf.iY2 = id.AzimuthAngles.Count;

                    pf.iX3 = 0;
                    pf.iY3 = id.AzimuthAngles.Count;

                    break;
                case VHSystem _:

                    // Same header layout as AAlpha, but named H and V and flipped along the other
                    // axis.
                    pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(matdouble).Flip(true, false)));
                    pf.Unit = "cd";
                    pf.Quantity = "I";
                    pf.NameKS = "Luminous intensity";
                    pf.NameX = "H";
                    pf.UnitX = "°";
                    pf.NameY = "V";
                    pf.UnitY = "°";
                    pf.UnitL = "°";
                    pf.UnitA = "";
                    pf.NameZ = "z";
                    pf.UnitZ = "";

                    pf.A11 = id.PolarAngles.StepSize; // polar angle
                    pf.A13 = id.PolarAngles.Min; // polar angle
                    pf.A22 = -id.AzimuthAngles.StepSize;
                    pf.A23 = id.AzimuthAngles.Max;

                    pf.dX0 = id.PolarAngles.Min; // polar angle
                    pf.dY0 = id.AzimuthAngles.Max;

                    // Corners here run clockwise from (polar min, azimuth max) to (polar min,
                    // azimuth min), covering the full angle ranges.
                    pf.dX1 = id.PolarAngles.Max; // polar angle
                    pf.dY1 = id.AzimuthAngles.Max;

                    pf.dX2 = id.PolarAngles.Max; // polar angle
                    pf.dY2 = id.AzimuthAngles.Min;

                    pf.dX3 = id.PolarAngles.Min; // polar angle			  
                    pf.dY3 = id.AzimuthAngles.Min;

                    pf.iX0 = 0;
                    pf.iY0 = 0;

                    pf.iX1 = id.PolarAngles.Count;
                    pf.iY1 = 0;

                    pf.iX2 = id.PolarAngles.Count;
                    pf.iY2 = id.AzimuthAngles.Count;

                    pf.iX3 = 0;
                    pf.iY3 = id.AzimuthAngles.Count;

                    break;
                case BBetaSystem _:

                    // BBeta uses the same header as VH, with beta and B as axis names.
                    pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(matdouble).Flip(true, false)));
                    pf.Unit = "cd";
                    pf.Quantity = "I";
                    pf.NameKS = "Luminous intensity";
                    pf.NameX = "beta";
                    pf.UnitX = "°";
                    pf.NameY = "B";
                    pf.UnitY = "°";
                    pf.UnitL = "°";
                    pf.UnitA = "";
                    pf.NameZ = "z";
                    pf.UnitZ = "";

                    pf.A11 = id.PolarAngles.StepSize; // polar angle
                    pf.A13 = id.PolarAngles.Min; // polar angle
                    pf.A22 = -id.AzimuthAngles.StepSize;
                    pf.A23 = id.AzimuthAngles.Max;

                    pf.dX0 = id.PolarAngles.Min; // polar angle
                    pf.dY0 = id.AzimuthAngles.Max;

                    pf.dX1 = id.PolarAngles.Max; // polar angle
                    pf.dY1 = id.AzimuthAngles.Max;

                    pf.dX2 = id.PolarAngles.Max; // polar angle
                    pf.dY2 = id.AzimuthAngles.Min;

                    pf.dX3 = id.PolarAngles.Min; // polar angle	  
                    pf.dY3 = id.AzimuthAngles.Min;

                    pf.iX0 = 0;
                    pf.iY0 = 0;

                    pf.iX1 = id.PolarAngles.Count;
                    pf.iY1 = 0;

                    pf.iX2 = id.PolarAngles.Count;
                    pf.iY2 = id.AzimuthAngles.Count;

                    pf.iX3 = 0;
                    pf.iY3 = id.AzimuthAngles.Count;

                    break;
                case CGammaSystem _:
                    // CGamma uses the AAlpha flip but the VH axis names and full-range corners.
                    pf = new PF(new LuminanceImage(MatExtensions.To2dDoubleArray(matdouble).Flip(false, true)));
                    pf.Unit = "cd";
                    pf.Quantity = "I";
                    pf.NameKS = "Luminous intensity";
                    pf.NameX = "H";
                    pf.UnitX = "°";
                    pf.NameY = "V";
                    pf.UnitY = "°";
                    pf.UnitL = "°";
                    pf.UnitA = "";
                    pf.NameZ = "z";
                    pf.UnitZ = "";

                    pf.A11 = id.PolarAngles.StepSize; // polar angle
                    pf.A13 = id.PolarAngles.Min; // polar angle
                    pf.A22 = -id.AzimuthAngles.StepSize;
                    pf.A23 = id.AzimuthAngles.Max;

                    pf.dX0 = id.PolarAngles.Min; // polar angle
                    pf.dY0 = id.AzimuthAngles.Max;

                    pf.dX1 = id.PolarAngles.Max; // polar angle
                    pf.dY1 = id.AzimuthAngles.Max;

                    pf.dX2 = id.PolarAngles.Max; // polar angle
                    pf.dY2 = id.AzimuthAngles.Min;

                    pf.dX3 = id.PolarAngles.Min; // polar angle			  
                    pf.dY3 = id.AzimuthAngles.Min;

                    pf.iX0 = 0;
                    pf.iY0 = 0;

                    pf.iX1 = id.PolarAngles.Count;
                    pf.iY1 = 0;

                    pf.iX2 = id.PolarAngles.Count;
                    pf.iY2 = id.AzimuthAngles.Count;

                    pf.iX3 = 0;
                    pf.iY3 = id.AzimuthAngles.Count;

                    break;
            }

            sw.Stop();
            return pf;
        }

        /// <summary>
        /// Trys to convert <see cref="LuminanceImage.Values"/> into <see cref="Mat{double}"/> 
        /// </summary>
        /// <param name="luminanceimage"></param>
        /// <param name="firstrow"></param>
        /// <param name="firstline"></param>
        /// <param name="transpose"></param>
        /// <returns></returns>
        public static Mat<double> LuminanceImage2MatDouble(this LuminanceImage luminanceimage, int firstrow = 0, int firstline = 0, bool transpose = true)
        {
            Mat<double> mat = null;

            try
            {
                // Only the first Z plane is converted.
                var values = luminanceimage.Values.GetDimensionZ(0);

                if (firstrow > 0 || firstline > 0)
                {
                    // Crops only when an offset is positive, keeping everything from the offsets
                    // up to the last column and row indices (Width − 1, Height − 1).
                    values = values.GetRange(firstrow, luminanceimage.Width - 1, firstline, luminanceimage.Height - 1);

                }

                // Rotate90(true) decides the Mat orientation here instead of a transpose.
                mat = Mat<double>.FromArray(values.Rotate90(true));
            }
            catch (Exception ex)
            {
                // On any exception the result is null.
                ex.Message.ToString();
            }

            return mat;
        }

        /// <summary>
        /// Trys to convert <see cref="LuminanceImage.Values"/> into <see cref="Mat{float}"/> 
        /// </summary>
        /// <param name="luminanceimage"></param>
        /// <param name="firstrow"></param>
        /// <param name="firstline"></param>
        /// <param name="transpose"></param>
        /// <returns></returns>
        public static Mat<float> LuminanceImage2MatFloat(this LuminanceImage luminanceimage, int firstrow = 0, int firstline = 0, bool transpose = true)
        {
            Mat<float> mat = null;

            try
            {
                var values = luminanceimage.Values.GetDimensionZ(0);

                if (firstrow>0 || firstline>0)
                {
                    values = values.GetRange(firstrow, luminanceimage.Width - 1, firstline, luminanceimage.Height - 1);
                   
                }

                // Values are narrowed to float before rotating, so precision beyond float is lost
                // in the Mat.
                mat = Mat<float>.FromArray(values.ToFloatDouble2D().Rotate90(true));
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return mat;
        }

        /// <summary>
        /// Trys to convert <see cref="LuminanceImage.Values"/> into <see cref="Mat{double}"/> 
        /// </summary>
        /// <param name="luminanceimage"></param>
        /// <param name="firstrow"></param>
        /// <param name="firstline"></param>
        /// <param name="transpose"></param>
        /// <returns></returns>
        public static Mat LuminanceImage2Mat(this LuminanceImage luminanceimage, int firstrow = 0, int firstline = 0, bool transpose = true)
        {
            Mat mat = null;

            try
            {
                var values = luminanceimage.Values.GetDimensionZ(0);

                if (firstrow > 0 || firstline > 0)
                {
                    values = values.GetRange(firstrow, luminanceimage.Width - 1, firstline, luminanceimage.Height - 1);

                }

                // Builds a Mat<double> and returns it as a plain Mat; otherwise it matches
                // LuminanceImage2MatDouble.
                mat = Mat<double>.FromArray(values.Rotate90(true));
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            return mat;
        }



        public static LuminanceImage Mat2LuminanceImage(Mat<double> luminancedata)
        {
            LuminanceImage luminanceImage = null;

            try
            {
                // Transposes back, reversing the transpose used when a LuminanceImage becomes a
                // PF; errors are logged and give null.
                luminanceImage = new LuminanceImage(MatExtensions.To2dDoubleArray(luminancedata).Transpose());
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }

            return luminanceImage;
        }

        public static LuminanceImage ConvertColorSpace(this LuminanceImage sourceimage, ColorSpaces targetspace)
        {
            // Conversion runs in two stages: source to XYZ in xyzmat, then XYZ to the target, so
            // each colour space needs only one matrix pair.
            var input = ImageExtensions.ToColorDoubleImage(sourceimage.Values);
            Mat xyzmat = null;

            // An XYZ source is only wrapped, so no matrix is applied.
            if (sourceimage.ColorSpace == ColorSpaces.XYZ)
            {
                // if sourcecolorspace is XYZ do not apply a colormatrix to convert 
                xyzmat = new Mat<double>(input);
            }
            else
            {
                switch (sourceimage.ColorSpace)
                {
                    case ColorSpaces.CieRgb:
                        {
                            xyzmat = MatExtensions.ConvertColor(input, colormatrix_CIERGB2XYZ);
                            break;
                        }
                    case ColorSpaces.sRGB:
                        {
                            xyzmat = MatExtensions.ConvertColor(input, colormatrix_sRGB2XYZ);

                            break;
                        }
                    case ColorSpaces.EbuRgb:
                        {
                            xyzmat = MatExtensions.ConvertColor(input, colormatrix_EBURGB2XYZ);

                            break;
                        }
                    case ColorSpaces.xyY:
                        {
                            // Expects channel order (Y, x, y), which is what the xyY target branch
                            // writes.
                            var xyz = input.Split();

                            // This X holds y/Y and Z holds x·Y/y, the tristimulus X: with Y = 2, x
                            // = 0.3, y = 0.4 these are 0.2 and 1.5.
                            Mat X = xyz[2] / xyz[0];
                            Mat Z = xyz[1] / X;

                            var tm1 = Z.Clone();
                            tm1.SetTo(new Scalar(1));

                            // tm3 = (1 − x − y)/(y/Y) is the tristimulus Z: (1 − 0.3 − 0.4)/0.2 =
                            // 1.5 for the numbers above, so the merge gives (1.5, 2, 1.5).
                            Mat tm2 = tm1 - xyz[1] - xyz[2];
                            Mat tm3 = tm2 / X;

                            Mat[] tmp = new Mat[] { Z, xyz[0], tm3 };
                            xyzmat = new Mat<double>();
                            Cv2.Merge(tmp, xyzmat);
                            // Frees every temporary native Mat once the merge has copied their
                            // data.
                            MatExtensions.Dispose(xyz);
                            X.Dispose();
                            Z.Dispose();
                            tm1.Dispose();
                            tm2.Dispose();
                            tm3.Dispose();
                            MatExtensions.Dispose(tmp);



                            break;
                        }
                    case ColorSpaces.IPT:
                        {
                            // IPT can be a target but not a source, so this leaves xyzmat null and
                            // the method returns null.
                            Log.Warn($"source colorspace {sourceimage.ColorSpace} not support so far");
                            break;
                        }
                    default:
                        Log.Warn($"source colorspace {sourceimage.ColorSpace} not support so far");
                        break;
                }
            }

            // Any unsupported source ends here and the target switch is skipped.
            if (xyzmat == null)
            {
                Log.Error($"Conversion from sourcecolorspace({sourceimage.ColorSpace}) to XYZ was not successfull");
                return null;
            }

            Mat targetmat = null;

            switch (targetspace)
            {
                case ColorSpaces.CieRgb:
                    {
                        targetmat = MatExtensions.ConvertColor(xyzmat, colormatrix_XYZ2CIERGB);

                        break;
                    }
                case ColorSpaces.EbuRgb:
                    {
                        targetmat = MatExtensions.ConvertColor(xyzmat, colormatrix_XYZ2EBURGB);

                        break;
                    }
                case ColorSpaces.sRGB:
                    {
                        targetmat = MatExtensions.ConvertColor(xyzmat, colormatrix_XYZ2sRGB);

                        break;
                    }
                case ColorSpaces.XYZ:
                    {
                        // For an XYZ target the intermediate Mat itself is returned without
                        // copying.
                        targetmat = xyzmat;
                        break;
                    }
                case ColorSpaces.xyY:
                    {
                        var xyz = xyzmat.Split();

                        // With X = 1.5, Y = 2, Z = 1.5 the sum is 5, so x = 0.3 and y = 0.4.
                        Mat xyz_sum = xyz[0] + xyz[1] + xyz[2];

                        Mat x = xyz[0] / xyz_sum; 
                        Mat y = xyz[1] / xyz_sum;

                        // Output order is (Y, x, y), the same order the xyY source branch reads.
                        Mat[] tmp = new Mat[] { xyz[1], x, y};

                        targetmat = new Mat<double>();
                        Cv2.Merge(tmp, targetmat);

                        MatExtensions.Dispose(xyz);
                        xyz_sum.Dispose();
                        x.Dispose();
                        y.Dispose();
                        MatExtensions.Dispose(tmp);


                        break;
                    }
                case ColorSpaces.IPT:
                    {
                        // The channels are I, P, T; the power keeps the sign of each LMS value.
                        Mat lms = MatExtensions.ConvertColor(xyzmat, colormatrix_XYZ2LMS);
                        // Splits LMS into positive parts and magnitudes of negative parts, because
                        // Pow with a fractional exponent needs non-negative input.
                        Mat lmspos = lms.Threshold(0, 0, ThresholdTypes.Tozero);
                        Mat lmsneg = ((Mat)(-lms)).Threshold(0, 0, ThresholdTypes.Tozero);
                        // Applies the power to each part and subtracts, so L = −0.5 becomes 0 −
                        // 0.5^0.43 ≈ −0.742.
                        Mat lmspow = lmspos.Pow(0.43) - lmsneg.Pow(0.43);
                        targetmat = MatExtensions.ConvertColor(lmspow, colormatrix_LMS2IPT);
                        MatExtensions.Dispose(new Mat[] { lms, lmspos, lmsneg, lmspow });
                        break;
                    }
                default:
                    Log.Warn($"target colorspace {targetspace} not supported so far");
                    break;

            }

            // The result is transposed by Mat2LuminanceImage; an unsupported target leaves
            // targetmat null and no converted image is produced.
            return Mat2LuminanceImage((Mat<double>)targetmat);
        }

       


    }
}
