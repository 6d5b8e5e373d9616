/*
 * Runs GnuPlot.Plot3d_CG on a 4 × 4 grid of C and G angles and checks the script it writes to
 * PltOutFile, where the title, upper z limit and lower y limit fill the placeholders {0}, {1} and
 * {2} of PltScript. It then waits for the rendered SVG.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    public class GnuPlotTests
    {
        [Fact]
        public void Plot3dCG_WritesTheSurfaceIntoAFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "SYREREX.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var svg = Path.Combine(dir, "plot.svg");
            var gp = new GnuPlot
            {
                WinBinary = "/usr/bin/gnuplot",
                Terminal = "svg size 400,300",
                PltOutFile = Path.Combine(dir, "plot.plt"),
                PltScript = "set output '" + svg + "'\nset title '{0}'\nset zrange [0:{1}]\nset yrange [{2}:*]\nsplot $DATA using 1:2:3 with lines title 'I'\nset output\n",
            };
            float[] C = { 0, 90, 180, 270 }, G = { 0, 30, 60, 90 };
            var V = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    V[i, j] = 342.5f * (float)Math.Cos(G[j] * Math.PI / 180);

            gp.Plot3d_CG("Lambert CG", ref C, ref G, ref V);

            var script = File.ReadAllText(Path.Combine(dir, "plot.plt"));
            // The script holds a point at C = 360, a value the C array does not contain.
            Assert.Contains("360 90 ", script);
            Assert.Contains("set zrange [0:400]", script);
            Assert.Contains("set yrange [0:*]", script);
            var sw = Stopwatch.StartNew();
            // The SVG may be complete only after the call returns, so the file is polled every 200
            // ms for up to 30 s.
            while (!(File.Exists(svg) && File.ReadAllText(svg).Contains("</svg>")) && sw.ElapsedMilliseconds < 30000)
                Thread.Sleep(200);
            Assert.Contains("Lambert CG", File.ReadAllText(svg));
        }
    }
}
