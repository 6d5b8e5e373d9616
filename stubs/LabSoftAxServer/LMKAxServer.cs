// Stands in for the camera program's ActiveX server (dispatch interface lmk4Lib.ILMKAxServer, members by DispId), which needs the
// vendor's program and a camera. It runs one simulated camera (SimulatedSensor) with the lens folder's calibration
// files: the members the wrapper (005 LabSoftWrapper) calls do their work, but for the last six, which return NotDone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.SellaRix.LabSoftWrapper;

namespace LabSoftAxServer
{
    [ComVisible(true)]
    [ProgId("LabSoftAxServer.LMKAxServer")]
    public class LMKAxServer
    {
        /// <summary>E_NOTIMPL: the member is not done by this stand-in.</summary>
        public const int NotDone = unchecked((int)0x80004001);
        /// <summary>E_FAIL, with the reason kept for iGetErrorInformation.</summary>
        public const int Failed = unchecked((int)0x80004005);
        /// <summary>Camera folder iSetNewCamera2 looks in (camera\lens below it); the program's own folder by default.</summary>
        public const string CameraFolderVariable = "LABSOFT_CAMERA_FOLDER";

        private class Image
        {
            public double[] Values;
            public int Columns, Lines, Dimensions;
            public double ScaleX = 1, OffsetX, ScaleY = 1, OffsetY;
            public string[] Units = { "X", "pixel", "Y", "pixel", "pixel²" };
            public string[] ParameterNames = new string[0], ParameterValues = new string[0];
        }

        private string error = "";
        private string lensPath = "";
        private SimulatedSensor sensor;
        private double time = 0.01, maxCameraTime = 15, modulationFrequency, darkeningTimeout, triggerTimeout;
        private int filter, smear, autoscan, scatteredLight, triggerMode, suppressProgress, suppressOverflow, darkening = 2, monitorOff;
        private int focusFactor, aperture = 4;
        private double focus = 100;
        private int[] overdriveRegion = new int[5], focusParameters = new int[5];
        private string[] greyFilterNames = new string[0], focusFactorNames = { "1" };
        private double[] greyFilterTransmissions = new double[0];
        private bool[] greyFilterSelected = new bool[0];
        private Image luminanceResult, colorResult;
        private double[] lastDigits;
        private readonly List<Image> images = new List<Image>();
        private object[] lastInfo;
        private Profile lid;

        private int Fail(string message)
        {
            error = message;
            return Failed;
        }

        private static double Number(string text)
        {
            double.TryParse((text ?? "").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double value);
            return value;
        }

        private static string Text(double value) => value.ToString(CultureInfo.InvariantCulture);

        private double Realize(double wished)
        {
            double t = Math.Max(SimulatedSensor.MinTime, Math.Min(maxCameraTime, wished));
            // with modulated light the exposure is a whole number of periods
            return modulationFrequency > 0 ? Math.Max(1, Math.Round(t * modulationFrequency)) / modulationFrequency : t;
        }

        private double GreyTransmission => greyFilterTransmissions.Where((t, i) => greyFilterSelected[i]).Aggregate(1.0, (a, b) => a * b);

        [DispId(1)] public int iOpen() { return 0; }

        [DispId(44)] public int iSetNewCamera(string p__qPathToLens)
        {
            sensor = null;
            if (!File.Exists(Path.Combine(p__qPathToLens, "luminance.ini"))) return Fail($"no calibration folder {p__qPathToLens}");
            lensPath = new DirectoryInfo(p__qPathToLens).FullName;
            var profile = new Profile(Path.Combine(lensPath, "luminance.ini"));
            int left = (int)Number(profile.ReadValue("DataSize", "Left", "0"));
            int top = (int)Number(profile.ReadValue("DataSize", "Top", "0"));
            int right = (int)Number(profile.ReadValue("DataSize", "Right", "79"));
            int bottom = (int)Number(profile.ReadValue("DataSize", "Bottom", "59"));
            sensor = new SimulatedSensor(right - left + 1, bottom - top + 1);
            greyFilterNames = ReadFactorNames(Path.Combine(lensPath, "Greyfilter.ini"), out greyFilterTransmissions) ?? new string[0];
            greyFilterSelected = new bool[greyFilterNames.Length];
            focusFactorNames = ReadFactorNames(Path.Combine(lensPath, "FocusFactor.ini"), out _) ?? new[] { "1" };
            filter = Array.IndexOf(SimulatedSensor.WheelFilters, "VL");
            modulationFrequency = 0;
            smear = autoscan = 0;
            luminanceResult = colorResult = null;
            images.Clear();
            return 0;
        }

