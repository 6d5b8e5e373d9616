/*
 * Checks that LDT, IES (LM-63-1995 and -2002), CSV, KRS and ATF data come out of
 * IIntensityFileHelper.FromFile, the format classes and ATFSection as the expected numbers,
 * angles, coordinate systems and keyword values. Input files are written as text or binary into a
 * per-instance temporary directory and read back by path. Written output is checked the same way:
 * RoundTrip sets a distribution, writes through WriteFile and reads the file back through
 * FromFile, so the writer and the reader are tested together. Error paths check that a writer
 * reports false, or the reader returns null, for data the format cannot hold.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ELVIFEN.GeneralPhotometry.Generators;
using ELVIFEN.GeneralPhotometry.IO;
using ELVIFEN.GeneralPhotometry.IO.IES;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// The photometric file jobs: read, write and convert LDT, IES, CSV and KRS files and
    /// parse ATF files, all through the files' own classes and IIntensityFileHelper.
    /// </summary>
    public class IOFormatTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own directory and
        /// file names such as "tilt.ies" can be reused without clashes.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "IOFormatTests_" + Guid.NewGuid().ToString("N"));

        public IOFormatTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Deletes the directory recursively after each test, including every file the test wrote.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        string WriteText(string name, string text)
        {
            string path = Path.Combine(dir, name);
            // Encoding.ASCII writes any character outside ASCII as '?', so file content reaches
            // the readers as plain single bytes.
            File.WriteAllText(path, text, Encoding.ASCII);
            return path;
        }

        /// <summary>
        /// Joins the items with CRLF and ends the last one with CRLF as well. Each object is
        /// formatted with the current culture, so non-integer values such as the LDT direct ratios
        /// are passed as strings to keep the text independent of the thread culture.
        /// </summary>
        static string Lines(params object[] lines) { return string.Join("\r\n", lines) + "\r\n"; }

        static void Near(double expected, double actual, double relative = 0.002)
        {
            // Relative tolerance plus 1e-9, e.g. expected 1000 at 0.002 accepts 998 to 1002, while
            // expected 0 accepts only values within 1e-9.
            Assert.InRange(actual, expected - Math.Abs(expected) * relative - 1e-9, expected + Math.Abs(expected) * relative + 1e-9);
        }

        /// <summary>Writes file through its WriteFile and reads it back through IIntensityFileHelper.</summary>
        IIntensityFile RoundTrip(IIntensityFile file, IntensityDistribution id, string name)
        {
            Assert.True(file.SetIntensityDistribution(id));
            string path = Path.Combine(dir, name);
            using (var fs = new FileStream(path, FileMode.Create))
                Assert.True(file.WriteFile(path, fs));
            var back = IIntensityFileHelper.FromFile(path);
            Assert.NotNull(back);
            // The same concrete type coming back shows that FromFile told the formats apart, for
            // example IES2002 from IES1995 by the version line.
            Assert.Equal(file.GetType(), back.GetType());
            return back;
        }

        [Fact]
        public void ReadLdt_GivesScaledCGammaDistributionAndLampData()
        {
            // Ten direct ratios, all 0.5, which the reader must skip to reach the angle lists.
            var dr = Enumerable.Repeat((object)"0.5", 10).ToArray();
            // EULUMDAT fields in order: symmetry indicator 1 with 4 C-planes 90° apart and 7 γ
            // angles 15° apart; one lamp set of 1 "LED" lamp at 2000 lm, 3000, 80 and 20 W; then
            // the C angles, γ angles and a single intensity row, which is all a rotationally
            // symmetric file stores.
            string path = WriteText("tiny.ldt", Lines(new object[] { "Lab", 1, 1, 4, 90, 7, 15, "R-1", "Downlight", "D-1", "d1.ldt", "01.02.2024 12:00:00 tester",
                600, 600, 100, 500, 500, 0, 0, 0, 0, 100, 90, 1, 0, 1, 1, "LED", 2000, 3000, 80, 20 }
                .Concat(dr).Concat(new object[] { 0, 90, 180, 270, 0, 15, 30, 45, 60, 75, 90, 500, 480, 430, 350, 250, 130, 0 }).ToArray()));

            var ldt = (Eulumdat)IIntensityFileHelper.FromFile(path);

            Assert.Equal(path, ldt.Filename);                     // the path, not LDT line 11
            Assert.Equal("Downlight", ldt.LuminaireName);
            Assert.Equal("LED", ldt.Lampdata[0].LampType);
            Assert.Equal(2000, ldt.Lampdata[0].TotalLampFlux);
            // The reader wraps the stored cd/klm values in a ScaledIntensityDistribution, so id
            // returns candelas for the lamp flux.
            var id = Assert.IsType<ScaledIntensityDistribution>(ldt.IntensityDistribution);
            Assert.IsType<CGammaSystem>(id.CoordinateSystem);
            Assert.Equal(new double[] { 0, 15, 30, 45, 60, 75, 90 }, id.PolarAngles.Angles);
            Assert.Equal(Symmetries.Rotational, id.AzimuthAngles.Symmetry);
            // 500 cd/klm × 2000 lm / 1000 = 1000 cd.
            Assert.Equal(1000, id[0.0, 0.0], 6);                 // 500 cd/klm at 2000 lm
            // With rotational symmetry the one stored row answers for every C-plane, so C270
            // equals C0.
            Assert.Equal(id[0.0, 45.0], id[270.0, 45.0], 6);
        }

        [Fact]
        public void ReadIes2002_TypeC_WithLfLineEndsAndCandelaMultiplier()
        {
            // Lamp line: 1 lamp, -1 lm, multiplier 2, 3 vertical and 2 horizontal angles, type 1,
            // units 2 (metres), opening 0.5 × 0.6 × 0.1 m. Then "1 1 20" gives 20 W. Lines end in
            // LF only.
            string path = WriteText("tiny.ies", string.Join("\n",
                "IESNA:LM-63-2002", "[TEST] T-1", "[MANUFAC] Lab", "[ISSUEDATE] 20240201", "TILT=NONE",
                "1 -1 2 3 2 1 2 0.5 0.6 0.1", "1 1 20", "0 45 90", "0 90", "100 80 0", "100 70 0") + "\n");

            var ies = Assert.IsType<IES2002>(IIntensityFileHelper.FromFile(path));

            Assert.Equal("Lab", ies.Company);
            Assert.Equal("T-1", ies.MeasurementProtocolNumber);
            Assert.Equal(new DateTime(2024, 2, 1), ies.IssueDate);
            // Width 0.5 m is held in millimetres, matching the /1000 the writer applies.
            Assert.Equal(500, ies.Width, 6);
            Assert.Equal(20, ies.RealPower);
            var id = ies.IntensityDistribution;
            Assert.IsType<LVSystem>(id.CoordinateSystem);
            Assert.Equal(new double[] { 0, 45, 90 }, id.PolarAngles.Angles);
            // 100 cd × multiplier 2 = 200.
            Assert.Equal(200, id[0.0, 0.0], 6);
            // Row for horizontal 90 holds 100 70 0, so 70 × 2 = 140 at vertical 45.
            Assert.Equal(140, id[90.0, 45.0], 6);
            Assert.Equal(140, id[270.0, 45.0], 6);              // last angle 90: quadrant symmetry
        }

        [Fact]
        public void ReadIes1995_TypesAAndB()
        {
            string head = Lines("IESNA:LM-63-1995", "[TEST] T-2", "TILT=NONE");
            // Photometric type 3 (A); rows are the three horizontal angles, each with values over
            // the three vertical angles.
            string a = WriteText("a.ies", head + Lines("1 -1 1 3 3 3 2 0 0 0", "1 1 10", "-45 0 45", "-45 0 45", "0 10 0", "5 20 5", "0 10 0"));
            // Identical numbers with photometric type 2 (B), so only the axis assignment differs
            // between the two files.
            string b = WriteText("b.ies", head + Lines("1 -1 1 3 3 2 2 0 0 0", "1 1 10", "-45 0 45", "-45 0 45", "0 10 0", "5 20 5", "0 10 0"));

            var iesa = Assert.IsType<IES1995>(IIntensityFileHelper.FromFile(a));
            var iesb = Assert.IsType<IES1995>(IIntensityFileHelper.FromFile(b));

            Assert.Equal("T-2", iesa.Test);
            Assert.IsType<AAlphaSystem>(iesa.IntensityDistribution.CoordinateSystem);
            Assert.IsType<BBetaSystem>(iesb.IntensityDistribution.CoordinateSystem);
            // type A: rows are horizontal angles (A), values over vertical angles (α)
            Assert.Equal(20, iesa.IntensityDistribution[0.0, 0.0], 6);
            // Row for A = -45 is "0 10 0", so α = 0 gives 10.
            Assert.Equal(10, iesa.IntensityDistribution[-45.0, 0.0], 6);
            Assert.Equal(5, iesa.IntensityDistribution[0.0, -45.0], 6);
            // type B: planes are the vertical angles, the same numbers land transposed
            Assert.Equal(10, iesb.IntensityDistribution[0.0, -45.0], 6);
            Assert.Equal(5, iesb.IntensityDistribution[-45.0, 0.0], 6);
        }

        [Fact]
        public void ReadIes1995_AppliesTheCandelaMultiplierAsIes2002Does()
        {
            // Multiplier 2 on "500 354 0" gives 1000 cd at nadir; the same body is then read under
            // both version lines.
            string body = Lines("[TEST] T-3", "TILT=NONE", "1 -1 2 3 1 1 2 0 0 0", "1 1 10", "0 45 90", "0", "500 354 0");
            var old = Assert.IsType<IES1995>(IIntensityFileHelper.FromFile(WriteText("m95.ies", Lines("IESNA:LM-63-1995") + body)));
            var now = Assert.IsType<IES2002>(IIntensityFileHelper.FromFile(WriteText("m02.ies", Lines("IESNA:LM-63-2002") + body)));
            Assert.Equal(1000, old.IntensityDistribution[0.0, 0.0], 6);
            // Equal total flux shows that both readers apply the multiplier to every value, not
            // just the nadir.
            Assert.Equal(now.IntensityDistribution.TotalFlux, old.IntensityDistribution.TotalFlux, 6);
        }

        [Fact]
        public void ReadIes_BallastFactorIsKeptApartFromThePowerFactor()
        {
            // Two lamps of 1000 lm, and "0.9 1 40" holds ballast factor 0.9, the second field 1
            // and 40 W.
            string body = Lines("[TEST] T-4", "TILT=NONE", "2 1000 1 3 1 1 2 0 0 0", "0.9 1 40", "0 45 90", "0", "500 354 0");
            var old = Assert.IsType<IES1995>(IIntensityFileHelper.FromFile(WriteText("b95.ies", Lines("IESNA:LM-63-1995") + body)));
            var now = Assert.IsType<IES2002>(IIntensityFileHelper.FromFile(WriteText("b02.ies", Lines("IESNA:LM-63-2002") + body)));
            // The 0.9 must land in BallastFactor only; PowerFactor stays 1 in both versions.
            Assert.Equal(1, old.PowerFactor);
            Assert.Equal(1, now.PowerFactor);
            Assert.Equal(0.9, old.BallastFactor);
            Assert.Equal(0.9, now.BallastFactor);
            // The electrical line must be written back exactly as it was read.
            Assert.Contains("0.9 1 40", old.WriteString());
            Assert.Contains("0.9 1 40", now.WriteString());
        }

        [Fact]
        public void ReadIes2002_NumberOfLampsIsTheDeclaredCount()
        {
            string path = WriteText("two.ies", Lines("IESNA:LM-63-2002", "[TEST] T-5", "TILT=NONE", "2 1000 1 3 1 1 2 0 0 0", "1 1 40", "0 45 90", "0", "500 354 0"));
            // NumberOfLamps comes from the first field of the lamp line, here 2.
            Assert.Equal(2, Assert.IsType<IES2002>(IIntensityFileHelper.FromFile(path)).NumberOfLamps);
        }

        [Fact]
        public void ReadIes_SkipsTheTiltDataAfterTiltInclude()
        {
            // lamp-to-luminaire geometry, 3 angle and factor pairs, the angles wrapped over two lines
            string body = Lines("[TEST] T-8", "TILT=INCLUDE", "1", "3", "0 45", "90", "1.0 0.9 0.8", "1 -1 1 3 1 1 2 0.5 0.6 0.1", "1 1 20", "0 45 90", "0", "300 200 0");
            // TiltLineCount starts needing 2 values: after "1" and "3" it adds 2 × 3 = 6, giving 8
            // values that take 5 lines ("1", "3", "0 45", "90", the factors), so the lamp line is
            // the sixth line after TILT.
            foreach (string version in new[] { "IESNA:LM-63-1995", "IESNA:LM-63-2002" })
            {
                var id = IIntensityFileHelper.FromFile(WriteText("tilt.ies", Lines(version) + body)).IntensityDistribution;
                Assert.Equal(new double[] { 0, 45, 90 }, id.PolarAngles.Angles);
                Assert.Equal(300, id[0.0, 0.0], 6);
                // The single horizontal angle 0 stands for every plane, so C180 returns the 45°
                // value 200.
                Assert.Equal(200, id[180.0, 45.0], 6);
            }
        }

        [Fact]
        public void WriteIes1995_IssueDateReadsBackInAnyLocale()
        {
            // Saves the thread culture so the finally block can restore it for the tests that
            // follow.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE formats dates as dd.MM.yyyy and decimals with a comma, so this checks that
                // the writer and reader use the invariant yyyyMMdd form.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var ies = new IES1995() { Test = "T-6", IssueDate = new DateTime(2024, 2, 13) };
                var back = Assert.IsType<IES1995>(RoundTrip(ies, LambertGenerator.GetDistribution(15, 5, 1000), "date95.ies"));
                Assert.Equal(new DateTime(2024, 2, 13), back.IssueDate);
                Assert.NotNull(back.IntensityDistribution);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ReadCsvAndKrs()
        {
            // Semicolon-separated: header row of C angles 0, 90, 180, 270, then one row per γ, so
            // c[90, 45] reads 70.
            string csv = WriteText("t.csv", Lines("C/γ;0;90;180;270", "0;100;100;100;100", "45;80;70;60;70", "90;0;0;0;0"));
            var krs = Path.Combine(dir, "t.krs");
            using (var bw = new BinaryWriter(File.Create(krs)))
            {
                bw.Write((ushort)1); bw.Write((ushort)0); bw.Write((ushort)3); bw.Write((ushort)2);
                foreach (float f in new float[] { -10, 10, -5, 5, 10, 10, 25 }) bw.Write(f);
                // Read as two rows of three, one per azimuth, so azimuth 5 at polar 0 holds 4.
                foreach (float f in new float[] { 1, 2, 1, 3, 4, 3 }) bw.Write(f);   // lx at 25 m
            }

            var c = IIntensityFileHelper.FromFile(csv).IntensityDistribution;
            var k = IIntensityFileHelper.FromFile(krs).IntensityDistribution;

            Assert.IsType<VHSystem>(k.CoordinateSystem);
            Assert.Equal(new double[] { -5, 5 }, k.AzimuthAngles.Angles);
            Assert.Equal(new double[] { -10, 0, 10 }, k.PolarAngles.Angles);
            // Inverse-square law I = E·d²: 4 lx × 25² = 2500 cd.
            Assert.Equal(4 * 625, k[5.0, 0.0], 3);                  // illuminance back to intensity
            Assert.IsType<CGammaSystem>(c.CoordinateSystem);
            Assert.Equal(new double[] { 0, 45, 90 }, c.PolarAngles.Angles);
            Assert.Equal(70, c[90.0, 45.0], 6);
        }

        [Fact]
        public void WriteEachFormat_ReadsBackTheSameDistribution()
        {
            var lambert = LambertGenerator.GetDistribution(15, 5, 1000);
            var values = new double[5, 3];
            // values[v, h] = 100v + h over azimuths 0…20 step 5 and polars 0…20 step 10, so
            // azimuth 20, polar 20 is index [4, 2] = 402.
            for (int v = 0; v < 5; v++) for (int h = 0; h < 3; h++) values[v, h] = 100 * v + h;
            var vh = new IntensityDistribution(new VHSystem(), new CircularAngleList(0, 20, 5.0), new AngleList(0, 20, 10.0), values, false);

            foreach (var file in new IIntensityFile[] { new Eulumdat(), new IES2002(), new IES1995(), new CSV() })
            {
                // The file name carries the format's first declared extension, which FromFile uses
                // to pick the reader.
                var back = RoundTrip(file, lambert, "rt." + file.SupportedExtensions[0]).IntensityDistribution;
                Near(lambert.TotalFlux, back.TotalFlux);          // LDT stores cd/klm at 1000 lm
                Near(lambert[0.0, 0.0], back[0.0, 0.0]);
                Near(lambert[90.0, 60.0], back[90.0, 60.0]);
            }
            var krs = RoundTrip(new KRS(), vh, "rt.krs").IntensityDistribution;   // Y 0..20 is stored in 1/1000°
            Assert.Equal(vh.AzimuthAngles.Angles, krs.AzimuthAngles.Angles);
            Assert.Equal(vh.PolarAngles.Angles, krs.PolarAngles.Angles);
            Assert.Equal(402, krs[20.0, 20.0], 2);
        }

        [Fact]
        public void ConvertLdtToIes_ThroughConvertTo()
        {
            var ldt = new Eulumdat();
            ldt.SetIntensityDistribution(LambertGenerator.GetDistribution(15, 5, 1000));
            var ies = new IES2002();

            // IES holds no C-γ, so SetIntensityDistribution must convert to L/V and still return
            // true.
            Assert.True(ies.SetIntensityDistribution(ldt.IntensityDistribution));   // C-γ goes to L/V by ConvertTo
            Assert.IsType<LVSystem>(ies.IntensityDistribution.CoordinateSystem);

            var back = RoundTrip(ies, ies.IntensityDistribution, "conv.ies").IntensityDistribution;
            Near(ldt.IntensityDistribution.TotalFlux, back.TotalFlux, 0.005);
            Near(ldt.IntensityDistribution[30.0, 40.0], back[30.0, 40.0], 0.005);

            // and to KRS, which holds V/H grids: a full circle of V planes
            var vh = ldt.IntensityDistribution.ConvertTo(new VHSystem(), 5f, 5f, true);
            var krs = RoundTrip(new KRS(), vh, "conv.krs").IntensityDistribution;
            // A full circle of V planes in 5° steps: 360 / 5 = 72.
            Assert.Equal(72, krs.AzimuthAngles.Count);
            Near(vh.TotalFlux, krs.TotalFlux);
        }

        [Fact]
        public void ParseAtf_IntoSectionTree()
        {
            // "Comment=first" is followed by a line without "=", which continues the comment;
            // "90,5" uses a decimal comma.
            string[] lines = Lines("[Begin Header]", "Company=Lab", "Flux=1000 lm", "Comment=first", "second line", "[End Header]",
                "[Begin Lamp 1]", "Power=20 W", "{Begin InCd}", "100", "90,5", "{End InCd}", "[End Lamp]").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            var root = new ATFSection();
            // ReadATFSection is called once per line index; the root keeps track of which section
            // each line belongs to.
            for (int i = 0; i < lines.Length; i++)
                root.ReadATFSection(lines, i);

            // section names keep the blank after "Begin", which the end-line match relies on
            Assert.Equal(new[] { " Header", " Lamp 1" }, root.SubSection.Select(s => s.Name));
            var header = root.FindSection(" Header").Single();
            Assert.Equal("Lab", header.FindKey<string>("Company"));
            // "1000 lm" gives 1000 as int, so the unit after the number is dropped.
            Assert.Equal(1000, header.FindKey<int>("Flux"));
            // The continuation line is joined to the value with CRLF.
            Assert.Equal("first\r\nsecond line", header.FindKey<string>("Comment"));
            var lamp = root.FindSection(" Lamp 1").Single();
            // The number in "Lamp 1" becomes the section's Number.
            Assert.Equal(1, lamp.Number);
            Assert.Equal(20m, lamp.FindKey<decimal>("Power"));
            var incd = lamp.SubArrays.Single();
            // The array key keeps the blank after "Begin", like the section names do.
            Assert.Equal(new object[] { 100m, 90.5m }, incd.ArrayKVPs[" InCd"]);
        }

        [Fact]
        public void ParseAtf_EndLinesCloseOnlyTheirOwnSection()
        {
            // "[End Lamp]" closes "[Begin Lamp 1]" alone, and an array end that names no open
            // section still closes the array, so the lines after them stay in their parents
            string[] lines = { "[Begin Luminaire]", "[Begin Lamp 1]", "{Begin InCd}", "100", "{End Incd}", "Power=20 W",
                "[End Lamp]", "Count=2", "[End Luminaire]" };

            var root = new ATFSection();
            for (int i = 0; i < lines.Length; i++)
                root.ReadATFSection(lines, i);

            // No key reached the root: Power and Count both stayed in their own sections.
            Assert.Empty(root.SingleKVPs);
            Assert.Equal(2, root.FindSection(" Luminaire").Single().FindKey<int>("Count"));
            Assert.Equal(20m, root.FindSection(" Lamp 1").Single().FindKey<decimal>("Power"));
        }

        [Fact]
        public void Ldt_NegativeLampCountSurvivesReadAndWrite_AndCloneWithoutDistribution()
        {
            // a negative number of lamps marks absolute photometry
            var dr = Enumerable.Repeat((object)"0.5", 10).ToArray();
            string path = WriteText("absolute.ldt", Lines(new object[] { "Lab", 1, 1, 4, 90, 7, 15, "R-1", "Downlight", "D-1", "a.ldt", "01.02.2024 12:00:00 tester",
                600, 600, 100, 500, 500, 0, 0, 0, 0, 100, 90, 1, 0, 1, -1, "LED", 2000, 3000, 80, 20 }
                .Concat(dr).Concat(new object[] { 0, 90, 180, 270, 0, 15, 30, 45, 60, 75, 90, 500, 480, 430, 350, 250, 130, 0 }).ToArray()));

            var ldt = (Eulumdat)IIntensityFileHelper.FromFile(path);
            Assert.Equal(-1, ldt.Lampdata[0].LampCount);
            // Splitting on both line ends lets "-1" match as a whole line whichever ending
            // WriteString uses.
            Assert.Contains("-1", ldt.WriteString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));

            // Cloning an Eulumdat that never got a distribution must give null, not throw.
            Assert.Null(((Eulumdat)new Eulumdat().Clone()).IntensityDistribution);
        }

        [Fact]
        public void FaultPaths_RejectWhatTheFormatCannotHold()
        {
            // A V/H distribution, which the LDT format cannot hold.
            var vh = LambertGenerator.GetDistribution(15, 5, 1000).ConvertTo(new VHSystem(), 5f, 5f, true);
            var lambert = LambertGenerator.GetDistribution(15, 5, 1000);

            // LDT holds C-γ only; KRS holds V/H or A-α grids only: both report false instead of
            // dropping the data or writing zeros
            Assert.False(new Eulumdat().SetIntensityDistribution(vh));
            var krs = new KRS();
            krs.SetIntensityDistribution(lambert);
            Assert.False(krs.WriteFile("x.krs", new MemoryStream()));

            // the 1995 writer finds its own keyword properties
            var ies = new IES1995() { Test = "T-9", Manufacturer = "Lab" };
            ies.SetIntensityDistribution(lambert);
            // The first line of the output names the 1995 version.
            Assert.StartsWith("IESNA:LM-63-1995", ies.WriteString());
            // IES without a distribution: not written, where 2002 wrote its keyword lines alone
            Assert.False(new IES2002() { MeasurementProtocolNumber = "T-9" }.WriteFile("x.ies", new MemoryStream()));
            // No distribution was set, so WriteFile returns false for 1995 as it does for 2002.
            Assert.False(new IES1995() { Test = "T-9" }.WriteFile("x.ies", new MemoryStream()));

            // a file that is no IES file, IES files cut off in the angles, and a file type nobody reads
            Assert.Null(IIntensityFileHelper.FromFile(WriteText("bad.ies", "not an ies file\r\n")));
            // The lamp line declares 3 vertical and 2 horizontal angles, but only "0 45" follows,
            // so both readers must give null.
            foreach (string version in new[] { "IESNA:LM-63-1995", "IESNA:LM-63-2002" })
                Assert.Null(IIntensityFileHelper.FromFile(WriteText("cut.ies", Lines(version, "[TEST] T-7", "TILT=NONE", "1 -1 1 3 2 1 2 0 0 0", "1 1 40", "0 45"))));
            // An extension no reader handles gives null.
            Assert.Null(IIntensityFileHelper.FromFile(WriteText("x.xyz", "1;2")));
        }
    }
}
