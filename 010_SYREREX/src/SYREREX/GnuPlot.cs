/*
 * Plots values over a C/G angle grid with gnuplot. The constructor looks up wgnuplot.exe in the
 * Windows uninstall registry. A plot call writes a .plt file holding an inline data block, a
 * terminal line and the user's PltScript, then starts wgnuplot on it. PltScript is a format string
 * that gets the title as {0}, the value bound as {1} and the G bound as {2}.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using static ZALDEDEX.Util;

namespace SYREREX
{
    [Guid("8DC79558-7EC7-43BB-8348-D3C2501A9D63")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IGnuPlot))]
    public class GnuPlot : AOBase, IGnuPlot
    {
        private string winBinary = string.Empty;
        private string pltOutFile = string.Empty;
        private string pltScript = string.Empty;
        private string terminal = "wxt";

        public GnuPlot()
        {
            // Takes the first uninstall entry whose display name matches gnuplot 5 and has an
            // install path. If none is found (or there is no Uninstall key at all), WinBinary
            // stays empty and plotting fails when the process starts.
            var keys = WinRegistry.FindByDisplayName(Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall"), @"^gnuplot 5.*");
            foreach (var key in keys)
            {
                try
                {
                    winBinary = key.GetValue("Inno Setup: App Path").ToString() + @"\bin\wgnuplot.exe";
                }
                catch { continue; }
                break;
            }
        }

        public string WinBinary
        {
            get => winBinary;
            set => winBinary = value;
        }

        public string PltOutFile
        {
            get {
                // While no file is set, every read returns a new temp path with a fresh GUID, so a
                // caller must keep the value it read.
                if (string.IsNullOrEmpty(pltOutFile))
                    return Path.Combine(SpecialFolder.Temp, "LMTgp_" + Guid.NewGuid() + ".plt");
                return pltOutFile;
            }
            set => pltOutFile = value;
        }

        public string Terminal
        {
            get => terminal;
            set => terminal = value;
        }

        public string PltScript
        {
            get => pltScript;
            set => pltScript = value;
        }

        public void Plot3d_CG(string Title, ref float[] C, ref float[] G, ref float[,] Values)
        {
            // Both maxima start at 0, so empty or all-negative input yields 0.
            float gMax = 0, vMax = 0;
            for (int C_i = 0; C_i < C.Length; C_i++)
                for (int G_i = 0; G_i < G.Length; G_i++)
                {
                    gMax = Math.Max(gMax, G[G_i]);
                    vMax = Math.Max(vMax, Values[C_i, G_i]);
                }
            // VMax is vMax rounded up to a multiple of 100, and the G bound is 0 when no G angle
            // exceeds 90, otherwise minus vMax; for example vMax 345 with G up to 180 gives VMax
            // 400 and GMax -345.
            Plot3d_CG_manualMax(Title, ref C, ref G, ref Values, gMax <= 90d ? 0 : -vMax, (float)Math.Ceiling(vMax/100d) * 100);
        }

        public void Plot3d_CG_manualMax(string Title, ref float[] C, ref float[] G, ref float[,] Values, float GMax, float VMax)
        {

            // Read once into a local so the data file and the gnuplot argument name the same path.
            var pltOutFile = this.PltOutFile;

            try
            {
                using (var sw = new StreamWriter(pltOutFile))
                {

                    sw.WriteLine("$DATA << EOD");
                    for (int C_i = 0; C_i < C.Length; C_i++)
                    {
                        for (int G_i = 0; G_i < G.Length; G_i++)
                        {
                            sw.WriteLine("{0} {1} {2}",
                                C[C_i].ToString(CultureInfo.InvariantCulture),
                                G[G_i].ToString(CultureInfo.InvariantCulture),
                                Values[C_i, G_i].ToString(CultureInfo.InvariantCulture));
                        }
                        // A blank line after each C row separates the scans in the data block.
                        sw.WriteLine();
                    }
                    // Repeats the first C row at C = 360 so the last scan joins the first around
                    // the circle.
                    for (int G_i = 0; G_i < G.Length; G_i++)
                        sw.WriteLine("{0} {1} {2}", 360,
                            G[G_i].ToString(CultureInfo.InvariantCulture),
                            Values[0, G_i].ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine("EOD");

                    sw.WriteLine("set terminal {0}", terminal);

                    // Any brace in PltScript other than the three placeholders makes this format
                    // call throw, which is reported as a file error below.
                    sw.WriteLine(pltScript
                        , Title
                        , VMax.ToString(CultureInfo.InvariantCulture)
                        , GMax.ToString(CultureInfo.InvariantCulture));
                }

            }
            catch (Exception ex)
            {
                ThrowException(ex.Message, ErrCode.FileIO);
            }
            try
            {
                Process.Start(new ProcessStartInfo(winBinary) {Arguments = "-p \"" + pltOutFile + "\""});
            }
            catch (Exception ex)
            {
                ThrowException(ex.Message, ErrCode.Arg);
            }
            // Also clears a path the caller set, so the next plot writes to a new temp file unless
            // PltOutFile is set again.
            this.pltOutFile = string.Empty;
        }

    }
}