        private static string[] ReadFactorNames(string inifile, out double[] transmissions)
        {
            transmissions = new double[0];
            if (!File.Exists(inifile)) return null;
            var profile = new Profile(inifile);
            int count = (int)Number(profile.ReadValue("GreyFactor", "Size", "0"));
            transmissions = Enumerable.Range(1, count).Select(i => Number(profile.ReadValue($"GreyFactor/{i}", "Transmission", "1"))).ToArray();
            return Enumerable.Range(1, count).Select(i => profile.ReadValue($"GreyFactor/{i}", "Name", i.ToString())).ToArray();
        }

        [DispId(103)] public int iSetNewCamera2(string p__qNameCamera, string p__qNameLens)
        {
            var root = Environment.GetEnvironmentVariable(CameraFolderVariable) ?? AppDomain.CurrentDomain.BaseDirectory;
            return iSetNewCamera(Path.Combine(root, p__qNameCamera, p__qNameLens));
        }

        [DispId(259)] public int iGetCameraLensPath(ref string p__qrCameraLensPath)
        {
            p__qrCameraLensPath = lensPath;
            return sensor == null ? Fail("no camera selected") : 0;
        }

        [DispId(55)] public int iGetErrorInformation(ref string p__rErrorInformation)
        {
            p__rErrorInformation = error;
            return 0;
        }

        [DispId(416)] public int iCamera_Firmware(ref int p_fpga, ref int p_firmware, ref int p_build, ref int p_lens)
        {
            p_fpga = 1; p_firmware = 1; p_build = 1; p_lens = 1;
            return 0;
        }

        #region exposure settings
        [DispId(4)] public int iGetIntegrationTime(ref double p__drCurrentTime, ref double p__drPreviousTime, ref double p__drNextTime, ref double p__drMinTime, ref double p__drMaxTime)
        {
            p__drCurrentTime = time;
            p__drPreviousTime = Realize(time / 2);
            p__drNextTime = Realize(time * 2);
            p__drMinTime = SimulatedSensor.MinTime;
            p__drMaxTime = maxCameraTime;
            return 0;
        }

        [DispId(5)] public int iSetIntegrationTime(double p__dWishedTime, ref double p__drRealizedTime)
        {
            p__drRealizedTime = time = Realize(p__dWishedTime);
            return 0;
        }

        [DispId(194)] public int iGetMaxCameraTime(ref double p__drMaxCameraTime) { p__drMaxCameraTime = maxCameraTime; return 0; }
        [DispId(195)] public int iSetMaxCameraTime(double p__dMaxCameraTime)
        {
            if (p__dMaxCameraTime < SimulatedSensor.MinTime) return Fail("maximum time below the camera's minimum");
            maxCameraTime = p__dMaxCameraTime;
            return 0;
        }

