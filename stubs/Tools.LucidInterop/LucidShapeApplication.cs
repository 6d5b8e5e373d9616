// Stand-in for the interop assembly of the optical design program (LucidShape) that the BELVEDEX
// plug-in (001) hands intensity distributions to. The program can't be had here: this plain
// simulation "shows" itself by a flag and "opens" a LID document by writing it as text into the
// folder named by the environment variable LUCIDSHAPE_OUT (default: the temp folder), where a run
// can read it.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Tools.LucidInterop.LID;

namespace Tools.LucidInterop
{
    public class LucidShapeApplication
    {
        static int documentCount;

        bool initialized, visible;

        public void Init(object options)
        {
            initialized = true;
        }

        public void Show()
        {
            if (!initialized)
                throw new InvalidOperationException("LucidShapeApplication not initialized");
            visible = true;
        }

        /// <summary>
        /// Writes the document: a header (angle type, parameter range, sizes) and then one line per
        /// u with the v values of channel 0.
        /// </summary>
        public void OpenLid(LidDocument document, object options)
        {
            if (!visible)
                throw new InvalidOperationException("LucidShapeApplication not shown");
            var dir = Environment.GetEnvironmentVariable("LUCIDSHAPE_OUT");
            if (string.IsNullOrEmpty(dir))
                dir = Path.GetTempPath();
            var file = Path.Combine(dir, $"LucidShape_{System.Diagnostics.Process.GetCurrentProcess().Id}_{Interlocked.Increment(ref documentCount)}.lid.txt");
            var ic = CultureInfo.InvariantCulture;
            var r = document.ParameterRange;
            using (var w = new StreamWriter(file))
            {
                w.WriteLine("AngleType " + document.AngleType);
                w.WriteLine(string.Format(ic, "ParameterRange {0} {1} {2} {3}", r.UMin, r.UMax, r.VMin, r.VMax));
                w.WriteLine(string.Format(ic, "Sizes {0} {1}", document.Sizes.USize, document.Sizes.VSize));
                for (int u = 0; u < document.Sizes.USize; u++)
                {
                    var values = new string[document.Sizes.VSize];
                    for (int v = 0; v < values.Length; v++)
                        values[v] = document.IntensityMatrix.GetValue(u, v, 0).ToString("R", ic);
                    w.WriteLine(string.Join(" ", values));
                }
            }
        }
    }
}
