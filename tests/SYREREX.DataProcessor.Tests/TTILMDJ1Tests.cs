using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using Xunit;

namespace SYREREX.DataProcessor.Tests
{
    /// <summary>
    /// The camera grid measurement from TTILMDJ1 through its child SYREREX.DataProcessor.exe on the simulated camera
    /// (stubs/LabSoftAxServer: a spot of about 2000 cd/m² at the middle of a 40 x 30 sensor on 20 cd/m²). Each test's
    /// TTILMDJ1 has its own child, which ends when the test process closes its pipe. One class: the camera folder is
    /// passed to the children in an environment variable.
    /// </summary>
    public class TTILMDJ1Tests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "dpcalibration" + Guid.NewGuid().ToString("N"));
        private readonly string lensFolder;

        public TTILMDJ1Tests()
        {
            lensFolder = Path.Combine(root, "CamA", "Lens25");
            Directory.CreateDirectory(lensFolder);
            Directory.CreateDirectory(Path.Combine(root, "CamB", "Lens8"));
            Directory.CreateDirectory(Path.Combine(root, "CamB", "Lens50"));
            File.WriteAllLines(Path.Combine(lensFolder, "luminance.ini"), new[] { "[DataSize]", "Left=0", "Top=0", "Right=39", "Bottom=29" });
            File.WriteAllLines(Path.Combine(root, "CamB", "Lens8", "luminance.ini"), new[] { "[DataSize]" });
            // LID grid of 21 x 11 cells over -10..10 x -5..5 degrees; cell (u, w) shows camera pixel (u + 9, w + 9)
            Map("x.pf", (u, w) => u + 9);
            Map("y.pf", (u, w) => w + 9);
            Map("l.pf", (u, w) => 1);
            File.WriteAllLines(Path.Combine(lensFolder, "lid2.ini"), new[] { "[Lvk]", "Count=1", "[Lvk/0]", "Name=L", "XPic=x.pf", "YPic=y.pf",
                "Weight=l.pf", "[Lvk/LVK]", "dSkalierungX=1", "dSkalierungY=1", "dOffsetX=-10", "dOffsetY=-5" });
            // the child inherits it: the camera server finds camera\lens below it
            Environment.SetEnvironmentVariable("LABSOFT_CAMERA_FOLDER", root);
        }

        public void Dispose() => Directory.Delete(root, true);

        private void Map(string name, Func<int, int, double> value)
        {
            var values = new double[21, 11];
            for (int u = 0; u < 21; u++)
                for (int w = 0; w < 11; w++)
                    values[u, w] = value(u, w);
            Assert.True(new LuminanceImage(values).SaveAsPF(new CaptureInfo(), Path.Combine(lensFolder, name)));
        }

        /// <summary>The simulated scene's luminance at a camera pixel (the stand-in's SimulatedSensor).</summary>
        private static double Scene(int column, int line)
        {
            double dx = (column - 19.5) / 40, dy = (line - 14.5) / 30;
            return 20 + 2000 * Math.Exp(-(dx * dx + dy * dy) / (2 * 0.15 * 0.15));
        }

        /// <summary>A call that hangs (a child that does not reply) fails the test instead of the run.</summary>
        private static T Within<T>(Func<T> call)
        {
            var task = Task.Run(call);
            Assert.True(task.Wait(TimeSpan.FromSeconds(60)), "no reply from the data processor");
            return task.Result;
        }

        private TTILMDJ1 Connected()
        {
            var dp = new TTILMDJ1();
            dp.CalibrationFolder = root;
            dp.Id = "CamA:Lens25";
            Assert.Equal("CamA:Lens25", dp.Id);
            return dp;
        }

        [Fact]
        public void HelpPrintsTitleVersionAndOptions()
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(TTILMDJ1).Assembly.Location), "SYREREX.DataProcessor.exe");
            var process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" -?") { UseShellExecute = false, RedirectStandardError = true });
            var help = process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(1, process.ExitCode);
            Assert.StartsWith("SYREREX.DataProcessor v1.2.0.0 (SYREREX)", help);
            Assert.Contains("Usage: SYREREX.DataProcessor.exe [Options]", help);
            Assert.Contains("--in=VALUE", help);
            Assert.Contains("--out=VALUE", help);
        }

        [Fact]
        public void PropertiesRoundTrip()
        {
            var dp = new TTILMDJ1();
            Assert.True(dp.ExtensionAvailable);
            dp.CalibrationFolder = root;
            Assert.Equal(root, dp.CalibrationFolder);
            Assert.Equal(new[] { "CamA:Lens25", "CamB:Lens50", "CamB:Lens8" }, dp.GetAvailableIDs().OrderBy(i => i));
            Assert.False(dp.IsConnected);
            dp.Id = "CamA:Lens25";
            Assert.Equal("CamA:Lens25", dp.Id);
            Assert.True(dp.IsConnected);
            dp.SetMargin(1, 2, 3, 4);
            Assert.Equal((1f, 2f, 3f, 4f), (dp.MarginLeft, dp.MarginTop, dp.MarginRight, dp.MarginBottom));
            dp.MarginBottom = 5;
            Assert.Equal(5f, dp.MarginBottom);
            dp.SetMaskedArea(-1.5f, 2.5f);
            Assert.Equal((-1.5f, 2.5f), (dp.MaskedAreaLeft, dp.MaskedAreaRight));
            dp.MaskedAreaRight = 3;
            Assert.Equal(3f, dp.MaskedAreaRight);
            dp.StrayLightFactor = 0.02f;
            Assert.Equal(0.02f, dp.StrayLightFactor);
            // the folder is refused once a camera is selected
            dp.CalibrationFolder = lensFolder;
            Assert.Equal(root, dp.CalibrationFolder);
        }

        [Fact]
        public void GridMeasurementGivesTheSceneAsLID()
        {
            var dp = Connected();
            dp.SetMargin(2, 1, 2, 1);
            dp.SetMaskedArea(0, 0);
            dp.SetGonioRange(-180, 180, -90, 90);
            dp.SetOffsets(0, 0, 0, 0);
            dp.StrayLightFactor = 0.01f;
            float[,] positions = null;
            // usable field -8..8 x -4..4 degrees: two captures, at H 0 and 16, cover -8..24
            Assert.True(dp.Initialize(1, 10, 1, 0, false, -8, 24, 1, -4, 4, 1, true, ref positions));
            Assert.Equal(new float[,] { { 0, 0, 1 }, { 16, 0, 1 } }, positions);
            for (int row = 0; row < positions.GetLength(0); row++)
                Assert.True(dp.GetPicture());

            Assert.True(dp.Stitching(out float average, out float hFov, out float vFov, out float lsuf));
            float[,] lid = null;
            Assert.True(dp.GetLID(ref lid));
            Assert.Equal((33, 9), (lid.GetLength(0), lid.GetLength(1)));
            // each capture shows the whole LID image; the stitcher takes off 1 % of its mean as stray light
            double stray = 0.01 * Enumerable.Range(0, 21 * 11).Average(c => Scene(c / 11 + 9, c % 11 + 9));
            Assert.Equal(Scene(19, 14) - stray, lid[8, 4], 1.0);   // h 0, v 0: centre of the first capture
            Assert.Equal(Scene(19, 14) - stray, lid[24, 4], 1.0);  // h 16: centre of the second
            Assert.Equal(Scene(11, 10) - stray, lid[0, 0], 0.5);   // h -8, v -4: corner of the first
            Assert.Equal(Scene(22, 18) - stray, lid[27, 8], 0.5);  // h 19, v 4: pixel 19 + 3
            Assert.Equal((32f, 8f), (hFov, vFov));
            Assert.Equal(lid.Cast<float>().Average(), average, 0.1);
            Assert.Equal(lid.Cast<float>().Min() / average, lsuf, 4);

            // the grid is scaled so that its minimum and maximum become the photometer's values
            Assert.True(dp.PhotometerCorrection(100, 1000));
            Assert.True(dp.GetLID(ref lid));
            Assert.Equal(100, lid.Cast<float>().Min(), 2);
            Assert.Equal(1000, lid.Cast<float>().Max(), 2);
            Assert.Equal(1000, lid[8, 4], 2);
        }

        [Fact]
        public void CaptureHighDynSavesPFOrReportsTheFailure()
        {
            var dp = Connected();
            var file = Path.Combine(root, "capture.pf");
            Assert.Equal(0, dp.CaptureColorHighDyn(file, 0.01));
            var image = PF.GetLuminanceImage(file).LuminanceImage;
            Assert.Equal((40, 30), (image.Width, image.Height));
            Assert.Equal(Scene(19, 14), image[19, 14][0], 1.0);
            Assert.Equal(Scene(0, 0), image[0, 0][0], 0.1);

            // the camera refuses a capture of no pictures
            Assert.Equal(-3, dp.CaptureColorHighDyn(file, 0.01, 3, 0));
            Assert.Equal(-4, dp.CaptureColorHighDyn(Path.Combine(root, "missing", "capture.pf"), 0.01));
            // the selected lens's folder is gone: the camera can't be connected
            dp.Id = "CamB:Lens8";
            Assert.Equal("CamB:Lens8", dp.Id);
            Directory.Delete(Path.Combine(root, "CamB", "Lens8"), true);
            Assert.Equal(-2, dp.CaptureColorHighDyn(file, 0.01));
        }

        [Fact]
        public void CaptureHighDynWithoutAKnownCameraReportsIt()
        {
            var dp = new TTILMDJ1();
            var file = Path.Combine(root, "nocamera.pf");
            Assert.Equal(-2, Within(() => dp.CaptureColorHighDyn(file, 0.01)));
            dp.Id = "NoCam:L12";
            Assert.Equal(-2, Within(() => dp.CaptureColorHighDyn(file, 0.01)));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void StepsWithoutCameraOrGridStillReply()
        {
            var dp = new TTILMDJ1();
            float[,] lid = null;
            Assert.False(Within(() => dp.Stitching(out _, out _, out _, out _)));
            Assert.False(Within(() => dp.GetLID(ref lid)));
            Assert.Null(lid);
            Assert.True(Within(() => dp.GetPicture()));
            dp.Id = "CamA";    // not <CamID:LensID>
            Assert.Equal("", dp.Id);
            float[,] positions = new float[1, 3];
            Assert.False(Within(() => dp.Initialize(1, 10, 1, 0, false, -8, 24, 1, -4, 4, 1, true, ref positions)));
            Assert.Null(positions);

            // after Initialize but before Stitching there is no grid yet
            dp.CalibrationFolder = root;
            dp.Id = "CamA:Lens25";
            Assert.True(Within(() => dp.Initialize(1, 10, 1, 0, false, -8, 24, 1, -4, 4, 1, true, ref positions)));
            Assert.NotNull(positions);
            Assert.False(Within(() => dp.GetLID(ref lid)));
            Assert.Null(lid);
        }
    }
}