        [DispId(82)] public int iSetModulationFrequency(double p__dModFrequency)
        {
            if (p__dModFrequency < 0) return Fail("negative modulation frequency");
            modulationFrequency = p__dModFrequency;
            return 0;
        }
        [DispId(83)] public int iGetModulationFrequency(ref double p__drModFrequency) { p__drModFrequency = modulationFrequency; return 0; }
        [DispId(80)] public int iSetSmear(int p__iSmear) { smear = Math.Max(0, p__iSmear); return 0; }
        [DispId(81)] public int iGetSmear(ref int p__irSmear) { p__irSmear = smear; return 0; }
        [DispId(84)] public int iSetAutoscan(int p__iAutoscan) { autoscan = p__iAutoscan; return 0; }
        [DispId(85)] public int iGetAutoscan(ref int p__irAutoscan) { p__irAutoscan = autoscan; return 0; }
        [DispId(86)] public int iSetScatteredLight(int p__iScatteredLight) { scatteredLight = p__iScatteredLight; return 0; }
        [DispId(87)] public int iGetScatteredLight(ref int p__irScatteredLight) { p__irScatteredLight = scatteredLight; return 0; }
        [DispId(88)] public int iSetTriggerMode(int p__iTriggerMode, double p__dTimeout) { triggerMode = p__iTriggerMode; triggerTimeout = p__dTimeout; return 0; }
        [DispId(89)] public int iGetTriggerMode(ref int p__irTriggerMode, ref double p__drTimeout) { p__irTriggerMode = triggerMode; p__drTimeout = triggerTimeout; return 0; }
        [DispId(157)] public int iSetSuppressProgressDialog(int p__iSuppress) { suppressProgress = p__iSuppress; return 0; }
        [DispId(158)] public int iGetSuppressProgressDialog(ref int p__irSuppress) { p__irSuppress = suppressProgress; return 0; }
        [DispId(159)] public int iSetSuppressOverflow(int p__iSuppress) { suppressOverflow = p__iSuppress; return 0; }
        [DispId(160)] public int iGetSuppressOverflow(ref int p__irSuppress) { p__irSuppress = suppressOverflow; return 0; }
        [DispId(161)] public int iSetDarkening(int p__iDarkening, int p__iSwitchMonitorOff, double p__dTimeout) { darkening = p__iDarkening; monitorOff = p__iSwitchMonitorOff; darkeningTimeout = p__dTimeout; return 0; }
        [DispId(162)] public int iGetDarkening(ref int p__iDarkening, ref int p__iSwitchMonitorOff, ref double p__dTimeout) { p__iDarkening = darkening; p__iSwitchMonitorOff = monitorOff; p__dTimeout = darkeningTimeout; return 0; }

        [DispId(79)] public int iLoadCaptureParameterSet(string p__qParameterSet)
        {
            var file = Path.Combine(lensPath, p__qParameterSet + ".ini");
            if (!File.Exists(file)) return Fail($"no parameter set {p__qParameterSet}");
            var profile = new Profile(file);
            time = Realize(Number(profile.ReadValue("CaptureDialog", "CurrentTime", Text(time))));
            autoscan = (int)Number(profile.ReadValue("CaptureDialog", "Automatic", autoscan.ToString()));
            return 0;
        }
        #endregion

        #region filters
        [DispId(13)] public int iGetFilterWheel(ref int p__irCurrentFilter, ref string p__srCurrentFilter)
        {
            p__irCurrentFilter = filter;
            p__srCurrentFilter = SimulatedSensor.WheelFilters[filter];
            return 0;
        }

        [DispId(14)] public int iSetFilterWheel(int p__iCurrentFilter)
        {
            if (p__iCurrentFilter < 0 || p__iCurrentFilter >= SimulatedSensor.WheelFilters.Length) return Fail($"no filter position {p__iCurrentFilter}");
            filter = p__iCurrentFilter;
            return 0;
        }

        [DispId(125)] public int iGetGreyFilterList(ref Array p__qList, ref Array p__qSelected)
        {
            p__qList = greyFilterNames.ToArray();
            p__qSelected = greyFilterSelected.Select(s => s ? "1" : "0").ToArray();
            return 0;
        }

        [DispId(191)] public int iSetGreyFilterList(ref Array p__qSelected)
        {
            if (p__qSelected.Length != greyFilterNames.Length) return Fail("grey filter list has another length");
            greyFilterSelected = p__qSelected.Cast<string>().Select(s => Number(s) > 0).ToArray();
            return 0;
        }

        [DispId(123)] public int iGetFocusFactorList(ref Array p__qList, ref int p__iSelect)
        {
            p__qList = focusFactorNames.ToArray();
            p__iSelect = focusFactor;
            return 0;
        }

        [DispId(124)] public int iSetFocusFactor(int p__iIndex)
        {
            if (p__iIndex < 0 || p__iIndex >= focusFactorNames.Length) return Fail($"no focus factor {p__iIndex}");
            focusFactor = p__iIndex;
            return 0;
        }
        #endregion

        #region captures
        [DispId(6)] public int iAutoScanTime()
        {
            if (sensor == null) return Fail("no camera selected");
            time = Realize(sensor.AutoScanTime(filter, GreyTransmission, maxCameraTime));
            return 0;
        }

