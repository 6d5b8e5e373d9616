/*
 * Gives COM scripts one entry object for the library's services: version and culture info, log4net
 * setup, text, crypto, registry and process utilities, spectral and flicker calculations, device
 * creation, intensity distribution conversions, encrypted archive files, a plug-in lookup, and
 * angle correction with resampling. Most members pass COM-style arguments (ref arrays, COM enums)
 * on to the ZALDEDEX.IO, Tools.Lighting or ELVIFEN.GeneralPhotometry types and wrap the results in
 * the library's COM classes. The plug-in directory list and the cached BELVEDEX extension are
 * static, so every instance shares them. The CorrectScanSet* members store per-instance inputs
 * that CorrectScanGetInterpolatedValues reads later, so they must be called before it. The
 * conversion, archive, interpolation and plug-in members log failures through Logger.Log and
 * return false, while the other members let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using ZALDEDEX.IO;
using ELVIFENConv = ELVIFEN.GeneralPhotometry;

namespace SYREREX
{
    /// <summary>
    /// The system object a script creates first (CreateObject("SYREREX.SYREREXSystem")); it reaches
    /// every other object of the library.
    /// </summary>
    [ComVisible(true)]
    [Guid(GUIDs.COM_SYREREXSystem)]
    [ProgId("SYREREX.SYREREXSystem")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ILMTAOSystem))]
    public class SYREREXSystem : AOBase, ILMTAOSystem
    {
        /// <summary>
        /// COM ids and the conversion library's coordinate systems; IntensityDistribution.SystemId
        /// looks up the id by value.
        /// </summary>
        internal static readonly Dictionary<PlaneSystemId, ELVIFENConv.CoordinateSystems> PlaneSystemIdDict = new Dictionary<PlaneSystemId, ELVIFENConv.CoordinateSystems>
        {
            { PlaneSystemId.NotDefined, ELVIFENConv.CoordinateSystems.NotDefined },
            { PlaneSystemId.AAlpha, ELVIFENConv.CoordinateSystems.AAlpha },
            { PlaneSystemId.BBeta, ELVIFENConv.CoordinateSystems.BBeta },
            { PlaneSystemId.CGamma, ELVIFENConv.CoordinateSystems.CGamma },
            { PlaneSystemId.LV, ELVIFENConv.CoordinateSystems.LV },
            { PlaneSystemId.VH, ELVIFENConv.CoordinateSystems.VH },
            { PlaneSystemId.XY, ELVIFENConv.CoordinateSystems.XY },
        };

        /// <summary>
        /// Maps each COM enum value to the conversion library's value of the same name; only these
        /// two entries exist, so indexing with any other value throws KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<DirectRatioComputations, ELVIFENConv.DirectRatioComputations> DirectRatioComputationsDict = new Dictionary<DirectRatioComputations, ELVIFENConv.DirectRatioComputations>
        {
            { DirectRatioComputations.LiTG3_5_ZoneMultiplicator, ELVIFENConv.DirectRatioComputations.LiTG3_5_ZoneMultiplicator },
            { DirectRatioComputations.DINEN13032_2, ELVIFENConv.DirectRatioComputations.DINEN13032_2 },
        };

        /// <summary>
        /// AddPluginDirectory appends to this list, and the BELVEDEXExtension getter searches it
        /// after AOFolder.
        /// </summary>
        private static readonly List<string> PluginDirectories = new List<string>();
        /// <summary>
        /// Set when the extension is first created and returned for every later access in the
        /// process; it stays null while no extension is found, so each access searches again.
        /// </summary>
        private static IBELVEDEXExtension belvedexExtension;

        /// <summary>
        /// The library's own assembly, used for version, product and folder;
        /// Assembly.GetEntryAssembly, by contrast, names the host program.
        /// </summary>
        private static readonly Assembly asm = typeof(SYREREXSystem).Assembly;

        public SYREREXSystem() { }

        #region Info
        public int[] Version
        {
            get
            {
                // Returns Major, Minor, Build and Revision of the library assembly in that order.
                var v = asm.GetName().Version;
                return new[] { v.Major, v.Minor, v.Build, v.Revision };
            }
        }

        public int Build => asm.GetName().Version.Build;

        public string VersionStr => asm.GetName().Version.ToString();

        /// <summary>
        /// Falls back to the assembly's simple name when no AssemblyProductAttribute is present.
        /// </summary>
        public string Product => (Attribute.GetCustomAttribute(asm, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute)?.Product ?? asm.GetName().Name;

        /// <summary>
        /// The working directory of the calling process.
        /// </summary>
        public string Directory => System.IO.Directory.GetCurrentDirectory();

        /// <summary>
        /// The folder of SYREREX.dll, where its programs and plug-ins are (its original folder, also
        /// when the host shadow-copies it).
        /// </summary>
        public string AOFolder => Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath);

        public string CultureInfoUIName => CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// Throws CultureNotFoundException for an unknown name; the result can be passed as the
        /// CultureInfo argument of Format and FormatTable.
        /// </summary>
        public CultureInfo CreateCultureInfo(string name) => new CultureInfo(name);
        #endregion

        #region Logging
        public void SetupLog4Net(string configFile)
        {
            // XmlConfigurator.Configure reads the file once at this call and does not watch it for
            // later changes.
            XmlConfigurator.Configure(new FileInfo(configFile));
        }

        public void SetupLog4NetXML(string xmlText)
        {
            var doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text before log4net is touched, so a bad
            // string leaves the current configuration as it was.
            doc.LoadXml(xmlText);
            XmlConfigurator.Configure(doc.DocumentElement);
        }

        /// <summary>
        /// Logs to a rolling file appender at path; fileSize in MB, fileCount backups; additional
        /// is written into every line after the logger name.
        /// </summary>
        public void SetupLog4NetRFA(string path, string level = "info", string additional = "", int fileSize = 30, int fileCount = 5)
        {
            // Adds an appender to the existing root logger instead of replacing the configuration,
            // so appenders from earlier setup calls keep writing.
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // With additional "S1" the pattern ends in "[%logger] S1 - %message%newline"; a null
            // or empty additional adds nothing between the logger name and the dash.
            var layout = new PatternLayout("%date{dd.MM.yyyy HH:mm:ss} %-5level [%logger]" + (string.IsNullOrEmpty(additional) ? "" : " " + additional) + " - %message%newline");
            // The layout and the appender only apply their property settings once ActivateOptions
            // is called, so both activations must follow the assignments.
            layout.ActivateOptions();
            // Rolls by size: fileSize 30 and fileCount 5 keep the current file plus up to five
            // backups of 30 MB each. MinimalLock opens the file only for each write, so other
            // processes can open it in between.
            var appender = new RollingFileAppender
            {
                Name = "RFA_" + Path.GetFileName(path),
                File = path,
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaximumFileSize = fileSize + "MB",
                MaxSizeRollBackups = fileCount,
                StaticLogFileName = true,
                LockingModel = new FileAppender.MinimalLock(),
                Layout = layout,
            };
            appender.ActivateOptions();
            hierarchy.Root.AddAppender(appender);
            // An unknown level name yields null from LevelMap and falls back to Info.
            hierarchy.Root.Level = hierarchy.LevelMap[level] ?? Level.Info;
            // Marks the repository as configured so that its loggers write.
            hierarchy.Configured = true;
            // Writes the start banner through the library's logger once the new appender is in
            // place.
            SetupLog4Net_Done(Logger.Log);
        }

        public Logger CreateLogger(string loggerName) => new Logger(loggerName);

        /// <summary>
        /// Writes the start banner of a program (or a script host) once logging is set up.
        /// </summary>
        public static void SetupLog4Net_Done(ILog log)
        {
            // GetEntryAssembly is null when unmanaged code such as a script host started the
            // process; the banner then names SYREREX and leaves the program version empty.
            var entry = Assembly.GetEntryAssembly();
            log.Info(string.Format("===== {0} v{1} started (SYREREX v{2}, {3} bit, pid {4}) =====",
                entry?.GetName().Name ?? "SYREREX", entry?.GetName().Version, asm.GetName().Version,
                Environment.Is64BitProcess ? 64 : 32, Process.GetCurrentProcess().Id));
        }
        #endregion

        #region Utilities
        public DataTable CreateTableWithColHeaders(string h01, string h02 = null, string h03 = null, string h04 = null, string h05 = null, string h06 = null, string h07 = null, string h08 = null, string h09 = null)
        {
            var table = new DataTable();
            // Skips every null header, not only trailing ones, so ("A", null, "B") gives columns A
            // and B. An empty string still adds a column with a generated name, and a repeated
            // header throws DuplicateNameException.
            foreach (var h in new[] { h01, h02, h03, h04, h05, h06, h07, h08, h09 }.Where(h => h != null))
                table.Columns.Add(h);
            return table;
        }

        public string RTF_Rtf(string path)
        {
            // The WinForms RichTextBox parses the file as RTF, and LoadFile throws
            // ArgumentException when the file is not RTF; the control is disposed once the result
            // has been read.
            using (var rtb = new System.Windows.Forms.RichTextBox())
            {
                rtb.LoadFile(path);
                return rtb.Rtf;
            }
        }

        public string RTF_Text(string path)
        {
            using (var rtb = new System.Windows.Forms.RichTextBox())
            {
                rtb.LoadFile(path);
                // Loads the file the same way as RTF_Rtf, but returns the plain text with the
                // formatting removed.
                return rtb.Text;
            }
        }

        /// <summary>
        /// TripleDES (ECB, PKCS7) with the UTF-8 key, or its MD5 hash when useHashing; Base64 text.
        /// </summary>
        public string Encrypt(string toEncrypt, string keyOrKeyHash, bool useHashing = true)
        {
            // The UTF-8 bytes of the text are encrypted, and the cipher bytes are turned into
            // Base64 so the result can be stored as text.
            return Convert.ToBase64String(Crypt(Encoding.UTF8.GetBytes(toEncrypt), keyOrKeyHash, useHashing, true));
        }

        public string Decrypt(string encrypted, string keyOrKeyHash, bool useHashing = true)
        {
            // The exact reverse of Encrypt, so it needs the same key and the same useHashing. A
            // wrong key normally fails the PKCS7 padding check with a CryptographicException.
            return Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(encrypted), keyOrKeyHash, useHashing, false));
        }

        private static byte[] Crypt(byte[] data, string keyOrKeyHash, bool useHashing, bool encrypt)
        {
            // Encrypt, Decrypt and every EMDB member share this path. TransformFinalBlock
            // transforms the whole buffer in one call and applies PKCS7 padding, so 5 bytes
            // encrypt to 8 and 8 bytes to 16, because a full padding block is added when the
            // length is a multiple of 8.
            using (var tdes = CreateTripleDES(keyOrKeyHash, useHashing))
            using (var transform = encrypt ? tdes.CreateEncryptor() : tdes.CreateDecryptor())
                return transform.TransformFinalBlock(data, 0, data.Length);
        }

        private static TripleDESCryptoServiceProvider CreateTripleDES(string keyOrKeyHash, bool useHashing)
        {
            byte[] key;
            // With hashing, the 16-byte MD5 digest of the UTF-8 key becomes the TripleDES key, so
            // a key of any length works; without hashing the raw UTF-8 bytes must form a 16- or
            // 24-byte TripleDES key, or setting Key throws.
            if (useHashing)
                using (var md5 = new MD5CryptoServiceProvider())
                    key = md5.ComputeHash(Encoding.UTF8.GetBytes(keyOrKeyHash));
            else
                key = Encoding.UTF8.GetBytes(keyOrKeyHash);
            // ECB uses no IV, so decryption needs only the key and these mode and padding
            // settings.
            return new TripleDESCryptoServiceProvider { Key = key, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        }

        public void AddPluginDirectory(string directory)
        {
            // Compares the strings exactly, so the same folder written with different case or with
            // a trailing slash is added twice. A directory added after the BELVEDEX extension has
            // been found is never searched, because the extension is cached.
            if (!PluginDirectories.Contains(directory))
                PluginDirectories.Add(directory);
        }

        public void LoadDLLs(string directory)
        {
            // Scans only the top level of directory; a missing directory throws
            // DirectoryNotFoundException from GetFiles before any file is loaded.
            foreach (var dll in System.IO.Directory.GetFiles(directory, "*.dll"))
            {
                try
                {
                    // Loaded assemblies stay in the AppDomain for the life of the process. A file
                    // that fails to load is logged as a warning, and the loop goes on with the
                    // next file.
                    Assembly.LoadFrom(dll);
                }
                catch (Exception ex)
                {
                    Logger.Log.Warn($"LoadDLLs: {dll} - {ex.GetType().Name}: {ex.Message}");
                }
            }
        }

        public SYREREX.Range Range(float Min, float Max) => new SYREREX.Range(Min, Max);

        public string Format(string format, ref object[] args, CultureInfo CultureInfo = null)
        {
            // A null CultureInfo means the current culture is used, so format "{0:F2}" with 1.5
            // gives "1.50" in en-US and "1,50" in de-DE.
            return string.Format(CultureInfo ?? CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// One formatted line per table row; the row's values are the format arguments.
        /// </summary>
        public string[] FormatTable(string format, ref double[,] table, CultureInfo CultureInfo = null)
        {
            // GetLength(0) is the row count and GetLength(1) the column count. Each row's doubles
            // are boxed into an object[] so they fill {0}, {1} and so on: format "{0};{1:F2}" with
            // the row {2, 0.5} gives "2;0.50". A table with no rows gives an empty array.
            var lines = new string[table.GetLength(0)];
            for (int r = 0; r < lines.Length; r++)
            {
                var row = new object[table.GetLength(1)];
                for (int c = 0; c < row.Length; c++)
                    row[c] = table[r, c];
                lines[r] = string.Format(CultureInfo ?? CultureInfo.CurrentCulture, format, row);
            }
            return lines;
        }

        public void Start(string programOrDocument)
        {
            // With a document path, Process.Start opens the document in the program associated
            // with it; the started process is neither kept nor waited for.
            Process.Start(programOrDocument);
        }

        public ServiceController GetServiceController(string serviceName) => new ServiceController(serviceName);

        public int[] GetFileVersion(string fileName)
        {
            // Reads the file version resource, not the assembly version.
            var fvi = FileVersionInfo.GetVersionInfo(fileName);
            return new[] { fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart };
        }

        /// <summary>
        /// The first Uninstall entry whose DisplayName matches; null (and Name null) when none does.
        /// </summary>
        public int[] GetProgramVersion(string RegExProgramOrFeatureName, out string Name)
        {
            Name = null;
            // Searches the 64-bit view before the 32-bit one, so a program registered in both
            // views is reported from the 64-bit view.
            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                var uninstall = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                foreach (var key in WinRegistry.FindByDisplayName(uninstall, RegExProgramOrFeatureName))
                {
                    // An entry without DisplayVersion is skipped, and the search goes on with the
                    // next matching entry or with the next view.
                    var version = key.GetValue("DisplayVersion")?.ToString();
                    if (version == null)
                        continue;
                    Name = key.GetValue("DisplayName").ToString();
                    // Each run of digits becomes one element, so "10.2.0 build 17" gives {10, 2,
                    // 0, 17}; a version with no digits gives an empty array, not null.
                    return Regex.Matches(version, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
                }
            }
            return null;
        }

        public int GetNoOfProcessesByName(string processName) => Process.GetProcessesByName(processName).Length;

        /// <summary>
        /// Counts the lines of the file that match the regular expression pattern.
        /// </summary>
        public int GetNumberOfMatchingLines(string path, string pattern)
        {
            // An invalid pattern throws before the file is opened. ReadLines reads one line at a
            // time, so a large file is never loaded whole.
            var regex = new Regex(pattern, RegexOptions.Compiled);
            int n = 0;
            foreach (var line in File.ReadLines(path))
                if (regex.IsMatch(line))
                    n++;
            return n;
        }
        #endregion

        #region Spectral and flicker (Tools.Lighting)
        public double[] CalculateCQS901(ref double[] wavelengthValues, ref double[] spectralValues)
        {
            // Wraps the spectrum in a SpectralHistogram with an empty name and returns the array
            // from the CQS calculation as it comes.
            return Tools.Lighting.Colorimetry.ColorFidelity.CQS.CalculateCQS901(new Tools.Lighting.Colorimetry.SpectralHistogram(wavelengthValues, spectralValues, ""));
        }

        public CIEXYZVector CreateCIEXYZVector(double cieX, double cieY, double cieZ) => new CIEXYZVector(cieX, cieY, cieZ);

        public CIEXYZVector TristimulusGamutCorrectionOfVector(CIEXYZVector ciexyz, float maxCorrection)
        {
            // Returns a new CIEXYZVector wrapper around the corrected vector.
            return new CIEXYZVector(ciexyz._ciexyz_vector.TristimulusGamutCorrection(maxCorrection));
        }

        public CIEXYZVector TristimulusGamutCorrection(double cieX, double cieY, double cieZ, float maxCorrection)
        {
            return TristimulusGamutCorrectionOfVector(new CIEXYZVector(cieX, cieY, cieZ), maxCorrection);
        }

        /// <summary>
        /// Gives the same result as CalculateTM30.
        /// </summary>
        public CFIResult TM30Calculate(ref double[] wavelengthValues, ref double[] spectralValues) => CalculateTM30(ref wavelengthValues, ref spectralValues);

        /// <summary>
        /// Fixed to TM30_20; CalculateTM30xx lets the caller choose another version.
        /// </summary>
        public CFIResult CalculateTM30(ref double[] wavelengthValues, ref double[] spectralValues) => CalculateTM30xx(ref wavelengthValues, ref spectralValues, TM30Version.TM30_20);

        public CFIResult CalculateTM30xx(ref double[] wavelengthValues, ref double[] spectralValues, TM30Version tM30Version)
        {
            // Builds a fresh SpectralEvaluation at distance 0 for each call.
            return CreateSpectralEvaluation(ref wavelengthValues, ref spectralValues).TM30_xx(tM30Version);
        }

        /// <summary>
        /// {Ra, R1, …, R14}
        /// </summary>
        public double[] CalculateCRI(ref double[] wavelengthValues, ref double[] spectralValues)
        {
            var evaluation = CreateSpectralEvaluation(ref wavelengthValues, ref spectralValues);
            // Ra comes first, followed by the Ri values in the order the evaluation returns them.
            return new[] { evaluation.Ra }.Concat(evaluation.Ri).ToArray();
        }

        public CIEXYZVector CalculateSpectralCIEXYZ(ref double[] wavelengthValues, ref double[] spectralValues, InterpolationMethods interpolationMethod, CalculationMethods calculationMethod, ColorimetricObserver colorimetricObserver)
        {
            var histogram = new Tools.Lighting.Colorimetry.SpectralHistogram(wavelengthValues, spectralValues, "");
            // Use5nmValues and InterpolateColorMatchingFunction5nmValues select a 5 nm step, and
            // the two InterpolateColorMatchingFunction values turn on interpolation of the colour
            // matching functions. InterpolateColorMatchingFunction5nmValues therefore gives step 5
            // with interpolation, Use5nmValues gives step 5 without it, and any value in neither
            // group gives step 1 without it.
            bool use5nm = calculationMethod == CalculationMethods.Use5nmValues || calculationMethod == CalculationMethods.InterpolateColorMatchingFunction5nmValues;
            bool interpolateCmf = calculationMethod == CalculationMethods.InterpolateColorMatchingFunction1nmValues || calculationMethod == CalculationMethods.InterpolateColorMatchingFunction5nmValues;
            // A lookup table maps the interpolation method, and a value missing from that table
            // throws KeyNotFoundException. The last argument is true only for the CIE 1964 (10°)
            // observer.
            return new CIEXYZVector(histogram.CalculateCIEXYZ(InterpolationMethodMapping.Tools_Lighting_Colorimetry[interpolationMethod],
                use5nm ? 5 : 1, interpolateCmf, colorimetricObserver == ColorimetricObserver.CIE1964));
        }

        public double ComputeCalibrationFactorRadiometric(string responsivityFile, string sourceSpectrumFile)
        {
            throw new NotImplementedException("ComputeCalibrationFactorRadiometric: the spectral file format is not in the repository");
        }

        public bool IsValidSpectralFile(string filename)
        {
            throw new NotImplementedException("IsValidSpectralFile: the spectral file format is not in the repository");
        }

        public BlinkSignal CreateBlinkSignal(ref double[] y, double samplingRateHz)
        {
            // Hands the samples and the sampling rate in Hz to the signal-processing BlinkSignal,
            // which the COM BlinkSignal then wraps.
            return new BlinkSignal(new Tools.Lighting.SignalProcessing.BlinkSignal(y, samplingRateHz));
        }

        public BlinkSignal CreateBlinkSignalColor(ref double[] x, ref double[] y, ref double[] z, double samplingRateHz)
        {
            // Takes three channels x, y and z for colour flicker, all sharing one sampling rate.
            return new BlinkSignal(new Tools.Lighting.SignalProcessing.BlinkSignal(x, y, z, samplingRateHz));
        }

        public SpectralEvaluation CreateSpectralEvaluation(ref double[] wavelength, ref double[] energy)
        {
            // Uses distance 0; CreateSpectralEvaluationWithDistance passes a distance in
            // millimetres instead.
            return new SpectralEvaluation(ref wavelength, ref energy, 0);
        }

        public SpectralEvaluation CreateSpectralEvaluationWithDistance(ref double[] wavelength, ref double[] energy, int mmDistanceMillimeter)
        {
            return new SpectralEvaluation(ref wavelength, ref energy, mmDistanceMillimeter);
        }
        #endregion

        #region Devices (ZALDEDEX.IO)
        public TemperatureSensor CreateTemperatureSensor(string sensorType) => new TemperatureSensor(sensorType);

        public Sensor CreateSensor(string sensorType) => new Sensor(sensorType);

        /// <summary>
        /// Device.Parse turns the name into the driver object that the COM Device wraps;
        /// SupportedDevices lists the accepted names.
        /// </summary>
        public Device CreateDevice(string deviceName) => new Device(ZALDEDEX.IO.Device.Parse(deviceName));

        public PwmSwitch CreatePwmSwitch(string version) => new PwmSwitch(version);

        public string[] SupportedDevices => ZALDEDEX.IO.Device.TypeNames;

        /// <summary>
        /// Keeps only the type names whose driver type IsSensor reports as a sensor.
        /// </summary>
        public string[] SupportedSensors => ZALDEDEX.IO.Device.TypeNames.Where(n => ZALDEDEX.IO.Device.IsSensor(ZALDEDEX.IO.Device.GetType(n))).ToArray();

        /// <summary>
        /// The device's driver must implement IDevice&lt;IGPIB&gt;, so any other device throws
        /// InvalidCastException here and in GPIBClear.
        /// </summary>
        public void GPIBTrigger(Device device) => GPIB.Trigger((IDevice<IGPIB>)device.ELVIFEN42Device);

        public void GPIBClear(Device device) => GPIB.Clear((IDevice<IGPIB>)device.ELVIFEN42Device);
        #endregion

        #region Intensity distributions (ELVIFEN.GeneralPhotometry)
        /// <summary>
        /// Resolves a COM plane system id through PlaneSystem to the conversion library's
        /// system-of-planes object, which the conversions below use.
        /// </summary>
        private static ELVIFENConv.ISystemOfPlanes SystemOfPlanes(PlaneSystemId id) => PlaneSystem.GetSystemOfPlanes(id).ELVIFENConversionSystemOfPlanes;

        /// <summary>
        /// Keeps a null result as null instead of wrapping it, so scripts can test for Nothing.
        /// </summary>
        private static IntensityDistribution Wrap(ELVIFENConv.IntensityDistribution distribution) => distribution == null ? null : new IntensityDistribution(distribution);

        /// <summary>
        /// Converts an intensity matrix from the source plane system and angles to the destination
        /// system, on a regular grid built from the given angle steps.
        /// </summary>
        public double[,] ConvertSystemOfPlanes(ref double[,] intensities, PlaneSystemId srcSystemId, ref double[] sourceAzimuthAngles, ref double[] sourcePolarAngles, PlaneSystemId destSystemId, double destAzimuthAngleDelta, double destPolarAngleDelta, bool lumiousfluxCorrection)
        {
            return ELVIFENConv.IntensityDistribution.Convert(intensities, SystemOfPlanes(srcSystemId), sourceAzimuthAngles, sourcePolarAngles,
                SystemOfPlanes(destSystemId), destAzimuthAngleDelta, destPolarAngleDelta, lumiousfluxCorrection);
        }

        /// <summary>
        /// Does the same conversion, but onto target angle lists given explicitly instead of steps.
        /// </summary>
        public double[,] ConvertSystemOfPlanesWithAbsoluteAngles(ref double[,] intensities, PlaneSystemId sourcesystem, ref double[] sourceAzimuthAngles, ref double[] sourcePolarAngles, PlaneSystemId targetsystem, ref double[] targetAzimuthAngles, ref double[] targetPolarAngles)
        {
            return ELVIFENConv.IntensityDistribution.Convert(intensities, SystemOfPlanes(sourcesystem), sourceAzimuthAngles, sourcePolarAngles,
                SystemOfPlanes(targetsystem), targetAzimuthAngles, targetPolarAngles);
        }

        public IntensityDistribution RawConvertIntensityDistribution(ref double[,] intensities, PlaneSystemId srcSystemId, ref double[] srcPolarangles, ref double[] srcAzimuthangles, PlaneSystemId destSystemId)
        {
            return IntensityDistribution.RawConvertIntensityDistribution(ref intensities, srcSystemId, ref srcPolarangles, ref srcAzimuthangles, destSystemId);
        }

        public IntensityDistribution CreateIntensityDistribution(PlaneSystemId system, ref double[] azimuthAngles, ref double[] polarAngles, ref double[,] intensities, bool correctPolarZeroToMean)
        {
            return IntensityDistribution.Create(system, ref azimuthAngles, ref polarAngles, ref intensities, correctPolarZeroToMean);
        }

        public IntensityDistribution CorrectIntensityDistributionToCentroid(IntensityDistribution distribution, double thresholdpercent = 0.5)
        {
            return Wrap(ELVIFENConv.IntensityDistribution.CorrectIntensityDistributionToCentroid(distribution._intensityDistribution, thresholdpercent));
        }

        public IntensityDistribution RotateIntensityDistribution(IntensityDistribution distribution, double cg_Cplane, double cg_polardelta)
        {
            return Wrap(ELVIFENConv.IntensityDistribution.RotateIntensityDistribution(distribution._intensityDistribution, cg_Cplane, cg_polardelta));
        }

        public IntensityDistribution RotateIntensityDistributionAroundOpticalAxis(IntensityDistribution distribution, double cdelta)
        {
            // Uses the overload that takes a single angle, so it rotates only around the optical
            // axis.
            return Wrap(ELVIFENConv.IntensityDistribution.RotateIntensityDistribution(distribution._intensityDistribution, cdelta));
        }

        public IntensityDistribution CorrectIntensityDistributionToCentroidAndRotateCPlanes(IntensityDistribution distribution, out double standarddeviation, MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double thresholdpercent = 0.5)
        {
            // Converts the enum by name, so MaximumDefinition here and in the conversion library
            // must have the same member names; a missing name makes Enum.Parse throw
            // ArgumentException.
            return Wrap(ELVIFENConv.IntensityDistribution.CorrectIntensityDistributionToCentroidAndRotateCPlanes(distribution._intensityDistribution, out standarddeviation,
                (ELVIFENConv.MaximumDefinition)Enum.Parse(typeof(ELVIFENConv.MaximumDefinition), maximumDefinition.ToString()), thresholdpercent));
        }

        public IntensityDistribution MergeIntensityDistributions(IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false, bool correctPolarZeroToMean = true)
        {
            // Converts the flip type by name, just as MaximumDefinition is converted; by default
            // the upper part is flipped with C90_C270.
            return Wrap(ELVIFENConv.Operators.MergeOperators.MergeIntensityDistributions(lower._intensityDistribution, upper._intensityDistribution,
                (ELVIFENConv.FlipTypes)Enum.Parse(typeof(ELVIFENConv.FlipTypes), upperpartflip.ToString()), interpolateToHigherResolution, correctPolarZeroToMean));
        }

        /// <summary>
        /// Returns the merge's error code (-1 when the merge threw), its log text and its result.
        /// </summary>
        public int TestMergeIntensityDistributions(out IntensityDistribution mergeResult, out string lastLog, IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false, bool correctPolarZeroToMean = true)
        {
            // The returned tuple holds the error code, the log text and the merged distribution,
            // in that order.
            var result = ELVIFENConv.Operators.MergeOperators.TestMergeIntensityDistributions(lower._intensityDistribution, upper._intensityDistribution,
                (ELVIFENConv.FlipTypes)Enum.Parse(typeof(ELVIFENConv.FlipTypes), upperpartflip.ToString()), interpolateToHigherResolution, correctPolarZeroToMean);
            // A null tuple is treated as a failed merge: the distribution is null and the log is
            // empty.
            mergeResult = Wrap(result?.Item3);
            lastLog = result?.Item2 ?? string.Empty;
            return result?.Item1 ?? -1;
        }

        public IntensityDistribution ChangeIntensityDistributionResolution(IntensityDistribution source, ref double[] targetazimuthangles, ref double[] targetpolarangles, bool correctflux = true)
        {
            var distribution = source._intensityDistribution;
            // Converts into the distribution's own coordinate system, so only the angle grid
            // changes.
            return Wrap(distribution.ConvertTo(distribution.CoordinateSystem, targetazimuthangles, targetpolarangles, correctflux));
        }

        public bool ConvertCoordinates(double sourceAzimuthAngle, double sourcePolarAngle, PlaneSystemId srcSystemId, ref double destAzimuthAngle, ref double destPolarAngle, PlaneSystemId destSystemId)
        {
            try
            {
                // The source angles become a direction vector in the source system, and that
                // vector is then expressed as destination angles, with Item1 as azimuth and Item2
                // as polar.
                var angles = SystemOfPlanes(destSystemId).GetAngles(SystemOfPlanes(srcSystemId).GetVector(sourceAzimuthAngle, sourcePolarAngle));
                destAzimuthAngle = angles.Item1;
                destPolarAngle = angles.Item2;
                return true;
            }
            catch (Exception ex)
            {
                // On failure the ref outputs keep their previous values.
                Logger.Log.Error($"ConvertCoordinates: {ex.GetType().Name} - {ex.Message}");
                return false;
            }
        }

        public void GetMultisensorPos(ref double[] vAngles, ref double[] offsets, double tolerance, ref double[] vPositions)
        {
            throw new NotImplementedException("GetMultisensorPos: the multi-sensor head geometry is not in the repository");
        }

        public IntensityDistribution GetMultisensorLID(ref double[] hAngles, ref double[,] intensities)
        {
            throw new NotImplementedException("GetMultisensorLID: the multi-sensor head geometry is not in the repository");
        }
        #endregion

        #region Goniometer robot, projection and EMDB files (no trace in the repository)
        public bool ConvertAAlphatoGORCoordinates(double A, double alpha, ref double Axis1_beta, ref double Axis6_B, bool correctRange)
        {
            throw new NotImplementedException("ConvertAAlphatoGORCoordinates: the robot goniometer geometry is not in the repository");
        }

        public bool ConvertGORCoordinatestoAAlpha(double Axis1_beta, double Axis6_B, ref double A, ref double alpha, bool correctRange)
        {
            throw new NotImplementedException("ConvertGORCoordinatestoAAlpha: the robot goniometer geometry is not in the repository");
        }

        public double[,] CalculateRobotAnglesFromArea(double HaStart, double HaEnd, double HaStep, double VaStart, double VaEnd, double VaStep)
        {
            throw new NotImplementedException("CalculateRobotAnglesFromArea: the robot goniometer geometry is not in the repository");
        }

        public double[,] ConvertRobotMeasurementToAAlpha(ref double[,] measurementvalues, double measured_hb_step, double measured_vb_step, double hastart, double haend, double hastep, double vastart, double vaend, double vastep)
        {
            throw new NotImplementedException("ConvertRobotMeasurementToAAlpha: the robot goniometer geometry is not in the repository");
        }

        public float ProjectionCorrect(float x, float y)
        {
            throw new NotImplementedException("ProjectionCorrect: the video projection model (task 83801) is not in the repository");
        }

        public bool EncryptEMDBFile(string filename, string targetfilename, string password)
        {
            // useHashing is true here, so the password's MD5 digest is the key, and the target
            // receives the encrypted bytes of the whole file.
            return EMDB("EncryptEMDBFile", () => File.WriteAllBytes(targetfilename, Crypt(File.ReadAllBytes(filename), password, true, true)));
        }

        public bool DecryptEMDBFile(string filename, string targetfilename, string password)
        {
            return EMDB("DecryptEMDBFile", () => File.WriteAllBytes(targetfilename, Crypt(File.ReadAllBytes(filename), password, true, false)));
        }

        /// <summary>
        /// The folder is packed into one zip archive, which is encrypted as a file.
        /// </summary>
        public bool EncryptEMDBFolder(string folderpath, string targetfilename, string password)
        {
            // A unique temp name keeps concurrent calls from using the same zip file, since
            // CreateFromDirectory throws when its target already exists.
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                return EMDB("EncryptEMDBFolder", () =>
                {
                    ZipFile.CreateFromDirectory(folderpath, zip);
                    File.WriteAllBytes(targetfilename, Crypt(File.ReadAllBytes(zip), password, true, true));
                });
            }
            finally
            {
                // Runs after EMDB returns, whether or not it succeeded; File.Delete does nothing
                // when the zip was never created.
                File.Delete(zip);
            }
        }

        public bool DecryptEMDBFolder(string filename, string targetfolder, string password)
        {
            return EMDB("DecryptEMDBFolder", () =>
            {
                // Reads the decrypted bytes as a zip archive straight from memory, without a temp
                // file. ExtractToDirectory throws when a file it extracts already exists, and EMDB
                // reports that as false.
                using (var archive = new ZipArchive(new MemoryStream(Crypt(File.ReadAllBytes(filename), password, true, false))))
                    archive.ExtractToDirectory(targetfolder);
            });
        }

        private static bool EMDB(string member, Action job)
        {
            try
            {
                // Every EMDB operation runs through here: any exception is logged under the member
                // name and turned into false, so scripts never see an exception.
                job();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error($"{member}: {ex.GetType().Name} - {ex.Message}");
                return false;
            }
        }
        #endregion

        #region Plug-ins
        /// <summary>
        /// Looks for SYREREX.BELVEDEX.dll in AOFolder and the plug-in directories and creates its
        /// IBELVEDEXExtension; null when it is missing.
        /// </summary>
        private IBELVEDEXExtension BELVEDEXExtension
        {
            get
            {
                // Returns the cached extension without searching again.
                if (belvedexExtension != null)
                    return belvedexExtension;
                // Searches AOFolder first, so a DLL next to SYREREX.dll wins over any plug-in
                // directory; the first folder that yields an instance ends the search.
                foreach (var dir in new[] { AOFolder }.Concat(PluginDirectories))
                {
                    var dll = Path.Combine(dir, "SYREREX.BELVEDEX.dll");
                    if (!File.Exists(dll))
                        continue;
                    try
                    {
                        // Creates the first non-abstract type implementing IBELVEDEXExtension with
                        // its parameterless constructor; a DLL without such a type is passed over,
                        // and the search moves to the next folder.
                        var type = Assembly.LoadFrom(dll).GetTypes().FirstOrDefault(t => typeof(IBELVEDEXExtension).IsAssignableFrom(t) && !t.IsAbstract);
                        if (type != null)
                            return belvedexExtension = (IBELVEDEXExtension)Activator.CreateInstance(type);
                    }
                    catch (Exception ex)
                    {
                        // Logs an error from loading, type enumeration or the constructor, then
                        // tries the next folder.
                        Logger.Log.Error($"BELVEDEX extension {dll}: {ex.GetType().Name} - {ex.Message}");
                    }
                }
                return null;
            }
        }

        public bool BELVEDEX_Available
        {
            get
            {
                try
                {
                    // Gives false both when no extension was found and when the extension reports
                    // that it is not available; exceptions from the search or from the check are
                    // logged and also give false.
                    return BELVEDEXExtension?.Avaliable ?? false;
                }
                catch (Exception ex)
                {
                    Logger.Log.Error($"BELVEDEX not available: {ex.GetType().Name} - {ex.Message}");
                    return false;
                }
            }
        }

        public bool BELVEDEX(IntensityDistribution dist, string title)
        {
            // The availability check also loads the extension; exceptions from the BELVEDEX call
            // itself reach the caller.
            if (!BELVEDEX_Available)
                return false;
            BELVEDEXExtension.BELVEDEX(dist, title);
            return true;
        }

        /// <summary>
        /// No ICAO extension exists (nor its interface), so it is never available.
        /// </summary>
        public bool ICAO_Available => false;

        public bool ICAO(string path)
        {
            // Only logs the path.
            Logger.Log.Warn($"ICAO({path}): no ICAO extension available");
            return false;
        }
        #endregion

        #region Angle and scan correction, interpolation
        /// <summary>
        /// Encoder bit count → the encoder of that resolution that has correction tables.
        /// </summary>
        private static readonly Dictionary<int, AngularEncoder> EncoderByBits = new Dictionary<int, AngularEncoder>
        {
            { 13, AngularEncoder.A13p360m0 },
            { 16, AngularEncoder.A16pm180 },
            { 17, AngularEncoder.A17pm288 },
            { 18, AngularEncoder.A18pm288 },
            { 20, AngularEncoder.A20pm223 },
        };

        public void CorrectAngles(ref double[] angles, int direction, int encoderBits, double offset, double scanOffset)
        {
            // Accepts only the bit counts in EncoderByBits, so 17 selects A17pm288 and 14 throws
            // ArgumentException.
            if (!EncoderByBits.TryGetValue(encoderBits, out var encoder))
                throw new ArgumentException($"No angular encoder with {encoderBits} bits");
            AnglesCorrect(ref angles, direction, encoder, offset, scanOffset);
        }

        /// <summary>
        /// Corrects the angles with the encoder's lookup table for the scan direction (1 = forward,
        /// 0 = reverse), then adds offset, and scanOffset in the scan direction.
        /// </summary>
        public void AnglesCorrect(ref double[] angles, int direction, AngularEncoder encoder, double offset, double scanOffset)
        {
            // Direction 0 becomes -1 and any other value is used as given, so 1 adds scanOffset
            // and 0 subtracts it.
            int sign = direction == 0 ? -1 : direction;
            // Converts the encoder by name, so the COM AngularEncoder and the ZALDEDEX.IO one must
            // have the same member names.
            var encoder42 = (ZALDEDEX.IO.ELVIFEN.AngularEncoder)Enum.Parse(typeof(ZALDEDEX.IO.ELVIFEN.AngularEncoder), encoder.ToString());
            // Corrects the array in place, before the offsets are added, so the table does not
            // correct the offsets.
            ZALDEDEX.IO.ELVIFEN.AngleCorrection.CorrectAngles(ref angles, sign, encoder42);
            // With offset 0.5, scanOffset 0.1 and direction 0, every corrected angle grows by 0.5
            // - 0.1 = 0.4.
            for (int i = 0; i < angles.Length; i++)
                angles[i] += offset + sign * scanOffset;
        }

        /// <summary>
        /// Per-instance inputs for CorrectScanGetInterpolatedValues, filled by the CorrectScanSet*
        /// members; they persist between calls, so one set of parameters can serve several scans.
        /// </summary>
        private double[] csAngles, csValues;
        private double csOffset, csScanOffset, csStart, csEnd, csStep;
        private int csDirection, csEncoderBits;

        public void CorrectScan(ref double[] angles, ref double[] values, double offset, double scanOffset, double start, double end, double step, int direction, int encoderBits, ref double[] interpolatedValues)
        {
            // Corrects the angles in place, so the caller's array holds the corrected angles
            // afterwards.
            CorrectAngles(ref angles, direction, encoderBits, offset, scanOffset);
            // Resampling allows a gap of up to 1.5 between a grid point and its nearest sample;
            // beyond that the result is NaN.
            interpolatedValues = Resample(angles, values, Grid(start, end, step), 1.5);
        }

        /// <summary>
        /// Stores a copy, so later changes to the script's array do not reach the stored angles.
        /// </summary>
        public void CorrectScanSetAngles(ref double[] angles) => csAngles = (double[])angles.Clone();

        public void CorrectScanSetValues(ref double[] values) => csValues = (double[])values.Clone();

        public void CorrectScanSetParameter(double offset, double scanOffset, double start, double end, double step, int direction, int encoderBits)
        {
            csOffset = offset; csScanOffset = scanOffset; csStart = start; csEnd = end; csStep = step; csDirection = direction; csEncoderBits = encoderBits;
        }

        public void CorrectScanGetInterpolatedValues(ref double[] interpolatedValues)
        {
            // Works on a copy, so the stored angles stay uncorrected and repeated calls give the
            // same result. csAngles and csValues must be set first, or this throws
            // NullReferenceException.
            var angles = (double[])csAngles.Clone();
            var values = csValues;
            CorrectScan(ref angles, ref values, csOffset, csScanOffset, csStart, csEnd, csStep, csDirection, csEncoderBits, ref interpolatedValues);
        }

        /// <summary>
        /// start, start+step, …, end.
        /// </summary>
        private static double[] Grid(double start, double end, double step)
        {
            // The 1e-9 absorbs rounding in the division: start 0, end 0.3 and step 0.1 give
            // 2.9999999999999996, which would floor to 2 and drop the end point, but with the 1e-9
            // the grid is 0, 0.1, 0.2, 0.3. A start equal to end gives one point.
            return Enumerable.Range(0, (int)Math.Floor((end - start) / step + 1e-9) + 1).Select(k => start + k * step).ToArray();
        }

        /// <summary>
        /// Linear interpolation of (angles, values) at the grid angles; NaN where no source angle
        /// lies within maxDistance.
        /// </summary>
        private static double[] Resample(double[] angles, double[] values, double[] grid, double maxDistance)
        {
            // Sorts the samples by angle through an index order, which keeps each value with its
            // angle; the arrays passed in are not changed.
            var order = Enumerable.Range(0, angles.Length).OrderBy(i => angles[i]).ToArray();
            var x = order.Select(i => angles[i]).ToArray();
            var y = order.Select(i => values[i]).ToArray();
            var result = new double[grid.Length];
            for (int k = 0; k < grid.Length; k++)
            {
                double a = grid[k];
                // An exact match takes that sample's value; otherwise ~j is the index of the first
                // larger angle.
                int j = Array.BinarySearch(x, a);
                if (j >= 0) { result[k] = y[j]; continue; }
                j = ~j;
                // Take samples (0, 10) and (1, 20), grid angle 0.25 and maxDistance 1.5: both
                // neighbours are near, so the result is 10 + 10 · 0.25 / 1 = 12.5. When only one
                // neighbour is within reach, its value is copied.
                bool left = j > 0 && a - x[j - 1] <= maxDistance, right = j < x.Length && x[j] - a <= maxDistance;
                if (left && right)
                    result[k] = y[j - 1] + (y[j] - y[j - 1]) * (a - x[j - 1]) / (x[j] - x[j - 1]);
                else if (left || right)
                    result[k] = left ? y[j - 1] : y[j];
                else
                    result[k] = double.NaN;
            }
            return result;
        }

        /// <summary>
        /// Resamples triggered scan data onto HStart..HEnd in HStep (angles and values are replaced).
        /// Returns false when two neighbouring samples are further apart than triggerStep plus
        /// toleratedMissingAngle, or when the data do not cover the range.
        /// </summary>
        public bool ScanDataCorrect(double HStart, double HEnd, double HStep, double triggerStep, ref double[] angles, ref double[] values, double toleratedMissingAngle)
        {
            // An empty array fails. The lowest and the highest sample must reach the two range
            // ends within toleratedMissingAngle, whichever of HStart and HEnd is the larger.
            var sorted = angles.OrderBy(a => a).ToArray();
            bool passed = sorted.Length > 0 && sorted[0] <= Math.Min(HStart, HEnd) + toleratedMissingAngle && sorted[sorted.Length - 1] >= Math.Max(HStart, HEnd) - toleratedMissingAngle;
            // With triggerStep 1 and toleratedMissingAngle 0.5, a gap of 1.4 between sorted
            // samples passes but a gap of 1.6 fails.
            for (int i = 1; i < sorted.Length && passed; i++)
                passed = sorted[i] - sorted[i - 1] <= triggerStep + toleratedMissingAngle;
            // On failure, angles and values are left as they were.
            if (!passed)
                return false;
            var grid = Grid(HStart, HEnd, HStep);
            // Resample reaches for a neighbour no further than the bound used in the gap check.
            // values is computed from the original angles before angles is replaced by the grid.
            values = Resample(angles, values, grid, triggerStep + toleratedMissingAngle);
            angles = grid;
            return true;
        }

        /// <summary>
        /// Interpolates y(x) at start..end in step with the given method (Linear or CubicSpline);
        /// the points are sorted by x, so the scan direction needs no handling; positiveOnly clips
        /// negative results to 0.
        /// </summary>
        public bool Interpolate(ref double[] x, ref double[] y, int direction, bool positiveOnly, double start, double end, double step, InterpolationMethods method, ref double[] interpolatedValues)
        {
            try
            {
                // Working copies: Array.Sort orders xs and moves ys along with it, so the caller's
                // x and y keep their order.
                var xs = (double[])x.Clone();
                var ys = (double[])y.Clone();
                Array.Sort(xs, ys);
                // The mapping table creates the interpolation for the chosen method; a method
                // without an entry throws and ends in the catch below.
                var interpolation = InterpolationMethodMapping.SYREREXSystem[method](xs, ys);
                // With positiveOnly, a result of -0.2 becomes 0.
                interpolatedValues = Grid(start, end, step).Select(a => interpolation.Interpolate(a))
                    .Select(v => positiveOnly && v < 0 ? 0 : v).ToArray();
                return true;
            }
            catch (Exception ex)
            {
                // interpolatedValues is left unchanged when false is returned.
                Logger.Log.Error($"Interpolate({method}): {ex.GetType().Name} - {ex.Message}");
                return false;
            }
        }
        #endregion
    }
}
