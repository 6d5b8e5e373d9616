/*
 * Runs as a child process that takes commands from a parent over an anonymous pipe and drives a
 * camera grid measurement. Main reads the pipe handles, sets up logging and creates one TTILMD. It
 * then reads one Commands value per pass until Quit, answering Quit and the two availability
 * queries itself and sending every other command to CommandDict. TTILMD's constructor fills that
 * dictionary with handlers that read their arguments from the shared static pipe and write their
 * replies to it, so each handler's reads and writes must match the parent's in order and type. The
 * handlers depend on order: Id connects the camera, Initialize needs that camera and creates the
 * grid and positions, and GetPicture, Stitching, PhotometerCorrection and GetLID work on that
 * grid.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Mono.Options;
using ZALDEDEX;

using ELVIFEN.SellaRix.LabSoftWrapper;

using ELVIFEN.GeneralPhotometry.Spatial;
using Tools.Lighting.Stitching;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using SYREREX;
using System.Linq;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
namespace SYREREX.DataProcessor
{
    static class Loop
    {
        /// <summary>
        /// The in and out values are kept as strings and handed to AnonymousPipe unchanged; h, ? or
        /// help only sets oHelp.
        /// </summary>
        static OptionSet Options = new OptionSet()
              .Add("h|?|help", "Show Help/Options", v => oHelp = (v != null))
              .Add("in=", "Handle of in-pipe", v => oInHandle = (v))
              .Add("out=", "Handle of out-pipe", v => oOutHandle = (v));

        static bool oHelp;
        static string oInHandle;
        static string oOutHandle;

        static readonly Assembly asm = Assembly.GetExecutingAssembly();

        static void Help()
        {
            Console.Error.WriteLine("{0} v{1} ({2})\nUsage: {3} [Options] ...\n\nOptions:",
                Util.GetAiTitle(asm), Util.GetAiVersion(asm), Util.GetAiProduct(asm),
                Path.GetFileName(asm.Location));
            Options.WriteOptionDescriptions(Console.Error);
        }

        /// <summary>
        /// Filled by the TTILMD constructor. Dictionary.Add throws on a duplicate key, so
        /// constructing a second TTILMD in the same process fails inside its constructor.
        /// </summary>
        public static readonly Dictionary<Commands, Action> CommandDict = new Dictionary<Commands, Action>();
        static ILog Log;

        /// <summary>
        /// Stays null when construction or the first camera scan throws; TTILMD_ExtensionAvailable
        /// reports this to the parent as false.
        /// </summary>
        static TTILMD ExtensionJ1;

        /// <summary>
        /// Serves the property commands: after the command itself, the parent sends Get or Set, and
        /// for Set also the new value. For Get the reply is the property's current value, or
        /// defaultVal when obj is null.
        /// </summary>
        public static void PropGetSet(object obj, string propertyName, object defaultVal)
        {
            // Any other value throws, and the command loop logs it.
            Commands action = (Commands)pipe.Read();
            if (action != Commands.Get && action != Commands.Set)
                throw new ArgumentException(string.Format("Expected 'Get' or 'Set', got {0}", action));
            if (obj == null)
            {
                if (action == Commands.Get)
                    pipe.Write(defaultVal);
                else
                    Log.Error($"Cannot set property {propertyName} of a nonexistent extension ");
            }
            else
            {
                // The property is found by name at run time, so a name that does not match a
                // public property throws "Unknown property".
                var p = obj.GetType().GetProperty(propertyName);
                if (p == null)
                    throw new ArgumentException("Unknown property " + propertyName);
                if (action == Commands.Get)
                    pipe.Write(p.GetValue(obj));
                else
                {
                    // The value is read only for Set and must have the property's type, or
                    // SetValue throws.
                    pipe.Read(out object val);
                    p.SetValue(obj, val);
                }
            }
        }

        static int Main(string[] args)
        {
            Util.AddPathAndProbingFromConfig(asm);
            var unknownOptions = Options.Parse(args);
            // The log4net configuration is the assembly path plus ".config", e.g.
            // DataProcessor.exe gives DataProcessor.exe.config.
            Util.L4NSetup(asm.Location + ".config");
            Thread.CurrentThread.Name = "Main";
            Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            SYREREXSystem.SetupLog4Net_Done(Log);

            if (!Environment.Is64BitProcess)
            {
                Log.Warn(@"***** D a t a P r o c e s s o r  is 32 Bit process *****");
            }
            // Unknown options are only reported; the process still goes on to open the pipe.
            if (unknownOptions.Count > 0)
            {
                Log.Error($"{unknownOptions.Count} unhandled options/parameters: [{string.Join(" ", unknownOptions)}]");
                Console.Error.WriteLine("Invalid options/parameters - use \"-?\" to get help");
            }
            if (oHelp)
            {
                Help();
                LogManager.Flush(300);
                // Help exits with 1 before the pipe is opened, so -? needs no handles.
                return 1;
            }

            Log.Debug("Create ExtensionJ1");
            try
            {
                var extension = new TTILMD();
                // If this scan throws, ExtensionJ1 stays null, but the handlers the constructor
                // already added stay in CommandDict.
                extension.GetAvailableIDs();
                ExtensionJ1 = extension;
            }
            catch (Exception exc)
            {
                Log.Warn($"Can't create ExtensionJ1:{exc.GetType()} ({exc.Message})");
            }

            try
            {
                pipe = new AnonymousPipe(false, oInHandle, oOutHandle);
                bool EOL = false;
                while (!EOL)
                {
                    try
                    {
                        // Each pass reads only the command; its handler reads any further
                        // arguments itself.
                        var currentAction = (Commands)pipe.Read();
                        Log.Info($"Got command [{currentAction}]");
                        switch (currentAction)
                        {
                            case Commands.Quit:
                                EOL = true;
                                break;
                            case Commands.TTILMD_ExtensionAvailable:
                                pipe.Write(ExtensionJ1 != null);
                                break;
                            case Commands.TTILMD_GetAvailableIDs:
                                // With no extension the reply is an empty array, so the parent
                                // always gets a string array.
                                pipe.Write(ExtensionJ1?.GetAvailableIDs() ?? new string[0]);
                                break;
                            default:
                                if (CommandDict.ContainsKey(currentAction))
                                    CommandDict[currentAction]();
                                else
                                    Log.Error($"Unknown command \"{currentAction}\"");
                                break;
                        }
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        // Rethrown to the outer handler so that a failed read ends the loop
                        // instead of retrying forever.
                        throw;
                    }
                    catch (Exception exc)
                    {
                        // Any other exception is logged and the loop goes on with the next
                        // command. The parent gets no reply for the failed command unless the
                        // handler wrote one before it threw.
                        Log.Error($"{exc.GetType()} in command-loop ({exc.Message})");
                        if (exc.InnerException != null)
                        {
                            // Only the inner exception's stack trace is logged; the outer one's is
                            // not.
                            exc = exc.InnerException;
                            Log.Error($"    {exc.GetType()}: {exc.Message}");
                            foreach (var line in exc.StackTrace.Split(new char[] { '\n' }))
                                Log.Error("    " + line);
                        }
                    }
                }
                Log.Info("Processing ended properly");
            }
            catch (System.Runtime.Serialization.SerializationException exc)
            {
                // A serialization failure is taken to mean the parent has gone. Main still returns
                // 0, the same as after Quit.
                Log.Warn("Loop terminated - the calling process appears to have ended (" + exc.Message + ")");
            }
            // Gives buffered log appenders up to 500 ms to write before the process exits.
            LogManager.Flush(500);
            return 0;
        }
        /// <summary>
        /// Shared by Loop and every TTILMD handler, and set once in Main before any command is
        /// read.
        /// </summary>
        public static AnonymousPipe pipe;
    }

    /// <summary>
    /// Holds one camera connection and one grid measurement, and the settings the parent sends
    /// before Initialize. Every command it handles is registered in its constructor.
    /// </summary>
    public class TTILMD
    {
        /// <summary>
        /// Each row holds horizontal position, vertical position and a valid flag as returned by
        /// Initialize. PositionsNextIndex is the row the next GetPicture uses.
        /// </summary>
        float[,] Positions;
        int PositionsNextIndex;
        /// <summary>
        /// Set by a successful SetAreasAndInitialize and used for every GetPicture capture.
        /// </summary>
        float MaxExposure;
        int Averages;

        /// <summary>
        /// Both arrays start as four zeros and are only read when SetAreasAndInitialize runs, so
        /// they must be set before Initialize to take effect.
        /// </summary>
        float[] GonioRange = new float[4];
        float[] Offsets = new float[4];
        string calibrationFolder = string.Empty;
        string camID = string.Empty;
        string lensID = string.Empty;
        /// <summary>
        /// Assigned only by the Id setter, and only after Connect reports a connection.
        /// </summary>
        LabSoftCamera labSoftCamera;
        CameraGridMeasurement CameraGridMeasurement { get; set; }
        public TTILMD()
        {
            // For these commands the handler passes this, so PropGetSet's null branch and its
            // default values do not come into play.
            Loop.CommandDict.Add(Commands.TTILMD_CalibrationFolder, () => Loop.PropGetSet(this, nameof(CalibrationFolder), string.Empty));
            Loop.CommandDict.Add(Commands.TTILMD_Id, () => Loop.PropGetSet(this, nameof(Id), string.Empty));
            Loop.CommandDict.Add(Commands.TTILMD_StrayLightFactor, () => Loop.PropGetSet(this, nameof(StrayLightFactor), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MarginLeft, () => Loop.PropGetSet(this, nameof(MarginLeft), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MarginRight, () => Loop.PropGetSet(this, nameof(MarginRight), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MarginTop, () => Loop.PropGetSet(this, nameof(MarginTop), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MarginBottom, () => Loop.PropGetSet(this, nameof(MarginBottom), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MaskedAreaLeft, () => Loop.PropGetSet(this, nameof(MaskedAreaLeft), 0f));
            Loop.CommandDict.Add(Commands.TTILMD_MaskedAreaRight, () => Loop.PropGetSet(this, nameof(MaskedAreaRight), 0f));

            Loop.CommandDict.Add(Commands.TTILMD_SetMargin, () =>
            {
                float[] floats = (float[])Loop.pipe.Read();
                if (floats.Length != 4)
                {
                    Log.Error($"floats.Length={floats.Length} but must be 4");
                }
                // The wire order is left, top, right, bottom. It differs from the left, right,
                // top, bottom order that ComputeUsableArea takes.
                MarginLeft = floats[0];
                MarginTop = floats[1];
                MarginRight = floats[2];
                MarginBottom = floats[3];
            });

            Loop.CommandDict.Add(Commands.TTILMD_SetMaskedArea, () =>
            {
                // Two values arrive here: masked left, then masked right.
                float[] floats = (float[])Loop.pipe.Read();
                if (floats.Length != 2)
                {
                    Log.Error($"floats.Length={floats.Length} but must be 2");
                }
                MaskedAreaLeft = floats[0];
                MaskedAreaRight = floats[1];
            });

            Loop.CommandDict.Add(Commands.TTILMD_SetGonioRange, () =>
            {
                // The whole array is replaced, and a wrong length is only logged.
                GonioRange = (float[])Loop.pipe.Read();
                if (GonioRange.Length != 4)
                {
                    Log.Error($"GonioRange.Length={GonioRange.Length} but must be 4");
                }
            });

            Loop.CommandDict.Add(Commands.TTILMD_SetOffsets, () =>
            {
                Offsets = (float[])Loop.pipe.Read();
                if (Offsets.Length != 4)
                {
                    Log.Error($"Offsets.Length={Offsets.Length} but must be 4");
                }
            });

            Loop.CommandDict.Add(Commands.TTILMD_Initialize, () =>
            {
                // These five reads must match the parent's write order: exposure limits and
                // averages, modulation, horizontal range, vertical range, then horizontalOnly.
                Loop.pipe.Read(out int minExposure, out int maxExposure, out int averages);
                Loop.pipe.Read(out float modulationFrequency, out bool modulationCorrection);
                Loop.pipe.Read(out float hxFrom, out float hxTo, out float hxStep);
                Loop.pipe.Read(out float vyFrom, out float vyTo, out float vyStep);
                Loop.pipe.Read(out bool horizontalOnly);

                // A failed initialisation (no camera) still replies, with null positions, so the
                // parent does not wait for ever.
                if (!SetAreasAndInitialize(minExposure, maxExposure, averages, modulationFrequency, modulationCorrection, hxFrom, hxTo, hxStep, vyFrom, vyTo, vyStep, horizontalOnly, out float[,] positions))
                {
                    Loop.pipe.Write((object)null);
                    return;
                }
                // Stored only on success and reset to row 0, so a repeated Initialize restarts the
                // picture sequence.
                Positions = positions;
                PositionsNextIndex = 0;
                Log.Info($"GridInitialize({minExposure}, {maxExposure}, {averages}, {modulationFrequency}, {modulationCorrection}," +
                    $"{hxFrom}, {hxTo}, {hxStep}, {vyFrom}, {vyTo}, {vyStep}, {horizontalOnly})");
                var info = "positions=\n";
                // The table shows one row per position: two values with two decimals, then the
                // valid flag.
                for (int i = 0; i < positions.GetLength(0); i++)
                {
                    info += String.Format("{0,12:F2}, {1,12:F2}, {2}\n", positions[i, 0], positions[i, 1], positions[i, 2]);
                }
                Log.Info(info);
                Log.Info(" ");
                Loop.pipe.Write(positions);
            });
            Loop.CommandDict.Add(Commands.TTILMD_GetPicture, () =>
            {
                // GetPicture is not allowed before Initialize or after the last row; the call is
                // only logged and still answered with "Done".
                if (Positions == null || PositionsNextIndex > Positions.GetUpperBound(0))
                {
                    Log.Warn("Not allowed GetPicture call - all positions already processed !");
                }
                else
                {
                    var hIndex = Positions[PositionsNextIndex, 0];
                    var vIndex = Positions[PositionsNextIndex, 1];
                    var valid = Positions[PositionsNextIndex, 2];
                    // A zero flag skips the capture but still uses up the row. With flags 1, 0, 1,
                    // three calls capture rows 0 and 2.
                    if (valid != 0)
                    {
                        Log.Info($"GetPicture #{PositionsNextIndex} at {hIndex};{vIndex}");
                        // The exposure is maxExposure divided by 1000, with a fixed factor of 3.0
                        // and the averages from Initialize.
                        labSoftCamera.CaptureHighDyn(MaxExposure, 3.0, Averages);
                        LuminanceImage luminanceImageRes = labSoftCamera.ConvertAndGetLIDLuminanceImage(LIDResultUnit.Luminance);
                        CameraGridMeasurement.Stitcher.SetCameraMeasurement(hIndex, vIndex, luminanceImageRes);
                    }
                    // The index advances whether or not a picture was taken, so the parent makes
                    // exactly one call per row.
                    PositionsNextIndex++;
                }
                // This single reply keeps the parent's read in step in every branch.
                Loop.pipe.Write("Done");
            });
            Loop.CommandDict.Add(Commands.TTILMD_Stitching, () =>
            {
                // The reply order is average, horizontal field of view in degrees, vertical field
                // of view in degrees, then the last value.
                // Before Initialize there is nothing to stitch: the reply is null.
                if (CameraGridMeasurement == null)
                {
                    Loop.pipe.Write((object)null);
                    return;
                }
                CameraGridMeasurement.Stitching(out float avgNitf, out float hFovDeg, out float vFovDeg, out float lsuf);
                // The reply is always four floats in this order, taken from Stitching's out
                // values.
                Loop.pipe.Write(new float[] { avgNitf, hFovDeg, vFovDeg, lsuf });
            });

            Loop.CommandDict.Add(Commands.TTILMD_PhotometerCorrection, () =>
            {
                float[] floats = (float[])Loop.pipe.Read();
                // Reads two floats and sends no reply. Before Initialize the grid is null, so the
                // call throws and the loop logs it.
                CameraGridMeasurement.PhotometerCorrection(floats[0], floats[1]);
            });
            Loop.CommandDict.Add(Commands.TTILMD_GetLID, () =>
            {
                // Before Initialize or Stitching there is no grid: the reply is null.
                float[,] LID = null;
                try
                {
                    // Any exception, including a null grid, leaves LID null, and null is what gets
                    // sent.
                    CameraGridMeasurement.GetLID(out LID);
                }
                catch (Exception exc)
                {
                    Log.Error(exc.GetType().Name + " - no grid: " + exc.Message);
                }
                Loop.pipe.Write(LID);
            });
            Loop.CommandDict.Add(Commands.TTILMD_IsConnected, () =>
                {
                    // False when no camera was connected through Id.
                    Loop.pipe.Write(labSoftCamera != null && labSoftCamera.IsConnected);
                });
            // The lambda is async but stored as an Action, so the loop regains control at the
            // first await that does not finish at once. The integer reply can then arrive after
            // the loop has moved on to read the next command.
            Loop.CommandDict.Add(Commands.TTILMD_CaptureColorHighDyn, async () =>
            {
                // These locals hide the fields of the same names, so this capture leaves the
                // grid's MaxExposure unchanged.
                Loop.pipe.Read(out string fileName, out double MaxExposure, out double HighDynFactor, out int Average);

                LabSoftCamera cam;
                try
                {
                    // A separate camera is built from the current camID and lensID; labSoftCamera
                    // is not used. Without a prior successful Id both strings are empty.
                    cam = new LabSoftCamera(camID, lensID);
                }
                catch (Exception exc)
                {
                    Log.Error(exc.GetType().Name + " - can't create LabSoftCamera: " + exc.Message);
                    Loop.pipe.Write(-1);
                    return;
                }

                // The reply codes are -1 when the camera cannot be created, -2 when it cannot
                // connect, -3 when capture fails or gives no image, -4 when the save fails and 0
                // on success.
                if (!cam.IsConnected && !cam.Connect())
                {
                    Log.Error("Can't connect LabSoftCamera " + camID + ":" + lensID);
                    Loop.pipe.Write(-2);
                }
                else
                {
                    cam.AutoScan = false;
                    cam.ModulationFrequency = 0;
                    cam.SmearImageCount = 10;
                    LuminanceImage luminanceImage;
                    try
                    {
                        luminanceImage = await cam.CaptureHighDynAsync(MaxExposure, HighDynFactor, Average);
                    }
                    catch (Exception exc)
                    {
                        Log.Error(exc.GetType().Name + " - can't capture: " + exc.Message);
                        Loop.pipe.Write(-3);
                        return;
                    }
                    if (luminanceImage == null)
                    {
                        Log.Error("Capture gave no image");
                        Loop.pipe.Write(-3);
                        return;
                    }
                    if (!cam.SaveLastImageAsPF(fileName))
                    {
                        Log.Error($"Can't save LastCaptureInfo as \"{fileName}\"");
                        Loop.pipe.Write(-4);
                    }
                    else
                        Loop.pipe.Write(0);
                }
            });
        }

        public string CalibrationFolder
        {
            // An empty or null value falls back to the fixed default folder.
            get { return !string.IsNullOrEmpty(calibrationFolder) ? calibrationFolder : @"C:\SellaRix\LabSoft\Camera"; }
            set
            {
                // Changes are refused once a camera exists, since the camera was set up from the
                // earlier folder.
                if (labSoftCamera != null)
                {
                    Log.Error("Can't set CalibrationFolder=" + value + " with already created LABSoftCamera");
                }
                else
                {
                    calibrationFolder = value;
                }
            }
        }

        public float StrayLightFactor { get; set; }
        public string Id
        {
            get
            {
                // Reads back as "cam:lens" only while a camera is connected, otherwise as empty.
                return labSoftCamera != null ? camID + ":" + lensID : string.Empty;
            }
            set
            {
                if (labSoftCamera != null)
                {
                    // Setting the same id again keeps the current connection.
                    if (value == camID + ":" + lensID)
                        return;
                    // A different id drops the old camera first, so a failed reconnect leaves
                    // none.
                    labSoftCamera = null;
                    camID = string.Empty;
                    lensID = string.Empty;
                }
                // The value must split into exactly two parts: "C1:L2" gives camera C1 and lens
                // L2, while "C1" or "C1:L2:X" is rejected.
                var p = value.Split(':');
                if (p.Length != 2)
                {
                    Log.Error("ID \"" + value + "\" not in <CamID:LensID> format");
                    return;
                }
                try
                {
                    // The camera list is scanned without rescan and the result discarded, before
                    // the camera is constructed.
                    _ = LabSoftCamera.GetAvailableCameras(CalibrationFolder, false);
                    var newCamera = new LabSoftCamera(p[0], p[1]);
                    newCamera.Connect();
                    // The camera and both ids are stored only when the connection is confirmed.
                    if (newCamera.IsConnected)
                    {
                        labSoftCamera = newCamera;
                        camID = p[0];
                        lensID = p[1];
                    }
                    else
                        Log.Error("Can't connect cam " + value + ", " + CalibrationFolder);
                }
                catch (Exception exc)
                {
                    Log.Error($"{exc.GetType()} during create/connect LABSoftCamera ({exc.Message}");
                }
            }
        }

        public float MarginLeft { get; set; }
        public float MarginTop { get; set; }
        public float MarginRight { get; set; }
        public float MarginBottom { get; set; }
        public float MaskedAreaLeft { get; set; }
        public float MaskedAreaRight { get; set; }

        /// <summary>
        /// Returns one "camera:lens" string per lens folder of each camera folder, or an empty
        /// array when the scan gives null.
        /// </summary>
        public string[] GetAvailableIDs()
        {
            List<string> l = new List<string>();
            List<CameraFolder> folders = LabSoftCamera.GetAvailableCameras(CalibrationFolder, rescan: true);
            if (folders != null)
            {
                foreach (CameraFolder f in folders)
                {
                    foreach (LensFolder lf in f.LensFolders)
                    {
                        l.Add(lf.CameraName + ":" + lf.LensName);
                    }
                }
            }
            else
            {
                Log.Warn($"GetAvailableCameras({CalibrationFolder},true) returned null.");
            }
            return l.ToArray();
        }

        /// <summary>
        /// Every call builds a new grid measurement from the settings stored so far. It then takes
        /// one test picture to find the camera's angular area and initializes the grid. Any
        /// exception, such as a missing camera, is logged and gives false with null positions.
        /// </summary>
        public bool SetAreasAndInitialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection, float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, out float[,] positions)
        {
            try
            {
                CameraGridMeasurement = new CameraGridMeasurement();
                CameraGridMeasurement.SetGonioRange(GonioRange[0], GonioRange[1], GonioRange[2], GonioRange[3], 2f);
                CameraGridMeasurement.SetOffsets(Offsets[0], Offsets[1], Offsets[2], Offsets[3]);
                CameraGridMeasurement.SetMargin(MarginLeft, MarginTop, MarginRight, MarginBottom);
                CameraGridMeasurement.SetMaskedArea(MaskedAreaLeft, MaskedAreaRight);

                CameraGridMeasurement.StrayLightFactor = StrayLightFactor;
                labSoftCamera.AutoScan = false;
                labSoftCamera.AutoGetLastLuminanceImage = true;
                labSoftCamera.IntegrationTime = 0.001;
                labSoftCamera.MultiPicCount = 1;
                labSoftCamera.CaptureType = CaptureTypes.NORMAL;

                labSoftCamera.Capture();
                // Only the result of this second Capture decides success.
                if (!labSoftCamera.Capture())
                {
                    Log.Error("Cannot capture image !");
                    positions = null;
                    return false;
                }
                LuminanceImage luminanceImage = labSoftCamera.ConvertAndGetLIDLuminanceImage(LIDResultUnit.Luminance);
                // The area is passed as from, to, step and count for each axis. The step is span
                // over count minus one, e.g. -10 to 10 across 5 pixels gives a step of 5.
                CameraInfo full = CameraInfo.ComputeFullCameraArea(new double[] { luminanceImage.HorizontalFrom,
                        luminanceImage.HorizontalTo,
                        (luminanceImage.HorizontalTo - luminanceImage.HorizontalFrom) / (luminanceImage.Width - 1),
                        luminanceImage.Width,
                        luminanceImage.VerticalFrom,
                        luminanceImage.VerticalTo,
                        (luminanceImage.VerticalTo - luminanceImage.VerticalFrom) / (luminanceImage.Height - 1),
                        luminanceImage.Height});
                // The usable area is the full area less the margins and masked strips set before
                // Initialize.
                CameraInfo usable = CameraInfo.ComputeUsableArea(full,
                    MarginLeft, MarginRight, MarginTop, MarginBottom,
                    MaskedAreaLeft, MaskedAreaRight, 0f
                );
                CameraGridMeasurement.SetAreas(full, usable);
                CameraGridMeasurement.Initialize(minExposure, maxExposure, averages, modulationFrequency, modulationCorrection,
                    hFrom, hTo, hStep, vFrom, vTo, vStep, horizontalOnly,
                    out positions);
                // Modulation frequency applies to later captures only when correction is on;
                // otherwise it is set to 0.
                labSoftCamera.ModulationFrequency = modulationCorrection ? modulationFrequency : 0;
                // Divided by 1000, so a maxExposure of 500 gives 0.5.
                MaxExposure = (float)maxExposure / 1000.0f;
                Averages = averages;
                return true;
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }
            positions = null;
            return false;
        }
        /// <summary>
        /// Used by the constructor's handlers and the property setters; it is separate from Loop's
        /// own logger.
        /// </summary>
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
