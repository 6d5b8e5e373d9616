// Stands in for the camera of the camera program's ActiveX server: a 12-bit sensor looking at a synthetic scene
// (a bright round spot on a dim background, chromaticity changing across the image). A pixel's signal is the part of
// the scene the filter passes times the exposure time and the grey-filter transmission; it is cut off at full scale
// and rounded to whole digits, then divided back to the scene's units.
using System;
using System.Linq;

namespace LabSoftAxServer
{
    public class SimulatedSensor
    {
        public const double FullScale = 4095;
        /// <summary>Digits per (cd/m² · s) at full scale: 1000 cd/m² fill the sensor in 1 ms.</summary>
        public const double Sensitivity = FullScale;
        public const double MinTime = 1e-5;

        /// <summary>Wheel filters; the colour captures use the first four.</summary>
        public static readonly string[] WheelFilters = { "X1", "X2", "Z", "VL", "Glas", "Dark" };

        public int Columns { get; }
        public int Lines { get; }

        public SimulatedSensor(int columns, int lines)
        {
            Columns = columns;
            Lines = lines;
        }

        /// <summary>CIE X, Y, Z of the scene at a pixel (Y in cd/m²).</summary>
        public double[] SceneXYZ(int column, int line)
        {
            double dx = (column - (Columns - 1) / 2.0) / Columns, dy = (line - (Lines - 1) / 2.0) / Lines;
            double Y = 20 + 2000 * Math.Exp(-(dx * dx + dy * dy) / (2 * 0.15 * 0.15));
            double x = 0.3127 + 0.2 * dx, y = 0.3290 + 0.1 * dy;
            return new[] { x / y * Y, Y, (1 - x - y) / y * Y };
        }

        /// <summary>What a wheel filter passes of the scene at a pixel.</summary>
        public double Passed(int filter, int pixel)
        {
            var xyz = SceneXYZ(pixel % Columns, pixel / Columns);
            switch (WheelFilters[filter])
            {
                case "X1": return 0.2 * xyz[0];
                case "X2": return 0.8 * xyz[0];
                case "Z": return xyz[2];
                case "VL": return xyz[1];
                case "Glas": return xyz.Sum();
                default: return 0;
            }
        }

        /// <summary>One exposure: digits per pixel.</summary>
        public double[] Expose(int filter, double time, double transmission)
        {
            return Enumerable.Range(0, Columns * Lines)
                .Select(p => Math.Min(FullScale, Math.Round(Passed(filter, p) * time * transmission * Sensitivity)))
                .ToArray();
        }

        /// <summary>Exposure time that fills the brightest pixel to 80 %.</summary>
        public double AutoScanTime(int filter, double transmission, double maxtime)
        {
            double brightest = Enumerable.Range(0, Columns * Lines).Max(p => Passed(filter, p)) * transmission * Sensitivity;
            return brightest <= 0 ? maxtime : Math.Max(MinTime, Math.Min(maxtime, 0.8 * FullScale / brightest));
        }

        /// <summary>
        /// Exposures from starttime down by factor (not below mintime) until no pixel is cut off; each pixel takes its
        /// longest uncut exposure. Returns the values in scene units; lastdigits is the shortest exposure.
        /// </summary>
        public double[] Capture(int filter, double starttime, double factor, double mintime, double transmission, bool highdyn,
            out double[] lastdigits, out double endtime, out int exposures)
        {
            var values = new double[Columns * Lines];
            var done = new bool[values.Length];
            double time = starttime;
            exposures = 0;
            while (true)
            {
                lastdigits = Expose(filter, time, transmission);
                exposures++;
                for (int p = 0; p < values.Length; p++)
                {
                    if (!done[p])
                    {
                        values[p] = lastdigits[p] / (time * transmission * Sensitivity);
                        done[p] = lastdigits[p] < FullScale;
                    }
                }
                endtime = time;
                if (!highdyn || done.All(d => d) || factor <= 1 || time / factor < Math.Max(mintime, MinTime))
                {
                    return values;
                }
                time /= factor;
            }
        }
    }
}
