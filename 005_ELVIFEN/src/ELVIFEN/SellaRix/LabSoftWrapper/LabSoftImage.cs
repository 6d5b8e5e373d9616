/*
 * Stands for one image held by the camera program's server and reaches it through
 * LabSoftServer.LabSoft. The header properties are plain fields that callers fill in. Size and
 * pixels are fetched only when first read and then cached, so Width, Height, Min and Max all start
 * from the Values getter. GetImageCaptureParameter asks the server separately and returns a fresh
 * dictionary on each call.
 */
using System;
using System.Collections.Generic;

namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// An image of the camera program by its index (-1 colour result, -2 luminance result, -3 fallback, 0.. open images)
    /// with the header fields the camera fills in. Size and pixels are read from the server on first use: the dump holds
    /// float32 little-endian values line by line, the channels of a pixel side by side.
    /// </summary>
    public class LabSoftImage
    {
        public int ImageIndex { get; private set; }

        public bool Success { get; set; }
        public FocusFactor SelectedFocusFactor { get; set; }
        public int GreyFilter { get; set; }
        public string ColorFilter { get; set; }
        public int PicCount { get; set; }
        public double MaxIntTime { get; set; }
        public double MinIntTime { get; set; }
        public double FacTime { get; set; }
        public bool SmearCorrection { get; set; }
        public double MaxLoad { get; set; }
        public double CaptureTime { get; set; }
        public bool Autoscan { get; set; }
        public double A11 { get; set; }
        public double A13 { get; set; }
        public double A22 { get; set; }
        public double A23 { get; set; }
        public string NameX { get; set; }
        public string UnitX { get; set; }
        public string NameY { get; set; }
        public string UnitY { get; set; }
        public string UnitA { get; set; }
        public string NameKS { get; set; }
        public string Value0 { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Camera { get; set; }
        public string Lens { get; set; }
        public int Algorithm { get; set; }
        public double CCFfactor { get; set; }
        public int Aperture { get; set; }
        public string ProgramVersion { get; set; }

        private int[] size;
        /// <summary>
        /// The array holds { firstline, lastline, firstcolumn, lastcolumn, dimensions }. It is
        /// cached even when CheckPossibleError reports a non-zero code, so it keeps whatever the
        /// ref arguments hold after the call. With the defaults 0, -1, 0, -1, 0 that is zero lines
        /// and columns.
        /// </summary>
        private int[] Size
        {
            get
            {
                if (size == null)
                {
                    int firstline = 0, lastline = -1, firstcolumn = 0, lastcolumn = -1, dimensions = 0;
                    LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iImageGetSize(ImageIndex, ref firstline, ref lastline, ref firstcolumn, ref lastcolumn, ref dimensions));
                    size = new int[] { firstline, lastline, firstcolumn, lastcolumn, dimensions };
                }
                return size;
            }
        }
        public int FirstLine => Size[0];
        public int LastLine => Size[1];
        public int FirstColumn => Size[2];
        public int LastColumn => Size[3];
        public int Dimensions => Size[4];

        private double[,,] values;
        /// <summary>
        /// Pixels as [column, line, channel].
        /// </summary>
        public double[,,] Values
        {
            get
            {
                // values stays null when there are no channels, or when the dump fails or has an
                // unexpected length. Each later read then asks the server again, and Width and
                // Height report 0.
                if (values == null && Dimensions > 0)
                {
                    int columns = LastColumn - FirstColumn + 1;
                    int lines = LastLine - FirstLine + 1;
                    Array dump = new byte[0];
                    // Four bytes per float32 value. For example, 640 columns × 480 lines × 3
                    // channels must give 640 × 480 × 3 × 4 = 3,686,400 bytes.
                    if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iImageGetDumpToMemory(ImageIndex, FirstLine, LastLine, FirstColumn, LastColumn, ref dump))
                        && dump.Length == columns * lines * Dimensions * 4)
                    {
                        var bytes = (byte[])dump;
                        values = new double[columns, lines, Dimensions];
                        // Lines are the outer loop and channels the inner one, with i advancing 4
                        // per value. The value for (c, l, d) therefore starts at byte ((l ×
                        // columns + c) × Dimensions + d) × 4; for 3 channels, pixel (1, 0) channel
                        // 2 starts at byte 20.
                        for (int l = 0, i = 0; l < lines; l++)
                            for (int c = 0; c < columns; c++)
                                for (int d = 0; d < Dimensions; d++, i += 4)
                                    values[c, l, d] = BitConverter.ToSingle(bytes, i);
                    }
                }
                return values;
            }
        }

        public int Width => Values == null ? 0 : Values.GetLength(0);
        public int Height => Values == null ? 0 : Values.GetLength(1);

        public double Min
        {
            get
            {
                // Starts at double.MaxValue and takes the minimum over every column, line and
                // channel. Reading it triggers the dump if Values is not yet loaded.
                double min = double.MaxValue;
                foreach (var v in Values) min = Math.Min(min, v);
                return min;
            }
        }

        public double Max
        {
            get
            {
                double max = double.MinValue;
                foreach (var v in Values) max = Math.Max(max, v);
                return max;
            }
        }

        public LabSoftImage(int imageindex)
        {
            ImageIndex = imageindex;
        }

        /// <summary>
        /// The capture parameters the server keeps with the image, by name; empty when it has none.
        /// </summary>
        public Dictionary<string, string> GetImageCaptureParameter(int imageindex)
        {
            // Queries the index passed in, which need not be this object's ImageIndex.
            var result = new Dictionary<string, string>();
            int haveparameters = 0;
            Array names = new string[0];
            Array parametervalues = new string[0];
            if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetImageCaptureParameter(imageindex, ref haveparameters, ref names, ref parametervalues)) && haveparameters != 0)
            {
                // Walks only up to the shorter of the two arrays. If a name repeats, the later
                // value overwrites the earlier one.
                for (int i = 0; i < Math.Min(names.Length, parametervalues.Length); i++)
                {
                    result[(string)names.GetValue(i)] = (string)parametervalues.GetValue(i);
                }
            }
            return result;
        }
    }
}
