using System.Text;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    public static class EncodingHelper
    {
        /// <summary>
        /// Windows code page 1252, the encoding IES files are written in.
        /// </summary>
        public static Encoding ANSIEncoding
        {
            get { return Encoding.GetEncoding(1252); }
        }
    }
}
