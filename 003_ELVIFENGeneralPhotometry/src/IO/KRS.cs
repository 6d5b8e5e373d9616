/*
 * Reads and writes the binary KRS intensity format: a fixed header of four unsigned shorts and
 * seven floats, then Ynos rows of Xnos float values. ReadFile always builds a VH distribution from
 * that layout. WriteFile accepts VH or A-alpha grids and maps their angle lists onto the header's
 * X and Y axes. When SaveInLx is set, values are stored as illuminance at Distance using the
 * inverse-square law: divided by Distance squared on writing, multiplied back on reading. Version,
 * Revision and Distance are taken from the header on reading and written back from these
 * properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELVIFEN.GeneralPhotometry.IO;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra;
using log4net;
using System.Reflection;

namespace ELVIFEN.GeneralPhotometry.IO
{
	public class KRS : IIntensityFile, ICloneable
    {
        #region Logging
        private static readonly log4net.ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        private static List<string> _supportedextensions = new List<string>() { "krs" };
        public List<string> SupportedExtensions
        {
            get
            {
                return _supportedextensions;
            }
        }

        public bool SupportsAbsoluteIntensities
        {
            get { return true; }
        }

        public bool SupportsRelativeIntensities
        {
            get { return false; }
        }

        private string _name;
        public string Name
        {
            get
            {
                return  _name;
            }
            set
            {
                _name = value;
            }
        }

        private string _filename;
        public string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                _filename = value;
            }
        }

        private IntensityDistribution _intensityDistribution;
        public IntensityDistribution IntensityDistribution
        {
            get
            {
                return _intensityDistribution;
            }
            // Assigned only through SetIntensityDistribution or ReadFile; unlike the IES base, no
            // coordinate-system conversion is done here.
            private set
            {
                _intensityDistribution = value;
            }
        }

        /// <summary>
        /// Returns true unless the assignment throws, which this plain setter does not do.
        /// </summary>
        public bool SetIntensityDistribution(IntensityDistribution lid)
        {
            bool ok = false;
            try
            {
                IntensityDistribution = lid;
                ok = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message + System.Environment.NewLine + ex.StackTrace, ex);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Written into the header as is; ReadFile overwrites it with the file's value.
        /// </summary>
        private ushort _version = 1;
        public ushort Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        private ushort _revision = 0;
        public ushort Revision
        {
            get
            {
                return _revision;
            }
            set
            {
                _revision = value;
            }
        }

        /// <summary>
        /// Written into the header and squared for the lux conversion; ReadFile replaces it with
        /// the file's value.
        /// </summary>
        private float _distance = 25;
        public float Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
            }
        }

        /// <summary>
        /// True by default, so stored values are illuminances. Both ReadFile and WriteFile consult
        /// it for every value, so it must be set before either is called.
        /// </summary>
        private bool _saveInLx = true;
        public bool SaveInLx
        {
            get
            {
                return _saveInLx;
            }
            set
            {
                _saveInLx = value;
            }
        }

        public object Clone()
        {
            throw new NotSupportedException();
        }

        public bool ReadFile(string filename, Stream stream)
        {
            bool ok = false;
            try
            {
                // Both calls rewind. Disposing the BinaryReader at the end also closes the stream,
                // so it cannot be read again afterwards.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Position = 0;

                using (BinaryReader br = new BinaryReader(stream))
                {
                    KRSheader header = new KRSheader();

                    // Fields are read in KRSheader order, little-endian as BinaryReader reads
                    // them.
                    header.Version = br.ReadUInt16();
                    Version = header.Version;
                    header.Revision = br.ReadUInt16();
                    Revision = header.Revision;
                    header.Xnos = br.ReadUInt16();
                    header.Ynos = br.ReadUInt16();
                    header.Xlow = br.ReadSingle();
                    header.Xupp = br.ReadSingle();
                    header.Ylow = br.ReadSingle();
                    header.Yupp = br.ReadSingle();
                    header.Xstep = br.ReadSingle();
                    header.Ystep = br.ReadSingle();
                    header.Distance = br.ReadSingle();
                    Distance = header.Distance;

                    // WriteFile stores the Y limits and step in thousandths of a degree unless a
                    // range is symmetric about zero; values beyond a full circle can only be those.
                    if (Math.Abs(header.Ylow) > 360 || Math.Abs(header.Yupp) > 360)
                    {
                        header.Ylow /= 1000f;
                        header.Yupp /= 1000f;
                        header.Ystep /= 1000f;
                    }

                    // With Distance 25 the factor is 625, so a stored 0.8 becomes 500.
                    float distancesquare = header.Distance * header.Distance;

                    float intensity;

                    // Rows are indexed by the Y axis and columns by the X axis, matching the order
                    // the values are stored in.
                    double[,] intenistiesVH = new double[header.Ynos, header.Xnos];
                    for (int y = 0; y < header.Ynos; y++)
                    {
                        for (int x = 0; x < header.Xnos; x++)
                        {
                            intensity = br.ReadSingle();

                            if (SaveInLx)
                            {
                                intensity *= distancesquare;
                            }

                            intenistiesVH[y, x] = intensity;
                        }
                    }

                    // The Y axis becomes the circular angle list and the X axis the open one. The
                    // grid is always VH, whatever system the file was written from.
                    CircularAngleList thetalist = new CircularAngleList(header.Ylow, header.Yupp, header.Ystep, 4);
                    AngleList philist = new AngleList(header.Xlow, header.Xupp, header.Xstep, 4);

                    IntensityDistribution = new IntensityDistribution(new VHSystem(), thetalist, philist, intenistiesVH, true);

                    ok = true;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                ok = false;
            }
            return ok;
        }
        public bool WriteFile(string filename, Stream stream)
        {
            bool ok = false;
            try
            {
                using (BinaryWriter bw = new BinaryWriter(stream))
                {
                    // The filename is recorded before anything is written, even if the write later
                    // fails.
                    Filename = filename;

                    KRSheader header = new KRSheader();
                    header.Version = Version;
                    header.Revision = Revision;

                    if (IntensityDistribution.CoordinateSystem is VHSystem)
                    {
                        // Counts are narrowed to ushort and limits to float for the header.
                        header.Xnos = (ushort)IntensityDistribution.PolarAngles.Count;
                        header.Ynos = (ushort)IntensityDistribution.AzimuthAngles.Count;

                        header.Xlow = (float)IntensityDistribution.PolarAngles.Min;
                        header.Xupp = (float)IntensityDistribution.PolarAngles.Max;

                        header.Ylow = (float)IntensityDistribution.AzimuthAngles.Min;
                        // The last stored plane: on a full circle Max is Min + 360, one plane more
                        // than the Ynos rows written.
                        header.Yupp = (float)IntensityDistribution.AzimuthAngles.Angles.Last();

                        header.Xstep = (float)IntensityDistribution.PolarAngles.StepSize;
                        header.Ystep = (float)IntensityDistribution.AzimuthAngles.StepSize;

                        header.Distance = Distance;

                        // Y limits and step are scaled by 1000 unless either range is symmetric
                        // about zero, meaning |low/upp| lies between 0.99 and 1.01. X from -90 to
                        // 90 gives 1, so nothing is scaled. Y from 0 to 345 by 15 gives 0 and is
                        // written as 0, 345000 and 15000, which ReadFile divides back.
                        bool deg = true;
                        double factor = Math.Abs(header.Xlow / header.Xupp);
                        if (factor > 0.99 && factor < 1.01)
                        {
                            deg = false;
                        }
                        factor = Math.Abs(header.Ylow / header.Yupp);
                        if (factor > 0.99 && factor < 1.01)
                        {
                            deg = false;
                        }
                        if (deg)
                        {
                            header.Ylow *= 1000f;
                            header.Yupp *= 1000f;
                            header.Ystep *= 1000f;
                        }
                    }
                    else if (IntensityDistribution.CoordinateSystem is AAlphaSystem)
                    {
                        // For A-alpha the axes swap roles: X carries the azimuth list and Y the
                        // polar list.
                        header.Xnos = (ushort)IntensityDistribution.AzimuthAngles.Count;
                        header.Ynos = (ushort)IntensityDistribution.PolarAngles.Count;

                        header.Xlow = (float)IntensityDistribution.AzimuthAngles.Min;
                        header.Xupp = (float)IntensityDistribution.AzimuthAngles.Max;

                        // Polar limits and step are written multiplied by 1000; ReadFile scales
                        // them back.
                        header.Ylow = (float)IntensityDistribution.PolarAngles.Min * 1000f;
                        header.Yupp = (float)IntensityDistribution.PolarAngles.Max * 1000f;

                        header.Xstep = (float)IntensityDistribution.AzimuthAngles.StepSize;
                        header.Ystep = (float)IntensityDistribution.PolarAngles.StepSize * 1000f;

                        header.Distance = Distance;
                    }
                    else
                    {
                        // Only VH and A-alpha grids have a KRS layout.
                        return false;
                    }

                    // Header fields go out in the same order ReadFile reads them.
                    bw.Write(header.Version);
                    bw. Write(header.Revision);
                    bw.Write(header.Xnos);
                    bw.Write(header.Ynos);
                    bw.Write(header.Xlow);
                    bw.Write(header.Xupp);
                    bw.Write(header.Ylow);
                    bw.Write(header.Yupp);
                    bw.Write(header.Xstep);
                    bw.Write(header.Ystep);
                    bw.Write(header.Distance);

                    // Inverse of the read: with Distance 25, a value of 500 is written as 0.8.
                    float distancesquare = header.Distance* header.Distance;

                    for (int y = 0; y < header.Ynos; y++)
                    {
                        for (int x = 0; x < header.Xnos; x++)
                        {
                            double d = 0;
                            // VH rows run over the planes; A-alpha rows over the polar angles.
                            if (IntensityDistribution.CoordinateSystem is VHSystem)
                            {
                                d = IntensityDistribution[y,x];
                            }
                            else
                            {
                                d = IntensityDistribution[x, y];
                            }

                            float value = (float)d;
                            if (SaveInLx)
                            {
                                value /= distancesquare;
                            }
                            bw.Write(value);
                        }
                    }
                }
                // The writer is disposed before this point, which also closes the stream. An
                // unsupported system or any exception leaves ok false, and a null distribution
                // throws on the first property access and lands in the catch.
                ok = true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return ok;
        }

        /// <summary>
        /// Only the binary stream form exists, so text output throws NotSupportedException, as
        /// Clone does.
        /// </summary>
        public string WriteString()
        {
            throw new NotSupportedException();
        }
    }
}
