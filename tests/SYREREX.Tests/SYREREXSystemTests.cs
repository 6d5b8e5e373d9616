/*
 * Drives SYREREXSystem the way a script does, with one test per job. The jobs are version data and
 * rolling-file logging; formatting, table, encryption, range, line-count and file-version
 * utilities; EMDB folder and file round trips; and intensity distributions built from a Lambertian
 * emitter, then converted, rotated, resampled and merged. The last two tests cover raw conversion
 * with swapped angle order, and angle, scan and interpolation helpers. xUnit builds a new class
 * instance per test, so each test gets its own system object. Files go into a fresh temp folder
 * from TempDir, and Tolerance compares double sequences within an absolute epsilon.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    /// <summary>
    /// The system object as a script uses it: one test per job.
    /// </summary>
    public class SYREREXSystemTests
    {
        readonly SYREREXSystem AOSystem = new SYREREXSystem();

        static string TempDir()
        {
            // The GUID in "N" format, 32 hex digits, keeps each test's folder name distinct.
            var dir = Path.Combine(Path.GetTempPath(), "SYREREX.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void InfoAndLogging_VersionDirectory_RollingFileLogger()
        {
            // VersionStr must be exactly the Version parts joined by dots.
            Assert.Equal(string.Join(".", AOSystem.Version), AOSystem.VersionStr);
            Assert.StartsWith("1.2.", AOSystem.VersionStr);
            Assert.Equal(Directory.GetCurrentDirectory(), AOSystem.Directory);
            // AOFolder must hold SYREREX.dll; the file-version check below reads the same path.
            Assert.True(File.Exists(Path.Combine(AOSystem.AOFolder, "SYREREX.dll")));

            var log = Path.Combine(TempDir(), "script.log");
            AOSystem.SetupLog4NetRFA(log, "info", "[test]");
            var logger = AOSystem.CreateLogger("ScriptLogger");
            logger.Info("Write method explicit to logger file.");
            // Debug is below the configured info level, so this line must not reach the file.
            logger.Debug("not written at level info");
            // Flushes log4net's buffered appenders, waiting up to 1000 ms, so the file is complete
            // before it is read.
            log4net.LogManager.Flush(1000);

            var text = File.ReadAllText(log);
            // The expected layout is day.month.year time, the level padded to five characters, the
            // logger name, the "[test]" prefix given at setup, then the message.
            Assert.Matches(@"\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d INFO  \[ScriptLogger\] \[test\] - Write method explicit to logger file\.", text);
            Assert.Contains("started", text);
            Assert.DoesNotContain("not written", text);
        }

        [Fact]
        public void Utilities_Format_Table_Encryption_Range_Lines_FileVersion()
        {
            var de = CultureInfo.GetCultureInfo("de-DE");
            object[] args = { 1234.5, "lm" };
            // de-DE groups thousands with a point and uses a decimal comma, so 1234.5 with N2
            // becomes 1.234,50.
            Assert.Equal("1.234,50 lm", AOSystem.Format("{0:N2} {1}", ref args, de));
            double[,] table = { { 1, 2.5 }, { 3, 4.25 } };
            // Each first-index row fills the format's arguments: {1, 2.5} gives "1;2.50".
            Assert.Equal(new[] { "1;2.50", "3;4.25" }, AOSystem.FormatTable("{0};{1:F2}", ref table, CultureInfo.InvariantCulture));

            var dt = AOSystem.CreateTableWithColHeaders("angle", "value", "unit");
            Assert.Equal(new[] { "angle", "value", "unit" }, dt.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));

            // Both key modes are checked: with hashing any pass phrase works, and without it the
            // test supplies a 24-character key. The "ä" in the text checks that non-ASCII
            // characters survive the round trip.
            foreach (var hashing in new[] { true, false })
            {
                var key = hashing ? "any pass phrase" : "0123456789abcdef01234567";
                var secret = AOSystem.Encrypt("Lichtstärke 42 cd", key, hashing);
                Assert.NotEqual("Lichtstärke 42 cd", secret);
                Assert.Equal("Lichtstärke 42 cd", AOSystem.Decrypt(secret, key, hashing));
            }
            // The two-argument Encrypt uses the default hashing mode; decrypting with a different
            // key must throw, of any exception type.
            Assert.ThrowsAny<Exception>(() => AOSystem.Decrypt(AOSystem.Encrypt("abc", "key1"), "key2"));

            var range = AOSystem.Range(-90, 90);
            Assert.Equal((-90f, 90f), (range.Min, range.Max));

            var file = Path.Combine(TempDir(), "lines.txt");
            File.WriteAllLines(file, new[] { "C0 100", "C90 80", "x", "C180 100" });
            // "C0 ", "C90 " and "C180 " match the pattern; "x" does not, so the count is 3.
            Assert.Equal(3, AOSystem.GetNumberOfMatchingLines(file, @"^C\d+ "));

            // Only the first three version parts are compared with the DLL's file version.
            Assert.Equal(AOSystem.Version.Take(3), AOSystem.GetFileVersion(Path.Combine(AOSystem.AOFolder, "SYREREX.dll")).Take(3));
        }

        [Fact]
        public void EMDBFolderEncryptedAndDecryptedGivesTheSameBytes()
        {
            var dir = TempDir();
            var source = Path.Combine(dir, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            // The byte 250 checks that values above 127 come back unchanged.
            File.WriteAllBytes(Path.Combine(source, "a.ldt"), new byte[] { 1, 2, 3, 250 });
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "Lichtstärke 42 cd");
            var emdb = Path.Combine(dir, "folder.emdb");

            Assert.True(AOSystem.EncryptEMDBFolder(source, emdb, "pass"));
            // A wrong pass phrase must give false rather than throw.
            Assert.False(AOSystem.DecryptEMDBFolder(emdb, Path.Combine(dir, "wrong"), "other"));
            Assert.True(AOSystem.DecryptEMDBFolder(emdb, Path.Combine(dir, "back"), "pass"));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, File.ReadAllBytes(Path.Combine(dir, "back", "a.ldt")));
            Assert.Equal("Lichtstärke 42 cd", File.ReadAllText(Path.Combine(dir, "back", "sub", "b.txt")));

            Assert.True(AOSystem.EncryptEMDBFile(Path.Combine(source, "a.ldt"), Path.Combine(dir, "a.emdb"), "pass"));
            Assert.True(AOSystem.DecryptEMDBFile(Path.Combine(dir, "a.emdb"), Path.Combine(dir, "a.ldt"), "pass"));
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, File.ReadAllBytes(Path.Combine(dir, "a.ldt")));
            // A missing source file is also reported as false.
            Assert.False(AOSystem.EncryptEMDBFile(Path.Combine(dir, "missing.ldt"), Path.Combine(dir, "m.emdb"), "pass"));
        }

        /// <summary>
        /// Lambertian emitter I = 1000 cd · cos γ in C-γ (flux 1000 π lm).
        /// </summary>
        internal static IntensityDistribution Lambert(SYREREXSystem system, double tilt = 0)
        {
            // 24 C planes from 0 to 345 degrees in 15-degree steps, and 37 gamma angles from 0 to
            // 180 degrees in 5-degree steps.
            double[] c = Enumerable.Range(0, 24).Select(i => i * 15.0).ToArray();
            double[] g = Enumerable.Range(0, 37).Select(i => i * 5.0).ToArray();
            var I = new double[c.Length, g.Length];
            for (int i = 0; i < c.Length; i++)
                for (int j = 0; j < g.Length; j++)
                    I[i, j] = Math.Max(0, 1000 * Math.Cos(g[j] * Math.PI / 180));
            return system.CreateIntensityDistribution(PlaneSystemId.CGamma, ref c, ref g, ref I, false);
        }

        [Fact]
        public void IntensityDistributions_FromArrays()
        {
            var lid = Lambert(AOSystem);
            Assert.Equal(PlaneSystemId.CGamma, lid.SystemId);
            // The 2 % tolerance allows for integrating over a 5-degree grid.
            Assert.Equal(1000 * Math.PI, lid.TotalFlux, 1000 * Math.PI * 0.02);
            Assert.Equal(0, lid.MaxAngles[1], 6);
            Assert.Equal(0, lid.CentroidAngles[1], 1);
            Assert.NotEmpty(lid.DirectRatios);

            double[] c = lid.AnglesAzimuth.AngleArray, g = lid.AnglesPolar.AngleArray;
            Assert.Equal(g, lid.PolarAngles.AngleArray);
            Assert.Equal(c, lid.AzimuthAngles.AngleArray);
            double[,] I = lid.DIntensities;
            var bb = AOSystem.ConvertSystemOfPlanes(ref I, PlaneSystemId.CGamma, ref c, ref g, PlaneSystemId.BBeta, 15, 5, true);
            // B and beta axes are rebuilt as -180 + 15i and -90 + 5j, one value for each index of
            // the converted array. The flux must then match within 5 %.
            double[] b = Enumerable.Range(0, bb.GetLength(0)).Select(i => -180.0 + i * 15).ToArray();
            double[] beta = Enumerable.Range(0, bb.GetLength(1)).Select(i => -90.0 + i * 5).ToArray();
            Assert.Equal(1000 * Math.PI, AOSystem.CreateIntensityDistribution(PlaneSystemId.BBeta, ref b, ref beta, ref bb, false).TotalFlux, 1000 * Math.PI * 0.05);

            double dAz = 0, dPol = 0, backAz = 0, backPol = 0;
            Assert.True(AOSystem.ConvertCoordinates(90, 30, PlaneSystemId.CGamma, ref dAz, ref dPol, PlaneSystemId.BBeta));
            // Converts C90/γ30 to B-β and back; only the polar angle is checked.
            Assert.True(AOSystem.ConvertCoordinates(dAz, dPol, PlaneSystemId.BBeta, ref backAz, ref backPol, PlaneSystemId.CGamma));
            Assert.Equal(30, backPol, 6);

            // Tilting by 20 degrees in polar angle moves the peak to γ 20. Correcting to the
            // centroid must bring the centroid back within 0 to 3 degrees.
            var rotated = AOSystem.RotateIntensityDistribution(lid, 0, 20);
            Assert.Equal(20, rotated.MaxAngles[1], 0);
            Assert.InRange(rotated.CentroidAngles[1], 15, 25);
            Assert.InRange(AOSystem.CorrectIntensityDistributionToCentroid(rotated).CentroidAngles[1], 0, 3);

            // On a 10-degree grid there are 36 C planes and 19 gamma values from 0 to 180.
            double[] c10 = Enumerable.Range(0, 36).Select(i => i * 10.0).ToArray(), g10 = Enumerable.Range(0, 19).Select(i => i * 10.0).ToArray();
            var coarse = AOSystem.ChangeIntensityDistributionResolution(lid, ref c10, ref g10);
            Assert.Equal(19, coarse.AnglesPolar.Count);
            Assert.Equal(lid.TotalFlux, coarse.TotalFlux, lid.TotalFlux * 0.02);

            var merged = AOSystem.MergeIntensityDistributions(lid, lid);
            Assert.NotNull(merged);
            // Merging the distribution with itself keeps the polar range reaching 180.
            Assert.Equal(180, merged.AnglesPolar.Max, 6);
        }

        [Fact]
        public void RawConvertIntensityDistribution_TakesPolarThenAzimuthAngles()
        {
            // I = 1000·cos γ·(1 + 0.5·sin γ·cos C) below the horizon: the maximum lies at C0/γ20
            double[] c = Enumerable.Range(0, 24).Select(i => i * 15.0).ToArray();
            double[] g = Enumerable.Range(0, 37).Select(i => i * 5.0).ToArray();
            var I = new double[c.Length, g.Length];
            for (int i = 0; i < c.Length; i++)
                for (int j = 0; j < g.Length; j++)
                    I[i, j] = Math.Max(0, 1000 * Math.Cos(g[j] * Math.PI / 180) * (1 + 0.5 * Math.Sin(g[j] * Math.PI / 180) * Math.Cos(c[i] * Math.PI / 180)));
            var source = AOSystem.CreateIntensityDistribution(PlaneSystemId.CGamma, ref c, ref g, ref I, false);

            // The gamma array is passed before the C array; the result must still have the
            // source's 24 x 37 shape.
            var lv = AOSystem.RawConvertIntensityDistribution(ref I, PlaneSystemId.CGamma, ref g, ref c, PlaneSystemId.LV);
            Assert.Equal((24, 37), (lv.DIntensities.GetLength(0), lv.DIntensities.GetLength(1)));
            Assert.Equal(source.TotalFlux, lv.TotalFlux, 1);
            Assert.Equal(new double[] { 0, 20 }, lv.MaxAngles);
        }

        [Fact]
        public void AngleAndScanCorrection_Interpolate()
        {
            double[] raw = { -10.5, -0.25, 0, 3.3, 12.34 };
            double[] expected = (double[])raw.Clone();
            ZALDEDEX.IO.ELVIFEN.AngleCorrection.CorrectAngles(ref expected, -1, ZALDEDEX.IO.ELVIFEN.AngularEncoder.A16pm180);
            double[] angles = (double[])raw.Clone();
            AOSystem.AnglesCorrect(ref angles, 0, AngularEncoder.A16pm180, 0.5, 0.1);
            // The expected values are the library's A16pm180 correction, then plus 0.5 and minus
            // 0.1.
            Assert.Equal(expected.Select(a => a + 0.5 - 0.1), angles, new Tolerance(1e-9));
            angles = (double[])raw.Clone();
            // This overload takes 16 where AnglesCorrect takes the encoder value, and must give
            // the same result.
            AOSystem.CorrectAngles(ref angles, 0, 16, 0.5, 0.1);
            Assert.Equal(expected.Select(a => a + 0.5 - 0.1), angles, new Tolerance(1e-9));

            double[] scan = Enumerable.Range(0, 11).Select(i => i * 1.0).ToArray();
            double[] values = scan.Select(a => 2 * a).ToArray();
            double[] interpolated = null;
            // The output grid runs from 0 to 14 in steps of 2, which is 8 points. At angle 2k the
            // values 2·a give 4k.
            AOSystem.CorrectScan(ref scan, ref values, 0, 0, 0, 14, 2, 1, 16, ref interpolated);
            Assert.Equal(8, interpolated.Length);
            for (int k = 0; k <= 5; k++)
                Assert.Equal(4 * k, interpolated[k], 1);
            // Angle 14 lies beyond the measured 0..10 scan, so it comes out as NaN.
            Assert.True(double.IsNaN(interpolated[7]));

            double[] x = { 10, 8, 6, 4, 2, 0 }, y = x.Select(v => v * v - 10).ToArray(), result = null;
            // With x descending, linear interpolation at 2.5, 5 and 7.5 gives 0, 16 and 47; for
            // example 26 + 0.75·28 = 47 between x 6 and x 8. With this flag true, the -10 at x 0
            // comes out as 0.
            Assert.True(AOSystem.Interpolate(ref x, ref y, 0, true, 0, 10, 2.5, InterpolationMethods.Linear, ref result));
            Assert.Equal(new[] { 0, 0, 16.0, 47.0, 90.0 }, result, new Tolerance(1e-9));
            Assert.True(AOSystem.Interpolate(ref x, ref y, 0, false, 0, 10, 2.5, InterpolationMethods.CubicSpline, ref result));
            // With the flag false, the value at x 0 stays at y = -10.
            Assert.Equal(-10, result[0], 6);
            // The second-order Lagrange method must report false.
            Assert.False(AOSystem.Interpolate(ref x, ref y, 0, false, 0, 10, 2.5, InterpolationMethods.Lagrange2ndOrder, ref result));
        }

        class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            readonly double eps;
            public Tolerance(double eps) { this.eps = eps; }
            public bool Equals(double a, double b) => Math.Abs(a - b) <= eps;
            /// <summary>
            /// Values within eps can differ, and equal values must hash alike, so a constant hash
            /// is the only consistent choice. The comparer is used only for pairwise checks.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