        [DispId(147)] public int iColorAutoScanTime(ref Array p__qslExposureTimes)
        {
            if (sensor == null) return Fail("no camera selected");
            var times = p__qslExposureTimes.Cast<string>().ToArray();
            for (int c = 0; c < Math.Min(4, times.Length); c++)
            {
                time = Realize(sensor.AutoScanTime(c, GreyTransmission, maxCameraTime));
                times[c] = Text(time);
            }
            p__qslExposureTimes = times;
            return 0;
        }

        [DispId(7)] public int iGrab() { return CaptureLuminance(0, time, 1, 1, false); }
        [DispId(77)] public int iSinglePic2(double p__dExposureTime) { return CaptureLuminance(1, p__dExposureTime, 1, 1, false); }
        [DispId(78)] public int iMultiPic2(double p__dExposureTime, int p__iCountPic) { return CaptureLuminance(2, p__dExposureTime, 1, p__iCountPic, false); }
        [DispId(192)] public int iHighDynPic3(double p__dExposureTime, double p__dStartRatio, double p__dFactor, int p__iCountPic)
        {
            return CaptureLuminance(3, p__dExposureTime * p__dStartRatio, p__dFactor, p__iCountPic, true);
        }

        [DispId(76)] public int iColorHighDynPic2(double p__dMaxTime, double p__dMinTime, double p__dFactor, int p__iCountPic)
        {
            return CaptureColor(4, Enumerable.Repeat(p__dMaxTime, 4).ToArray(), p__dMinTime, p__dFactor, p__iCountPic, true);
        }

        [DispId(149)] public int iColorCaptureHighDyn(ref Array p__qslExposureTimes, double p__dStartRatio, double p__dFactor, int p__iCountPic)
        {
            var times = p__qslExposureTimes.Cast<string>().Select(t => Number(t) * p__dStartRatio).ToArray();
            return CaptureColor(4, times, 0, p__dFactor, p__iCountPic, true);
        }

        [DispId(148)] public int iColorCaptureMultiPic(ref Array p__qslExposureTimes, int p__iCountPic)
        {
            return CaptureColor(8, p__qslExposureTimes.Cast<string>().Select(Number).ToArray(), 0, 1, p__iCountPic, false);
        }

        private int CaptureLuminance(int algorithm, double starttime, double factor, int count, bool highdyn)
        {
            if (sensor == null) return Fail("no camera selected");
            if (count < 1) return Fail("picture count below 1");
            var values = sensor.Capture(filter, Realize(starttime), factor, 0, GreyTransmission, highdyn, out lastDigits, out double endtime, out int exposures);
            luminanceResult = NewResult(values, 1);
            colorResult = null;
            SetLastInfo(algorithm, SimulatedSensor.WheelFilters[filter], exposures * count, Realize(starttime), endtime, lastDigits);
            return 0;
        }

        private int CaptureColor(int algorithm, double[] starttimes, double mintime, double factor, int count, bool highdyn)
        {
            if (sensor == null) return Fail("no camera selected");
            if (count < 1 || starttimes.Length < 4) return Fail("picture count below 1 or fewer than 4 exposure times");
            var channels = new double[4][];
            var digits = new double[sensor.Columns * sensor.Lines];
            int exposures = 0;
            double endtime = double.MaxValue;
            for (int c = 0; c < 4; c++)
            {
                channels[c] = sensor.Capture(c, Realize(starttimes[c]), factor, mintime, GreyTransmission, highdyn, out double[] d, out double end, out int n);
                exposures += n;
                endtime = Math.Min(endtime, end);
                for (int p = 0; p < digits.Length; p++) digits[p] = Math.Max(digits[p], d[p]);
            }
            lastDigits = digits;
            // CIE RGB from X = X1 + X2, Y, Z (inverse of the CIE RGB to XYZ matrix); channels R, G, B
            double[,] toRGB = { { 0.41846, -0.15866, -0.08283 }, { -0.09117, 0.25243, 0.01571 }, { 0.00092, -0.00255, 0.17860 } };
            var rgb = new double[digits.Length * 3];
            for (int p = 0; p < digits.Length; p++)
            {
                double[] xyz = { channels[0][p] + channels[1][p], channels[3][p], channels[2][p] };
                for (int k = 0; k < 3; k++) rgb[3 * p + k] = toRGB[k, 0] * xyz[0] + toRGB[k, 1] * xyz[1] + toRGB[k, 2] * xyz[2];
            }
            luminanceResult = NewResult(channels[3], 1);
            colorResult = NewResult(rgb, 3);
            SetLastInfo(algorithm, string.Join(" ", SimulatedSensor.WheelFilters.Take(4)), exposures * count, starttimes.Take(4).Max(), endtime, digits);
            return 0;
        }

