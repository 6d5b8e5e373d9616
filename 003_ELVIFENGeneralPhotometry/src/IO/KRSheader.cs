/*
 * Holds the KRS header fields in the order KRS reads and writes them: four two-byte counts and
 * seven four-byte floats, 36 bytes.
 */
using System.Runtime.InteropServices;

namespace ELVIFEN.GeneralPhotometry.IO
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class KRSheader
    {
        public ushort Version;
        public ushort Revision;
        public ushort Xnos;
        public ushort Ynos;
        public float Xlow;
        public float Xupp;
        public float Ylow;
        public float Yupp;
        public float Xstep;
        public float Ystep;
        public float Distance;
    }
}
