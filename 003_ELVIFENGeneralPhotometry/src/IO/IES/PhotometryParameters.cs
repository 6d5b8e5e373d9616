using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Photometric fields of the line after TILT: angle counts (items 4 and 5) and photometric type
    /// (item 6).
    /// </summary>
    public class PhotometryParameters : IESFieldHandler
    {
        /// <summary>
        /// The LM-63 codes: type C = 1, type B = 2, type A = 3.
        /// </summary>
        public enum PhotometricTypes
        {
            A = 3,
            B = 2,
            C = 1
        }

        public override int LineLength { get { return 10; } }

        public int NumberOfVerticalAngles { get; private set; }
        public int NumberOfHorizontalAngels { get; private set; }
        public PhotometricTypes PhotometricType { get; private set; }

        public PhotometryParameters(string line)
        {
            string[] values = Split(line);
            NumberOfVerticalAngles = int.Parse(values[3], CultureInfo.InvariantCulture);
            NumberOfHorizontalAngels = int.Parse(values[4], CultureInfo.InvariantCulture);
            PhotometricType = (PhotometricTypes)int.Parse(values[5], CultureInfo.InvariantCulture);
        }
    }
}