        private Image NewResult(double[] values, int dimensions)
        {
            return new Image() { Values = values, Columns = sensor.Columns, Lines = sensor.Lines, Dimensions = dimensions };
        }

        private void SetLastInfo(int algorithm, string colorfilter, int pictures, double maxtime, double mintime, double[] digits)
        {
            double overflow = 100.0 * digits.Count(d => d >= SimulatedSensor.FullScale) / digits.Length;
            double maxload = 100.0 * digits.Max() / SimulatedSensor.FullScale;
            string greyfilter = string.Join(" ", greyFilterNames.Where((n, i) => greyFilterSelected[i]));
            lastInfo = new object[] { 1, algorithm, greyfilter, colorfilter, pictures, maxtime, mintime, overflow, maxload, DateTime.Now.ToOADate(), smear, modulationFrequency };
            var names = new[] { "Success", "CaptureType", "GreyFilter", "ColorFilter", "MultiPicCount", "MaxIntegrationTime", "MinIntegrationTime", "OverdrivePercentage", "MaxLoad", "CaptureTime", "SmearImageCount", "ModulationFrequency" };
            var values = lastInfo.Select(v => v is double d ? Text(d) : v.ToString()).ToArray();
            foreach (var image in new[] { luminanceResult, colorResult }.Where(i => i != null))
            {
                image.ParameterNames = names;
                image.ParameterValues = values;
            }
        }

        [DispId(12)] public int iCaptureGetLastInfo(ref int p__irSuccess, ref int p__irAlgorithm, ref string p__qrGreyFilter, ref string p__qrColorFilter, ref int p__ulpPicCount, ref double p__drMaxTime, ref double p__drMintTime, ref double p__drOverflow, ref double p__drMaxLoad, ref double p__drCaptureTime, ref int p__irSmear, ref double p__drFrequency)
        {
            if (lastInfo == null) return Fail("nothing captured yet");
            p__irSuccess = (int)lastInfo[0];
            p__irAlgorithm = (int)lastInfo[1];
            p__qrGreyFilter = (string)lastInfo[2];
            p__qrColorFilter = (string)lastInfo[3];
            p__ulpPicCount = (int)lastInfo[4];
            p__drMaxTime = (double)lastInfo[5];
            p__drMintTime = (double)lastInfo[6];
            p__drOverflow = (double)lastInfo[7];
            p__drMaxLoad = (double)lastInfo[8];
            p__drCaptureTime = (double)lastInfo[9];
            p__irSmear = (int)lastInfo[10];
            p__drFrequency = (double)lastInfo[11];
            return 0;
        }

        [DispId(151)] public int iCamera_SetOverdriveRegion(int p__iUseRegion, int p__iTop, int p__iBottom, int p__iLeft, int p__iRight)
        {
            overdriveRegion = new[] { p__iUseRegion, p__iTop, p__iBottom, p__iLeft, p__iRight };
            return 0;
        }

        [DispId(152)] public int iCamera_GetOverdriveRegion(ref int p__irUseRegion, ref int p__irTop, ref int p__irBottom, ref int p__irLeft, ref int p__irRight)
        {
            p__irUseRegion = overdriveRegion[0]; p__irTop = overdriveRegion[1]; p__irBottom = overdriveRegion[2]; p__irLeft = overdriveRegion[3]; p__irRight = overdriveRegion[4];
            return 0;
        }

        private IEnumerable<int> Region(int top, int left, int bottom, int right)
        {
            for (int l = Math.Max(0, top); l <= Math.Min(sensor.Lines - 1, bottom); l++)
                for (int c = Math.Max(0, left); c <= Math.Min(sensor.Columns - 1, right); c++)
                    yield return l * sensor.Columns + c;
        }

