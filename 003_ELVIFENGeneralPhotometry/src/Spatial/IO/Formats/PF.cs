using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ELVIFEN.GeneralPhotometry.Spatial.IO.Formats
{
    /// <summary>
    /// PF luminance image file: the header fields (pixel-to-axis mapping A11 A13 A22 A23: x = A13 +
    /// A11 * column, y = A23 + A22 * line; corner points dX/dY with their pixel indices iX/iY; axis
    /// and value names and units) followed by the pixels as floats.
    /// Layout (little endian, strings length-prefixed UTF-8): "PF", columns, lines, depth (int32);
    /// A11, A13, A22, A23, dX0..3, dY0..3 (double); iX0..3, iY0..3 (int32); NameX, UnitX, NameY, UnitY,
    /// NameZ, UnitZ, Quantity, Unit, UnitL, UnitA, NameKS; then the pixels layer by layer, line by
    /// line, column by column (float32).
    /// </summary>
    public class PF : ILuminanceImageFile
    {
        const string magic = "PF";

        public PF()
        {
        }

        /// <summary>
        /// Wraps the image; the axis mapping is taken from its horizontal and vertical range.
        /// </summary>
        public PF(LuminanceImage luminanceImage)
        {
            LuminanceImage = luminanceImage;
            A13 = luminanceImage.HorizontalFrom;
            A11 = luminanceImage.Width > 1 ? (luminanceImage.HorizontalTo - luminanceImage.HorizontalFrom) / (luminanceImage.Width - 1) : 0;
            A23 = luminanceImage.VerticalFrom;
            A22 = luminanceImage.Height > 1 ? (luminanceImage.VerticalTo - luminanceImage.VerticalFrom) / (luminanceImage.Height - 1) : 0;
        }

        public static PF GetLuminanceImage(string filename)
        {
            PF pf = new PF() { Filename = filename, Name = Path.GetFileNameWithoutExtension(filename) };
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                pf.ReadFromStream(filename, stream);
            }
            return pf;
        }

        public string Name { get; set; }
        public string Filename { get; set; }
        public List<string> SupportedExtensions { get { return new List<string> { "pf" }; } }
        public LuminanceImage LuminanceImage { get; set; }

        public int Columns { get { return LuminanceImage == null ? 0 : LuminanceImage.Width; } }
        public int Lines { get { return LuminanceImage == null ? 0 : LuminanceImage.Height; } }

        public double A11 { get; set; }
        public double A13 { get; set; }
        public double A22 { get; set; }
        public double A23 { get; set; }
        public double dX0 { get; set; }
        public double dX1 { get; set; }
        public double dX2 { get; set; }
        public double dX3 { get; set; }
        public double dY0 { get; set; }
        public double dY1 { get; set; }
        public double dY2 { get; set; }
        public double dY3 { get; set; }
        public int iX0 { get; set; }
        public int iX1 { get; set; }
        public int iX2 { get; set; }
        public int iX3 { get; set; }
        public int iY0 { get; set; }
        public int iY1 { get; set; }
        public int iY2 { get; set; }
        public int iY3 { get; set; }
        public string NameX { get; set; }
        public string UnitX { get; set; }
        public string NameY { get; set; }
        public string UnitY { get; set; }
        public string NameZ { get; set; }
        public string UnitZ { get; set; }
        public string Quantity { get; set; }
        public string Unit { get; set; }
        public string UnitL { get; set; }
        public string UnitA { get; set; }
        public string NameKS { get; set; }

        /// <summary>
        /// Copies the file's first bytes.Length bytes into bytes.
        /// </summary>
        public bool ReadBytes(string filename, byte[] bytes)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return stream.Read(bytes, 0, bytes.Length) == bytes.Length;
            }
        }

        public bool ReadFromStream(string filename, Stream stream)
        {
            try
            {
                stream.Position = 0;
                using (BinaryReader br = new BinaryReader(stream, Encoding.UTF8, true))
                {
                    if (br.ReadString() != magic)
                        return false;
                    int columns = br.ReadInt32(), lines = br.ReadInt32(), depth = br.ReadInt32();
                    A11 = br.ReadDouble(); A13 = br.ReadDouble(); A22 = br.ReadDouble(); A23 = br.ReadDouble();
                    dX0 = br.ReadDouble(); dX1 = br.ReadDouble(); dX2 = br.ReadDouble(); dX3 = br.ReadDouble();
                    dY0 = br.ReadDouble(); dY1 = br.ReadDouble(); dY2 = br.ReadDouble(); dY3 = br.ReadDouble();
                    iX0 = br.ReadInt32(); iX1 = br.ReadInt32(); iX2 = br.ReadInt32(); iX3 = br.ReadInt32();
                    iY0 = br.ReadInt32(); iY1 = br.ReadInt32(); iY2 = br.ReadInt32(); iY3 = br.ReadInt32();
                    NameX = br.ReadString(); UnitX = br.ReadString(); NameY = br.ReadString(); UnitY = br.ReadString();
                    NameZ = br.ReadString(); UnitZ = br.ReadString(); Quantity = br.ReadString(); Unit = br.ReadString();
                    UnitL = br.ReadString(); UnitA = br.ReadString(); NameKS = br.ReadString();
                    double[,,] values = new double[columns, lines, depth];
                    for (int z = 0; z < depth; z++)
                        for (int y = 0; y < lines; y++)
                            for (int x = 0; x < columns; x++)
                                values[x, y, z] = br.ReadSingle();
                    LuminanceImage = new LuminanceImage(values, A13, A13 + A11 * (columns - 1), A23, A23 + A22 * (lines - 1)) { Name = Name };
                }
                return true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes header and pixels; the stream stays open.
        /// </summary>
        public bool WriteFile(string filename, Stream stream)
        {
            try
            {
                using (BinaryWriter bw = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    LuminanceImage image = LuminanceImage;
                    bw.Write(magic);
                    bw.Write(image.Width); bw.Write(image.Height); bw.Write(image.Depth);
                    foreach (double d in new double[] { A11, A13, A22, A23, dX0, dX1, dX2, dX3, dY0, dY1, dY2, dY3 })
                        bw.Write(d);
                    foreach (int i in new int[] { iX0, iX1, iX2, iX3, iY0, iY1, iY2, iY3 })
                        bw.Write(i);
                    foreach (string s in new string[] { NameX, UnitX, NameY, UnitY, NameZ, UnitZ, Quantity, Unit, UnitL, UnitA, NameKS })
                        bw.Write(s ?? "");
                    for (int z = 0; z < image.Depth; z++)
                        for (int y = 0; y < image.Height; y++)
                            for (int x = 0; x < image.Width; x++)
                                bw.Write((float)image.Values[x, y, z]);
                    bw.Flush();
                }
                Filename = filename;
                return true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Drops the reference to the image; the image itself is left to its owner.
        /// </summary>
        public void Dispose()
        {
            LuminanceImage = null;
        }
    }
}
