/*
 * Drives the camera wrapper against a simulated camera server. Each test uses a calibration folder
 * tree built afresh under a unique temporary root. The constructor writes the ini files and LID
 * maps for one lens of CamA, creates two empty lens folders for CamB and points an environment
 * variable at the root. Dispose deletes the tree again. Most tests discover CamA, connect and wait
 * for initialisation, then capture or change settings and check what the camera and its last
 * capture info report.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using ELVIFEN.SellaRix.LabSoftWrapper;
using Xunit;

namespace ELVIFEN.SellaRix.Tests
{
    /// <summary>
    /// The camera jobs on the simulated camera (stubs/LabSoftAxServer: 1000 cd/m² fill its sensor in 1 ms; the scene is
    /// a spot of about 2000 cd/m² at pixel (19, 14) on 20 cd/m²). One class, as all cameras share the one server.
    /// </summary>
    public class LabSoftCameraTests : IDisposable
    {
        /// <summary>
        /// The root is unique per test, because xUnit makes a new instance for every test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "calibration" + Guid.NewGuid().ToString("N"));
        private readonly string lensFolder;

        public LabSoftCameraTests()
        {
            lensFolder = Path.Combine(root, "CamA", "Lens25");
            Directory.CreateDirectory(lensFolder);
            Directory.CreateDirectory(Path.Combine(root, "CamB", "Lens8"));
            Directory.CreateDirectory(Path.Combine(root, "CamB", "Lens50"));
            // These files use commas as decimal marks, so CurrentTime 0,002 is read as an
            // integration time of 0.002 s and AngleX 40,5 ° as 40.5.
            Ini("CaptureDialog.ini", "[CaptureDialog]", "PicCount=2", "CurrentTime=0,002", "FacScanTime=3", "Automatic=0", "UseSmear=1");
            // A data size of 0..39 by 0..29 gives a 40 by 30 image.
            Ini("luminance.ini", "[DataSize]", "Left=0", "Top=0", "Right=39", "Bottom=29");
            Ini("objectiv.ini", "[Objectiv]", "Typ=TV", "No=4711", "Apertur=4", "AngleX=40,5 °");
            Ini("Greyfilter.ini", "[GreyFactor]", "Size=1", "[GreyFactor/1]", "Name=ND1", "Transmission=0,1");
            // The comment line and the lower-case optycentre key are expected to be read as well,
            // giving the optical centre (19.5, 14.5).
            Ini("geo.ini", "; optics", "[CoordRefList]", "OptXCentre=19.5", "optycentre=14.5");
            // LID grid of 21 x 11 cells over -10..10 x -5..5; cell (u, v) shows camera pixel (u + 9, v + 9)
            Map("x.pf", (u, v) => u + 9);
            Map("y.pf", (u, v) => v + 9);
            // The weights are 1 for luminance and 0.5 for intensity, so intensity comes out at
            // half the luminance.
            Map("l.pf", (u, v) => 1);
            Map("i.pf", (u, v) => 0.5);
            // A scale of 1 with offsets -10 and -5 puts cell (0, 0) at (-10, -5). Cell (10, 5)
            // therefore sits at (0, 0) and shows pixel (19, 14), the spot.
            Ini("lid2.ini", "[Lvk]", "Count=2", "[Lvk/0]", "Name=L", "XPic=x.pf", "YPic=y.pf", "Weight=l.pf", "[Lvk/1]", "Name=I", "XPic=x.pf", "YPic=y.pf", "Weight=i.pf",
                "[Lvk/LVK]", "dSkalierungX=1", "dSkalierungY=1", "dOffsetX=-10", "dOffsetY=-5");
            Environment.SetEnvironmentVariable("LABSOFT_CAMERA_FOLDER", root);
        }

        private void Ini(string name, params string[] lines) => File.WriteAllLines(Path.Combine(lensFolder, name), lines);

        private void Map(string name, Func<int, int, double> value)
        {
            var values = new double[21, 11];
            for (int u = 0; u < 21; u++)
                for (int v = 0; v < 11; v++)
                    values[u, v] = value(u, v);
            // The maps are written as PF files with an empty capture info.
            Assert.True(new LuminanceImage(values).SaveAsPF(new CaptureInfo(), Path.Combine(lensFolder, name)));
        }

        private static LabSoftCamera Initialised(LabSoftCamera camera)
        {
            // Initialisation goes on after Connect returns, and polling every 10 ms for up to 1000
            // rounds gives it about 10 s.
            Assert.True(camera.Connect());
            for (int i = 0; i < 1000 && !camera.Initialized; i++) Thread.Sleep(10);
            Assert.True(camera.Initialized);
            return camera;
        }

        /// <summary>
        /// CamA has one lens folder, Lens25.
        /// </summary>
        private LabSoftCamera Connected() => Initialised(LabSoftCamera.GetAvailableCameras(root).Single(c => c.CameraName == "CamA").LensFolders[0].GetLabsoftCamera());

        /// <summary>
        /// This runs after each test and removes the whole tree.
        /// </summary>
        public void Dispose() => Directory.Delete(root, true);

        [Fact]
        public void DiscoversCamerasAndLenses()
        {
            var cameras = LabSoftCamera.GetAvailableCameras(root);
            Assert.Equal(new[] { "CamA", "CamB" }, cameras.Select(c => c.CameraName).OrderBy(n => n));
            Assert.Equal(new[] { "CamB | Lens50", "CamB | Lens8" }, cameras.Single(c => c.CameraName == "CamB").LensFolders.Select(l => l.ToString()).OrderBy(n => n));
            // the same folder again is not rescanned
            Assert.Same(cameras, LabSoftCamera.GetAvailableCameras(root));
            // Passing true forces a fresh scan and a new result.
            Assert.NotSame(cameras, LabSoftCamera.GetAvailableCameras(root, true));
        }

        [Fact]
        public void ConnectsAndInitialisesFromTheLensFolder()
        {
            var camera = Connected();
            Assert.Equal(("CamA", "Lens25"), (camera.CameraName, camera.LensName));
            Assert.Equal((40, 30), (camera.CameraImageWidth, camera.CameraImageHeight));
            Assert.Equal(0.002, camera.IntegrationTime, 9);
            Assert.Equal(2, camera.MultiPicCount);
            Assert.Equal(10, camera.SmearImageCount);
            Assert.Equal("VL", camera.ColorFilters[camera.CurrentColorFilterPosition].Name);
            Assert.Equal(0.1, camera.DensityFilters.Single(f => f.Name == "ND1").Transmission);
            Assert.Equal(("TV", 40.5), (camera.Lens.Type, camera.Lens.AngleX));
            Assert.Equal(new[] { 19.5, 14.5 }, camera.OpticalCenter);
            Assert.True(camera.SupportsLIDConversion);
            // by names, as the data processor connects: the server looks below its camera folder
            var byname = Initialised(new LabSoftCamera("CamA", "Lens25"));
            Assert.Equal(lensFolder, byname.Path);
        }

        [Fact]
        public void ReadsTheLIDFileOfACameraWithoutFilterWheel()
        {
            var camera = LabSoftCamera.GetAvailableCameras(root).Single(c => c.CameraName == "CamA").LensFolders[0].GetLabsoftCamera();
            // the simulated camera has a wheel: this one answers as if none were fitted
            typeof(LabSoftCamera).GetField("_colorfilterwheelavailable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(camera, false);
            Initialised(camera);
            Assert.Equal("VL", camera.ColorFilters.Single().Name);
            Assert.True(camera.SupportsLIDConversion);
            Assert.Equal((-10.0, 10.0), (camera.LID_XFrom, camera.LID_XTo));
        }

        [Fact]
        public void CapturesSingleMultiAndHighDyn()
        {
            var camera = Connected();
            // At 1 ms, the 1000 cd/m² that fill the sensor cap the 2000 cd/m² spot at 1000, and
            // the load is 100 %.
            Assert.True(camera.CaptureSinglePic(0.001));
            Assert.Equal(1000, camera.LuminanceImage.Max, 1.0);
            Assert.Equal((CaptureTypes.SinglePic, 100.0), (camera.LastCaptureInfo.CaptureType, camera.LastCaptureInfo.MaxLoad));
            // At 0.2 ms the spot loads the sensor to 2000 * 0.0002 / (1000 * 0.001) = 40 %. That
            // is below saturation, so the true 2000 and the background of 20 are measured.
            Assert.True(camera.CaptureMultiPic(0.0002, 4));
            Assert.Equal(2000, camera.LuminanceImage.Max, 5.0);
            Assert.Equal(20, camera.LuminanceImage.Min, 1.0);
            Assert.Equal((CaptureTypes.MultiPic, 4), (camera.LastCaptureInfo.CaptureType, camera.LastCaptureInfo.MultiPicCount));
            Assert.True(camera.CaptureHighDyn(0.01));
            Assert.Equal(2000, camera.LuminanceImage.Max, 2.0);
            Assert.Equal(0, camera.LastCaptureInfo.OverdrivePercentage);
            // At the shortest time, 0.01 / 27 ≈ 0.37 ms, the spot loads the sensor to about 74 %,
            // so nothing is overdriven.
            Assert.Equal(0.01 / 27, camera.LastCaptureInfo.MinIntegrationTime, 7);
            // a camera that is not connected captures nothing, and says so
            var unconnected = new LabSoftCamera(lensFolder);
            Assert.Equal((false, false, false), (unconnected.CaptureSinglePic(0.001), unconnected.CaptureMultiPic(0.001, 2), unconnected.CaptureHighDyn(0.01)));
        }

        [Fact]
        public async Task CapturesAsyncColourAndAutoscan()
        {
            var camera = Connected();
            var colour = await camera.CaptureColorHighDynAsync(0.01);
            Assert.True(camera.LastCaptureColor);
            var rgb = colour[19, 14];
            // Weighting the spot's three channels with the CIE RGB luminance row, 1, 4.5907 and
            // 0.0601, gives back its 2000 cd/m².
            Assert.Equal(2000, rgb[0] + 4.5907 * rgb[1] + 0.0601 * rgb[2], 5.0);
            // With a time of 0 the capture chooses its own time, which is expected to put the peak
            // load near 80 %.
            var autoscanned = await camera.CaptureSinglePicAsync(0);
            Assert.Equal(2000, autoscanned.Max, 5.0);
            Assert.InRange(camera.LastCaptureInfo.MaxLoad, 79, 81);
        }

        [Fact]
        public void SettingsReachTheCamera()
        {
            var camera = Connected();
            camera.ModulationFrequency = 1000;
            camera.IntegrationTime = 0.0026;
            // With 1000 Hz modulation one period is 1 ms, and 0.0026 reads back as 0.003, which is
            // three whole periods.
            Assert.Equal(0.003, camera.IntegrationTime, 9);
            camera.SmearImageCount = 5;
            camera.CurrentColorFilterPosition = camera.ColorFilters.Single(f => f.Name == "Glas").Position;
            // This selects ND1, which the capture info then records as the grey filter.
            camera.DensityFilters[0].IsSelected = true;
            camera.OverdriveRegion = new RectangleRegion(2, 3, 30, 20);
            var region = camera.OverdriveRegion;
            Assert.Equal((2.0, 3.0, 30.0, 20.0), (region.Left, region.Top, region.Right, region.Bottom));
            Assert.True(camera.CaptureSinglePic(0.00123));
            var info = camera.LastCaptureInfo;
            // Asked for 0.00123 s, the capture records 0.001 s as its maximum integration time.
            Assert.Equal(("Glas", "ND1", 10, 0.001), (info.ColorFilter, info.GreyFilter, info.SmearImageCount, info.MaxIntegrationTime));
            // the grey filter takes 90 % off the load, not off the luminance
            Assert.InRange(info.MaxLoad, 50, 70);
            Assert.Equal(0, info.OverdrivePercentage);
        }

        [Fact]
        public void TriggerAndDarkeningSettingsKeepTheValueSet()
        {
            // each is set on a new camera, which has not yet read the trigger or darkening state
            var camera = Initialised(new LabSoftCamera(lensFolder));
            camera.TriggerTimeout = 5;
            Assert.Equal(5, camera.TriggerTimeout);
            camera = Initialised(new LabSoftCamera(lensFolder));
            camera.MonitorSwitchOff = true;
            Assert.True(camera.MonitorSwitchOff);
            camera = Initialised(new LabSoftCamera(lensFolder));
            camera.DarkeningTimeout = 7;
            Assert.Equal(7, camera.DarkeningTimeout);
            camera = Initialised(new LabSoftCamera(lensFolder));
            camera.Trigger = true;
            Assert.True(camera.Trigger);
            camera = Initialised(new LabSoftCamera(lensFolder));
            camera.Darkening = true;
            Assert.True(camera.Darkening);
            camera = Initialised(new LabSoftCamera(lensFolder));
            // Each value was set through a different camera object, yet a fresh camera reads all
            // five back.
            Assert.Equal((true, 5.0, true, true, 7.0), (camera.Trigger, camera.TriggerTimeout, camera.Darkening, camera.MonitorSwitchOff, camera.DarkeningTimeout));
        }

        [Fact]
        public void ConvertsToLIDAndSavesTheLastImageAsPF()
        {
            var camera = Connected();
            Assert.True(camera.CaptureHighDyn(0.01));
            var luminance = camera.ConvertAndGetLIDLuminanceImage(LIDResultUnit.Luminance);
            Assert.Equal((21, 11), (luminance.Width, luminance.Height));
            Assert.Equal((-10.0, 10.0, -5.0, 5.0), (luminance.HorizontalFrom, luminance.HorizontalTo, luminance.VerticalFrom, luminance.VerticalTo));
            // The maps send cell (10, 5) to pixel (19, 14), so the LID image holds the camera
            // value there.
            Assert.Equal(camera.LuminanceImage[19, 14][0], luminance[10, 5][0], 3);
            var intensity = camera.ConvertAndGetLIDLuminanceImage(LIDResultUnit.LuminousIntensity);
            // Intensity uses the 0.5 weight map in place of the luminance map's 1.
            Assert.Equal(0.5 * luminance[10, 5][0], intensity[10, 5][0], 3);

            var file = Path.Combine(root, "last.pf");
            Assert.True(camera.SaveLastImageAsPF(file));
            // The saved PF holds the full 40 by 30 camera image, not the LID grid.
            var back = PF.GetLuminanceImage(file).LuminanceImage;
            Assert.Equal((40, 30), (back.Width, back.Height));
            Assert.Equal(camera.LuminanceImage[19, 14][0], back[19, 14][0], 2);
        }

        [Fact]
        public async Task FailedCapturesReportFailureAtOnce()
        {
            var camera = Connected();
            var watch = Stopwatch.StartNew();
            // the camera refuses a multi-picture capture of no pictures
            Assert.Null(await camera.CaptureMultiPicAsync(0.001, 0));
            // The refusal must come back within 30 s.
            Assert.InRange(watch.Elapsed.TotalSeconds, 0, 30);
            // The camera still grabs after the refused capture.
            Assert.True(camera.Grab());
            // a failed camera change leaves the server without a camera
            Assert.False(new LabSoftCamera(Path.Combine(root, "CamX", "None")).Connect());
            Assert.False(camera.Grab());
        }
    }
}