        [DispId(246)] public int iCamera_GetFocusAndContrast(int p__iTop, int p__iLeft, int p__iBottom, int p__iRight, ref double p__drFocus, ref double p__drContrast)
        {
            if (luminanceResult == null) return Fail("nothing captured yet");
            var v = luminanceResult.Values;
            var region = Region(p__iTop, p__iLeft, p__iBottom, p__iRight).Where(p => p % sensor.Columns > 0).ToArray();
            if (region.Length == 0) return Fail("empty region");
            double max = region.Max(p => v[p]), min = region.Min(p => v[p]);
            p__drContrast = (max - min) / (max + min);
            p__drFocus = region.Average(p => Math.Abs(v[p] - v[p - 1])) / region.Average(p => v[p]);
            return 0;
        }

        [DispId(247)] public int iCamera_GetSaturation(int p__iWholeImage, int p__iTop, int p__iLeft, int p__iBottom, int p__iRight, ref double p__drSaturation)
        {
            if (lastDigits == null) return Fail("nothing captured yet");
            var region = p__iWholeImage != 0 ? Enumerable.Range(0, lastDigits.Length) : Region(p__iTop, p__iLeft, p__iBottom, p__iRight);
            p__drSaturation = 100.0 * region.Select(p => lastDigits[p]).DefaultIfEmpty(0).Max() / SimulatedSensor.FullScale;
            return 0;
        }
        #endregion

        #region images
        /// <summary>-1 colour result, -2 luminance result, -3 (fallback) the same, 0.. the open images.</summary>
        private Image GetImage(int index)
        {
            if (index == -1) return colorResult;
            if (index == -2 || index == -3) return luminanceResult;
            return index >= 0 && index < images.Count ? images[index] : null;
        }

        [DispId(15)] public int iGetNumberImages(ref int p__irNumber) { p__irNumber = images.Count; return 0; }

        [DispId(116)] public int iImageDelete(int p__iIndex)
        {
            if (GetImage(p__iIndex) == null || p__iIndex < 0) return Fail($"no image {p__iIndex}");
            images.RemoveAt(p__iIndex);
            return 0;
        }

        [DispId(69)] public int iImageGetSize(int p__iImage, ref int p__irFirstLine, ref int p__irLastLine, ref int p__irFirstColumn, ref int p__irLastColumn, ref int p__irDimensions)
        {
            var image = GetImage(p__iImage);
            if (image == null) return Fail($"no image {p__iImage}");
            p__irFirstLine = 0; p__irLastLine = image.Lines - 1; p__irFirstColumn = 0; p__irLastColumn = image.Columns - 1; p__irDimensions = image.Dimensions;
            return 0;
        }

        [DispId(72)] public int iImageGetDumpToMemory(int p__iImage, int p__iFirstLine, int p__iLastLine, int p__iFirstColumn, int p__iLastColumn, ref Array p__rDump)
        {
            var image = GetImage(p__iImage);
            if (image == null) return Fail($"no image {p__iImage}");
            if (p__iFirstLine < 0 || p__iFirstColumn < 0 || p__iLastLine >= image.Lines || p__iLastColumn >= image.Columns) return Fail("region outside the image");
            var dump = new List<byte>();
            for (int l = p__iFirstLine; l <= p__iLastLine; l++)
                for (int c = p__iFirstColumn; c <= p__iLastColumn; c++)
                    for (int d = 0; d < image.Dimensions; d++)
                        dump.AddRange(BitConverter.GetBytes((float)image.Values[(l * image.Columns + c) * image.Dimensions + d]));
            p__rDump = dump.ToArray();
            return 0;
        }

        [DispId(136)] public int iGetImageCaptureParameter(int p__iImage, ref int p__irHaveParam, ref Array p__qslParamNames, ref Array p__qslParamValues)
        {
            var image = GetImage(p__iImage);
            if (image == null) return Fail($"no image {p__iImage}");
            p__irHaveParam = image.ParameterNames.Length > 0 ? 1 : 0;
            p__qslParamNames = image.ParameterNames.ToArray();
            p__qslParamValues = image.ParameterValues.ToArray();
            return 0;
        }

