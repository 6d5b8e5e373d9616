using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Lamp fields of the line after TILT: number of lamps, lumens per lamp, candela multiplier.
    /// </summary>
    public class LampParameters : IESFieldHandler
    {
        public override int LineLength { get { return 10; } }

        public int NumberOfLamps { get; private set; }
        public double Lumens { get; private set; }
        public double CandelaMultiplier { get; private set; }

        public LampParameters(string line)
        {
            string[] values = Split(line);
            NumberOfLamps = int.Parse(values[0], CultureInfo.InvariantCulture);
            Lumens = double.Parse(values[1], CultureInfo.InvariantCulture);
            CandelaMultiplier = double.Parse(values[2], CultureInfo.InvariantCulture);
        }
    }
}
