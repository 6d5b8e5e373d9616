using System;
using System.Linq;
using System.Text;
using ELVIFEN;
using System.Net.Mail;
using log4net;
using System.Data;
using log4net.Repository.Hierarchy;
using log4net.Core;
using System.Runtime.InteropServices;
using log4net.Appender;
using System.Globalization;
using log4net.Layout;
using log4net.Filter;
using System.Security;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Diagnostics;
using System.Security.Cryptography;

namespace SYREREX
{
    /// <summary>
    /// Interface für die ELVIFEN-AO-COM-Komponente (AOCOM)
    /// </summary>
    [ComVisible(true)]
    [Guid("F01C62B4-AE0F-4BBF-BCC2-DFEF5DAB34DF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILMTAOSystem
    {
        /// <summary>
        /// Versionsnummer von SYREREX als Array:{Major,Minor,Build,Revision}
        /// </summary>
        /// <example>
        /// C#
        /// <code>
        /// Console.WriteLine(string.Format($"{AOSystem.Version[0]},{AOSystem.Version[1]},{AOSystem.Version[2]},{AOSystem.Version[3]}"));
        ///</code>
        /// Python
        /// <code>
        /// version = AOSystem.Version
        /// print(f"{version[0]},{version[1]},{version[2]},{version[3]}")
        ///</code>
        /// </example>
        [DispId(1)]
        int[] Version { get; }

        /// <summary>
        /// Every member of this IDispatch interface is reached by scripts through its DispId.
        /// Renumbering or reusing an id breaks existing callers even if the name stays the same.
        /// </summary>
        [DispId(2)]
        void SetupLog4Net(string configFile);

        /// <summary>
        /// CreateLogger returns a Logger.
        /// </summary>
        [DispId(3)]
        Logger CreateLogger(string loggerName);

        /// <summary>
        /// The culture is created from a name string supplied by the caller.
        /// </summary>
        [DispId(6)]
        CultureInfo CreateCultureInfo(string name);

        /// <summary>
        /// CultureInfoUIName is a read-only string.
        /// </summary>
        [DispId(7)]
        string CultureInfoUIName { get; }

        /// <summary>
        /// Directory is read-only for scripts.
        /// </summary>
        [DispId(13)]
        string Directory { get; }

        /// <summary>
        /// Build is exposed as a single int, separate from the Version array.
        /// </summary>
        [DispId(14)]
        int Build { get; }

        /// <summary>
        /// VersionStr carries the version as one string, next to the int array Version.
        /// </summary>
        [DispId(15)]
        string VersionStr { get; }

        /// <summary>
        /// Product is read-only.
        /// </summary>
        [DispId(20)]
        string Product { get; }
        
        /// <summary>
        /// Only the first header is required. The other eight default to null, so a table is built
        /// from one to nine column headers without changing the COM signature.
        /// </summary>
        [DispId(22)]
        DataTable CreateTableWithColHeaders(string h01, string h02 = null, string h03 = null, string h04 = null, string h05 = null, string h06 = null, string h07 = null, string h08 = null, string h09 = null);

        /// <summary>
        /// RTF_Rtf and RTF_Text both take a file path.
        /// </summary>
        [DispId(30)]
        string RTF_Rtf(string path);

        /// <summary>
        /// This is the plain-text counterpart of RTF_Rtf, taking the same path argument.
        /// </summary>
        [DispId(31)]
        string RTF_Text(string path);


        /// <summary>
        /// useHashing defaults to true. Because keyOrKeyHash is named for either form, the flag is
        /// what tells the two forms apart, so a caller passing an already hashed key must pass
        /// false. Decrypt and Encrypt should be called with the same flag.
        /// </summary>
        [DispId(35)]
        string Decrypt(string encrypted, string keyOrKeyHash, bool useHashing = true);

        /// <summary>
        /// Encrypt takes the same key and hashing flag as Decrypt. Text encrypted with one setting
        /// of useHashing is not expected to decrypt with the other.
        /// </summary>
        [DispId(36)]
        string Encrypt(string toEncrypt, string keyOrKeyHash, bool useHashing = true);


        /// <summary>
        /// AddPluginDirectory takes one directory per call.
        /// </summary>
        [DispId(40)]
        void AddPluginDirectory(string directory);

        /// <summary>
        /// The return type is qualified as SYREREX.Range because the method itself is named Range.
        /// Inside this interface the bare name would resolve to the member, not to the type.
        /// </summary>
        [DispId(50)]
        SYREREX.Range Range(float Min, float Max);


        /// <summary>
        /// args is passed by ref so that IDispatch clients marshal the array as a by-reference
        /// SAFEARRAY. The CultureInfo default of null leaves the choice of formatting culture to
        /// the implementation.
        /// </summary>
        [DispId(55)]
        string Format(string format, ref object[] args, CultureInfo CultureInfo = null);



        /// <summary>
        /// The table is a two-dimensional ref array, so script callers must pass a rectangular
        /// array rather than a jagged one.
        /// </summary>
        [DispId(56)]
        string[] FormatTable(string format, ref double[,] table, CultureInfo CultureInfo = null);

        /// <summary>
        /// Start takes a single string naming either a program or a document.
        /// </summary>
        [DispId(60)]
        void Start(string programOrDocument);

        /// <summary>
        /// The returned ServiceController is the standard framework type for the named service.
        /// </summary>
        [DispId(65)]
        ServiceController GetServiceController(string serviceName);

        /// <summary>
        /// The version is returned as an int array, in the same shape as the Version property.
        /// </summary>
        [DispId(66)]
        int[] GetFileVersion(string fileName);

        /// <summary>
        /// Name is an out parameter, so the caller receives the matched program or feature name
        /// alongside the version array. The first argument is named as a regular expression, so it
        /// may match more than one entry.
        /// </summary>
        [DispId(67)]
        int[] GetProgramVersion(string RegExProgramOrFeatureName, out string Name);

        /// <summary>
        /// This overload takes the configuration as XML text. SetupLog4Net above takes a file path
        /// instead.
        /// </summary>
        [DispId(68)]
        void SetupLog4NetXML(string xmlText);

        /// <summary>
        /// level, additional, fileSize and fileCount are optional. A script that passes only a path
        /// gets level "info", no additional text, and the numeric defaults 30 and 5.
        /// </summary>
        [DispId(69)]
        void SetupLog4NetRFA(string path, string level = "info", string additional = "", int fileSize = 30, int fileCount = 5);
        /// <summary>
        /// Returns a count of processes for the given name.
        /// </summary>
        [DispId(70)]
        int GetNoOfProcessesByName(string processName);


        /// <summary>
        /// AOFolder is read-only.
        /// </summary>
        [DispId(75)]
        string AOFolder { get; }

        /// <summary>
        /// LoadDLLs takes a directory.
        /// </summary>
        [DispId(76)]
        void LoadDLLs(string directory);
        /// <summary>
        /// The result counts the lines in the file at path that match pattern.
        /// </summary>
        [DispId(77)]
        int GetNumberOfMatchingLines(string path, string pattern);

        /// <summary>
        /// The wavelength and spectral arrays are passed by ref for COM array marshalling. Callers
        /// are expected to supply them as parallel arrays of equal length, one spectral value per
        /// wavelength.
        /// </summary>
        [DispId(80)]
        double[] CalculateCQS901(ref double[] wavelengthValues, ref double[] spectralValues);

        /// <summary>
        /// The three components are passed as separate doubles.
        /// </summary>
        [DispId(85)]
        CIEXYZVector CreateCIEXYZVector(double cieX, double cieY, double cieZ);

        /// <summary>
        /// This overload takes an existing vector. The one below takes the three tristimulus
        /// components directly, and both take the same float correction limit.
        /// </summary>
        [DispId(88)]
        CIEXYZVector TristimulusGamutCorrectionOfVector(CIEXYZVector ciexyz, float maxCorrection);

        [DispId(89)]
        CIEXYZVector TristimulusGamutCorrection(double cieX, double cieY,double cieZ, float maxCorrection);
        /// <summary>
        /// TM30Calculate stays with its own DispId 90 so scripts that call it by name or id still
        /// bind; CalculateTM30 under DispId 91 is the replacement the Obsolete message points to,
        /// and both declare the same parameters and return type.
        /// </summary>
        [Obsolete("Use CalculateTM30(,)")]
        [DispId(90)]
        CFIResult TM30Calculate(ref double[] wavelengthValues, ref double[] spectralValues);

        /// <summary>
        /// Same inputs as TM30Calculate. CalculateTM30xx below additionally takes an explicit
        /// TM30Version.
        /// </summary>
        [DispId(91)]
        CFIResult CalculateTM30(ref double[] wavelengthValues, ref double[] spectralValues);

        /// <summary>
        /// The wavelength and spectral arrays use the same ref pattern as the TM-30 calls.
        /// </summary>
        [DispId(92)]
        double[] CalculateCRI(ref double[] wavelengthValues, ref double[] spectralValues);

        /// <summary>
        /// tM30Version selects the TM-30 variant explicitly.
        /// </summary>
        [DispId(93)]
        CFIResult CalculateTM30xx(ref double[] wavelengthValues, ref double[] spectralValues, TM30Version tM30Version);

        /// <summary>
        /// Interpolation, calculation method and observer must all be given explicitly; none of
        /// them is optional in this signature.
        /// </summary>
        [DispId(95)]
        CIEXYZVector CalculateSpectralCIEXYZ(ref double[] wavelengthValues, ref double[] spectralValues, InterpolationMethods interpolationMethod, CalculationMethods calculationMethod, ColorimetricObserver colorimetricObserver);

        /// <summary>
        /// Both arguments are file paths: one for the responsivity, one for the source spectrum.
        /// </summary>
        [DispId(96)]
        double ComputeCalibrationFactorRadiometric(string responsivityFile, string sourceSpectrumFile);
        /// <summary>
        /// The color variant below takes three channel arrays plus the same sampling rate, so x, y
        /// and z are expected to be sampled together and to have equal length.
        /// </summary>
        [DispId(97)]
        BlinkSignal CreateBlinkSignal(ref double[] y, double samplingRateHz);
        [DispId(98)]
        BlinkSignal CreateBlinkSignalColor(ref double[] x, ref double[] y, ref double[] z, double samplingRateHz);

        /// <summary>
        /// DispId 5 is declared out of numeric order. That is allowed because dispatch ids only
        /// need to be unique within the interface. Reusing 5, or any other id listed here, for a
        /// new member would redirect existing late-bound calls.
        /// </summary>
        [DispId(5)]
        TemperatureSensor CreateTemperatureSensor(string sensorType);

        /// <summary>
        /// The sensor is created by a type string. SupportedSensors lists the available types.
        /// </summary>
        [DispId(100)]
        Sensor CreateSensor(string sensorType);

        /// <summary>
        /// The device is created by a name string. SupportedDevices lists the available names.
        /// </summary>
        [DispId(101)]
        Device CreateDevice(string deviceName);

        /// <summary>
        /// SupportedDevices is read-only.
        /// </summary>
        [DispId(110)]
        string[] SupportedDevices { get; }

        /// <summary>
        /// SupportedSensors is read-only.
        /// </summary>
        [DispId(111)]
        string[] SupportedSensors { get; }

        /// <summary>
        /// GPIBTrigger and GPIBClear take a Device created through CreateDevice rather than an
        /// address string.
        /// </summary>
        [DispId(150)]
        void GPIBTrigger(Device device);


        /// <summary>
        /// GPIBClear takes the same Device argument as GPIBTrigger.
        /// </summary>
        [DispId(155)]
        void GPIBClear(Device device);


        /// <summary>
        /// The switch is created by a version string.
        /// </summary>
        [DispId(156)]
        PwmSwitch CreatePwmSwitch(string version);

        /// <summary>
        /// destAzimuthAngleDelta and destPolarAngleDelta give step sizes for the target grid. The
        /// variant with DispId 205 takes explicit target angle arrays instead.
        /// </summary>
        [DispId(200)]
        double[,] ConvertSystemOfPlanes(ref double[,] intensities, PlaneSystemId srcSystemId, ref double[] sourceAzimuthAngles, ref double[] sourcePolarAngles, PlaneSystemId destSystemId, double destAzimuthAngleDelta, double destPolarAngleDelta, bool lumiousfluxCorrection);

        /// <summary>
        /// Target angles are given explicitly here instead of as step sizes.
        /// </summary>
        [DispId(205)]
        double[,] ConvertSystemOfPlanesWithAbsoluteAngles(ref double[,] intensities, PlaneSystemId sourcesystem, ref double[] sourceAzimuthAngles, ref double[] sourcePolarAngles, PlaneSystemId targetsystem, ref double[] targetAzimuthAngles, ref double[] targetPolarAngles);

        /// <summary>
        /// In this method the polar angles come before the azimuth angles, while the other
        /// conversion methods here list azimuth first. Callers must match each method's own order.
        /// </summary>
        [DispId(210)]
        IntensityDistribution RawConvertIntensityDistribution(ref double[,] intensities, PlaneSystemId srcSystemId, ref double[] srcPolarangles, ref double[] srcAzimuthangles, PlaneSystemId destSystemId);

        /// <summary>
        /// intensities is a two-dimensional array laid out against the two angle arrays passed with
        /// it. correctPolarZeroToMean has no default here, unlike in MergeIntensityDistributions.
        /// </summary>
        [DispId(220)]
        IntensityDistribution CreateIntensityDistribution(PlaneSystemId system, ref double[] azimuthAngles, ref double[] polarAngles, ref double[,] intensities, bool correctPolarZeroToMean);

        /// <summary>
        /// thresholdpercent defaults to 0.5 for both centroid corrections.
        /// </summary>
        [DispId(230)]
        IntensityDistribution CorrectIntensityDistributionToCentroid(IntensityDistribution distribution, double thresholdpercent = 0.5);

        /// <summary>
        /// The distribution is rotated by the two given angles.
        /// </summary>
        [DispId(240)]
        IntensityDistribution RotateIntensityDistribution(IntensityDistribution distribution, double cg_Cplane, double cg_polardelta);

        /// <summary>
        /// The rotation is around the optical axis by cdelta.
        /// </summary>
        [DispId(250)]
        IntensityDistribution RotateIntensityDistributionAroundOpticalAxis(IntensityDistribution distribution, double cdelta);

        /// <summary>
        /// standarddeviation is an out value, and the maximum definition defaults to the
        /// center-beam intensity.
        /// </summary>
        [DispId(260)]
        IntensityDistribution CorrectIntensityDistributionToCentroidAndRotateCPlanes(IntensityDistribution distribution, out double standarddeviation, MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double thresholdpercent = 0.5);

        /// <summary>
        /// CreateSpectralEvaluationWithDistance below takes the same arrays plus an int distance in
        /// millimetres.
        /// </summary>
        [DispId(280)]
        SpectralEvaluation CreateSpectralEvaluation(ref double[] wavelength, ref double[] energy);

        /// <summary>
        /// Eine Spektralauswertung mit Wellenlänge und Spektraleintrag und Gonio-Montage-Armlänge
        /// </summary>
        /// <param name="wavelength">Wellenlänge</param>
        /// <param name="energy">Spektraleintrag (Strahlungsfluss)</param>
        /// <param name="mmDistanceMillimeter">Gonio-Montage-Armlänge ab Pivot für Strahlstärkenberechnung</param>
        /// <returns>Spektralauswertung mit Wellenlänge und Spektraleintrag und Gonio-Montage-Armlänge</returns>
        /// <example>
        /// Python<code>
        /// #Import libraries
        /// import time
        /// import numpy as np
        /// 
        /// #STS
        /// t0 = time.time()
        /// a = (590, 630)
        /// b = np.arange(a[0],a[1]+10,10)
        /// wavelength = b.tolist()
        /// energy =[0.0024, 0.8867, 3.0163, 2.8997, 1.5657]
        /// spectralevaluation_sts = AOSystem.CreateSpectralEvaluation(wavelength,energy)
        /// stst_XYZ =  spectralevaluation_sts.XYZ()
        /// 
        /// #LXS
        /// mmDistanceMillimeter  = 100.4
        /// l = (590, 630)
        /// n = np.arange(l[0],l[1]+10,10)
        /// wavelength = n.tolist()
        /// energy =[0.000005278108038254399, 0.0016337103236838707, 0.01593589488193542, 0.034484357496039966, 0.026756240342089884]
        /// spectralevaluation_lxs = AOSystem.CreateSpectralEvaluationWithDistance(wavelength,energy,mmDistanceMillimeter)
        /// stxst_XYZ =  spectralevaluation_lxs.XYZ()
        /// </code>
        /// </example>
        [DispId(281)]
        SpectralEvaluation CreateSpectralEvaluationWithDistance(ref double[] wavelength, ref double[] energy, int mmDistanceMillimeter);
        /// <summary>
        /// Merged zwei Intensitätsverteilungen (Halb- bis Ganzsphäre), wobei die untere Verteilung mit 10° und die obere Verteilung mit 5° aufgelöst ist.
        /// </summary>
        /// <param name="lower">Zu verwendender Teil der unteren Sphäre.</param>
        /// <param name="upper">Einzufügender Teil der oberen Sphäre.</param>
        /// <param name="upperpartflip">Bestimmt die Richtung, in die der obere Teil gedreht wird (entweder keine Drehung oder um 90 oder -90 nach links oder rechts)</param>
        /// <returns>Neue Intensitätsverteilung.</returns>
        [DispId(290)]
        IntensityDistribution MergeIntensityDistributions(IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false, bool correctPolarZeroToMean = true);

        /// <summary>
        /// Merge Test of two Intensity Distributions
        /// </summary>
        /// <param name="mergeResult">Result of the merge</param>
        /// <param name="lastLog">last Logtext</param>
        /// <param name="lower">Lower part of distribution</param>
        /// <param name="upper">Upper part of distribution</param>
        /// <param name="upperpartflip">Flip modus</param>
        /// <param name="interpolateToHigherResolution">Interpolate to higher resolution</param>
        /// <param name="correctPolarZeroToMean">Correct Polar zero</param>
        [DispId(295)]
        int TestMergeIntensityDistributions(out IntensityDistribution mergeResult, out string lastLog, IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false, bool correctPolarZeroToMean = true);
        /// <summary>
        /// Erzeugt eine neue Intensitätsverteilung mit einer abweichenden Polar- und Azimutalwinkelauflösung (lineare Interpolation)
        /// </summary>
        /// <param name="source">Ursprprungs-IFV</param>
        /// <param name="targetazimuthangles">Winkel der gewünschten Azimutalwinkel</param>
        /// <param name="targetpolarangles">Winkel der gewünschten Polarwinkel</param>
        /// <returns>Neue IFV mit gewünschter Winkelauflösung</returns>
        /// <remarks>
        /// Es werden nur neue Winkel berechnet, keine Interpolation. 
        /// </remarks>
        [DispId(300)]
        IntensityDistribution ChangeIntensityDistributionResolution(IntensityDistribution source, ref double[] targetazimuthangles, ref double[] targetpolarangles, bool correctflux = true);
        /// <summary>
        /// Konvertiert Winkel von einem Koordinatensystem in ein anderes
        /// </summary>
        /// <returns>true, falls erfolgreich</returns>
        /// <remarks>
        /// Derzeit ist nur der Betrags des Destination-Azimuth-Vektors exakt. Der Vorzeichen ist mal richtig und mal nicht.
        /// </remarks>
        [DispId(305)]
        bool ConvertCoordinates(double sourceAzimuthAngle, double sourcePolarAngle, PlaneSystemId srcSystemId, ref double destAzimuthAngle, ref double destPolarAngle, PlaneSystemId destSystemId);

        /// <summary>
        /// The two results are returned through ref parameters. The bool return reports success,
        /// and correctRange is passed through on each call.
        /// </summary>
        [DispId(310)]
        bool ConvertAAlphatoGORCoordinates(double A, double alpha, ref double Axis1_beta, ref double Axis6_B, bool correctRange);
        /// <summary>
        /// This is the inverse of the method above, with the same correctRange flag and the same
        /// ref-result pattern.
        /// </summary>
        [DispId(311)]
        bool ConvertGORCoordinatestoAAlpha(double Axis1_beta, double Axis6_B, ref double A, ref double alpha, bool correctRange);
        /// <summary>
        /// Each axis is described by start, end and step. The result is a two-dimensional array of
        /// robot angles for the described area.
        /// </summary>
        [DispId(312)]
        double[,] CalculateRobotAnglesFromArea(double HaStart, double HaEnd, double HaStep, double VaStart, double VaEnd, double VaStep);

        /// <summary>
        /// measured_hb_step and measured_vb_step describe the grid of the measurement array. The
        /// six trailing values describe the target grid, in the same start, end, step pattern as
        /// the method above.
        /// </summary>
        [DispId(313)]
        double[,] ConvertRobotMeasurementToAAlpha(ref double[,] measurementvalues, double measured_hb_step, double measured_vb_step, double hastart, double haend, double hastep, double vastart, double vaend, double vastep);
        /// <summary>
        /// angles and values are parallel ref arrays. toleratedMissingAngle bounds how large a gap
        /// the correction accepts, and the bool return reports whether the data passed.
        /// </summary>
        [DispId(314)]
        bool ScanDataCorrect(double HStart, double HEnd, double HStep, double triggerStep, ref double[] angles, ref double[] values, double toleratedMissingAngle);

        /// <summary>
        /// File, folder, encrypt and decrypt variants all report success through a bool rather than
        /// through an error result.
        /// </summary>
        [DispId(315)]
        bool EncryptEMDBFile(string filename, string targetfilename, string password);

        /// <summary>
        /// DecryptEMDBFile takes the same file and password arguments as EncryptEMDBFile.
        /// </summary>
        [DispId(316)]
        bool DecryptEMDBFile(string filename, string targetfilename, string password);

        [DispId(317)]
        bool EncryptEMDBFolder(string folderpath, string targetfilename, string password);
        /// <summary>
        /// The folder variants are paired: EncryptEMDBFolder packs a folder into one target file,
        /// and DecryptEMDBFolder unpacks such a file into a target folder.
        /// </summary>
        [DispId(318)]
        bool DecryptEMDBFolder(string filename, string targetfolder, string password);

        /// <summary>
        /// Check BELVEDEX_Available before calling BELVEDEX. The documented return of BELVEDEX is
        /// false when the extension is missing.
        /// </summary>
        [DispId(400)]
        bool BELVEDEX_Available { get; }

        /// <summary>
        /// Exports an intensity distribution to an LSL file. Displays the LSL-GUI after that and return when closed
        /// </summary>
        /// <param name="dist">Intensity distribution</param>
        /// <param name="title">Title of the intensity distribution in the report</param>
        /// <returns>false, if BELVEDEX is not available</returns>
        [DispId(410)]
        bool BELVEDEX(IntensityDistribution dist, string title);

        /// <summary>
        /// ICAO_Available plays the same guarding role for ICAO as BELVEDEX_Available does for
        /// BELVEDEX.
        /// </summary>
        [DispId(500)]
        bool ICAO_Available { get; }

        /// <summary>
        /// Reads an OPD/ODB/ODS file containing IFV's.
        /// </summary>
        /// <param name="path">Path of the file to read</param>
        [DispId(510)]
        bool ICAO(string path);


        /// <summary>
        /// Add an angle correction to given angle array. The correction it depends on the direction.
        /// In/Reverse is be generated by DevicesAO.Directions.
        /// </summary>
        /// <param name="angles">Angles to correct</param>
        /// <param name="direction">Direction of 1 or 0 in angle correction</param>
        /// <param name="encoderBits">Bits of the used encoder</param>
        /// <param name="offset">Additional offset for correction</param>
        /// <param name="scanOffset">Additional scanoffset for correction</param>
        [DispId(600)]
        void CorrectAngles(ref double[] angles, int direction, int encoderBits, double offset, double scanOffset);
        /// <summary>
        /// Same correction as CorrectAngles, but the encoder is given as an AngularEncoder object
        /// instead of a bit count.
        /// </summary>
        [DispId(601)]
        void AnglesCorrect(ref double[] angles, int direction, AngularEncoder encoder, double offset, double scanOffset);
        /// <summary>
        /// Correct a horizontal meas. Angles, values with given parameters. Interpolated values are also returned.
        /// </summary>
        /// <param name="angles">Array of angles.</param>
        /// <param name="values">Array of corresponding values.</param>
        /// <param name="offset">Additional offset for correction</param>
        /// <param name="scanOffset">Additional scanoffset for correction</param>
        /// <param name="start">Horizontal start angle</param>
        /// <param name="end">Horizontal end angle</param>
        /// <param name="step">Horizontal step size</param>
        /// <param name="direction">Direction of 1 or 0 in angle correction</param>
        /// <param name="encoderBits">Bits of the used encoder</param>
        /// <param name="interpolatedValues">Interpolated values for each step size from angle start to angle end. Value is null, if no source value ±1.5° is available.</param>
        [DispId(610)]
        void CorrectScan(ref double[] angles, ref double[] values, double offset, double scanOffset, double start, double end, double step, int direction, int encoderBits, ref double[] interpolatedValues);




        /// <summary>
        /// Sets the angles corresponding to the values that will be passed with the SetValues member to the correction algorithm.
        /// </summary>
        /// <param name="angles">Angles belonging to each element of the measurement values.</param>
        [DispId(611)]
        void CorrectScanSetAngles(ref double[] angles);

        /// <summary>
        /// Sets the measurement values for the correction algorithm
        /// </summary>
        /// <param name="values">Array of measurement values.</param>
        [DispId(612)]
        void CorrectScanSetValues(ref double[] values);

        /// <param name="offset">Additional offset for correction</param>
        /// <param name="scanOffset">Additional scanoffset for correction</param>
        /// <param name="start">Horizontal start angle</param>
        /// <param name="end">Horizontal end angle</param>
        /// <param name="step">Horizontal step size</param>
        /// <param name="direction">Direction of 1 or 0 in angle correction</param>
        /// <param name="encoderBits">Bits of the used encoder</param>
        [DispId(613)]
        void CorrectScanSetParameter(double offset, double scanOffset, double start, double end, double step, int direction, int encoderBits);

        /// <summary>
        /// Returns interpolated values based on the correction algorithm, which belong to the desired angles.
        /// </summary>
        /// <param name="interpolatedValues">Interpolated values for each step size from angle start to angle end.</param>
        [DispId(614)]
        void CorrectScanGetInterpolatedValues(ref double[] interpolatedValues);

        /// <summary>
        /// Correct video XY measurements for projection distortion
        /// </summary>
        /// <param name="x">x coordinate to correct</param>
        /// <param name="y">y coordinate to correct</param>
        /// <returns>distorted radius/distance to center</returns>
        [DispId(620)]
        float ProjectionCorrect(float x, float y);

        /// <summary>
        /// x and y are parallel ref arrays. Results are written into interpolatedValues over start
        /// to end in step increments, and the bool return reports success.
        /// </summary>
        [DispId(700)]
        bool Interpolate(ref double[] x, ref double[] y, int direction, bool positiveOnly, double start, double end, double step, InterpolationMethods method, ref double[] interpolatedValues);

        /// <summary>
        /// vPositions is a ref array that receives the computed positions. tolerance is a plain
        /// double with no default.
        /// </summary>
        [DispId(720)]
        void GetMultisensorPos(ref double[] vAngles, ref double[] offsets, double tolerance, ref double[] vPositions);

        /// <summary>
        /// intensities is laid out against hAngles. The result is returned as a full
        /// IntensityDistribution.
        /// </summary>
        [DispId(730)]
        IntensityDistribution GetMultisensorLID(ref double[] hAngles, ref double[,] intensities);

        /// <summary>
        /// Returns a bool, so scripts can test a file before passing it on.
        /// </summary>
        [DispId(900)]
        bool IsValidSpectralFile(string filename);
    }

    /// <summary>
    /// Implementers are matched against these members by name, so the spelling Avaliable must be
    /// kept exactly as declared.
    /// </summary>
    public interface IBELVEDEXExtension
    {
        /// <summary>
        /// Is true, when extension is avaliable
        /// </summary>
        bool Avaliable { get; }
        /// <summary>
        /// Exports an intensity distribution to an LSL file. Displays the LSL-GUI after that and return when closed.
        /// </summary>
        /// <param name="dist">Intensity distribution</param>
        /// <param name="title">Title of the intensity distribution in the report</param>
        void BELVEDEX(IntensityDistribution dist, string title);
    }

    /// <summary>
    /// Interface für eine Logger-Instanz
    /// </summary>
    /// <example>
    /// Python<code>
    /// import sys
    /// 
    /// # Import AOSystem DLL
    /// import clr
    /// clr.FindAssembly('SYREREX.dll')
    /// clr.AddReference('SYREREX')
    /// from SYREREX import ILMTAOSystem
    /// 
    /// # Create SYREREX COM object
    /// aoSystem = ILMTAOSystem()
    /// 
    /// # Build logger
    /// logger = aoSystem.CreateLogger(__name__)
    /// 
    /// # Write info to logger
    /// logger.Info('Write method explicit to logger file.')
    /// # New log entry
    /// # 29.05.2024 07:41:08 info  [__main__] - Write method explicit to logger file.
    /// </code>
    /// </example>
    [ComVisible(true)]
    [Guid("D61BB54B-C368-4FEB-BFF4-6F6A3FD10D00")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILogger
    {
        //
        // Zusammenfassung:
        //     Log a message object with the Debug level.
        //
        // Parameter:
        //   Message:
        //     The object to log.
        //
        [DispId(1)]
        void Debug(string Message);

        //
        // Zusammenfassung:
        //     Log a message object with the Information level.
        //
        // Parameter:
        //   message:
        //     The object to log.
        //
        [DispId(2)]
        void Info(string Message);

        //
        // Zusammenfassung:
        //     Log a message object with the Warning level.
        //
        // Parameter:
        //   Message:
        //     The object to log.
        //
        [DispId(3)]
        void Warn(string Message);

        //
        // Zusammenfassung:
        //     Log a message object with the Error level.
        //
        // Parameter:
        //   Message:
        //     The object to log.
        [DispId(4)]
        void Error(string Message);

        //
        // Zusammenfassung:
        //     Log a message object with the Fatal level.
        //
        // Parameter:
        //   Message:
        //     The object to log.
        [DispId(5)]
        void Fatal(string Message);

        //
        // Zusammenfassung:
        //     Gets a value indicating whether debug records are recorded
        //
        // Rückgabewerte:
        //     true if this record is recording
        [DispId(100)]
        bool IsDebugEnabled { get; }

        //
        // Zusammenfassung:
        //     Gets a value indicating whether info records are recorded
        //
        // Rückgabewerte:
        //     true if this record is recording
        [DispId(110)]
        bool IsInfoEnabled { get; }

        //
        // Zusammenfassung:
        //     Gets a value indicating whether warn records are recorded
        //
        // Rückgabewerte:
        //     true if this record is recording
        [DispId(120)]
        bool IsWarnEnabled { get; }
    }
    /// <summary>
    /// Interface for a Mars Teleunit
    /// </summary>
    [ComVisible(true)]
    [Guid("156C28B0-EC86-418B-AEDD-80BB788892DF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMCUControl : IDeviceControl, SYREREX.IAOBase
    {
        /// <summary>
        /// There was an error during processing (at least once).
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }

        /// <summary>
        /// Throws an Exception that can be catched by exceptionclient
        /// </summary>
        /// <param name="Message">ErrorMessage</param>
        /// <param name="ErrNo">an Errno</param>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        /// <summary>
        /// Properties, GetProperty and SetProperty use dispatch ids 3 to 5 in every IAOBase-derived
        /// interface in this file. Keep them aligned so generic scripts can use any object the same
        /// way.
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// The property value is returned as object, so script callers receive a VARIANT and must
        /// convert it themselves.
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// propertyValue is passed as object, so the accepted type per property is not enforced by
        /// this signature.
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// The device used for measurement
        /// </summary>
        /// <example>
        /// Typical usage from Python:<code>
        /// #Import libraries and ELVIFEN-DLL's
        /// import sys
        /// 
        /// # Import AOSystem DLL
        /// import clr
        /// clr.FindAssembly('SYREREX.dll' )
        /// clr.AddReference( 'SYREREX' )
        /// from SYREREX import *   
        /// 
        /// Device = aoSystem.CreateDevice("MCU_0121622")
        /// MCU = aoSystem.CreateMCUControlObject(Device)
        /// if MCU.ConnectState==5:
        ///     MCU.Disconnect()
        /// #Connect to the MCU
        /// print("Connecting to the Teleunit MCU")
        /// MCU.Connect("COM5")
        /// print("MCU connection state: ",MCU.ConnectState==5)
        /// print("\n")
        /// </code></example>
        [DispId(100)]
        SYREREX.Device Device { get; set;}

        /// <summary>
        /// Verbinden mit einem Gerät auf einem Com-Port
        /// </summary>
        /// <param name="uriString">URI mit Comport</param>
        /// <remarks>"serial:comport:19200:8bit:1stopp:novalue" z.B. COM10 // Task 55012</remarks>
        /// <example>Typical usage from Python:<code>
        /// MCU.Connect("COM7")
        /// </code></example>
        [DispId(110)]
        void Connect(string uriString);


        /// <summary>
        /// Verbindung trennen
        /// </summary>
        [DispId(120)]
        void Disconnect();

        /// <summary>
        /// Send text via teleunit command output
        /// </summary>
        /// <param name="Data">Bytes to send</param>
        /// <remarks>uses <see cref="System.Text.MarsConst.Encoding"/></remarks>
        /// <example>Typical usage from Python:<code>
        /// MCU.SendTeleControlStr("Hallo Welt!")
        /// </code></example>
        [DispId(300)]
        void SendTeleControlStr(string Data);

        
    }

    /// <summary>
    /// Event Interface
    /// </summary>
    [ComVisible(true)]
    [Guid("F13FFD6E-B04E-4D33-B9CB-0BCA37BF17B2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMCUControlEvents
    {
        /// <summary>
        /// This is the event source interface. Sinks receive CommandReceived by DispId 1, so
        /// changing that id or the parameter order breaks connected event handlers.
        /// </summary>
        [DispId(1)]
        void CommandReceived(string Command, string KeyChar);
    }

    /// <summary>
    /// Programmierschnittstelle des AO-Org-1075R-Treibers
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Guid("BDF537C0-EEFB-4425-9FE7-25DE80313684")]
    public interface IMarCator1075R : ISensor, IDevice, SYREREX.IAOBase
    {
        /// <summary>
        /// LastError
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }
        /// <summary>
        /// Fehler auslösen
        /// </summary>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        /// <summary>
        /// Verfügbare ELVIFEN-Eigenschaften
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Eigenschaft lesen
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Eigenschaft setzen
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Gerätemodell
        /// </summary>
        [DispId(90)]
        string Model { get; }
        /// <summary>
        /// Seriennr.
        /// </summary>
        [DispId(92)]
        string SerialNo { get; }
        /// <summary>
        /// Version
        /// </summary>
        [DispId(94)]
        string Version { get; }
        /// <summary>
        /// Produktinfo
        /// </summary>
        [DispId(96)]
        string ProductInfo { get; }

        /// <summary>
        /// Verbindung herstellen
        /// </summary>
        /// <param name="uriString">URI inkl. serial:...</param>
        [DispId(100)]
        void Connect(string uriString);
        /// <summary>
        /// Verbindung trennen
        /// </summary>
        [DispId(101)]
        void Disconnect();
        /// <summary>
        /// Gerätetyp
        /// </summary>
        [DispId(102)]
        string DeviceType { get; }

        /// <summary>
        /// Messung veranlassen und Ergebnis bereit stellen
        /// </summary>
        [DispId(110)]
        Reading GetReading();


        /// <summary>
        /// Messung veranlassen und Ergebnis bereitstellen. Dies schließt die Auswertung gemäß den gesetzten
        /// Rechenerweiterungen ein (Fremdlicht und Umrechungsfaktor)
        /// </summary>
        [DispId(112)]
        Reading GetMeasurement();

        /// <summary>
        /// Letztes gesamte Reading
        /// </summary>
        [DispId(115)]
        Reading LastReading { get; }
        /// <summary>
        /// Ein Befehl aus der Befehlsliste, die im Task 55071_SYREREX_Gerätetreiber-Erweiterung.docx genannt sind. 
        /// </summary>
        [DispId(117)]
        void SendCommand(string Command);

        /// <summary>
        /// Send text to a serial port using a default line termination character
        /// </summary>
        /// <param name="text">Bytes to send</param>
        /// <remarks>uses <see cref="System.Text.MarsConst.Encoding"/></remarks>
        [DispId(120)]
        void Send(string text);

        /// <summary>
        /// Wait until receiving a string from a serial port and return it
        /// </summary>
        /// <returns>Received bytes</returns>
        [DispId(121)]
        string Receive();

        /// <summary>
        /// ConnectionState
        /// </summary>
        [DispId(130)]
        SYREREX.ConnectionState ConnectState { get; }




        /// <summary>
        /// Send a byte to a serial port
        /// </summary>
        /// <param name="Byte">Byte to send</param>
        [DispId(150)]
        void SendByte(byte Byte);


        /// <summary>
        /// Send bytes to a serial port
        /// </summary>
        /// <param name="Bytes">Bytes to send</param>
        [DispId(160)]
        void SendBytes(ref byte[] Bytes);



        /// <summary>
        /// Check whether there are ready to read bytes buffered by the serial port
        /// </summary>
        [DispId(195)]
        bool DataAvailable { get; }


        /// <summary>
        /// Check whether the sensor is connected
        /// </summary>
        /// <value>0 = connected, -1 = not connected</value>
        /// <remarks>Task 68450, implemented in Task 68788</remarks>
        [Obsolete("Use (inverse!) OpenCircuit property")]
        [DispId(180)]
        short SensorConnected { get; }

        /// <summary>
        /// Check whether the sensor is connected
        /// </summary>
        /// <value>0 = connected, -1 = not connected</value>
        /// <remarks>Task 84479</remarks>
        [DispId(190)]
        short OpenCircuit { get; }

    }



    /// <summary>
    /// A Plane System
    /// </summary>
    [Guid("A04E70EB-CF6F-4B8F-8D00-B956FFDBBF7F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IPlaneSystem
    {
        

        /// <summary>
        /// Gets whether there is an efficient conversion algorithm avaliable for a given target plane system.
        /// </summary>
        /// <param name="targetSystem">The desired target plane system.</param>
        /// <returns>Boolean value, whether the raw conversion algorithm is available.</returns>
        /// <remarks>There are several conversion methods in planesystem. The ConvertToPlaneVector function of the PlaneSystem converts a plane system to any given arbitrary plane system. It relies on the raw conversion function. Additionally, the ConvertToPlaneOfAngles convert a single measurement point to a different resolution of the initial plane system, while the Convert function converts the complete distribution.</remarks>
        [DispId(10)]
        bool CanDoRawConvert(PlaneSystem targetSystem);








    }



    /// <summary>
    /// Programmierschnittstelle des PWM-Mux-Treibers
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Guid("3426FA7E-932A-49D5-9C7C-29CD21B8CB2F")]
    public interface IPwmMux : IDevice, SYREREX.IAOBase
    {

        /// <summary>
        /// LastError
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }
        /// <summary>
        /// Fehler auslösen
        /// </summary>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        /// <summary>
        /// Verfügbare ELVIFEN-Eigenschaften
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Eigenschaft lesen
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Eigenschaft setzen
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Gerätemodell
        /// </summary>
        [DispId(90)]
        string Model { get; }
        /// <summary>
        /// Seriennr.
        /// </summary>
        [DispId(92)]
        string SerialNo { get; }
        /// <summary>
        /// Version
        /// </summary>
        [DispId(94)]
        string Version { get; }
        /// <summary>
        /// Produktinfo
        /// </summary>
        [DispId(96)]
        string ProductInfo { get; }

        /// <summary>
        /// Verbindung herstellen
        /// </summary>
        /// <param name="uriString">URI inkl. serial:...</param>
        [DispId(100)]
        void Connect(string uriString);
        /// <summary>
        /// Verbindung trennen
        /// </summary>
        [DispId(101)]
        void Disconnect();
        /// <summary>
        /// Gerätetyp
        /// </summary>
        [DispId(102)]
        string DeviceType { get; }

        /// <summary>
        /// Messung veranlassen und Ergebnis bereit stellen
        /// </summary>
        [DispId(110)]
        Reading GetReading();


        /// <summary>
        /// Messung veranlassen und Ergebnis bereitstellen. Dies schließt die Auswertung gemäß den gesetzten
        /// Rechenerweiterungen ein (Fremdlicht und Umrechungsfaktor)
        /// </summary>
        [DispId(112)]
        Reading GetMeasurement();

        /// <summary>
        /// Letztes gesamte Reading
        /// </summary>
        [DispId(115)]
        Reading LastReading { get; }
        /// <summary>
        /// Ein Befehl aus der Befehlsliste, die im Task 55071_SYREREX_Gerätetreiber-Erweiterung.docx genannt sind. 
        /// </summary>
        [DispId(117)]
        void SendCommand(string Command);

        /// <summary>
        /// Send text to a serial port using a default line termination character
        /// </summary>
        /// <param name="text">Bytes to send</param>
        /// <remarks>uses <see cref="System.Text.MarsConst.Encoding"/></remarks>
        [DispId(120)]
        void Send(string text);

        /// <summary>
        /// Wait until receiving a string from a serial port and return it
        /// </summary>
        /// <returns>Received bytes</returns>
        [DispId(121)]
        string Receive();

        /// <summary>
        /// ConnectionState
        /// </summary>
        [DispId(130)]
        SYREREX.ConnectionState ConnectState { get; }




        /// <summary>
        /// Send a byte to a serial port
        /// </summary>
        /// <param name="Byte">Byte to send</param>
        [DispId(150)]
        void SendByte(byte Byte);


        /// <summary>
        /// Send bytes to a serial port
        /// </summary>
        /// <param name="Bytes">Bytes to send</param>
        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        /// <summary>
        /// Receive a byte from a serial port
        /// </summary>
        /// <returns>Byte received</returns>
        [DispId(180)]
        byte ReceiveByte();


        /// <summary>
        /// Receive bytes from a serial port
        /// </summary>
        /// <param name="buffer">Bytes received. The array must be allocated sufficiently big to hold the bytes.</param>
        /// <param name="count">Number of bytes to receive (parameter is optional)</param>
        /// <returns>Number of bytes received</returns>
        /// <remarks>If no parameter is given, then bytes are copied from the driver's buffer until the buffer is empty. The driver's buffer is automatically filled continuously at all times, so calling this function repeated will receive always more and more bytes as long as this function is not called. This can be useful if the amount of bytes to receive is not properly defined by the SYREREX driver's software and, e.g. a following SendByte() is overwriting the received value.</remarks>
        [DispId(190)]
        int ReceiveBytes(ref byte[] buffer, int count = 0);


        /// <summary>
        /// Check whether there are ready to read bytes buffered by the serial port
        /// </summary>
        [DispId(195)]
        bool DataAvailable { get; }

        /// <summary>
        /// All three arguments are ref. The two arrays and the temperature are results written back
        /// to the caller, one frequency and one duty cycle per array element.
        /// </summary>
        [DispId(301)]
        void GetParameters(ref float[] Frequencies, ref float[] DutyCycles, ref float Temperature);

        /// <summary>
        /// This sets one channel by index. SetFrequencies below sets every channel from an array.
        /// </summary>
        [DispId(310)]
        void SetFrequency(int channel, float freq);



        /// <summary>
        /// This is the array form of SetFrequency. The array is passed by ref for COM marshalling.
        /// </summary>
        [DispId(315)]
        void SetFrequencies(ref float[] freq);


        /// <summary>
        /// This sets one channel by index. SetDutyCycles below takes an array.
        /// </summary>
        [DispId(320)]
        void SetDutyCycle(int channel, float dutyCycle);


        /// <summary>
        /// This is the array form of SetDutyCycle, with the same ref marshalling as SetFrequencies.
        /// </summary>
        [DispId(325)]
        void SetDutyCycles(ref float[] dutyCycles);


        /// <summary>
        /// GetParameters also returns the temperature through its last argument.
        /// </summary>
        [DispId(340)]
        float GetTemperature();
        



    }

    /// <summary>
    /// Programmierschnittstelle des PWM-Switches V2-Treibers
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Guid("EC01DB62-7226-4D77-931A-3A17D509386A")]
    public interface IPwmSwitch : IDevice, IAOBase
    {
        /// <summary>
        /// LastError
        /// </summary>
        [DispId(1)]
        ErrCode LastError { get; }
        /// <summary>
        /// Fehler auslösen
        /// </summary>
        [DispId(2)]
        void ThrowException(string Message, ErrCode ErrNo);

        /// <summary>
        /// Verfügbare ELVIFEN-Eigenschaften
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Eigenschaft lesen
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Eigenschaft setzen
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Gerätemodell
        /// </summary>
        [DispId(90)]
        string Model { get; }
        /// <summary>
        /// Seriennr.
        /// </summary>
        [DispId(92)]
        string SerialNo { get; }
        /// <summary>
        /// Version
        /// </summary>
        [DispId(94)]
        string Version { get; }
        /// <summary>
        /// Produktinfo
        /// </summary>
        [DispId(96)]
        string ProductInfo { get; }

        /// <summary>
        /// Verbindung herstellen
        /// </summary>
        /// <param name="uriString">URI inkl. serial:...</param>
        [DispId(100)]
        void Connect(string uriString);
        /// <summary>
        /// Verbindung trennen
        /// </summary>
        [DispId(101)]
        void Disconnect();
        /// <summary>
        /// Gerätetyp
        /// </summary>
        [DispId(102)]
        string DeviceType { get; }

        /// <summary>
        /// Messung veranlassen und Ergebnis bereit stellen
        /// </summary>
        [DispId(110)]
        Reading GetReading();


        /// <summary>
        /// Messung veranlassen und Ergebnis bereitstellen. Dies schließt die Auswertung gemäß den gesetzten
        /// Rechenerweiterungen ein (Fremdlicht und Umrechungsfaktor)
        /// </summary>
        [DispId(112)]
        Reading GetMeasurement();

        /// <summary>
        /// Letztes gesamte Reading
        /// </summary>
        [DispId(115)]
        Reading LastReading { get; }
        /// <summary>
        /// Ein Befehl aus der Befehlsliste, die im Task 55071_SYREREX_Gerätetreiber-Erweiterung.docx genannt sind. 
        /// </summary>
        [DispId(117)]
        void SendCommand(string Command);

        /// <summary>
        /// Send text to a serial port using a default line termination character
        /// </summary>
        /// <param name="text">Bytes to send</param>
        /// <remarks>uses <see cref="System.Text.MarsConst.Encoding"/></remarks>
        [DispId(120)]
        void Send(string text);

        /// <summary>
        /// Wait until receiving a string from a serial port and return it
        /// </summary>
        /// <returns>Received bytes</returns>
        [DispId(121)]
        string Receive();

        /// <summary>
        /// ConnectionState
        /// </summary>
        [DispId(130)]
        ConnectionState ConnectState { get; }




        /// <summary>
        /// Send a byte to a serial port
        /// </summary>
        /// <param name="Byte">Byte to send</param>
        [DispId(150)]
        void SendByte(byte Byte);


        /// <summary>
        /// Send bytes to a serial port
        /// </summary>
        /// <param name="Bytes">Bytes to send</param>
        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        /// <summary>
        /// Receive a byte from a serial port
        /// </summary>
        /// <returns>Byte received</returns>
        [DispId(180)]
        byte ReceiveByte();


        /// <summary>
        /// Receive bytes from a serial port
        /// </summary>
        /// <param name="buffer">Bytes received. The array must be allocated sufficiently big to hold the bytes.</param>
        /// <param name="count">Number of bytes to receive (parameter is optional)</param>
        /// <returns>Number of bytes received</returns>
        /// <remarks>If no parameter is given, then bytes are copied from the driver's buffer until the buffer is empty. The driver's buffer is automatically filled continuously at all times, so calling this function repeated will receive always more and more bytes as long as this function is not called. This can be useful if the amount of bytes to receive is not properly defined by the SYREREX driver's software and, e.g. a following SendByte() is overwriting the received value.</remarks>
        [DispId(190)]
        int ReceiveBytes(ref byte[] buffer, int count = 0);


        /// <summary>
        /// Check whether there are ready to read bytes buffered by the serial port
        /// </summary>
        [DispId(195)]
        bool DataAvailable { get; }

        /// <summary>
        /// Unlike the multiplexer, this interface has no channel argument; the frequency applies to
        /// the switch as a whole.
        /// </summary>
        [DispId(300)]
        void SetFrequency(float frequency);

        /// <summary>
        /// The duty cycle is likewise set for the whole switch, with no channel.
        /// </summary>
        [DispId(310)]
        void SetDutyCycle(float dutyCycle);




    }

    /// <summary>
    /// Interface für eine Range-Instanz
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Guid("2BF925F0-1722-4A41-8D3E-4F86A863B2B3")]
    public interface IRange : IAOBase
    {
        /// <summary>
        /// Es ist ein Fehler aufgetreten.
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }

        /// <summary>
        /// Fehler auslösen
        /// </summary>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        
        /// <summary>
        /// Retrieves a list of all available ELVIFEN properties
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Get the value of a given property
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Sets the value of a given property
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Minimum value
        /// </summary>
        [DispId(100)]
        float Min { get; set;}

        /// <summary>
        /// Maximum value
        /// </summary>
        [DispId(105)]
        float Max { get; set;}
    }



    /// <summary>
    /// Interface für eine Messwert-Instanz
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    [Guid("6CEB8329-9BAA-45B5-87D1-C78B350A579D")]
    public interface IReading : SYREREX.IAOBase
    {
        /// <summary>
        /// Es ist ein Fehler aufgetreten.
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }

        /// <summary>
        /// Fehler auslösen
        /// </summary>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        /// <summary>
        /// Alle im ELVIFEN vorhandenen Eigenschaften
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Eigenschaft lesen
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Eigenschaft setzen
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Spezifiziert, wie lange die Messung auf diesem Messwert gedauert hat. Wird von den Treibern nicht unterstützt
        /// </summary>
        [DispId(100)]
        float Duration { get; }

        /// <summary>
        /// Gibt an, ob der Messwert gültig (true) ist, oder z.B. das Gerät im EMV-Fall
        /// keinen gültigen Wert zurückgeliefert hat (false).
        /// </summary>
        [DispId(110)]
        bool IsValid { get; }

        /// <summary>
        /// Gibt an, ob die Eigenschaft Value unter diesem Objekt einen sinnvollen
        /// Messwert liefert. Ist dies nicht der Fall, wird Value wahrscheinlich eine
        /// leere Zeichenkette liefern.
        /// </summary>
        [DispId(115)]
        bool HasValue { get; }
        /// <summary>
        /// Gibt einen direkten Zeiger auf den im Objekt gespeicherten Messwert frei.
        /// Bitte beachten Sie, dass die Änderung des von diesem Objekt behaltenen
        /// Messwerts, das aktuelle Objekt ungültig machen kann!
        /// Daher sollte der von dieser Eigenschaft gelieferte Messwert zunächst in
        /// eine Variable kopiert werden, falls Sie eine andere Messung gleichzeitig
        /// auswerten wollen.
        /// </summary>
        [DispId(120)]
        Object Data { get; }

        /// <summary>
        /// Gibt den Messwert anhand des im Gerät konfigurierten Messmodus als Zeichenkette
        /// zurück, mit der Messeinheit. Dabei wird der Messwert gemäß der fürs ELVIFEN
        /// konfigurierten Sprache formatiert.
        /// </summary>
        [DispId(140)]
        string Text { get; }

        /// <summary>
        /// Spezifiziert, das Messergebnis als (DoublePrecision)-Wert.
        /// </summary>
        [DispId(150)]
        float Value { get; }
    }

    
    /// <summary>
    /// Programmierschnittstelle des AO-CM-197730-Treibers
    /// </summary>
    [ComVisible(true)]
    [Guid("C4856ED5-C35F-454B-AC35-08E712B1179D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRelayCard197730 : SYREREX.IDevice, SYREREX.IAOBase
    {
        /// <summary>
        /// There was an error. ELVIFEN-Error only.
        /// </summary>
        [DispId(1)]
        SYREREX.ErrCode LastError { get; }
        /// <summary>
        /// Throws an Exception that can be catched by exceptionclient. ELVIFEN-Error only.
        /// </summary>
        /// <param name="Message">ErrorMessage</param>
        /// <param name="ErrNo">an Errno</param>
        [DispId(2)]
        void ThrowException(string Message, SYREREX.ErrCode ErrNo);

        /// <summary>
        /// All SYREREX-Properties available
        /// </summary>
        [DispId(3)]
        string[] Properties { get; }
        /// <summary>
        /// Get SYREREX-Property
        /// </summary>
        [DispId(4)]
        object GetProperty(string propertyName);
        /// <summary>
        /// Set SYREREX-Property
        /// </summary>
        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        /// <summary>
        /// The sensor model
        /// </summary>
        [DispId(90)]
        string Model { get; }
        /// <summary>
        /// The sensor serial no. Defaults to Sensor Tag if no Serialno is avaliable
        /// </summary>
        [DispId(92)]
        string SerialNo { get; }
        /// <summary>
        /// The sensor version. Defaults to Sensor Device version
        /// </summary>
        [DispId(94)]
        string Version { get; }
        /// <summary>
        /// The sensor product info. Defaults to Sensor Device Type
        /// </summary>
        [DispId(96)]
        string ProductInfo { get; }

        /// <summary>
        /// Connect to a sensor specified by the given Device URI
        /// </summary>
        /// <param name="uriString">Device URI</param>
        [DispId(100)]
        void Connect(string uriString);
        /// <summary>
        /// Disconnect from the sensor
        /// </summary>
        [DispId(101)]
        void Disconnect();
        /// <summary>
        /// Devicetype from firmware returned query.
        /// </summary>
        [DispId(102)]
        string DeviceType { get; }

        /// <summary>
        /// Take a measurement
        /// </summary>
        [DispId(110)]
        SYREREX.Reading GetReading();

        /// <summary>
        /// Check whether the last measurement was done, only needed for devices
        /// which allow asynchronous measurements
        /// </summary>
        [DispId(112)]
        SYREREX.Reading GetMeasurement();

        /// <summary>
        /// Last measurement
        /// </summary>
        [DispId(115)]
        SYREREX.Reading LastReading { get; }
        /// <summary>
        /// Send a custom command to the sensor
        /// </summary>
        [DispId(117)]
        void SendCommand(string Command);

        /// <summary>
        /// Send text to a serial port
        /// </summary>
        /// <param name="text">Bytes to send</param>
        /// <remarks>uses <see cref="System.Text.MarsConst.Encoding"/></remarks>
        [DispId(120)]
        void Send(string text);

        /// <summary>
        /// Wait until receiving a string from a serial port and return it
        /// </summary>
        /// <returns>Received bytes</returns>
        [DispId(121)]
        string Receive();

        /// <summary>
        /// Connection state
        /// </summary>
        [DispId(130)]
        ConnectionState ConnectState { get; }




        /// <summary>
        /// Send a byte to a serial port
        /// </summary>
        /// <param name="Byte">Byte to send</param>
        [DispId(150)]
        void SendByte(byte Byte);


        /// <summary>
        /// Send bytes to a serial port
        /// </summary>
        /// <param name="Bytes">Bytes to send</param>
        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        /// <summary>
        /// Receive a byte from a serial port
        /// </summary>
        /// <returns>Byte received</returns>
        [DispId(180)]
        byte ReceiveByte();


        /// <summary>
        /// Receive bytes from a serial port
        /// </summary>
        /// <param name="buffer">Bytes received. The array must be allocated sufficiently big to hold the bytes.</param>
        /// <param name="count">Number of bytes to receive (parameter is optional)</param>
        /// <returns>Number of bytes received</returns>
        /// <remarks>If no parameter is given, then bytes are copied from the driver's buffer until the buffer is empty. The driver's buffer is automatically filled continuously at all times, so calling this function repeated will receive always more and more bytes as long as this function is not called. This can be useful if the amount of bytes to receive is not properly defined by the SYREREX driver's software and, e.g. a following SendByte() is overwriting the received value.</remarks>
        [DispId(190)]
        int ReceiveBytes(ref byte[] buffer, int count = 0);

        /// <summary>
        /// Check whether there are ready to read bytes buffered by the serial port
        /// </summary>
        [DispId(195)]
        bool DataAvailable { get; }


        /// <summary>
        /// NumberOfBoards and SetRelay carry no DispId attribute, so the interop layer assigns
        /// their dispatch ids itself. Scripts that bind by name are unaffected, but clients that
        /// cache ids may break if members are added or reordered here. Any explicit id given later
        /// must not collide with the ids already used in this interface.
        /// </summary>
        int NumberOfBoards { get; }

        /// <summary>
        /// relayNo selects one relay and on chooses the state. NumberOfBoards is declared alongside
        /// it.
        /// </summary>
        void SetRelay(int relayNo, bool on);
    }

    /// <summary>
    /// Interface für die ELVIFEN-Basis-Komponente (LMTCOM)
    /// </summary>
    [ComVisible(true)]
    [Guid("BBB9B1B7-2092-4262-808E-7BBEF78DC503")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IResponse : IAOBase
    {
        /// <summary>
        /// Fehler
        /// </summary>
        ErrCode LastError { get; }

        /// <summary>
        /// Fehler auslösen
        /// </summary>
        void  ThrowException(string Message, ErrCode ErrNo);
        /// <summary>
        /// Unlike the other IAOBase-derived interfaces, IResponse gives none of its members a
        /// DispId, so all of them rely on automatically assigned dispatch ids. Keep the declaration
        /// order stable, or give explicit ids that match the 1 to 5 pattern used elsewhere.
        /// </summary>
        string[] Properties { get; }
        /// <summary>
        /// As with the other interfaces, values are exchanged as object, which is a VARIANT for COM
        /// callers.
        /// </summary>
        object  GetProperty(string propertyName);
        /// <summary>
        /// Setters receive an object, so type checks are left to the implementation.
        /// </summary>
        void SetProperty(string propertyName, object propertyValue);
       
    }

}