        [DispId(141)] public int iCoordSystemGetCartesian(int p__iImage, ref int p__irIsCartesian, ref double p__drScalingX, ref double p__drOffsetX, ref double p__drScalingY, ref double p__drOffsetY)
        {
            var image = GetImage(p__iImage);
            if (image == null) return Fail($"no image {p__iImage}");
            p__irIsCartesian = 1; p__drScalingX = image.ScaleX; p__drOffsetX = image.OffsetX; p__drScalingY = image.ScaleY; p__drOffsetY = image.OffsetY;
            return 0;
        }

        [DispId(142)] public int iCoordSystemGetPolar(int p__iImage, ref int p__irIsPolar, ref double p__drXm, ref double p__drYm, ref double p__drFactorR, ref double p__drFactorP, ref double p__drOffsetP)
        {
            p__irIsPolar = 0;
            return GetImage(p__iImage) == null ? Fail($"no image {p__iImage}") : 0;
        }

        [DispId(137)] public int iCoordSystemGetValueUnit(int p__iImage, ref string p__qrValueX, ref string p__qrUnitX, ref string p__qrValueY, ref string p__qrUnitY, ref string p__qrUnitArea)
        {
            var image = GetImage(p__iImage);
            if (image == null) return Fail($"no image {p__iImage}");
            p__qrValueX = image.Units[0]; p__qrUnitX = image.Units[1]; p__qrValueY = image.Units[2]; p__qrUnitY = image.Units[3]; p__qrUnitArea = image.Units[4];
            return 0;
        }
        #endregion

        #region LID conversion (lid2.ini: [Lvk] Count, [Lvk/i] Name, XPic, YPic, Weight, [Lvk/LVK] grid and axes)
        [DispId(232)] public int iLIDopenDialog(string p__qFileName)
        {
            if (!File.Exists(p__qFileName)) return Fail($"no LID file {p__qFileName}");
            lid = new Profile(p__qFileName);
            return 0;
        }

        [DispId(236)] public int iLIDcloseDialog() { lid = null; return 0; }

        [DispId(233)] public int iLIDgetCountParam(ref int p__iCount)
        {
            if (lid == null) return Fail("LID dialog not open");
            p__iCount = (int)Number(lid.ReadValue("Lvk", "Count", "0"));
            return 0;
        }

        [DispId(234)] public int iLIDgetParamName(int p__iIndex, ref string p__qParamName)
        {
            if (lid == null) return Fail("LID dialog not open");
            p__qParamName = lid.ReadValue($"Lvk/{p__iIndex}", "Name", "");
            return 0;
        }

        /// <summary>
        /// Each cell of the LID grid takes the result pixel at (XPic, YPic) times Weight; a colour parameter (name with "xy")
        /// makes the luminance grid and then the colour grid.
        /// </summary>
        [DispId(235)] public int iLIDexecute(int p__iIndex)
        {
            if (lid == null) return Fail("LID dialog not open");
            var section = $"Lvk/{p__iIndex}";
            var folder = Path.GetDirectoryName(lid.IniFile);
            var maps = new[] { "XPic", "YPic", "Weight" }.Select(k => Path.Combine(folder, lid.ReadValue(section, k, ""))).ToArray();
            if (maps.Any(m => !File.Exists(m))) return Fail($"LID parameter {p__iIndex} lacks its XPic, YPic or Weight file");
            var grids = maps.Select(m => PF.GetLuminanceImage(m).LuminanceImage.Values).ToArray();
            bool color = lid.ReadValue(section, "Name", "").ToLower().Contains("xy");
            var sources = color ? new[] { luminanceResult, colorResult } : new[] { luminanceResult };
            if (sources.Any(s => s == null)) return Fail("no capture to convert");
            foreach (var source in sources)
            {
                int columns = grids[0].GetLength(0), lines = grids[0].GetLength(1), dims = source.Dimensions;
                var values = new double[columns * lines * dims];
                for (int l = 0; l < lines; l++)
                    for (int c = 0; c < columns; c++)
                    {
                        int x = (int)Math.Round(grids[0][c, l, 0]), y = (int)Math.Round(grids[1][c, l, 0]);
                        if (x < 0 || y < 0 || x >= source.Columns || y >= source.Lines) continue;
                        for (int d = 0; d < dims; d++)
                            values[(l * columns + c) * dims + d] = source.Values[(y * source.Columns + x) * dims + d] * grids[2][c, l, 0];
                    }
                images.Add(new Image()
                {
                    Values = values, Columns = columns, Lines = lines, Dimensions = dims,
                    ScaleX = Number(lid.ReadValue("Lvk/LVK", "dSkalierungX", "1")), OffsetX = Number(lid.ReadValue("Lvk/LVK", "dOffsetX", "0")),
                    ScaleY = Number(lid.ReadValue("Lvk/LVK", "dSkalierungY", "1")), OffsetY = Number(lid.ReadValue("Lvk/LVK", "dOffsetY", "0")),
                    Units = new[] { "sBezeichnungXAchse", "sEinheitXAchse", "sBezeichnungYAchse", "sEinheitYAchse", "sEinheitFlaeche" }.Select(k => lid.ReadValue("Lvk/LVK", k, "")).ToArray(),
                    ParameterNames = source.ParameterNames, ParameterValues = source.ParameterValues
                });
            }
            return 0;
        }
        #endregion

