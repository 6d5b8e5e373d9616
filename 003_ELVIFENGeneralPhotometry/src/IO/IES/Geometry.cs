using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Luminous opening fields of the line after TILT: width, length, height (items 8 to 10), in the
    /// file's units.
    /// </summary>
    public class Geometry : IESFieldHandler
    {
        public override int LineLength { get { return 10; } }

        public double Width { get; private set; }
        public double Length { get; private set; }
        public double Height { get; private set; }

        public Geometry(string line)
        {
            string[] values = Split(line);
            Width = double.Parse(values[7], CultureInfo.InvariantCulture);
            Length = double.Parse(values[8], CultureInfo.InvariantCulture);
            Height = double.Parse(values[9], CultureInfo.InvariantCulture);
        }
    }
}
