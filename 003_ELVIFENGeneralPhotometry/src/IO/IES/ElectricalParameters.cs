using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// The electrical line: ballast factor, future use (ballast-lamp factor in 1995), input watts.
    /// </summary>
    public class ElectricalParameters : IESFieldHandler
    {
        public override int LineLength { get { return 3; } }

        public double BallastFactor { get; private set; }
        public double InputWatts { get; private set; }

        public ElectricalParameters(string line)
        {
            string[] values = Split(line);
            BallastFactor = double.Parse(values[0], CultureInfo.InvariantCulture);
            InputWatts = double.Parse(values[2], CultureInfo.InvariantCulture);
        }
    }
}