        #region lens (motorised)
        [DispId(329)] public int iHaveControllableLens(ref int p_have) { p_have = 1; return 0; }
        [DispId(330)] public int iLensInit() { return sensor == null ? Fail("no camera selected") : 0; }
        [DispId(357)] public int iGetLensID(ref string p_lensID) { p_lensID = Path.GetFileName(lensPath); return 0; }
        [DispId(331)] public int iGetFocus(ref double p_value) { p_value = focus; return 0; }
        [DispId(332)] public int iSetFocus(double p_value)
        {
            if (p_value < 0 || p_value > 1000) return Fail("focus outside 0..1000");
            focus = p_value;
            return 0;
        }
        [DispId(333)] public int iSetFocusParameter(int p_subsampling, int p_top, int p_bottom, int p_left, int p_right) { focusParameters = new[] { p_subsampling, p_top, p_bottom, p_left, p_right }; return 0; }
        [DispId(334)] public int iGetFocusParameter(ref int p_subsampling, ref int p_top, ref int p_bottom, ref int p_left, ref int p_right)
        {
            p_subsampling = focusParameters[0]; p_top = focusParameters[1]; p_bottom = focusParameters[2]; p_left = focusParameters[3]; p_right = focusParameters[4];
            return 0;
        }
        /// <summary>The simulated scene is sharpest at focus 500.</summary>
        [DispId(335)] public int iAutoFocus(int p_linear, int p_adaptive, ref double p_sharpness, ref double p_edge) { return iReFocus(ref p_sharpness, ref p_edge); }
        [DispId(344)] public int iReFocus(ref double p_sharpness, ref double p_edge)
        {
            focus = 500;
            p_sharpness = 1;
            p_edge = 1;
            return 0;
        }
        [DispId(336)] public int iGetMinMaxAperture(ref int p_minimum, ref int p_maximum) { p_minimum = 1; p_maximum = 16; return 0; }
        [DispId(337)] public int iGetAperture(ref int p_value) { p_value = aperture; return 0; }
        [DispId(338)] public int iSetAperture(int p_value)
        {
            if (p_value < 1 || p_value > 16) return Fail("aperture outside 1..16");
            aperture = p_value;
            return 0;
        }
        #endregion

        #region called by the wrapper, not done by this stand-in
        [DispId(56)] public int iGetCameraParameter(string p__qParameterName, ref string p__qrParameterValue) { return NotDone; }
        [DispId(119)] public int iGetConvertingUnits(ref string p__qName, ref string p__qUnit, ref double p__dFactor) { return NotDone; }
        [DispId(120)] public int iSetConvertingUnits(string p__qName, string p__qUnit, double p__dFactor) { return NotDone; }
        [DispId(121)] public int iGetRecalibrationFactor(ref double p__dFactor) { return NotDone; }
        [DispId(122)] public int iSetRecalibrationFactor(double p__dFactor) { return NotDone; }
        [DispId(408)] public int iSPA_GetMeasurementRegion(ref int p_height, ref int p_width, ref int p_top, ref int p_left, ref int p_showRegion, ref int p_showDisplay) { return NotDone; }
        #endregion
    }
}
