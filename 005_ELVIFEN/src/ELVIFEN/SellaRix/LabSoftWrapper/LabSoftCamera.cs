/*
 * Drives one camera and lens through a server object picked by instance index, and turns its
 * replies into cached properties, captures, images and LID conversions. Connect selects the camera
 * by lens folder or by camera and lens names, then InitCamera runs on a new thread to prime
 * integration times, filters, focus factors, calibration files and lens state, so callers should
 * wait for Initialized before capturing. Most settings are read lazily into a backing field that
 * holds -1, 0 or null while unknown, and most setters push to the server and reset that field so
 * the next read asks again. Capture picks the server call from CaptureType, then fetches the
 * capture info and image; CaptureAsync wraps it with an event handshake and a timeout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;
using ELVIFEN.Tools;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Data;
using System.Windows;
using System.Globalization;
using System.Text.RegularExpressions;
using ELVIFEN.Tools.Time;
using ELVIFEN.GeneralPhotometry.Spatial.IO.Formats;
using ELVIFEN.Tools.Events;

namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// One instance stands for one camera and lens pair. All state here is per instance except the
    /// static log, the camera scan cache, the last scanned folder, the distance regex,
    /// FocusFactorOne and the default exposure array.
    /// </summary>
    public class LabSoftCamera
    {
        /// <summary>
        /// GetAvailableCameras falls back to this folder when it is given a null or empty folder.
        /// </summary>
        public const string defaultcalibrationfolder = @"C:\SellaRix\LabSoft\Camera";
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Default number of wheel positions that InitColorFilters visits while it probes the color
        /// filter wheel.
        /// </summary>
        private const int maxfiltercount = 6;
        private int _labsoftInstance; // to support multiple Labsoft-Versions running on the same machine/user

        public int LabsoftInstanceIndex 
        { 
            get { return _labsoftInstance; }
            private set { _labsoftInstance = value; }
        }

        /// <summary>
        /// Looked up on every access from LabSoftServer.LabSoftServers. The index is written only
        /// through its private setter, which nothing in this class calls, so it stays 0 and the
        /// first server entry is used.
        /// </summary>
        public lmk4Lib.ILMKAxServer LabsoftServer { get => LabSoftServer.LabSoftServers[LabsoftInstanceIndex]; }


        /// <summary>
        /// Parent of Path, which is the camera folder when Path points at a lens folder. For
        /// example, "D:\cal\CamA\Lens1" gives "D:\cal\CamA". An empty Path gives "" rather than
        /// calling GetParent.
        /// </summary>
        public string FullCameraPath
        {
            get
            {
                if (string.IsNullOrEmpty(Path)) { return ""; }
                return System.IO.Directory.GetParent(Path).FullName;
            }
        }

        /// <summary>
        /// Returns "" for a null Path, so the file properties below can test one string before
        /// calling Path.Combine, which throws on a null argument.
        /// </summary>
        public string FullLensPath
        {
            get
            {
                if (string.IsNullOrEmpty(Path)) { return ""; }
                return Path;
            }
        }

        /// <summary>
        /// Each single-file property like this one joins the lens folder with a fixed file name and
        /// returns "" without a Path. ReadCalibrationIniFile compares its argument with these exact
        /// strings to choose a parser, so the names must stay in step with it.
        /// </summary>
        public string CaptureDialogFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, capturedialogfilename);
            }
        }
        private const string capturedialogfilename = "CaptureDialog.ini";

        public string CCFcorrectionFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, ccfcorrectionfilename);
            }
        }
        private const string ccfcorrectionfilename = "CCFcorrection.ini";

        public string ColorFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, colorfilename);
            }
        }
        private const string colorfilename = "color.ini";

        /// <summary>
        /// One file per density filter, named from the camera, lens and filter names. For example,
        /// camera "CamA", lens "Lens1" and filter "ND1" give "FilterShadingFile_CamA_Lens1_ND1.pf"
        /// in the lens folder. Reading DensityFilters may query the server once. While disconnected
        /// that list is empty, so the array is empty too.
        /// </summary>
        public string[] FilterShadingFiles
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return new string[] { }; }
                // The array is sized from the current list count, so it has the same order and
                // length as DensityFilters at the time of the read.
                string[] files = new string[DensityFilters.Count];
                for (int i = 0; i < this.DensityFilters.Count; i++)
                {
                    string entryname = this.DensityFilters[i].Name;
                    files[i] = System.IO.Path.Combine(FullLensPath, filtershadingfilename + "_" + this.CameraName + "_" + this.LensName + "_" + entryname + ".pf");
                }
                return files;
            }
        }
        private const string filtershadingfilename = "FilterShadingFile";

        public string FocusFactorFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, focusfactorfilename);
            }
        }
        private const string focusfactorfilename = "FocusFactor.ini";

        public string GeometryFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, geometryfilename);
            }
        }
        private const string geometryfilename = "geo.ini";

        public string GreyFilterFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, greyfilterfilename);
            }
        }
        private const string greyfilterfilename = "Greyfilter.ini";

        public string LuminanceFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, luminancefilename);
            }
        }
        private const string luminancefilename = "luminance.ini";

        public string ObjectivFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, objectivfilename);
            }
        }
        private const string objectivfilename = "objectiv.ini";

        /// <summary>
        /// One file per color filter, named like the filter-shading files but starting with
        /// "ShadingFile". ColorFilters is built only once connected, so with a Path set and no
        /// connection the list is still null when this reads it.
        /// </summary>
        public string[] ShadingFiles
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return new string[] { }; }
                string[] files = new string[this.ColorFilters.Count];
                for (int i = 0; i < this.ColorFilters.Count; i++)
                {
                    string entryname = this.ColorFilters[i].Name;
                    files[i] = System.IO.Path.Combine(FullLensPath, shadingfilename + "_" + this.CameraName + "_" + this.LensName + "_" + entryname + ".pf");
                }
                return files;
            }
        }
        private const string shadingfilename = "ShadingFile";

        /// <summary>
        /// lid2.ini holds the LID conversion setup. It is parsed by ReadCalibrationIniFile and
        /// passed to the server when the LID dialog opens.
        /// </summary>
        public string LIDFile
        {
            get
            {
                if (string.IsNullOrEmpty(FullLensPath)) { return ""; }
                return System.IO.Path.Combine(FullLensPath, lidfilename);
            }
        }
        private const string lidfilename = "lid2.ini";

        private bool _isConnected;
        /// <summary>
        /// Checks the disk on each read. With no Path, LIDFile is "" and FileInfo rejects an empty
        /// path with an exception.
        /// </summary>
        public bool SupportsLID
        {
            get
            {
                return new FileInfo(LIDFile).Exists;
            }
        }
        /// <summary>
        /// Written only by Connect. Nearly every server getter and setter below checks it and does
        /// nothing, or returns its default, while it is false.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            private set
            {
                _isConnected = value;
            }
        }


        /// <summary>
        /// True while InitCamera runs. A second InitCamera call that starts in this window returns
        /// at once.
        /// </summary>
        private bool _initializing;
        public bool Initializing
        {
            get
            {
                return _initializing;
            }
            private set
            {
                _initializing = value;
            }
        }

        /// <summary>
        /// Set by InitCamera once its sequence has run, whether or not each server call in it
        /// succeeded.
        /// </summary>
        private bool _initialized;
        public bool Initialized
        {
            get
            {
                return _initialized;
            }
            private set
            {
                _initialized = value;
            }
        }

        private string _cameraName;
        public string CameraName
        {
            get
            {
                return _cameraName;
            }
            private set
            {
                _cameraName = value;
            }
        }

        private string _lensName;
        public string LensName
        {
            get
            {
                return _lensName;
            }
            private set
            {
                _lensName = value;
            }
        }

        /// <summary>
        /// Replaced each time objectiv.ini is parsed. It stays null until then.
        /// </summary>
        private Lens lens;
        public Lens Lens
        {
            get
            {
                return this.lens;
            }
            private set
            {
                this.lens = value;
            }
        }

        /// <summary>
        /// Not cached: every read asks the server again. The lens getters and setters below read it
        /// before each call, which adds one server round trip each time.
        /// </summary>
        public bool HasControllableLens
        {
            get
            {
                return GetIHaveControllableLens();
            }
        }

        /// <summary>
        /// Only a non-empty ID is kept. GetLensID returns "" on failure, so a failed read is tried
        /// again on the next access.
        /// </summary>
        private string _lensID = "";
        public string LensID
        {
            get
            {
                if (string.IsNullOrEmpty(_lensID))
                {
                    _lensID = GetLensID();
                }
                return _lensID;
            }
        }

        private int _aperture = -1;
        /// <summary>
        /// Holds [min, max] once it has been read. GetMinMaxAperture returns zeros while
        /// disconnected or without a controllable lens, and those zeros stay cached for the life of
        /// the object.
        /// </summary>
        private int[] minmaxaperture = null;
        public int MinAperture
        {
            get
            {
                if (minmaxaperture == null)
                {
                    this.minmaxaperture = GetMinMaxAperture();
                }
                return minmaxaperture[0];
            }
        }

        public int MaxAperture
        {
            get
            {
                if (minmaxaperture == null)
                {
                    this.minmaxaperture = GetMinMaxAperture();
                }
                return minmaxaperture[1];
            }
        }

        /// <summary>
        /// -1 marks the value as unknown, so the first read and the first read after each set query
        /// the lens.
        /// </summary>
        public int Aperture
        {
            get
            {
                if (_aperture < 0)
                {
                    _aperture = GetAperture();
                }
                return _aperture;
            }
            set
            {
                // The non-short-circuit | reads both bounds every time. A value outside
                // [MinAperture, MaxAperture] is only logged. For example, with limits 2 and 16,
                // setting 22 leaves the lens unchanged.
                if (value < MinAperture | value > MaxAperture)
                {
                    log.Info($"target aperture of {value} is not within camera limits of {MinAperture}...{MaxAperture}");
                    return;
                }
                SetAperture(value);
                // Cleared so that the next read reports what the lens accepted, since SetAperture
                // can refuse or fail.
                _aperture = -1;
            }
        }

        /// <summary>
        /// -1 marks an unknown position. The setter, AutoFocus and ReFocus all reset it so the next
        /// read asks the lens.
        /// </summary>
        private double _focusPosition= -1;
        public double FocusPosition
        {
            get
            {
                if (_focusPosition < 0)
                {
                    _focusPosition = GetFocusPosition();
                }
                return _focusPosition;
            }
            set
            {
                SetFocusPosition(value);
                _focusPosition = -1;
            }
        }

        private AutoFocusParameters? _autoFocusParameters;
        /// <summary>
        /// A null result, which occurs when disconnected or without a controllable lens, is not
        /// cached, so each read queries again.
        /// </summary>
        public AutoFocusParameters? AutoFocusParameters
        {
            get
            {
                if (!_autoFocusParameters.HasValue)
                {
                    _autoFocusParameters = GetAutoFocusParameters();
                }
                return _autoFocusParameters;
            }
            set
            {
                // Assigning null is ignored. A real value is pushed, and the cache is cleared so
                // the next read returns what the lens reports.
                if (value.HasValue)
                {
                    SetAutoFocusParameters(value.Value);
                    _autoFocusParameters = null;
                }
            }
        }

        #region calibration-file properties


        private string _path;
        /// <summary>
        /// Setting a lens folder also derives CameraName and LensName from its last two parts.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                if (!string.IsNullOrEmpty(_path))
                {
                    // Backslash and slash separators are split. The last folder is the lens and the one
                    // before it is the camera, as in ...\Camera\Lens.
                    var names = _path.Split(new[] { "\\", "/" }, StringSplitOptions.None);
                    // With fewer than two parts, such as a bare "Lens1", the names keep their old
                    // values. For example, "D:\cal\CamA\Lens1" gives camera "CamA" and lens
                    // "Lens1". A trailing separator makes the last part empty, so LensName becomes
                    // "".
                    if (names.Length > 1)
                    {
                        CameraName = names[names.Length - 2];
                        LensName = names[names.Length - 1];
                    }
                }
            }
        }

        private double _integrationTime;
        /// <summary>
        /// 0 marks an unknown value. It is only queried while connected, so a disconnected read
        /// returns the cached value, which may be 0.
        /// </summary>
        public double IntegrationTime
        {
            get
            {
                if (_integrationTime == 0 && IsConnected)
                {
                    // One server call fills the current, previous, next, minimum and maximum
                    // fields together by reference.
                    GetIntegrationTimes();
                    // Raises the reported time to at least the minimum. For example, a reported
                    // 0.05 with a minimum of 0.1 is cached as 0.1.
                    _integrationTime = Math.Max(MinIntegrationTime, _integrationTime);
                }
                return _integrationTime;
            }
            set
            {
                // SetIngetrationTime logs when the camera's accepted value differs from the
                // request by more than 0.1%.
                SetIngetrationTime(value);
                _integrationTime = 0; //force a new query first
            }
        }

        private double _previousintegrationTime;
        /// <summary>
        /// Filled with the current value by GetIntegrationTimes. The setter only changes this field
        /// and sends nothing to the camera.
        /// </summary>
        public double PreviousIntegrationTime
        {
            get
            {
                return _previousintegrationTime;
            }
            set
            {
                _previousintegrationTime = value;
            }
        }

        private double _nextintegrationTime;
        /// <summary>
        /// Filled by GetIntegrationTimes. The setter is local only, like PreviousIntegrationTime.
        /// </summary>
        public double NextIntegrationTime
        {
            get
            {
                return _nextintegrationTime;
            }
            set
            {
                _nextintegrationTime = value;
            }
        }

        private double _minintegrationTime;
        /// <summary>
        /// Only GetIntegrationTimes writes this, so it is 0 until the first query. Capture uses it
        /// as the lower stop when it estimates the time of high-dynamic series.
        /// </summary>
        public double MinIntegrationTime
        {
            get
            {
                return _minintegrationTime;
            }
        }

        private double _maxintegrationTime;
        /// <summary>
        /// 0 marks an unknown value, and it is queried only while connected.
        /// </summary>
        public double MaxIntegrationTime
        {
            get
            {
                if (_maxintegrationTime == 0 && IsConnected)
                {
                    _maxintegrationTime = GetMaxCameraTime();
                }
                return _maxintegrationTime;
            }
            set
            {
                // The value is compared with the cache. After each set the cache is 0, so an
                // immediate second set of the same value is pushed again.
                if (_maxintegrationTime != value)
                {
                    SetMaxCameraTime(value);
                    _maxintegrationTime = 0; //force a new query first
                }
            }
        }

        private int _currentColorFilterPosition= -1;
        /// <summary>
        /// -1 marks an unknown position. GetColorFilterWheel writes the field directly, and writes
        /// 0 when there is no wheel.
        /// </summary>
        public int CurrentColorFilterPosition
        {
            get
            {
                if (_currentColorFilterPosition < 0)
                {
                    this.GetColorFilterWheel();
                }
                return _currentColorFilterPosition;
            }
            set
            {
                var corrected = Math.Min(Math.Max(value, 0), ColorFilterCount);
                this.SetColorFilterWheel(value);
                // Cleared so the next read asks the wheel, because SetColorFilterWheel may skip
                // the move or fail.
                _currentColorFilterPosition = -1;
            }
        }

        /// <summary>
        /// Fixed at 5 and returned by ColorFilterCount, not taken from ColorFilters.Count. It sizes
        /// the exposure-time arrays and bounds the loop in SelectVLFilter.
        /// </summary>
        private int _ColorFiltercount = 5;
        /// <summary>
        /// When false, the filter list comes from probing the wheel in InitColorFilters instead of
        /// the fixed five-entry list.
        /// </summary>
        private bool takedefaultfilters = false;
        private List<ColorFilter> _ColorFilters;
        public List<ColorFilter> ColorFilters
        {
            get
            {
                // Built only while connected. Before that the getter returns null and tries again
                // on every read.
                if (_ColorFilters == null && IsConnected)
                {
                    log.Debug("getting color filters");
                    if (takedefaultfilters == true)
                    {
                        // Fixed list of five positions, used instead of probing the wheel. The
                        // last entry is named with VLfiltername, so SelectVLFilter finds it at
                        // position 4.
                        _ColorFilters = new List<ColorFilter>() { new ColorFilter(0, "Glas"), new ColorFilter(1, "X1"), new ColorFilter(2, "X2"), new ColorFilter(3, "Z"), new ColorFilter(4, VLfiltername) };
                    }
                    else
                    {
                        _ColorFilters = InitColorFilters();
                    }
                }
                return _ColorFilters;
            }
        }

        private bool _imageTaken;
        /// <summary>
        /// Set by a successful Grab or Capture and cleared by the autoscan methods.
        /// GetLastCaptureInfo, GetFocusAndContrast and GetSaturation return nothing while it is
        /// false.
        /// </summary>
        public bool ImageTaken
        {
            get
            {
                return _imageTaken;
            }
            private set
            {
                _imageTaken = value;
            }
        }

        /// <summary>
        /// Always 5 here. Methods size color exposure arrays with it even when the wheel reports a
        /// different number of filters.
        /// </summary>
        public int ColorFilterCount { get => _ColorFiltercount; }

        private RectangleRegion _OverdriveRegion = null;
        /// <summary>
        /// A disabled or failed read gives null, and null is not a cached state, so the server is
        /// asked on every read until a region is enabled.
        /// </summary>
        public RectangleRegion OverdriveRegion
        {
            get
            {
                if (_OverdriveRegion == null)
                {
                    _OverdriveRegion = GetOverdriveRegion();
                }
                return _OverdriveRegion;
            }
            set
            {
                // Only a value that compares unequal is pushed, and the cache is dropped so the
                // next read returns the region as the camera reports it.
                if (_OverdriveRegion != value)
                {
                    SetOverdriveRegion(value);
                    _OverdriveRegion = null;
                }
            }
        }
        #endregion
        #region attributes to maintain the last measurement

        private CaptureTypes _captureType = CaptureTypes.SinglePic;
        /// <summary>
        /// Chooses the server call and the time estimate in Capture. Each Capture* helper below
        /// sets it before calling Capture.
        /// </summary>
        public CaptureTypes CaptureType
        {
            get
            {
                return _captureType;
            }
            set
            {
                _captureType = value;
            }
        }
        public event EventHandler<GenericEventArgs<bool>> OnConnectionStateChanged;
        /// <summary>
        /// Volatile because CaptureAsync runs Capture on a thread-pool thread while other threads
        /// may read the flag. The setter raises OnCaptureStateChanged on every assignment, even
        /// when the value does not change, on the thread that assigns it.
        /// </summary>
        private volatile bool _capturing;
        public bool Capturing
        {
            get
            {
                return _capturing;
            }
            private set
            {
                _capturing = value;
                OnCaptureStateChanged?.Invoke(this, new GenericEventArgs<bool>(_capturing));
            }
        }

        /// <summary>
        /// Capture raises it with the new capture info after the image is fetched. Grab raises it
        /// with null event args, so handlers must allow for that.
        /// </summary>
        public event EventHandler<GenericEventArgs<CaptureInfo?>> OnNewImage;
        public event EventHandler<GenericEventArgs<bool>> OnCaptureStateChanged;

        public event EventHandler OnDensityFilterChanged;

        /// <summary>
        /// Each density filter calls this when its selection changes. The whole selection list is
        /// then pushed again, so the camera always gets every filter's state, not only the changed
        /// one.
        /// </summary>
        private void DensityFilters_OnSelectionChanged(object sender, EventArgs e)
        {
            DensityFilter df = (DensityFilter)sender;
            int index = this.DensityFilters.IndexOf(df);
            this.SetDensityFilters();
            if (OnDensityFilterChanged != null)
            {
                OnDensityFilterChanged(this, EventArgs.Empty);
            }
        }

        private bool _autoGetLastCaptureInfo = true;
        /// <summary>
        /// When true, Grab and Capture query the last capture info after each successful
        /// acquisition. CaptureAsync forces it on for its own call and then restores it.
        /// </summary>
        public bool AutoGetLastCaptureInfo
        {
            get
            {
                return _autoGetLastCaptureInfo;
            }
            set
            {
                _autoGetLastCaptureInfo = value;
            }
        }

        public bool LastCaptureColor
        {
            get
            {
                var temp = this.LastCaptureInfo;
                if (temp.CaptureType == CaptureTypes.ColorHighDyn)
                {
                    return true;
                }
                if (temp.CaptureType == CaptureTypes.ColorMultiPic)
                {
                    return true;
                }
                return false;
            }
        }

        private CaptureInfo _lastCaptureInfo;
        /// <summary>
        /// Keeps its default value until a successful Grab or Capture stores the server's report.
        /// </summary>
        public CaptureInfo LastCaptureInfo
        {
            get
            {
                return _lastCaptureInfo;
            }
            private set
            {
                _lastCaptureInfo = value;
            }
        }

        public double RecordingLevel
        {
            get
            {
                var temp = this.LastCaptureInfo;

                return LastCaptureInfo.MaxLoad / 100;
            }
        }

        /// <summary>
        /// Recording levels above 99.6% are logged as warnings after each capture.
        /// </summary>
        private const double maxrecordinglevel = 0.996;

        private bool _autoGetLastLuminanceImage = true;
        /// <summary>
        /// When true, Capture fetches the color or luminance image straight after a successful
        /// acquisition and stores it in LuminanceImage.
        /// </summary>
        public bool AutoGetLastLuminanceImage
        {
            get
            {
                return _autoGetLastLuminanceImage;
            }
            set
            {
                _autoGetLastLuminanceImage = value;
            }
        }

        private LuminanceImage _luminanceImage;
        /// <summary>
        /// Replaced after each successful Capture while AutoGetLastLuminanceImage is on.
        /// CaptureAsync hands out a clone of it rather than this instance.
        /// </summary>
        public LuminanceImage LuminanceImage
        {
            get
            {
                return _luminanceImage;
            }
            private set
            {
                _luminanceImage = value;
            }
        }

        private LabSoftImage _labSoftImage;
        /// <summary>
        /// Holds the last builder that InternalGetImage filled. Its metadata goes with the image
        /// returned there.
        /// </summary>
        public LabSoftImage LabSoftImage
        {
            get
            {
                return _labSoftImage;
            }
            set
            {
                _labSoftImage = value;
            }
        }

        /// <summary>
        /// -1 marks an unknown count.
        /// </summary>
        int _smearImageCount = -1;
        public int SmearImageCount
        {
            get
            {
                if (_smearImageCount < 0)
                {
                    _smearImageCount = GetSmearImageCount();
                    // GetSmearImageCount returns -1 when disconnected or when the server does not
                    // write the value. Then 0 is returned but the cache stays negative, so the
                    // next read queries again.
                    if (_smearImageCount < 0)
                    {
                        return 0;
                    }
                }
                return _smearImageCount;
            }
            set
            {
                _smearImageCount = value;
                // Positive counts below 10 are raised to 10, while 0 and negative values pass
                // unchanged. For example, 3 becomes 10 and 0 stays 0.
                if (_smearImageCount > 0)
                {
                    if (_smearImageCount < 10)
                    {
                        _smearImageCount = 10;
                    }
                }
                // Pushed even when the count is 0. While disconnected the push is skipped, but the
                // local cache still keeps the value.
                SetSmearImageCount(_smearImageCount);
            }
        }

        double _modulationFrequency = -1;
        /// <summary>
        /// -1 marks an unknown frequency. A failed or disconnected query returns 0 without caching,
        /// so the next read tries again.
        /// </summary>
        public double ModulationFrequency
        {
            get
            {
                if (_modulationFrequency < 0)
                {
                    _modulationFrequency = GetModulationFrequency();
                    if (_modulationFrequency < 0)
                    {
                        return 0;
                    }
                }
                return _modulationFrequency;
            }
            set
            {
                // The value is cached before it is pushed, so a failed or skipped push still
                // leaves the requested value visible on later reads.
                _modulationFrequency = value;
                SetModulationFrequency(_modulationFrequency);
            }
        }

        private int _multiPicCount = 1;
        /// <summary>
        /// Kept only locally. It is sent as an argument with each capture call and also sets the
        /// smear count when CaptureDialog.ini enables smear.
        /// </summary>
        public int MultiPicCount
        {
            get
            {
                return _multiPicCount;
            }
            set
            {
                _multiPicCount = value;
            }
        }

        /// <summary>
        /// Starts as a reference to the shared static defaultexposureTimes array. The methods here
        /// always replace the array rather than write into it.
        /// </summary>
        private double[] _exposureTimes = defaultexposureTimes;
        public double[] ExposureTimes
        {
            get
            {
                return _exposureTimes;
            }
            set
            {
                _exposureTimes = value;
            }
        }

        public int CurrentPictureCount { get; private set; }

        private double _maxHighDynFactor = 5;
        /// <summary>
        /// Upper bound checked by the HighDynFactor setter.
        /// </summary>
        public double MaxHighDynFactor
        {
            get
            {
                return _maxHighDynFactor;
            }
            private set
            {
                _maxHighDynFactor = value;
            }
        }

        private double _minHighDynFactor = (1.1);
        /// <summary>
        /// Lower bound checked by the HighDynFactor setter. Because it is above 1, each division in
        /// Capture's high-dynamic estimate loop makes the time smaller, so the loop ends.
        /// </summary>
        public double MinHighDynFactor
        {
            get
            {
                return _minHighDynFactor;
            }
            private set
            {
                _minHighDynFactor = value;
            }
        }

        private double _highDynFactor = 3;
        public double HighDynFactor
        {
            get
            {
                return _highDynFactor;
            }
            set
            {
                // Accepts only values in [1.1, 5] and logs everything else. For example, setting 6
                // leaves the factor at its previous value, such as 3.
                if (value >= MinHighDynFactor && value <= MaxHighDynFactor)
                {
                    _highDynFactor = value;
                }
                else if (value < MinHighDynFactor)
                {
                    log.Info($"Tried to set HighDynFactor {value} which is smaller than the allowed Minimum={MinHighDynFactor}. So it will stay at {_highDynFactor}");
                }
                else if (value > MaxHighDynFactor)
                {
                    log.Info($"Tried to set HighDynFactor {value} which is larger than the allowed Maximum={MaxHighDynFactor}. So it will stay at {_highDynFactor}");
                }
            }
        }

        private double _highDynMinTime;
        /// <summary>
        /// Filled from MinScanTime in CaptureDialog.ini and not read anywhere else in this class.
        /// </summary>
        [Obsolete("This parameter is not longer used")]
        public double HighDynMinTime
        {
            get
            {
                return _highDynMinTime;
            }
            private set
            {
                _highDynMinTime = value;
            }
        }

        private double _highDynMaxTime = 15;
        /// <summary>
        /// Filled from MaxScanTime in CaptureDialog.ini or through the HighDynStartRatio setter.
        /// Its default is 15.
        /// </summary>
        [Obsolete("This parameter is not longer used")]
        public double HighDynMaxTime
        {
            get
            {
                return _highDynMaxTime;
            }
            private set
            {
                _highDynMaxTime = value;
            }
        }

        [Obsolete("This parameter is not longer used")]
        public double HighDynStartRatio
        {
            get
            {
                // The ratio of the stored maximum time to the current integration time. For
                // example, 15 / 5 gives 3. Reading IntegrationTime may query the camera. Capture
                // still passes this ratio to the server for autoscan high-dynamic captures.
                return HighDynMaxTime / IntegrationTime;
            }
            set
            {
                var time = IntegrationTime;
                var decimalsintime = Rounding.GetSignificantDigitCount(time);
                // The ratio is turned back into a maximum time, then cut by
                // Rounding.TruncateToSignificantDigits using the digit count taken from the
                // current time.
                var calcHighDynMaxTime = time * value;
                calcHighDynMaxTime = Rounding.TruncateToSignificantDigits(calcHighDynMaxTime, decimalsintime);
                HighDynMaxTime = calcHighDynMaxTime;
            }
        }


        private bool? _autoscan;
        public bool AutoScan
        {
            get
            {
                // GetAutoScan returns null only when the server call fails. That case gives false
                // without caching, so the next read tries again.
                if (!_autoscan.HasValue)
                {
                    _autoscan = GetAutoScan();
                    if (!_autoscan.HasValue)
                    {
                        return false;
                    }
                }
                return _autoscan.Value;
            }
            set
            {
                SetAutoScan(value);
                // The cache is cleared and the getter reads the value back from the server. A
                // mismatch is only logged, and the property then reports what the camera holds.
                _autoscan = null;
                if (AutoScan != value)
                {
                    log.Error("Error setting autoscan");
                }
            }
        }

        private bool? _scatterCorrection;
        public bool ScatterCorrection
        {
            get
            {
                if (!_scatterCorrection.HasValue)
                {
                    _scatterCorrection = GetScatterCorrection();
                    if (!_scatterCorrection.HasValue)
                    {
                        return false;
                    }
                }
                return _scatterCorrection.Value;
            }
            set
            {
                // The requested value is cached before it is pushed. A failed or skipped push is
                // not seen on later reads until the cache is replaced.
                this._scatterCorrection = value;
                if (_scatterCorrection.HasValue)
                {
                    SetScatterCorrection(_scatterCorrection.Value);
                }
            }
        }

        private bool? _trigger;
        public bool Trigger
        {
            get
            {
                // Null from GetTrigger means the server call failed. False is then returned
                // without caching, so the next read asks again.
                if (!_trigger.HasValue)
                {
                    _trigger = GetTrigger();
                    if (!_trigger.HasValue)
                    {
                        return false;
                    }
                }
                return _trigger.Value;
            }
            set
            {
                // Cached before it is pushed. SetTrigger also sends the current TriggerTimeout,
                // which may query the camera if it is not cached yet.
                this._trigger = value;
                if (_trigger.HasValue)
                {
                    SetTrigger(_trigger.Value);
                }
            }
        }

        double _triggerTimeout = -1;
        public double TriggerTimeout
        {
            get
            {
                // -1 marks an unknown timeout. GetTrigger writes _triggerTimeout as a side effect,
                // and its return value is dropped here. While disconnected the field stays -1.
                if (_triggerTimeout < 0)
                {
                    GetTrigger();
                }
                return _triggerTimeout;
            }
            set
            {
                // Trigger is read first, as its query also fills _triggerTimeout when it is not cached.
                var trigger = this.Trigger;
                _triggerTimeout = value;
                // Sends the unchanged trigger state together with the new timeout, since the
                // server sets both in one call.
                SetTrigger(trigger);
            }
        }

        private bool? _suppressProgressDialog;
        public bool SuppressProgressDialog
        {
            get
            {
                // Null from the getter means the server call failed, so false is returned
                // uncached.
                if (!_suppressProgressDialog.HasValue)
                {
                    _suppressProgressDialog = GetSuppressProgressDialog();
                    if (!_suppressProgressDialog.HasValue)
                    {
                        return false;
                    }
                }
                return _suppressProgressDialog.Value;
            }
            set
            {
                // Cached before it is pushed, like ScatterCorrection, so a failed push is not seen
                // on later reads.
                this._suppressProgressDialog = value;
                if (_suppressProgressDialog.HasValue)
                {
                    SetSuppressProgressDialog(_suppressProgressDialog.Value);
                }
            }
        }

        private bool? _suppressOverflow;
        public bool SuppressOverflow
        {
            get
            {
                // Null from the getter means the server call failed, so false is returned
                // uncached.
                if (!_suppressOverflow.HasValue)
                {
                    _suppressOverflow = GetSuppressOverflow();
                    if (!_suppressOverflow.HasValue)
                    {
                        return false;
                    }
                }
                return _suppressOverflow.Value;
            }
            set
            {
                // Cached before it is pushed. SetSuppressOverflow does nothing while disconnected.
                this._suppressOverflow = value;
                if (_suppressOverflow.HasValue)
                {
                    SetSuppressOverflow(_suppressOverflow.Value);
                }
            }
        }

        bool? _darkening;
        public bool Darkening
        {
            get
            {
                // GetDarkening also refreshes _monitorSwitchOff and _darkeningTimeout, because one
                // server call returns all three values.
                if (!_darkening.HasValue)
                {
                    _darkening = GetDarkening();
                    if (!_darkening.HasValue)
                    {
                        return false;
                    }
                }
                return _darkening.Value;
            }
            set
            {
                // Cached before it is pushed. SetDarkening also sends the current monitor flag and
                // timeout, reading them from the camera if they are not cached.
                this._darkening = value;
                if (_darkening.HasValue)
                {
                    SetDarkening(_darkening.Value);
                }
            }
        }

        bool? _monitorSwitchOff;
        public bool MonitorSwitchOff
        {
            get
            {
                if (!_monitorSwitchOff.HasValue)
                {
                    // The return value of GetDarkening is dropped. Only its side effect on
                    // _monitorSwitchOff matters here.
                    GetDarkening(); // called here, because the backend doesnt differentiate the two properties but only gives back a single boolean
                    if (!_monitorSwitchOff.HasValue)
                    {
                        return false;
                    }
                }
                return _monitorSwitchOff.Value;
            }
            set
            {
                // The monitor flag is sent only together with darkening. Darkening is read first,
                // as its query also fills the monitor flag when it is not cached.
                var darkening = Darkening;
                this._monitorSwitchOff = value;

                SetDarkening(darkening);
            }
        }

        private double _darkeningTimeout = -1;
        public double DarkeningTimeout
        {
            get
            {
                // -1 marks an unknown timeout. It is filled as a side effect of GetDarkening and
                // stays -1 while disconnected.
                if (_darkeningTimeout < 0)
                {
                    GetDarkening();
                }
                return _darkeningTimeout;
            }
            set
            {
                // Darkening is read first, as its query also fills _darkeningTimeout when it is not cached.
                var darkening = this.Darkening;
                _darkeningTimeout = value;
                SetDarkening(darkening);
            }
        }

        public int CameraImageWidth
        {
            get
            {
                if (this.CameraImageBounds != null)
                {
                    // The bounds are indices (left, top, right, bottom), and the extra +1 turns
                    // them back into a size. For example, left 0 and right 1379 give 1380.
                    return this.CameraImageBounds[2] - this.CameraImageBounds[0] + 1; // LabsoftServer.iGetRecorderSize2(ref top, ref bottom, ref left, ref right); delivers bounds as indices, this must be converted back here
                }
                return 0;
            }
        }
        public int CameraImageHeight
        {
            get
            {
                if (this.CameraImageBounds != null)
                {
                    // Same index-to-size rule as the width. For example, top 0 and bottom 1039
                    // give a height of 1040.
                    return this.CameraImageBounds[3] - this.CameraImageBounds[1] + 1; // LabsoftServer.iGetRecorderSize2(ref top, ref bottom, ref left, ref right); delivers bounds as indices, this must be converted back here
                }
                return 0;
            }
        }

        int[] _cameraImageBounds = new int[4];
        /// <summary>
        /// Starts as four zeros, so width and height both read as 1 until luminance.ini is parsed.
        /// Parsing replaces it with left, top, right, bottom from the DataSize section.
        /// </summary>
        public int[] CameraImageBounds
        {
            get
            {
                return _cameraImageBounds;
            }
            private set
            {
                _cameraImageBounds = value;
            }
        }

        int[] _darkArea;
        /// <summary>
        /// Null until luminance.ini is parsed, and then left, top, right, bottom from its DarkArea
        /// section.
        /// </summary>
        public int[] DarkArea
        {
            get
            {
                return _darkArea;
            }
            private set
            {
                _darkArea = value;
            }
        }

        double[] _resolution = new double[2];
        /// <summary>
        /// X and Y values from OptResolution and OptResolution2 in geo.ini. Both stay 0 until that
        /// file is read.
        /// </summary>
        public double[] OpticalResolution
        {
            get
            {
                return _resolution;
            }
            set
            {
                _resolution = value;
            }
        }

        double[] _opticalCenter = new double[2];
        /// <summary>
        /// X and Y centre from OptXCentre and OptYCentre in geo.ini. Both stay 0 until that file is
        /// read.
        /// </summary>
        public double[] OpticalCenter
        {
            get
            {
                return _opticalCenter;
            }
            set
            {
                _opticalCenter = value;
            }
        }

        private bool _supportsLIDConversion;
        /// <summary>
        /// Set to true while lid2.ini is parsed and never set back to false in this class.
        /// GetLIDParameterCount returns 0 unless this and SupportsLID are both true.
        /// </summary>
        public bool SupportsLIDConversion
        {
            get
            {
                return _supportsLIDConversion;
            }

            private set
            {
                _supportsLIDConversion = value;
            }
        }

        /// <summary>
        /// The LID_* ranges hold the world-coordinate extent computed from lid2.ini, and LID_Width
        /// and LID_Height hold its largest pixel indices. All stay 0 until that file yields at
        /// least one entry.
        /// </summary>
        private double _lID_XFrom = 0;

        public double LID_XFrom
        {
            get
            {
                return _lID_XFrom;
            }

            private set
            {
                _lID_XFrom = value;
            }
        }

        private double _lID_XTo = 0;

        public double LID_XTo
        {
            get
            {
                return _lID_XTo;
            }

            private set
            {
                _lID_XTo = value;
            }
        }

        private double _lID_YFrom = 0;

        public double LID_YFrom
        {
            get
            {
                return _lID_YFrom;
            }

            private set
            {
                _lID_YFrom = value;
            }
        }

        private double _lID_YTo = 0;

        public double LID_YTo
        {
            get
            {
                return _lID_YTo;
            }

            private set
            {
                _lID_YTo = value;
            }
        }

        private int _lID_Width;

        /// <summary>
        /// The largest pixel index in X across the LID images, not a pixel count. An image 100
        /// pixels wide gives 99.
        /// </summary>
        public int LID_Width
        {
            get
            {
                return _lID_Width;
            }

            set
            {
                _lID_Width = value;
            }
        }

        private int _lID_Height;

        /// <summary>
        /// The largest pixel index in Y across the LID images, in the same index form as LID_Width.
        /// </summary>
        public int LID_Height
        {
            get
            {
                return _lID_Height;
            }

            set
            {
                _lID_Height = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the server accepted the camera selection. IsConnected and
        /// OnConnectionStateChanged always reflect that result, also after an exception.
        /// </summary>
        public bool Connect()
        {
            bool result = false;
            try
            {
                log.Debug("Connecting to camera");
                // A known lens folder wins. Otherwise the camera is chosen by name, and the folder
                // is then asked for so that the calibration files can be found.
                if (!string.IsNullOrEmpty(Path))
                {
                    log.Debug($"Connecting to camera at \"{Path}\"");
                    int ret = LabsoftServer.iSetNewCamera(Path);
                    // CheckPossibleError is treated as true for success throughout this class, so
                    // result stays false on any error code.
                    result = LabSoftServer.CheckPossibleError(ret);
                    log.Debug($"CameraSelectResult={ret}");
                }
                else
                {
                    log.Debug($"Connecting to camera \"{CameraName}\" with lens \"{LensName}\"");

                    int ret = LabsoftServer.iSetNewCamera2(CameraName, LensName);
                    result = LabSoftServer.CheckPossibleError(ret);
                    log.Debug($"CameraSelectResult={ret}");

                    string path = "";
                    if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetCameraLensPath(ref path)))
                    {
                        log.Debug($"full path for \"{CameraName}\" with lens \"{LensName}\" is {path}");
                    }
                    // Assigning Path derives CameraName and LensName again from the returned
                    // folder. An empty reply leaves Path empty and the names unchanged, because
                    // the setter skips empty strings.
                    this.Path = path;
                }
                if (result)
                {
                    GetFirmwareInfo(); // result not yet used
                    log.Debug("Set camera successful, starting InitCamera");
                    // Set before the thread starts, because every query in InitCamera is gated on
                    // IsConnected.
                    _isConnected = result;
                    // InitCamera runs on its own thread, so Connect returns while initialization
                    // is still going. Readers of filters, calibration data or lens state should
                    // wait for Initialized.
                    System.Threading.Thread initcamerathread = new System.Threading.Thread(InitCamera);
                    initcamerathread.Start();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                log.Error($"Error during Connect(): {msg}");
                result = false;
            }
            // This final assignment also covers the exception path, and the event then reports the
            // same value that is returned.
            _isConnected = result;
            if (OnConnectionStateChanged != null)
            {
                OnConnectionStateChanged(this, new GenericEventArgs<bool>(IsConnected));
            }
            return result;
        }

        /// <summary>
        /// Fills the caches in a fixed order. Calibration parsing comes after the filter and
        /// focus-factor lists because the grey-filter and focus-factor files update those lists by
        /// index.
        /// </summary>
        private void InitCamera()
        {
            // Only guards against overlap. A call made after an earlier run has finished runs the
            // whole sequence again.
            if (Initializing)
            {
                return;
            }
            log.Debug($"InitCamera()");
            Initializing = true;

            GetIntegrationTimes();
            log.Debug($"Init filters");

            GetColorFilterWheel();
            // Reading ColorFilters here builds the list. With a wheel that probes every position
            // and leaves the wheel moved, so the VL filter is chosen again afterwards.
            if (ColorFilters.Count > 1)
            {
                SelectVLFilter();
            }
            log.Debug($"Init focus factors");
            try
            {
                // Reading the property fills the focus-factor list and the selected index. A
                // failure is logged so the rest of initialization still runs.
                var placeholder = FocusFactors;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                log.Error(msg);
            }

            log.Debug($"Init calibration files");
            // Reading CaptureDialog.ini here also pushes its integration time, factor, autoscan
            // and smear settings to the camera.
            ReadCalibrationFiles();

            var temp1 = CameraImageWidth;
            var temp2 = CameraImageHeight;


            // Each property read below fills its cache from the lens. Without a controllable lens
            // the lens steps are skipped, and those caches fill on first use instead.
            if (HasControllableLens)
            {
                this.InitLens();

                var temp5 = GetLensID();

                if (this.AutoFocusParameters.HasValue)
                {

                    var placeholder = AutoFocusParameters.Value;

                }

                if (Aperture <= MaxAperture)
                {
                    var temp3 = Aperture;
                    var temp4 = MinAperture;
                }


                var temp6 = this.FocusPosition;

            }

            // Initialized is set before Initializing is cleared, so a reader never sees both flags
            // false after a run.
            this.Initialized = true;
            this.Initializing = false;
        }

        /// <summary>
        /// The last filter named "VL" wins. If none matches, the wheel stays where probing left it.
        /// InitCamera calls this only when more than one filter is known.
        /// </summary>
        private void SelectVLFilter()
        {
            log.Debug($"SelectVLFilter");
            int VLPosition = -1;

            for (int i = 0; i < this.ColorFilterCount; i++)
            {
                if (this.ColorFilters[i].Name == VLfiltername)
                {
                    VLPosition = i;
                }
            }

            if (VLPosition >= 0)
            {
                this.SetColorFilterWheel(VLPosition);
            }
        }

        /// <summary>
        /// Name matched by SelectVLFilter. It is also the only entry InitColorFilters returns when
        /// there is no wheel.
        /// </summary>
        const string VLfiltername = "VL";

        /// <summary>
        /// Returns false only when Path is empty. Missing files are logged one by one, any
        /// exception is caught, and true is returned after the try in both cases.
        /// </summary>
        public bool ReadCalibrationFiles()
        {
            try
            {
                if (string.IsNullOrEmpty(Path))
                {
                    log.Info("this.Path is empty, so there is no chance to get the location of the calibration files");
                    return false;
                }
                // CaptureDialog.ini is read first. Its values go through property setters that
                // push integration time, high-dynamic factor, autoscan and smear count to the
                // camera.
                ReadCalibrationIniFile(this.CaptureDialogFile);

                ReadCalibrationIniFile(this.CCFcorrectionFile);

                ReadCalibrationIniFile(this.ColorFile);

                ReadCalibrationIniFile(this.FocusFactorFile);

                ReadCalibrationIniFile(this.GeometryFile);

                ReadCalibrationIniFile(this.GreyFilterFile);

                // The file list is rebuilt from DensityFilters on every pass of the loop, and each
                // name is checked on disk inside ReadCalibrationIniFile.
                for (int i = 0; i < FilterShadingFiles.Length; i++)
                {
                    ReadCalibrationIniFile(this.FilterShadingFiles[i]);
                }

                ReadCalibrationIniFile(this.LuminanceFile);

                ReadCalibrationIniFile(this.ObjectivFile);

                for (int i = 0; i < ShadingFiles.Length; i++)
                {
                    ReadCalibrationIniFile(this.ShadingFiles[i]);
                }

                ReadCalibrationIniFile(this.LIDFile);
            }
            catch (Exception ex)
            {
                var errormessage = ex.Message;
            }
            return true;
        }

        /// <summary>
        /// Chooses a parser by comparing the path with each calibration-file property. The first
        /// match wins, and every exception is caught here, so a bad value ends only the parsing of
        /// this one file.
        /// </summary>
        private void ReadCalibrationIniFile(string inifile)
        {
            // A file that does not exist is logged and skipped without error.
            if (!new FileInfo(inifile).Exists)
            {
                log.Info($"ini-File {inifile} does not exist");
                return;
            }
            // Relative image names in lid2.ini are resolved against this folder.
            var foldername = (new FileInfo(inifile)).Directory.FullName;

            try
            {
                var profile = new Profile(inifile);

                if (inifile == this.CaptureDialogFile)
                {
                    var section = "CaptureDialog";

                    // Missing keys read as 0. For example, a missing CurrentTime would send an
                    // integration time of 0 through the setter.
                    this.MultiPicCount = this.ReadValue<int>(profile, section, "PicCount");

                    this.IntegrationTime = this.ReadValue<double>(profile, section, "CurrentTime");

                    this._highDynMinTime = this.ReadValue<double>(profile, section, "MinScanTime");


                    this._highDynMaxTime = this.ReadValue<double>(profile, section, "MaxScanTime");


                    // Goes through the range check, so a file value outside [1.1, 5] is logged and
                    // the old factor is kept.
                    this.HighDynFactor = this.ReadValue<double>(profile, section, "FacScanTime");

                    var autoscan = this.ReadValue<int>(profile, section, "Automatic");
                    this.AutoScan = autoscan == 1;

                    var ModulationEnabled = this.ReadValue<int>(profile, section, "EnableModulation");

                    // Any value of UseSmear other than 0 turns smear on. The count then comes from
                    // PicCount, and the setter raises counts from 1 to 9 up to 10. For example,
                    // PicCount 1 gives 10.
                    bool smeared = this.ReadValue<int>(profile, section, "UseSmear") == 0 ? false : true;

                    if (smeared == false)
                    {
                        this.SmearImageCount = 0;
                    }
                    else
                    {
                        this.SmearImageCount = this.MultiPicCount;
                    }
                }
                else if (inifile == this.CCFcorrectionFile)
                {

                }
                else if (inifile == this.ColorFile)
                {
                    //nothing to do here so far
                }
                else if (inifile == this.ObjectivFile)
                {
                    var section = "Objectiv";
                    // Typ and No are kept as raw text in the Lens object.
                    var type = this.ReadValue(profile, section, "Typ");
                    var number = this.ReadValue(profile, section, "No");
                    var aperture = this.ReadValue<int>(profile, section, "Apertur");

                    var focall = ReadValue(profile, section, "FocalLength");

                    double focallength= 0;
                    double angleX = 0;
                    double angleY = 0;
                    double sizeX = 0;
                    double sizeY = 0;

                    if (!string.IsNullOrEmpty(focall))
                    {
                        double.TryParse(focall.Substring(0, focall.LastIndexOf(" ") - 1).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out focallength);
                    }

                    var focus = ReadValue(profile, section, "Focus");
                    var anglex = ReadValue(profile, section, "AngleX");

                    if (!string.IsNullOrEmpty(anglex))
                    {
                        // The text before the last space is taken, a comma is turned into a dot,
                        // and the number is parsed with the invariant culture. For example, "12,5
                        // x" gives 12.5. A value without a space makes Substring throw, which ends
                        // this file's parsing.
                        double.TryParse(anglex.Substring(0, anglex.LastIndexOf(" ")).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out angleX);
                    }

                    var angley = ReadValue(profile, section, "AngleY");
                    if (!string.IsNullOrEmpty(angley))
                    {
                        double.TryParse(angley.Substring(0, angley.LastIndexOf(" ")).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out angleY);
                    }

                    var sizex = ReadValue(profile, section, "SizeX");
                    if (!string.IsNullOrEmpty(sizex))
                    {
                        double.TryParse(sizex.Substring(0, sizex.LastIndexOf(" ")).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out sizeX);
                    }
                    var sizey = ReadValue(profile, section, "SizeY");
                    if (!string.IsNullOrEmpty(sizey))
                    {
                        double.TryParse(sizey.Substring(0, sizey.LastIndexOf(" ")).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out sizeY);
                    }

                    // FocalLength keeps the raw text. The parsed angles and sizes are stored as
                    // numbers, and each is 0 when its key is missing or cannot be parsed.
                    Lens = new Lens()
                    {
                        Type = type,
                        Number = number,
                        Aperture = aperture,
                        FocalLength = focall,
                        Focus = focus,
                        AngleX = angleX,
                        AngleY = angleY,
                        SizeX = sizeX,
                        SizeY = sizeY
                    };
                }
                else if (inifile == this.FocusFactorFile)
                {
                    // Sections are numbered from 1 as GreyFactor/1, GreyFactor/2, and so on.
                    // Entries update FocusFactors by index, so the list from the camera must have
                    // at least Size entries.
                    var greyfactorcount = this.ReadValue<int>(profile, "GreyFactor", "Size");
                    double[] transmissions = new double[greyfactorcount];
                    string[] names = new string[greyfactorcount];
                    if (this.FocusFactors != null)
                    {
                        for (int i = 0; i < greyfactorcount; i++)
                        {
                            var entry_i = i + 1;
                            names[i] = this.ReadValue(profile, $"GreyFactor/{entry_i}", "Name");
                            if (FocusFactors[i].Name != names[i])
                            {
                                FocusFactors[i].Name = names[i];
                            }
                            transmissions[i] = this.ReadValue<double>(profile, $"GreyFactor/{entry_i}", "Transmission");
                            FocusFactors[i].Transmission = transmissions[i];
                        }
                    }
                }
                else if (inifile == this.GeometryFile)
                {
                    var resolutionx = this.ReadValue<double>(profile, "CoordRefList", "OptResolution");
                    var resolutiony = this.ReadValue<double>(profile, "CoordRefList", "OptResolution2");
                    var centerx = this.ReadValue<double>(profile, "CoordRefList", "OptXCentre");
                    var centery = this.ReadValue<double>(profile, "CoordRefList", "OptYCentre");

                    this.OpticalResolution = new double[] { resolutionx, resolutiony };
                    this.OpticalCenter = new double[] { centerx, centery };
                }
                else if (inifile == this.GreyFilterFile)
                {
                    // Each GreyFactor/n section gives one density filter's transmission plus six
                    // per-color-filter transmissions.
                    var densityfiltercount = this.ReadValue<int>(profile, "GreyFactor", "Size");

                    var colorfiltercount = this.ColorFilters.Count;

                    var transmissions = new double[densityfiltercount];
                    var colorfiltertransmissions = new double[densityfiltercount][];
                    var names = new string[densityfiltercount];

                    // A mismatch in count is only logged. Entries still match filters by position.
                    if (this.DensityFilters.Count != densityfiltercount)
                    {
                        log.Warn($"DensityFilter information from iniFile does not correlate with cameraInfo. Densityfilters={this.DensityFilters.Count}, IniFile={densityfiltercount}");
                    }
                    for (int i = 0; i < densityfiltercount; i++)
                    {
                        var entry_i = i + 1;
                        var entryname = this.ReadValue(profile, $"GreyFactor/{entry_i}", "Name");
                        names[i] = this.ReadValue(profile, $"GreyFactor/{entry_i}", "Name");
                        transmissions[i] = this.ReadValue<double>(profile, $"GreyFactor/{entry_i}", "Transmission");
                        // Always six values, CFilter0Transmission to CFilter5Transmission,
                        // whatever ColorFilterCount is. Missing keys read as 0.
                        colorfiltertransmissions[i] = new double[6];
                        for (int j = 0; j < colorfiltertransmissions[i].Length; j++) 
                        {
                            var keyname = $"CFilter{j}Transmission";
                            colorfiltertransmissions[i][j] = this.ReadValue<double>(profile, $"GreyFactor/{entry_i}", keyname);
                        }

                        // File entries past the end of DensityFilters are read and then dropped.
                        // For example, three entries against two filters update only the first
                        // two.
                        if (this.DensityFilters.Count > i)
                        {
                            this.DensityFilters[i].Transmission = transmissions[i];
                            this.DensityFilters[i].ColorFilterTransmissions = colorfiltertransmissions[i];
                        }
                    }
                }
                else if (inifile == this.LuminanceFile)
                {
                    // Bounds are pixel indices, stored as left, top, right, bottom.
                    // CameraImageWidth and CameraImageHeight add 1 to turn them into sizes.
                    var imageboundstop = this.ReadValue<int>(profile, "DataSize", "Top");
                    var imageboundsbottom = this.ReadValue<int>(profile, "DataSize", "Bottom");
                    var imageboundsleft = this.ReadValue<int>(profile, "DataSize", "Left");
                    var imageboundsright = this.ReadValue<int>(profile, "DataSize", "Right");

                    this.CameraImageBounds = new int[] { imageboundsleft, imageboundstop, imageboundsright, imageboundsbottom };


                    var darkareatop = this.ReadValue<int>(profile, "DarkArea", "Top");
                    var darkareabottom = this.ReadValue<int>(profile, "DarkArea", "Bottom");
                    var darkarealeft = this.ReadValue<int>(profile, "DarkArea", "Left");
                    var darkarearight = this.ReadValue<int>(profile, "DarkArea", "Right");

                    this.DarkArea = new int[] { darkarealeft, darkareatop, darkarearight, darkareabottom };
                }
                else if (this.FilterShadingFiles.Contains(inifile))
                {
                    //these shadingfiles are obsolete, but have to be created for labsoft to work
                }
                else if (this.ShadingFiles.Contains(inifile))
                {
                    //these shadingfiles are obsolete, but have to be created for labsoft to work
                }
                else if (this.LIDFile == inifile)
                {
                    var iniEmpty = false;
                    // An empty or missing Lvk/Count marks the file as empty, and then only the
                    // check below can flag LID support.
                    var cnt = profile.ReadValue("Lvk", "Count", "");
                    if (!string.IsNullOrEmpty(cnt))
                    {
                        iniEmpty = false;
                    }
                    else
                    {
                        iniEmpty = true;
                    }

                    // A Length above 1 on profile.IniFile flags LID support even when no Lvk
                    // entries follow.
                    if (profile.IniFile.Length > 1)
                    {
                        this.SupportsLIDConversion = true;
                    }

                    if (!iniEmpty)
                    {
                        // Entries here are numbered from 0 as Lvk/0, Lvk/1, and so on, unlike the
                        // 1-based GreyFactor sections.
                        var lvkcount = this.ReadValue<int>(profile, "Lvk", "Count");
                        var lvkcurrent = this.ReadValue<int>(profile, "Lvk", "Current");

                        int[] maxbound = null;
                        for (int i = 0; i < lvkcount; i++)
                        {
                            var entry_i = $"Lvk/{i}";
                            var quantity = this.ReadValue(profile, entry_i, "Quantity");
                            var unit = this.ReadValue(profile, entry_i, "Unit");
                            var name = this.ReadValue(profile, entry_i, "Name");
                            var srcimage = this.ReadValue(profile, entry_i, "SrcImage");
                            var dstimage = this.ReadValue(profile, entry_i, "DstImage");

                            var xpic = this.ReadValue(profile, entry_i, "XPic");
                            int[] bounds_x = null;
                            // Each image found on disk gives its largest pixel indices, width
                            // minus 1 and height minus 1, and it is disposed straight after.
                            if (new FileInfo(System.IO.Path.Combine(foldername, xpic)).Exists)
                            {
                                using (var img = PF.GetLuminanceImage(System.IO.Path.Combine(foldername, xpic)).LuminanceImage)
                                {
                                    bounds_x = new int[] { img.Width - 1, img.Height - 1 };
                                }
                            }

                            int[] bounds_y = null;
                            var ypic = this.ReadValue(profile, entry_i, "YPic");
                            if (new FileInfo(System.IO.Path.Combine(foldername, ypic)).Exists)
                            {
                                using (var img = PF.GetLuminanceImage(System.IO.Path.Combine(foldername, ypic)).LuminanceImage)
                                {
                                    bounds_y = new int[] { img.Width - 1, img.Height - 1 };
                                }
                            }

                            int[] bounds_weight = null;
                            var weight = this.ReadValue(profile, entry_i, "Weight");
                            if (new FileInfo(System.IO.Path.Combine(foldername, weight)).Exists)
                            {
                                using (var img = PF.GetLuminanceImage(System.IO.Path.Combine(foldername, weight)).LuminanceImage)
                                {
                                    bounds_weight = new int[] { img.Width - 1, img.Height - 1 };
                                }
                            }

                            var itemname = this.ReadValue(profile, entry_i, "NameKS");

                            // Takes the largest of the three images in each axis. maxbound is
                            // reassigned on each pass, so the last entry's images decide the
                            // result.
                            maxbound = new int[] { Math.Max(bounds_weight[0], Math.Max(bounds_x[0], bounds_y[0])), Math.Max(bounds_weight[1], Math.Max(bounds_x[1], bounds_y[1])) };
                            // Forces a collection after each entry, once its three images are
                            // disposed.
                            GC.Collect();
                        }

                        // Many LVK fields are read, but only the offsets and scaling values feed
                        // the LID range below.
                        var identifier = this.ReadValue(profile, "Lvk/LVK", "cpIdentifier");
                        var sName = this.ReadValue(profile, "Lvk/LVK", "sName");
                        var sPhysikR = this.ReadValue(profile, "Lvk/LVK", "sPhysikR");
                        var sPhysikG = this.ReadValue(profile, "Lvk/LVK", "sPhysikG");
                        var sPhysikB = this.ReadValue(profile, "Lvk/LVK", "sPhysikB");
                        var sEinheitR = this.ReadValue(profile, "Lvk/LVK", "sEinheitR");
                        var sEinheitG = this.ReadValue(profile, "Lvk/LVK", "sEinheitG");
                        var sEinheitB = this.ReadValue(profile, "Lvk/LVK", "sEinheitB");
                        var sBezeichnungXAchse = this.ReadValue(profile, "Lvk/LVK", "sBezeichnungXAchse");
                        var sEinheitXAchse = this.ReadValue(profile, "Lvk/LVK", "sEinheitXAchse");
                        var sBezeichnungYAchse = this.ReadValue(profile, "Lvk/LVK", "sBezeichnungYAchse");
                        var sEinheitYAchse = this.ReadValue(profile, "Lvk/LVK", "sEinheitYAchse");
                        var sEinheitFlaeche = this.ReadValue(profile, "Lvk/LVK", "sEinheitFlaeche");
                        var dSkalierungX = this.ReadValue<double>(profile, "Lvk/LVK", "dSkalierungX");
                        var dSkalierungY = this.ReadValue<double>(profile, "Lvk/LVK", "dSkalierungY");
                        var dOffsetX = this.ReadValue<double>(profile, "Lvk/LVK", "dOffsetX");
                        var dOffsetY = this.ReadValue<double>(profile, "Lvk/LVK", "dOffsetY");
                        var dFactorA = this.ReadValue<double>(profile, "Lvk/LVK", "dFactorA");
                        var sBezeichnungZAchse = this.ReadValue(profile, "Lvk/LVK", "sBezeichnungZAchse");
                        var sEinheitZAchse = this.ReadValue(profile, "Lvk/LVK", "sEinheitZAchse");
                        var dAbstandZ = this.ReadValue<double>(profile, "Lvk/LVK", "dAbstandZ");
                        var dImageX1 = this.ReadValue<double>(profile, "Lvk/LVK", "dImageX1");
                        var dImageY1 = this.ReadValue<double>(profile, "Lvk/LVK", "dImageY1");
                        var dImageX2 = this.ReadValue<double>(profile, "Lvk/LVK", "dImageX2");
                        var dImageY2 = this.ReadValue<double>(profile, "Lvk/LVK", "dImageY2");
                        var dWorldX1 = this.ReadValue<double>(profile, "Lvk/LVK", "dWorldX1");
                        var dWorldY1 = this.ReadValue<double>(profile, "Lvk/LVK", "dWorldY1");
                        var dWorldX2 = this.ReadValue<double>(profile, "Lvk/LVK", "dWorldX2");
                        var dWorldY2 = this.ReadValue<double>(profile, "Lvk/LVK", "dWorldY2");
                        var bIsCircle = this.ReadValue<int>(profile, "Lvk/LVK", "bIsCircle");
                        var dMinCircleX = this.ReadValue<double>(profile, "Lvk/LVK", "dMinCircleX");
                        var dMaxCircleX = this.ReadValue<double>(profile, "Lvk/LVK", "dMaxCircleX");
                        var dMinCircleY = this.ReadValue<double>(profile, "Lvk/LVK", "dMinCircleY");
                        var dMaxCircleY = this.ReadValue<double>(profile, "Lvk/LVK", "dMaxCircleY");
                        var dCircleOffsetX = this.ReadValue<double>(profile, "Lvk/LVK", "dCircleOffsetX");
                        var dCircleOffsetY = this.ReadValue<double>(profile, "Lvk/LVK", "dCircleOffsetY");
                        var ulTyp = this.ReadValue(profile, "Lvk/LVK", "ulTyp");
                        var dXm = this.ReadValue<double>(profile, "Lvk/LVK", "dXm");
                        var dYm = this.ReadValue<double>(profile, "Lvk/LVK", "dYm");
                        var dFactorR = this.ReadValue<double>(profile, "Lvk/LVK", "dFactorR");
                        var dFactorP = this.ReadValue<double>(profile, "Lvk/LVK", "dFactorP");
                        var dOffsetP = this.ReadValue<double>(profile, "Lvk/LVK", "dOffsetP");

                        double lid_xstart = dOffsetX;
                        double lid_ystart = dOffsetY;
                        double lid_xwidth = dSkalierungX;
                        double lid_yheigth = dSkalierungY;
                        // End = start + scaling × largest index, rounded to 6 decimals. For
                        // example, offset -20, scaling 0.5 and index 80 give 20.
                        double lid_xend = Math.Round((lid_xstart + lid_xwidth * maxbound[0]),6);
                        double lid_yend = Math.Round((lid_ystart + lid_yheigth * maxbound[1]),6);

                        this.LID_XFrom = lid_xstart;
                        this.LID_XTo = lid_xend;
                        this.LID_YFrom = lid_ystart;
                        this.LID_YTo = lid_yend;
                        this.LID_Width = maxbound[0];
                        this.LID_Height = maxbound[1];

                        // Support is flagged only when at least one Lvk entry was declared.
                        if (lvkcount > 0)
                        {
                            this.SupportsLIDConversion = true;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                var errormessage = ex.Message;
            }
        }

        /// <summary>
        /// An empty or missing value gives default(T). Comma decimals are turned into dots only for
        /// floating types, so "0,25" read as double gives 0.25, while "1,5" read as int makes
        /// ChangeType throw to the caller.
        /// </summary>
        private T ReadValue<T>(Profile inifilereader, string sectionname, string valuekey) where T : struct
        {
            T result = default(T);

            string resultstr = inifilereader.ReadValue(sectionname, valuekey, "");
            if ((result.GetType() == typeof(double) || result.GetType() == typeof(decimal) || result.GetType() == typeof(float)) && resultstr.Contains(","))
            {
                resultstr = resultstr.Replace(",", ".");
            }
            if (!string.IsNullOrEmpty(resultstr))
            {
                result = (T)Convert.ChangeType(resultstr, typeof(T), CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Raw text, or "" when the key or section is missing.
        /// </summary>
        private string ReadValue(Profile inifilereader, string sectionname, string valuekey)
        {
            return inifilereader.ReadValue(sectionname, valuekey, "");
        }

        /// <summary>
        /// Writes all five time fields directly instead of through the setters, so nothing is
        /// pushed back to the camera.
        /// </summary>
        private void GetIntegrationTimes()
        {
            log.Debug($"GetIntegrationTimes");
            LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetIntegrationTime(ref _integrationTime, ref _previousintegrationTime, ref _nextintegrationTime, ref _minintegrationTime, ref _maxintegrationTime));

        }

        /// <summary>
        /// Returns the time the camera actually set. For example, a target of 10 with a result of
        /// 10.02 is a deviation of 0.002, which is above 0.001, so it is logged.
        /// </summary>
        private double SetIngetrationTime(double targettime)
        {
            double result = 0;
            LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSetIntegrationTime(targettime, ref result));

            var cameradeviation = Math.Abs((result / targettime) - 1);

            if (cameradeviation > 0.001)
            {
                log.Info($"the requested integrationtime is {targettime}, but the result of setting it was {result}. the resulting deviation ({cameradeviation}) is more than 0.1%");
            }
            return result;
        }

        /// <summary>
        /// A plain acquisition that leaves CaptureType, LastCaptureType and the stored image
        /// untouched. Any capture info it fetches is labelled with the previous Capture's type.
        /// </summary>
        public bool Grab()
        {
            bool result = false;

            if (IsConnected)
            {
                Capturing = true;

                int returnvalue = LabsoftServer.iGrab();


                if (!LabSoftServer.CheckPossibleError(returnvalue))
                {
                    result = false;
                }
                else
                {
                    result = true;
                    this.ImageTaken = true;
                    if (AutoGetLastCaptureInfo)
                    {
                        var temp = GetLastCaptureInfo();
                        if (temp.HasValue)
                        {
                            this.LastCaptureInfo = temp.Value;
                        }

                        // The level is logged after each successful grab and also logged as a
                        // warning above maxrecordinglevel. With auto capture info off it reads the
                        // previous capture's info.
                        log.Info($"Recording level @ {(100 * RecordingLevel)}%");
                        if (RecordingLevel > maxrecordinglevel)
                        {
                            log.Warn($"Recording level @ {(100 * RecordingLevel)}%");
                        }
                    }
                }
                if (OnNewImage != null)
                {
                    OnNewImage(this, null);
                }
            }
            else
            {
                result = false;
            }
            // Reached on every path, also while disconnected, so OnCaptureStateChanged fires with
            // false even when no capture started.
            Capturing = false;
            return result;
        }

        private void GetCameraParameters()
        {
            List<string> names = new List<string>();
            names.Add("Gain");
            names.Add("Temperature");

            List<string> returnvalues = new List<string>();
            for (int i = 0; i < names.Count; i++)
            {
                var name = names[i];
                string returnvalue = "";
                if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetCameraParameter(name, ref returnvalue)))
                {
                    returnvalues.Add(returnvalue);
                }
            }
        }

        /// <summary>
        /// Returns bottom, top, endLine, startLine in that order, leaving out left and right. Null
        /// on a server error.
        /// </summary>
        private int[] GetSPAMeasuringRegion()
        {
            int startLine = -1;
            int endLine = -1;
            int top = -1;
            int bottom = -1;
            int left = -1;
            int right = -1;

            if (!LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSPA_GetMeasurementRegion(ref startLine, ref endLine, ref top, ref bottom, ref left, ref right)))
            {
                return null;
            }

            return new int[] { bottom, top, endLine, startLine };
        }

        private bool? _colorfilterwheelavailable;
        /// <summary>
        /// Asked once and then cached for the life of the object. Only a return code of 0 means a
        /// wheel is present. 84934656 and any other code mean no wheel, and other codes are also
        /// logged as errors.
        /// </summary>
        public bool ColorFilterWheelAvailable
        {
            get
            {
                if (!_colorfilterwheelavailable.HasValue)
                {
                    int pos = 0;
                    string name = "";
                    log.Debug("Check ColorFilterWheelAvailable");
                    int returncode = LabSoftServer.LabSoft.iGetFilterWheel(ref pos, ref name);
                    log.Debug($"ColorFilterWheelAvailable, answer={returncode}");
                    if (returncode == 0)
                        _colorfilterwheelavailable = true;
                    else if (returncode == 84934656)
                        _colorfilterwheelavailable = false;
                    else
                    {
                        log.Error($"Unknown answer ({returncode}) from iGetFilterWheel");
                        _colorfilterwheelavailable = false;
                    }
                }

                return _colorfilterwheelavailable.Value;
            }
        }

        /// <summary>
        /// With no wheel the position is fixed at 0. With a wheel, a non-zero return code is
        /// reported through CheckPossibleError, but the position the call returned is still stored.
        /// </summary>
        private void GetColorFilterWheel()
        {
            if (this.ColorFilterWheelAvailable)
            {
                log.Debug($"GetColorFilterWheel");
                int position = 0;
                string returnvalue = "";
                var returncode = LabSoftServer.LabSoft.iGetFilterWheel(ref position, ref returnvalue);
                if (returncode != 0)
                {
                    LabSoftServer.CheckPossibleError(returncode);
                }
                _currentColorFilterPosition = position;
            }
            else
            {
                this._currentColorFilterPosition = 0;
            }
        }

        /// <summary>
        /// Reads the wheel first and skips a move to the current position. After a successful move
        /// it reads the wheel again so that the cached position matches the hardware.
        /// </summary>
        private void SetColorFilterWheel(int position)
        {
            if (!this.ColorFilterWheelAvailable)
            {
                return;
            }
            GetColorFilterWheel();
            if (position == CurrentColorFilterPosition)
            {
                log.Info($"position={position} is already set");
                return;
            }

            if (LabSoftServer.CheckPossibleError(LabsoftServer.iSetFilterWheel(position)))
            {
                GetColorFilterWheel();
            }
        }

        /// <summary>
        /// Without a wheel it returns a single "VL" entry at position 0. With a wheel it steps
        /// through every position, reads each name, and sorts the entries by position. The wheel is
        /// left at the last position visited.
        /// </summary>
        private List<ColorFilter> InitColorFilters(int count = maxfiltercount)
        {
            List<ColorFilter> result = new List<ColorFilter>();
            log.Debug($"InitColorFilters");
            if (!ColorFilterWheelAvailable)
            {
                log.Debug("No filterwheel available, adding \"VL\"-Filter at position 0");
                result.Add(new ColorFilter(0, VLfiltername));
                return result;
            }
            int pos = 0;
            string name = "";
            // The entry for the current position comes first, and stepping starts from it.
            LabsoftServer.iGetFilterWheel(ref pos, ref name);
            List<ColorFilter> intermediate = new List<ColorFilter>();
            intermediate.Add(new ColorFilter() { Position = pos, Name = name });

            while (intermediate.Count < count)
            {
                pos++;
                // Positions wrap at count. For example, with count 6 and a start at 2, the wheel
                // visits 3, 4, 5, 0 and 1.
                if (pos >= count)
                {
                    pos = 0;
                }

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iSetFilterWheel(pos)))
                {
                    continue;
                }

                // The read overwrites pos with the position the wheel reports, and the next step
                // continues from there.
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetFilterWheel(ref pos, ref name)))
                {
                    continue;
                }

                intermediate.Add(new ColorFilter() { Position = pos, Name = name });
            }
            // Sorted by position so that list index and wheel position line up. SelectVLFilter and
            // InternalGetImage both rely on this order.
            intermediate.Sort((emp1, emp2) => emp1.Position.CompareTo(emp2.Position));
            result = intermediate.ToList<ColorFilter>();
            return result;
        }

        /// <summary>
        /// Returns the integration time found by the camera, or 0 while disconnected or when the
        /// server call fails.
        /// </summary>
        public double AutoScanTime()
        {
            double result = 0;

            if (IsConnected)
            {
                log.Debug($"starting AutoScanTime");
                var sw = Stopwatch.StartNew();
                Capturing = true;

                if (LabSoftServer.CheckPossibleError(LabsoftServer.iAutoScanTime()))
                {
                    GetIntegrationTimes();
                    // The autoscan exposures leave no capture behind, so the capture-info, focus
                    // and saturation queries return nothing until the next Grab or Capture.
                    ImageTaken = false;
                    log.Debug($"IntegrationTime={this.IntegrationTime}");
                    result = this.IntegrationTime;
                }
                sw.Stop();
                log.Debug($"AutoScanTime finished after {sw.ElapsedMilliseconds}ms");
            }
            Capturing = false;
            return result;
        }

        /// <summary>
        /// Returns one exposure time per slot, ColorFilterCount slots in all. It returns zeros
        /// while disconnected or when the server call fails.
        /// </summary>
        public double[] AutoScanTimeColor()
        {
            double[] result = new double[ColorFilterCount];

            if (IsConnected)
            {
                log.Debug($"starting AutoScanTimeColor");

                var sw = Stopwatch.StartNew();
                Capturing = true;

                double initialintegrationtime = 5; //5ms SHOULD collect enough light for a reasonable exposure setting
                double[] initialtimes = new double[ColorFilterCount];
                for (int i = 0; i < initialtimes.Length; i++)
                {
                    initialtimes[i] = initialintegrationtime;
                }
                ExposureTimes = initialtimes;
                this.IntegrationTime = initialintegrationtime; // LabSoft iColorAutoScanTime overwrites the previously set integration time. so we have to set it here to initialintegrationtime and move on to the optimum right after that. 
                // The times go to the server as invariant-culture strings by reference, and the
                // server writes its results back into the same array.
                var values = GetValues(ExposureTimes);
                if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iColorAutoScanTime(ref values)))
                {
                    // The replies are parsed back into doubles, and any value that cannot be
                    // parsed becomes 0. They also replace ExposureTimes.
                    result = GetValues(values);
                    this.ExposureTimes = result;
                    GetIntegrationTimes();
                    ImageTaken = false;
                }
                sw.Stop();
                log.Debug($"AutoScanTime finished after {sw.ElapsedMilliseconds}ms");
                Capturing = false;
            }
            Capturing = false;
            return result;
        }

        // Extended functions

        public RectangleRegion GetOverdriveRegion()
        {
            // Returns a region only when the camera reports the overdrive region as enabled.
            // Disabled, failed or disconnected all give null. The constructor takes left, top,
            // right, bottom.
            if (IsConnected)
            {
                int enable = 0; int top = 0, bottom = 0, left = 0, right = 0;
                if (LabSoftServer.CheckPossibleError(LabsoftServer.iCamera_GetOverdriveRegion(ref enable, ref top, ref bottom, ref left, ref right)))
                {
                    if (enable == 1)
                    {
                        return new RectangleRegion(left, top, right, bottom);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing while disconnected.
        /// </summary>
        public void SetOverdriveRegion(RectangleRegion region)
        {
            if (IsConnected)
            {
                int enable = 1;
                // The enable flag is always 1 here, so this setter can only turn the overdrive
                // region on. The argument order is top, bottom, left, right, as in the getter.
                LabSoftServer.CheckPossibleError(LabsoftServer.iCamera_SetOverdriveRegion(enable, (int)region.Top, (int)region.Bottom, (int)region.Left, (int)region.Right));
            }
        }

        /// <summary>
        /// Returns [focus, contrast] for the region, or [0, 0] when disconnected, when no image has
        /// been taken, or on a server error. This call takes top, left, bottom, right, unlike the
        /// overdrive calls.
        /// </summary>
        public double[] GetFocusAndContrast(RectangleRegion region)
        {
            double[] result = new double[2];

            if (IsConnected)
            {
                if (ImageTaken)
                {
                    double focus = 0, contrast = 0;
                    if (LabSoftServer.CheckPossibleError(LabsoftServer.iCamera_GetFocusAndContrast((int)region.Top, (int)region.Left, (int)region.Bottom, (int)region.Right, ref focus, ref contrast)))
                    {
                        result[0] = focus;
                        result[1] = contrast;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The first argument selects the area: 0 uses the given region and 1 uses the whole image
        /// with zero coordinates. The result is 0 without a taken image or when disconnected.
        /// </summary>
        public double GetSaturation(RectangleRegion region = null)
        {
            double result = 0;

            if (IsConnected)
            {
                if (ImageTaken)
                {
                    if (region != null)
                    {
                        if (!LabSoftServer.CheckPossibleError(LabsoftServer.iCamera_GetSaturation(0, (int)region.Top, (int)region.Left, (int)region.Bottom, (int)region.Right, ref result)))
                        {

                        }
                    }
                    else
                    {
                        LabSoftServer.CheckPossibleError(LabsoftServer.iCamera_GetSaturation(1, 0, 0, 0, 0, ref result));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches a whole number of metres in parentheses, such as "(25m)". A decimal like
        /// "(2,5m)" does not match, so Distance stays 0.
        /// </summary>
        static Regex getdistance = new Regex(@"\((\d+)m\)");
        /// <summary>
        /// Describes one LID conversion offered by the LID dialog: its index, name, result unit,
        /// color flag and the distance parsed from the name.
        /// </summary>
        public struct LIDParameterEntry : IEqualityComparer<LIDParameterEntry>, IEquatable<LIDParameterEntry>
        {
            /// <summary>
            /// The default value, whose Parsed is false. It therefore never equals an entry built
            /// by Generate, which sets Parsed to true.
            /// </summary>
            private static LIDParameterEntry _empty;
            public static LIDParameterEntry Empty { get => _empty; }

            public int Index;
            public string Name;
            public LIDResultUnit Unit;
            public bool Color;
            public double Distance;
            public bool Parsed;

            /// <summary>
            /// inspects an existing Index for existing LID. ! does not have to be the same camera, as long as the .ini-file is the same
            /// </summary>
            /// <param name="camera"></param>
            /// <param name="index"></param>
            /// <returns></returns>
            internal static LIDParameterEntry Generate(LabSoftCamera camera, int index)
            {
                // The name is fetched through the LID dialog, which is opened here if needed and
                // left open.
                var name = camera.InternalGetLIDParameterName(index);
                var color = name.ToLower().Contains("xy");
                var unit = LIDResultUnit.Luminance;
                // The lower-cased name is searched for substrings, and "i" is tested before "e".
                // For example, "Iv" gives intensity, "Ev" illuminance and "Lv" luminance. Any name
                // containing an "i" anywhere counts as intensity.
                if (name.ToLower().Contains("i"))
                {
                    unit = LIDResultUnit.LuminousIntensity;
                }
                else if (name.ToLower().Contains("e"))
                {
                    unit = LIDResultUnit.Illuminance;
                }

                double dist = 0;
                if (unit == LIDResultUnit.Illuminance)
                {
                    var match = getdistance.Match(name);
                    if (match.Success)
                    {
                        // The parentheses and "m" are trimmed before parsing. For example, "Ev
                        // (25m)" gives 25. A failed parse is logged and the distance stays 0.
                        if (!double.TryParse(match.Value.TrimStart(new char[] { '(' }).TrimEnd(new char[] { ')', 'm' }).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out dist))
                        {
                            log.Info("Error parsing distance from name " + name);
                        }
                    }
                }

                return new LIDParameterEntry()
                {
                    Index = index,
                    Name = name,
                    Color = color,
                    Unit = unit,
                    Distance = dist,
                    Parsed = true
                };

            }

            /// <summary>
            /// Both operators compare all six fields through the two-argument Equals.
            /// </summary>
            public static bool operator ==(LIDParameterEntry lpe1, LIDParameterEntry lpe2)
            {
                return lpe1.Equals(lpe1, lpe2);
            }
            public static bool operator !=(LIDParameterEntry lpe1, LIDParameterEntry lpe2)
            {
                return !lpe1.Equals(lpe1, lpe2);
            }
            /// <summary>
            /// Equal only when all six fields match exactly, Distance included.
            /// </summary>
            public bool Equals(LIDParameterEntry x, LIDParameterEntry y)
            {
                if (x.Parsed == y.Parsed && x.Index == y.Index && x.Name == y.Name && x.Unit == y.Unit && x.Color == y.Color && x.Distance == y.Distance)
                {
                    return true;
                }
                return false;
            }

            public bool Equals(LIDParameterEntry other)
            {
                return Equals(this, other);
            }

            public int GetHashCode(LIDParameterEntry obj)
            {
                return base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (obj is LIDParameterEntry)
                {
                    return Equals((LIDParameterEntry)obj);
                }
                return false;
            }

            public override int GetHashCode()
            {
                return GetHashCode(this);
            }
        }

        private Dictionary<int, LIDParameterEntry> _lIDPArameters;
        /// <summary>
        /// Built on first read, which opens and closes the LID dialog. It is not rebuilt later,
        /// even if lid2.ini changes.
        /// </summary>
        public Dictionary<int, LIDParameterEntry> LIDParameters
        {
            get
            {
                if (_lIDPArameters == null)
                {
                    _lIDPArameters = GetAllLIDParameters();
                }
                return _lIDPArameters;
            }
        }

        private bool _lIDDialogOpen;
        /// <summary>
        /// Tracks only the opens and closes made through this instance.
        /// </summary>
        public bool LIDDialogOpen
        {
            get
            {
                return _lIDDialogOpen;
            }
            private set
            {
                _lIDDialogOpen = value;
            }
        }

        /// <summary>
        /// Returns true at once when the dialog is already marked open. Otherwise it opens the
        /// dialog with LIDFile and marks it open only when that succeeds.
        /// </summary>
        public bool OpenLIDDialog()
        {
            bool result = false;
            if (LIDDialogOpen)
            {
                return true;
            }
            if (!LabSoftServer.CheckPossibleError(LabsoftServer.iLIDopenDialog(LIDFile)))
            {
                result = false;
            }
            else
            {
                result = true;
                LIDDialogOpen = true;
            }
            return result;
        }

        /// <summary>
        /// Returns true when the dialog is already closed. The flag is cleared only when the close
        /// succeeds.
        /// </summary>
        public bool CloseLIDDialog()
        {
            if (!LIDDialogOpen)
            {
                return true;
            }
            bool result = false;
            if (!LabSoftServer.CheckPossibleError(LabsoftServer.iLIDcloseDialog()))
            {
                result = false;
            }
            else
            {
                result = true;
                LIDDialogOpen = false;
            }
            return result;
        }

        /// <summary>
        /// Reads from the cached dictionary, which is built on first use. An index that is not in
        /// it throws KeyNotFoundException.
        /// </summary>
        public string GetLIDParameterName(int index)
        {
            return LIDParameters[index].Name;
        }

        /// <summary>
        /// Leaves the dialog open, so a loop over many names opens it only once. Returns null on a
        /// server error.
        /// </summary>
        internal string InternalGetLIDParameterName(int index)
        {
            if (!LIDDialogOpen)
            {
                OpenLIDDialog();
            }
            string result = "";
            if (!LabSoftServer.CheckPossibleError(LabsoftServer.iLIDgetParamName(index, ref result)))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Returns -1 on a server error, and in that case the dialog stays open.
        /// </summary>
        internal int InternalGetLIDParameterCount()
        {
            if (!LIDDialogOpen)
            {
                OpenLIDDialog();
            }
            int count = 0;
            if (!LabSoftServer.CheckPossibleError(LabsoftServer.iLIDgetCountParam(ref count)))
            {
                return -1;
            }

            if (LIDDialogOpen)
            {
                CloseLIDDialog();
            } // it's way faster to open the lid dialog once and to close it after the for loop
            return count;
        }

        /// <summary>
        /// Needs lid2.ini on disk and a parsed LID setup. Otherwise it returns 0 without opening
        /// the dialog.
        /// </summary>
        public int GetLIDParameterCount()
        {
            if (SupportsLID && SupportsLIDConversion)
            {
                return LIDParameters.Count;
            }
            return 0;
        }
        /// <summary>
        /// Converts the current capture with one LID parameter and returns its pixels and axis
        /// range. Every image open on the server is deleted first, so the conversion result is the
        /// last image afterwards. Any failure returns false with zeroed outputs.
        /// </summary>
        public bool GetLID(int parameterIndex, out float[] lidData, out int columns, out int lines, out float h0, out float h1, out float v0, out float v1)
        {
            bool result = false;
            lidData = null;
            h0 = 0;
            h1 = 0;
            v0 = 0;
            v1 = 0;
            columns = 0;
            lines = 0;
            try
            {

                int imagecount = 0; // the lid-conversion has to create a new image, so first, we save the number of current images to find the new one afterwards
                int newimageindex = 0;

                if (string.IsNullOrEmpty(LIDFile) || !File.Exists(LIDFile))
                {
                    return false;
                }
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetNumberImages(ref imagecount)))
                {
                    return result;
                }

                log.Debug($"open images={imagecount}");


                // Always deletes index 0, because the remaining images move down after each
                // delete. For example, three open images need three deletes at index 0.
                for (int i = 0; i < imagecount; i++)
                {
                    LabsoftServer.iImageDelete(0);
                }
                if (!OpenLIDDialog())
                {
                    return result;
                }
                int parameterCount = -1;
                int returncode = LabsoftServer.iLIDgetCountParam(ref parameterCount);

                log.Debug($"newimageindex={newimageindex}");
                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    return result;
                }
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iLIDexecute(parameterIndex)))
                {
                    return result;
                }

                if (!CloseLIDDialog())
                {
                    return result;
                }

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetNumberImages(ref imagecount))) // should be one image
                {
                    return result;
                }

                log.Debug($"openImageCount={imagecount}");

                if (imagecount < 1)
                {
                    return false;
                }

                // The converted image is taken to be the last one on the server.
                newimageindex = imagecount - 1;

                int returntype = 0;
                int top = 0, bottom = 0, left = 0, right = 0;
                log.Debug($"iImageGetSize({newimageindex})");
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iImageGetSize(newimageindex, ref top, ref bottom, ref left, ref right, ref returntype)))
                {
                    return result;
                }


                System.Array pixels = new byte[0];

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iImageGetDumpToMemory(newimageindex, top, bottom, left, right, ref pixels)))
                {
                    return result;
                }

                // The bounds are inclusive indices. For example, left 0 and right 99 give 100
                // columns.
                columns = right - left + 1;
                lines = bottom - top + 1;

                // The dump must hold 4 bytes per pixel. For example, 100 × 50 pixels need 20000
                // bytes, and any other length returns false.
                if ((columns * lines * 4) != pixels.Length)
                {
                    return false;
                }


                lidData = new float[columns * lines];
                // Copies the bytes into floats in the machine's byte order without converting
                // them.
                Buffer.BlockCopy(pixels, 0, lidData, 0, pixels.Length);

                int axes = 0;
                double dx = 0, dy = 0, x0 = 0, y0 = 0;
                // Only a cartesian axis system is accepted. A result of 0 axes returns false.
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iCoordSystemGetCartesian(newimageindex, ref axes, ref dx, ref x0, ref dy, ref y0)))
                {
                    return result;
                }
                if (axes == 0)
                {
                    return false;
                }

                // The horizontal range runs from x0 to x0 + dx × (columns - 1). For example, x0
                // -10, dx 0.5 and 41 columns give -10 to 10. Vertically, v1 is y0 and v0 is the
                // far end.
                h0 = (float)x0;
                h1 = (float)(h0 + dx * ((float)columns - 1));
                v1 = (float)y0;
                v0 = (float)(v1 + dy * ((float)lines - 1));

                return true;
            }
            catch (Exception ex)
            {
                var errormessage = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The count call closes the dialog, the first Generate opens it again, and the final close
        /// ends it. A count of -1 after an error gives an empty dictionary.
        /// </summary>
        public Dictionary<int, LIDParameterEntry> GetAllLIDParameters()
        {
            Dictionary<int, LIDParameterEntry> result = new Dictionary<int, LIDParameterEntry>();
            OpenLIDDialog();
            int count = InternalGetLIDParameterCount();
            for (int i = 0; i < count; i++)
            {
                var entry = LIDParameterEntry.Generate(this, i);
                result.Add(i, entry);
            }
            CloseLIDDialog();
            return result;
        }

        private CaptureTypes _lastCaptureType;
        /// <summary>
        /// Set only by a successful Capture. GetLastCaptureInfo reads it to choose between
        /// luminance and color values.
        /// </summary>
        public CaptureTypes LastCaptureType
        {
            get
            {
                return _lastCaptureType;
            }
            private set
            {
                _lastCaptureType = value;
            }
        }

        [Obsolete("Old version will be soon deleted. set Camera.CaptureType before and then just call Capture()")]
        public bool Capture(CaptureTypes capturetype)
        {
            this.CaptureType = capturetype;
            return this.Capture();
        }

        /// <summary>
        /// CaptureAsync compares these with its own start time so that a result left from an
        /// earlier capture is not taken as new.
        /// </summary>
        private DateTime lastCaptureTimestamp;
        private volatile bool lastCaptureResult;

        /// <summary>
        /// Builds a time estimate, runs autoscan if it is on, starts the capture call chosen by
        /// CaptureType, then fetches capture info and image. Returns false when disconnected or
        /// when the server call fails, and Capturing is false again afterwards.
        /// </summary>
        public bool Capture()
        {
            bool result = false;
            if (IsConnected)
            {
                List<double> estimatelist = new List<double>();
                double estimate = 0;
                if (this.SmearImageCount > 0)
                {
                    // Smear adds 0.3 per smear image to the estimate. For example, 10 smear images
                    // add 3.
                    estimatelist.Add((0.3) * SmearImageCount); //after each capture with smear, there'S 300ms idle time
                }

                // AutoScantime usually takes around 0.5s to 8.5s
                double estimateautoscantime = 8.5;

                // Reading AutoScan may query the camera. Color captures count four autoscan runs
                // and other types count one.
                if (this.AutoScan)
                {
                    if (CaptureType == CaptureTypes.ColorMultiPic || CaptureType == CaptureTypes.ColorHighDyn)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            estimatelist.Add(estimateautoscantime);
                        }
                    }
                    else
                    {
                        estimatelist.Add(estimateautoscantime);
                    }
                    log.Info("Performing Autoscan");
                    if (CaptureType == CaptureTypes.ColorMultiPic || CaptureType == CaptureTypes.ColorHighDyn)
                    {
                        // Autoscan replaces the exposure times, and the log line reads the first
                        // four of them.
                        ExposureTimes = AutoScanTimeColor();
                        log.Info($"Autoscan determined the following optimum integrationtimes: {ExposureTimes[0]}|{ExposureTimes[1]}|{ExposureTimes[2]}|{ExposureTimes[3]}");
                    }
                    else
                    {
                        // The found time is assigned back through the setter, which pushes it to
                        // the camera and clears the cache.
                        IntegrationTime = AutoScanTime();
                        log.Info($"Autoscan determined the following optimum integrationtime: {IntegrationTime}");
                    }
                }

                double integrationtime = 0;
                var numberofpics = estimatelist.Count;

                switch (CaptureType)
                {
                    case CaptureTypes.SinglePic:
                        integrationtime = this.IntegrationTime;
                        estimatelist.Add(integrationtime);
                        break;
                    case CaptureTypes.MultiPic:
                        integrationtime = this.IntegrationTime;
                        for (int i = 0; i < MultiPicCount; i++)
                        {
                            estimatelist.Add(integrationtime);
                        }
                        break;
                    // One series of MultiPicCount pictures per step, with the time divided by
                    // HighDynFactor until it reaches MinIntegrationTime. For example, 9 with a
                    // factor of 3 and a minimum of 1 adds 9 and 3, giving 12 for one picture per
                    // step.
                    case CaptureTypes.HighDyn:
                        integrationtime = this.IntegrationTime;
                        while (integrationtime > MinIntegrationTime)
                        {
                            for (int i = 0; i < MultiPicCount; i++)
                            {
                                estimatelist.Add(integrationtime);
                            }
                            integrationtime /= HighDynFactor;
                        }
                        break;
                    case CaptureTypes.ColorHighDyn:
                        // Only the first four exposure times enter the estimate, one high-dynamic
                        // series each.
                        for (int c = 0; c < 4; c++)
                        {
                            integrationtime = ExposureTimes[c];
                            while (integrationtime > MinIntegrationTime)
                            {
                                for (int i = 0; i < MultiPicCount; i++)
                                {
                                    estimatelist.Add(integrationtime);
                                }
                                integrationtime /= HighDynFactor;
                            }
                        }
                        break;
                    case CaptureTypes.ColorMultiPic:
                        for (int c = 0; c < 4; c++)
                        {
                            integrationtime = ExposureTimes[c];
                            for (int i = 0; i < MultiPicCount; i++)
                            {
                                estimatelist.Add(integrationtime);
                            }
                        }
                        break;
                    default:
                        break;
                }
                // The estimate is only logged next to the measured duration and does not change
                // how long the capture waits.
                estimate = estimatelist.Sum();

                log.Info($"Starting capture with {CaptureType}");
                DateTime temp1 = DateTime.Now;
                Capturing = true;

                int returncode = 0;
                // The color calls get ExposureTimes as invariant-culture strings by reference.
                // ExposureTimes is not updated from whatever the server writes back.
                var downcast = GetValues(ExposureTimes);
                Stopwatch diagnosticalSW = Stopwatch.StartNew();

                switch (CaptureType)
                {
                    case CaptureTypes.SinglePic:
                        log.Debug($"LabSoftServer.LabSoft.iSinglePic2({this.IntegrationTime});");
                        returncode = LabSoftServer.LabSoft.iSinglePic2(this.IntegrationTime);
                        break;
                    case CaptureTypes.MultiPic:
                        log.Debug($"LabSoftServer.LabSoft.iMultiPic2({this.IntegrationTime}, {this.MultiPicCount});");
                        returncode = LabSoftServer.LabSoft.iMultiPic2(this.IntegrationTime, this.MultiPicCount);
                        break;
                    case CaptureTypes.HighDyn:
                        if (AutoScan)
                        {
                            log.Debug($"LabSoftServer.LabSoft.iHighDynPic3({this.IntegrationTime}, {this.HighDynFactor}, {this.MultiPicCount});");
                            // Autoscan mode passes HighDynStartRatio, which comes from the
                            // obsolete HighDynMaxTime, and the debug line above leaves it out.
                            returncode = LabSoftServer.LabSoft.iHighDynPic3(this.IntegrationTime, this.HighDynStartRatio, this.HighDynFactor, this.MultiPicCount);
                        }
                        else
                        {
                            var startratio = 1;
                            var usinghighdynfactor = this.HighDynFactor;
                            // Without autoscan the ratio is 1, so the series starts at the current
                            // IntegrationTime itself.
                            var usingstarttime = this.IntegrationTime / startratio;

                            log.Debug($"LabSoftServer.LabSoft.iHighDynPic3({usingstarttime}, {startratio}, {usinghighdynfactor}, {this.MultiPicCount});");
                            returncode = LabSoftServer.LabSoft.iHighDynPic3(usingstarttime, startratio, usinghighdynfactor, this.MultiPicCount);
                        }
                        break;
                    case CaptureTypes.ColorMultiPic:
                        log.Debug($"LabSoftServer.LabSoft.iColorCaptureMultiPic(ref {GetArrayString(this.ExposureTimes)}, {this.MultiPicCount});");
                        returncode = LabSoftServer.LabSoft.iColorCaptureMultiPic(ref downcast, this.MultiPicCount);
                        break;
                    case CaptureTypes.ColorHighDyn:
                        if (AutoScan)
                        {
                            log.Debug($"LabSoftServer.LabSoft.iColorCaptureHighDyn(ref {GetArrayString(this.ExposureTimes)}, {this.HighDynStartRatio}, {this.HighDynFactor}, {this.MultiPicCount});");
                            returncode = LabSoftServer.LabSoft.iColorCaptureHighDyn(ref downcast, this.HighDynStartRatio, this.HighDynFactor, this.MultiPicCount);
                        }
                        else
                        {
                            log.Debug($"LabSoftServer.LabSoft.iColorHighDynPic2({this.IntegrationTime}, {0}, {this.HighDynFactor}, {this.MultiPicCount});");
                            // Without autoscan this call gets the single IntegrationTime and 0 as
                            // its second argument, not the per-filter ExposureTimes.
                            returncode = LabSoftServer.LabSoft.iColorHighDynPic2(this.IntegrationTime, 0, this.HighDynFactor, this.MultiPicCount);
                        }
                        break;
                    default:
                        break;
                }
                diagnosticalSW.Stop();
                var temp2 = DateTime.Now;
                var capturedtimespan = temp2.Subtract(temp1);
                log.Info("Capture duration " + diagnosticalSW.Elapsed.TotalSeconds.ToString("f1") + "s, estimate " + estimate.ToString("f1") + "s");
                // Stored even when the capture fails. CaptureAsync therefore also checks
                // lastCaptureResult.
                lastCaptureTimestamp = temp2;

                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    result = false;
                }
                else
                {
                    // LastCaptureType has to be set before GetLastCaptureInfo, which reads it to
                    // decide between color and luminance values.
                    this.LastCaptureType = this.CaptureType;
                    this.ImageTaken = true;
                    if (AutoGetLastCaptureInfo)
                    {
                        var temp = GetLastCaptureInfo();
                        if (temp.HasValue)
                        {
                            this.LastCaptureInfo = temp.Value;

                            log.Info($"Recording level @ {(100 * RecordingLevel)}%");
                            if (RecordingLevel > maxrecordinglevel)
                            {
                                log.Warn($"Recording level @ {(100 * RecordingLevel)}%");
                            }
                        }
                    }
                    log.Debug($"AutoGetLastLuminanceImage={AutoGetLastLuminanceImage}");
                    if (AutoGetLastLuminanceImage)
                    {
                        // Both fetchers choose image -1 for color capture types and -2 otherwise,
                        // so the choice really follows the capture info's type.
                        if (this.LastCaptureColor)
                        {
                            this.LuminanceImage = this.GetColorImage(this.LastCaptureInfo, temp1, temp2); // LabSoft will always give the color 4 (Color-Multipic) image, so I think its a good idea to do this right here, immediately after aquisition
                        }
                        else
                        {
                            this.LuminanceImage = this.GetLuminanceImage(this.LastCaptureInfo, temp1, temp2);
                        }
                    }

                    result = true;
                    // Raised after LuminanceImage is replaced, so handlers such as AsyncOnNewImage
                    // see the new image.
                    if (OnNewImage != null)
                    {
                        OnNewImage(this, new GenericEventArgs<CaptureInfo?>(LastCaptureInfo));
                    }
                }
            }
            Capturing = false;

            if (result == true)
            {
                log.Info("Capturing ended successfully");
            }
            else
            {
                log.Info("Capturing ended without success");
            }

            // Volatile because CaptureAsync reads it on another thread after the capture task
            // ends.
            lastCaptureResult = result;
            return result;
        }

        /// <summary>
        /// Formats with the current culture. For example, 0.01 and 0.02 give "(0.01,0.02)" where
        /// the decimal separator is a dot.
        /// </summary>
        private string GetArrayString(double[] doublearray)
        {
            string result = "(";
            for (int i = 0; i < doublearray.Length; i++)
            {
                result += doublearray[i].ToString();
                if (i < doublearray.Length - 1)
                {
                    result += ",";
                }
            }
            result += ")";
            return result;
        }

        /// <summary>
        /// asynccall limits AsyncOnNewImage to captures started by CaptureAsync, and asyncMRE
        /// carries the new-image signal from it back to CaptureAsync.
        /// </summary>
        private volatile bool asynccall = false;
        System.Threading.ManualResetEvent asyncMRE = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Returns a clone of the new image, or null when the capture fails, does not finish within
        /// 5 minutes, or raises no new-image event. Exceptions are logged and also give null.
        /// </summary>
        public async Task<LuminanceImage> CaptureAsync()
        {
            // Task.Delay(0) is already complete, so the method goes on synchronously until the
            // first real wait.
            await Task.Delay(0);
            LuminanceImage result = null;

            // store current values
            var oldAutoGetLastLuminanceImage = AutoGetLastLuminanceImage;
            var oldAutoGetLastCaptureInfo = AutoGetLastCaptureInfo;

            // modify values for this call
            asynccall = true;
            // Forced on so that Capture fetches the info and the image this method returns. The
            // old values are restored in finally.
            AutoGetLastLuminanceImage = true;
            AutoGetLastCaptureInfo = true;
            this.OnNewImage += AsyncOnNewImage;
            try
            {
                DateTime starttimestamp = DateTime.Now;
                // Reset before the capture starts, so a signal left from an earlier call cannot
                // count.
                asyncMRE.Reset();

                log.Debug($"Starting capture");
                var taskWork = Task.Run(() => this.Capture());

                // The wait ends when the capture ends, successful or not, or after 300000 ms
                // (5 minutes). Without a new image, waitres is false and null is returned.
                await Task.WhenAny(taskWork, Task.Delay(300000)); //max capturetime should be 5 minutes
                // Checks the signal without blocking. If the timeout won, the capture task keeps
                // running in the background.
                bool waitres = asyncMRE.WaitOne(0);

                await Task.Delay(100); //wait until LabSoft calms down a bit

                var test1 = waitres;
                var test2 = lastCaptureTimestamp < starttimestamp;
                var test3 = lastCaptureResult;

                // All three must hold: a capture stamped after the start, the new-image signal,
                // and a successful result.
                if (lastCaptureTimestamp > starttimestamp && waitres && lastCaptureResult == true)
                {
                    // Cloned so that later captures, which replace LuminanceImage, do not change
                    // the returned image.
                    result = this.LuminanceImage.Clone();
                }
                else
                {
                    log.Warn($"Result= null! lastCaptureTimestamp={lastCaptureTimestamp}, lastCaptureResult={lastCaptureResult}");
                    result = null;
                }
            }
            catch (Exception ex)
            {
                LabSoftCamera.log.Error(ex.Message, ex);
            }
            finally
            {
                // Runs on every path, so the handler and the auto-fetch flags never stay changed
                // after this call.
                this.OnNewImage -= AsyncOnNewImage;
                asynccall = false;

                // Restore Settings
                AutoGetLastLuminanceImage = oldAutoGetLastLuminanceImage;
                AutoGetLastCaptureInfo = oldAutoGetLastCaptureInfo;
            }


            return result;
        }

        /// <summary>
        /// Signals only during a CaptureAsync call, after a 10 ms pause. The event args are not
        /// read, so Grab's null args are harmless here.
        /// </summary>
        private void AsyncOnNewImage(object sender, GenericEventArgs<CaptureInfo?> e)
        {
            log.Debug($"AsyncOnNewImage: asynccall={asynccall}");
            if (asynccall)
            {
                System.Threading.Thread.Sleep(10);
                asyncMRE.Set();
            }
        }

        /// <summary>
        /// The integration time is pushed to the camera before the capture, and AutoScan keeps
        /// whatever state it had.
        /// </summary>
        public bool CaptureSinglePic(double integrationtime)
        {
            this.IntegrationTime = integrationtime;
            this.MultiPicCount = 1;
            this.CaptureType = CaptureTypes.SinglePic;
            return Capture();
        }

        /// <summary>
        /// A time of 0 or less switches autoscan on and a positive time switches it off. The time
        /// itself is still pushed first, even when it is not positive.
        /// </summary>
        public async Task<LuminanceImage> CaptureSinglePicAsync(double integrationtime)
        {
            this.IntegrationTime = integrationtime;
            if (integrationtime <= 0)
            {
                AutoScan = true;
            }
            else
            {
                AutoScan = false;
            }
            this.MultiPicCount = 1;
            this.CaptureType = CaptureTypes.SinglePic;
            return await this.CaptureAsync();
        }

        public bool CaptureMultiPic(double integrationtime, int piccount)
        {
            this.IntegrationTime = integrationtime;
            this.MultiPicCount = piccount;
            this.CaptureType = CaptureTypes.MultiPic;
            return Capture();
        }

        /// <summary>
        /// Leaves AutoScan as it is, so with autoscan on the given time is replaced before the
        /// capture.
        /// </summary>
        public async Task<LuminanceImage> CaptureMultiPicAsync(double integrationtime, int piccount)
        {
            this.IntegrationTime = integrationtime;
            this.MultiPicCount = piccount;
            this.CaptureType = CaptureTypes.MultiPic;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// Every color slot gets the same time, ColorFilterCount copies. IntegrationTime is also
        /// pushed to the camera.
        /// </summary>
        public async Task<LuminanceImage> CaptureColorMultiPicAsync(double integrationtime, int piccount)
        {
            this.IntegrationTime = integrationtime;
            double[] integrationtimes = new double[ColorFilterCount];
            for (int i = 0; i < integrationtimes.Length; i++)
            {
                integrationtimes[i] = integrationtime;
            }
            this.ExposureTimes = integrationtimes;
            this.MultiPicCount = piccount;
            this.CaptureType = CaptureTypes.ColorMultiPic;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// The factor goes through the range check, so a value outside [1.1, 5] is ignored and the
        /// previous factor is used.
        /// </summary>
        public bool CaptureHighDyn(double startintegrationtime, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.IntegrationTime = startintegrationtime;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.HighDyn;
            return Capture();
        }

        /// <summary>
        /// These autoscan helpers store the start ratio but do not switch AutoScan on. The ratio
        /// reaches the server only when AutoScan is already true.
        /// </summary>
        public bool CaptureHighDynAutoscan(double highdynstartratio = 10, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.HighDynStartRatio = highdynstartratio;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.HighDyn;
            return Capture();
        }

        /// <summary>
        /// Same settings as CaptureHighDyn, then run through CaptureAsync with its timeout and
        /// image handshake.
        /// </summary>
        public async Task<LuminanceImage> CaptureHighDynAsync(double startintegrationtime, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.IntegrationTime = startintegrationtime;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.HighDyn;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// Sets the ratio before the factor. Like the synchronous version, it relies on AutoScan
        /// already being on.
        /// </summary>
        public async Task<LuminanceImage> CaptureHighDynAutoscanAsync(double highdynstartratio = 10, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynStartRatio = highdynstartratio;
            this.HighDynFactor = highdynfactor;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.HighDyn;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// The start time goes to IntegrationTime. Without autoscan, Capture uses it as the single
        /// start time for all color filters.
        /// </summary>
        public bool CaptureColorHighDyn(double startintegrationtime, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.IntegrationTime = startintegrationtime;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.ColorHighDyn;
            return Capture();
        }

        /// <summary>
        /// Stores the ratio for the autoscan color call. AutoScan must already be on for it to be
        /// used.
        /// </summary>
        public bool CaptureColorHighDynAutoscan(double highdynstartratio = 10, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.HighDynStartRatio = highdynstartratio;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.ColorHighDyn;
            return Capture();
        }

        /// <summary>
        /// Same settings as CaptureColorHighDyn, but captured through CaptureAsync.
        /// </summary>
        public async Task<LuminanceImage> CaptureColorHighDynAsync(double startintegrationtime, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.IntegrationTime = startintegrationtime;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.ColorHighDyn;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// Autoscan color variant through CaptureAsync, with the same need for AutoScan to be on.
        /// </summary>
        public async Task<LuminanceImage> CaptureColorHighDynAutoscanAsync(double highdynstartratio = 10, double highdynfactor = 3, int multipiccount = 1)
        {
            this.HighDynFactor = highdynfactor;
            this.HighDynStartRatio = highdynstartratio;
            this.MultiPicCount = multipiccount;
            this.CaptureType = CaptureTypes.ColorHighDyn;
            return await this.CaptureAsync();
        }

        /// <summary>
        /// Saves the last stored image together with the last capture info. Any exception,
        /// including the one thrown when no image is stored yet, is logged and returns false.
        /// </summary>
        public bool SaveLastImageAsPF(string filename)
        {
            bool success = false;
            try
            {
                success = this.LuminanceImage.SaveAsPF(this.LastCaptureInfo, filename);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Five equal times, one per slot counted by ColorFilterCount.
        /// </summary>
        private static readonly double[] defaultexposureTimes = new double[] { 0.01, 0.01, 0.01, 0.01, 0.01 };

        #region set- and getfunctions for device-setup

        private void SetSmearImageCount(int smearImageCount)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetSmear(smearImageCount));
            }
        }

        /// <summary>
        /// Returns -1 while disconnected or when the server does not write the value, and
        /// SmearImageCount reads -1 as unknown.
        /// </summary>
        private int GetSmearImageCount()
        {
            int result = -1;
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iGetSmear(ref result));
            }
            return result;
        }

        private void SetModulationFrequency(double frequency)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetModulationFrequency(frequency));
            }
        }

        private double GetModulationFrequency()
        {
            double result = -1;
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iGetModulationFrequency(ref result));
            }
            return result;
        }

        private void SetAutoScan(bool autoscan)
        {
            if (IsConnected)
            {
                int onoff = 0;
                if (autoscan)
                {
                    onoff = 1;
                }
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetAutoscan(onoff));
            }
        }

        /// <summary>
        /// Returns null only on a server error. While disconnected it returns false, which the
        /// AutoScan getter caches.
        /// </summary>
        private bool? GetAutoScan()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetAutoscan(ref onoff)))
                {
                    return null;
                }

                if (onoff == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetMaxCameraTime(double time)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetMaxCameraTime(time));
            }
        }

        /// <summary>
        /// Returns -1 while disconnected, and the MaxIntegrationTime getter caches that.
        /// </summary>
        private double GetMaxCameraTime()
        {
            double result = -1;
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iGetMaxCameraTime(ref result));
            }
            return result;
        }

        private void SetScatterCorrection(bool scattercorrection)
        {
            if (IsConnected)
            {
                int onoff = 0;
                if (scattercorrection)
                {
                    onoff = 1;
                }
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetScatteredLight(onoff));
            }
        }

        /// <summary>
        /// Null only on a server error. False while disconnected is cached by the property.
        /// </summary>
        private bool? GetScatterCorrection()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetScatteredLight(ref onoff)))
                {
                    return null;
                }

                if (onoff == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetTrigger(bool trigger)
        {
            if (IsConnected)
            {
                int onoff = 0;
                if (trigger)
                {
                    onoff = 1;
                }
                // The current TriggerTimeout is sent along, and it is read from the camera first
                // if it is not cached.
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetTriggerMode(onoff, this.TriggerTimeout));
            }
        }

        /// <summary>
        /// Also stores the timeout in _triggerTimeout, which TriggerTimeout relies on. Null on a
        /// server error, and false while disconnected.
        /// </summary>
        private bool? GetTrigger()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;
                double timeout = 0;
                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetTriggerMode(ref onoff, ref timeout)))
                {
                    return null;
                }
                this._triggerTimeout = timeout;

                if (onoff == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetSuppressProgressDialog(bool suppressProgressDialog)
        {
            if (IsConnected)
            {
                int onoff = 0;
                if (suppressProgressDialog)
                {
                    onoff = 1;
                }
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetSuppressProgressDialog(onoff));
            }
        }

        /// <summary>
        /// Null only on a server error. 0 maps to false and any other value to true.
        /// </summary>
        private bool? GetSuppressProgressDialog()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetSuppressProgressDialog(ref onoff)))
                {
                    return null;
                }

                if (onoff == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetSuppressOverflow(bool suppressOverflow)
        {
            if (IsConnected)
            {
                int onoff = 0;
                if (suppressOverflow)
                {
                    onoff = 1;
                }
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetSuppressOverflow(onoff));
            }
        }

        /// <summary>
        /// Null only on a server error. 0 maps to false and any other value to true.
        /// </summary>
        private bool? GetSuppressOverflow()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetSuppressOverflow(ref onoff)))
                {
                    return null;
                }

                if (onoff == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetDarkening(bool darkening)
        {
            if (IsConnected)
            {
                // The code sends 1 for darkening on and 2 for off, while the monitor flag uses 1
                // and 0.
                int darkenOnOff = 2;
                if (darkening)
                {
                    darkenOnOff = 1;
                }
                int monitoronoff = 0;
                // MonitorSwitchOff and DarkeningTimeout may each call GetDarkening here when their
                // caches are empty.
                if (MonitorSwitchOff)
                {
                    monitoronoff = 1;
                }
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetDarkening(darkenOnOff, monitoronoff, this.DarkeningTimeout));
            }
        }

        private bool? GetDarkening()
        {
            bool result = false;
            if (IsConnected)
            {
                int onoff = 0;
                int monitoronoff = 0;
                double timeout = 0;

                if (!LabSoftServer.CheckPossibleError(LabsoftServer.iGetDarkening(ref onoff, ref monitoronoff, ref timeout)))
                {
                    return null;
                }

                // Only 2 reads as off, and every other value reads as darkening on. The same call
                // also refreshes the monitor flag and the timeout caches.
                if (onoff == 2)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }

                if (monitoronoff > 0)
                {
                    this._monitorSwitchOff = true;
                }
                else
                {
                    this._monitorSwitchOff = false;
                }
                this._darkeningTimeout = timeout;
            }
            return result;
        }

        /// <summary>
        /// True when the server reports success for the lens initialization.
        /// </summary>
        public bool InitLens()
        {
            if (!LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iLensInit()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns "" on a server error, and LensID then tries again on the next read.
        /// </summary>
        public string GetLensID()
        {
            string lensId = "";
            if (!LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetLensID(ref lensId)))
            {
                return "";
            }
            return lensId;
        }

        /// <summary>
        /// Null while disconnected, before any image is taken, or when the basic info call fails.
        /// Otherwise it merges the per-region capture parameters with the basic info call.
        /// </summary>
        public CaptureInfo? GetLastCaptureInfo()
        {
            CaptureInfo? result = null;
            if (IsConnected && ImageTaken)
            {
                int success = 0;
                int facTimeScan = 0;
                string greyFilter = "";
                string colorFilter = "";
                int multiPicCount = 0;
                double maxIntegrationTime = 0;
                double minIntegrationTime = 0;
                double overdrivePercentage = 0;
                double maxLoad = 0;
                double captureTime = 0;
                int smeared = 0;
                double reserved = 0;

                if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iCaptureGetLastInfo(ref success,
                                                                                                ref facTimeScan,
                                                                                                ref greyFilter,
                                                                                                ref colorFilter,
                                                                                                ref multiPicCount,
                                                                                                ref maxIntegrationTime,
                                                                                                ref minIntegrationTime,
                                                                                                ref overdrivePercentage,
                                                                                                ref maxLoad,
                                                                                                ref captureTime,
                                                                                                ref smeared,
                                                                                                ref reserved)))
                {
                    var color = false;
                    // The enum name decides the region index, so ColorMultiPic and ColorHighDyn
                    // ask for the color values.
                    if (this.LastCaptureType.ToString().ToLower().Contains("color"))
                    {
                        color = true;
                    }

                    CaptureInfo? capture = null;
                    int imageindex = -1;
                    System.Array namearray = new string[] { };
                    System.Array valuearray = new string[] { };
                    int regionindex = -2; // -2 gives luminance value, -1 gives the values of the 4 color filters
                    if (color)
                    {
                        regionindex = -1;
                    }

                    if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetImageCaptureParameter(regionindex, ref imageindex, ref namearray, ref valuearray)))
                    {
                        capture = CaptureInfo.Parse(namearray as string[], valuearray as string[]);
                    }

                    // Integration times are rounded to 7 decimals only in this branch. For
                    // example, 0.123456789 gives 0.1234568.
                    if (capture.HasValue)
                    {
                        CaptureInfo captureInner = capture.Value;
                        captureInner.Success = success == 1;
                        captureInner.CaptureType = this.LastCaptureType;
                        captureInner.GreyFilter = greyFilter;
                        captureInner.ColorFilter = colorFilter;
                        captureInner.MultiPicCount = multiPicCount;
                        captureInner.MaxIntegrationTime = Math.Round(maxIntegrationTime,7);
                        captureInner.MinIntegrationTime = Math.Round(minIntegrationTime,7);
                        captureInner.OverdrivePercentage = overdrivePercentage;
                        captureInner.MaxLoad = maxLoad;
                        captureInner.CaptureTime = captureTime.FromOADatePrecise();
                        captureInner.SmearImageCount = smeared;
                        result = captureInner;
                    }
                    else
                    {
                        // Used when the capture parameters could not be parsed. Only the basic
                        // info is filled, and the times are not rounded.
                        result = new CaptureInfo()
                        {
                            Success = success == 1,
                            CaptureType = this.LastCaptureType,
                            GreyFilter = greyFilter,
                            ColorFilter = colorFilter,
                            MultiPicCount = multiPicCount,
                            MaxIntegrationTime = maxIntegrationTime,
                            MinIntegrationTime = minIntegrationTime,
                            OverdrivePercentage = overdrivePercentage,
                            MaxLoad = maxLoad,
                            CaptureTime = captureTime.FromOADatePrecise(),
                            SmearImageCount = smeared
                        };
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Builds a LuminanceImage and its LabSoftImage metadata from a server image index.
        /// Negative indices re-read the capture parameters for that region. All exceptions are
        /// logged and give null.
        /// </summary>
        private LuminanceImage InternalGetImage(int imageindex, CaptureInfo? captureInfo, DateTime capturestart, DateTime captureend)
        {
            LuminanceImage result = null;

            log.Debug("GetLuminanceImage");
            // For a negative index the last capture info is the fallback, and it is replaced when
            // the server's parameters parse.
            if (imageindex < 0)
            {
                captureInfo = this.LastCaptureInfo;

                int imageindexout = -1;
                System.Array namearray = new string[] { };
                System.Array valuearray = new string[] { };

                try
                {
                    if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetImageCaptureParameter(imageindex, ref imageindexout, ref namearray, ref valuearray)))
                    {
                        captureInfo = CaptureInfo.Parse(namearray as string[], valuearray as string[]);
                    }
                }
                catch (Exception)
                {

                }
            }
            try
            {
                if (captureInfo.HasValue)
                {
                    LabSoftImage builder_s = null;
                    builder_s = new LabSoftImage(imageindex);
                    var getcapparam = builder_s.GetImageCaptureParameter(imageindex);

                    builder_s.Success = this.LastCaptureInfo.Success;

                    builder_s.SelectedFocusFactor = SelectedFocusFactor;
                    var greyfilter = this.LastCaptureInfo.GreyFilter;
                    var coursegreyfilter = -1;
                    log.Debug($"DensityFilterCount={DensityFilters.Count}");
                    // The last density filter whose name matches the capture's grey filter wins.
                    // With no match the index is -1.
                    if (DensityFilters.Count > 0)
                    {
                        //only true if the camera supports greyfilters
                        for (int i = 0; i < DensityFilters.Count; i++)
                        {
                            if (DensityFilters[i].Name == greyfilter)
                            {
                                coursegreyfilter = i;
                            }
                        }
                    }
                    builder_s.GreyFilter = coursegreyfilter;

                    if (ColorFilters.Count > 0)
                    {
                        log.Debug($"ColorFiltersCount={ColorFilters.Count}");
                        builder_s.ColorFilter = ColorFilters[this.CurrentColorFilterPosition].Name;
                        builder_s.ColorFilter = this.LastCaptureInfo.ColorFilter;
                    }
                    builder_s.PicCount = LastCaptureInfo.MultiPicCount;
                    builder_s.MaxIntTime = LastCaptureInfo.MaxIntegrationTime;
                    builder_s.MinIntTime = LastCaptureInfo.MinIntegrationTime;
                    builder_s.FacTime = this.HighDynFactor;
                    builder_s.SmearCorrection = this.SmearImageCount>0;
                    // Where a field is assigned twice, the later value stays. Smear comes from the
                    // capture info, and the capture time from captureend.
                    builder_s.SmearCorrection = LastCaptureInfo.SmearImageCount > 0;
                    builder_s.MaxLoad = LastCaptureInfo.MaxLoad;
                    builder_s.CaptureTime = LastCaptureInfo.CaptureTime.ToOADatePrecise();
                    builder_s.CaptureTime = captureend.ToOADatePrecise();
                    builder_s.Autoscan = this.AutoScan;
                    int axes = -1;
                    int process = -1;
                    double dx = 0, dy = 0, x0 = 0, y0 = 0;
                    LabSoftServer.LabSoft.iCoordSystemGetCartesian(imageindex, ref axes, ref dx, ref x0, ref dy, ref y0);
                    // Only a cartesian system fills the mapping. For a polar one the values are
                    // read but not stored, so x0 and dx stay 0 and the bounds below become 0.
                    if (axes == 1)
                    {
                        builder_s.A11 = dx;
                        builder_s.A13 = x0;
                        builder_s.A22 = dy;
                        builder_s.A23 = y0;
                    }
                    else
                    {
                        double rt = 0, cr = 0, r0 = 0, tt = 0, t0 = 0;
                        LabSoftServer.LabSoft.iCoordSystemGetPolar(imageindex, ref process, ref rt, ref cr, ref r0, ref tt, ref t0);
                    }

                    var namex = "";
                    var valuex = "";
                    var namey = "";
                    var valuey = "";
                    var values = "";
                    // Compared with 0 directly, so any other return code leaves the axis names and
                    // units unset.
                    if (LabsoftServer.iCoordSystemGetValueUnit(imageindex, ref namex, ref valuex, ref namey, ref valuey, ref values) == 0)
                    {
                        builder_s.NameX = namex;
                        builder_s.UnitX = valuex;
                        builder_s.NameY = namey;
                        builder_s.UnitY = valuey;
                        builder_s.UnitA = values;
                    }

                    // Three-channel images get fixed R, G, B labels.
                    if (builder_s.Dimensions == 3)
                    {
                        builder_s.NameKS = "RGB (default)";
                        builder_s.Value0 = "R";
                        builder_s.Value1 = "G";
                        builder_s.Value2 = "B";
                    }
                    builder_s.Camera = CameraName;
                    builder_s.Lens = LensName;
                    builder_s.Algorithm = (int)CaptureType;
                    builder_s.CCFfactor = 1;
                    builder_s.ColorFilter = "";
                    // The color-filter text ends up "" without a wheel, and the current wheel
                    // filter's name with one. Color captures use the first four filter names
                    // joined with spaces.
                    if (ColorFilterWheelAvailable)
                    {
                        var colorfilter = ColorFilters[this.CurrentColorFilterPosition];
                        builder_s.ColorFilter = colorfilter.Name;
                        if (CaptureType == CaptureTypes.ColorMultiPic || CaptureType == CaptureTypes.ColorHighDyn)
                        {
                            builder_s.ColorFilter = "";
                            for (int c = 0; c < 4; c++)
                            {
                                builder_s.ColorFilter += ColorFilters[c].Name;
                                if (c < ColorFilterCount - 1)
                                {
                                    builder_s.ColorFilter += " ";
                                }
                            }
                        }
                    }
                    builder_s.PicCount = this.CurrentPictureCount;
                    builder_s.FacTime = this.HighDynFactor;
                    builder_s.Aperture = 1;
                    // The program version is this assembly's name and major.minor.build, for
                    // example "Name v1.2.3".
                    Assembly a = Assembly.GetAssembly(this.GetType());
                    Version v = a.GetName().Version;
                    builder_s.ProgramVersion = a.GetName().Name + string.Format(" v{0}.{1}.{2}", v.Major, v.Minor, v.Build);

                    var throwawayvalues = builder_s.Values;

                    // Pixel centres are turned into world bounds, rounded to 5 decimals. For
                    // example, x0 -10, dx 0.5 and a width of 41 give left -10 and right 10.
                    double left = Math.Round(x0, 5);
                    double right = Math.Round((x0 + (builder_s.Width - 1) * dx), 5);
                    double top = Math.Round(y0, 5);
                    double bottom = Math.Round((y0 + (builder_s.Height - 1) * dy), 5);

                    result = new LuminanceImage(builder_s.Values, builder_s.Min, builder_s.Max, left, right, top, bottom);
                    this.LabSoftImage = builder_s;
                }
                else
                {
                    LabSoftImage builder_s = null;
                    builder_s = new LabSoftImage(-3);
                    // Without capture info, image -3 is read and cut to its first and last columns
                    // and lines, with no metadata.
                    result = new LuminanceImage(Arrays.GetSubArray(builder_s.Values, builder_s.FirstColumn, builder_s.LastColumn, builder_s.FirstLine, builder_s.LastLine, 0, 1, false));
                    builder_s = null;
                }


            }
            catch (Exception ex)
            {
                var message = ex.Message;
                log.Error(message, ex);
            }
            // Forces a collection after each image build.
            GC.Collect();
            return result;
        }


        /// <summary>
        /// Color capture types read image -1 and all others -2, the same rule GetColorImage uses.
        /// </summary>
        public LuminanceImage GetLuminanceImage(CaptureInfo? captureInfo, DateTime capturestart, DateTime captureend)
        {
            var type = 0;
            if (captureInfo.Value.CaptureType == CaptureTypes.ColorMultiPic || captureInfo.Value.CaptureType == CaptureTypes.ColorHighDyn)
            {
                type = -1;
            }
            else
            {
                type = -2;
            }
            return InternalGetImage(type, captureInfo, capturestart, captureend);
        }

        /// <summary>
        /// Same index rule as GetLuminanceImage. The two give the same result for the same capture
        /// info.
        /// </summary>
        public LuminanceImage GetColorImage(CaptureInfo? captureInfo, DateTime capturestart, DateTime captureend)
        {
            var type = 0;
            if (captureInfo.Value.CaptureType == CaptureTypes.ColorMultiPic || captureInfo.Value.CaptureType == CaptureTypes.ColorHighDyn)
            {
                type = -1;
            }
            else
            {
                type = -2;
            }
            return InternalGetImage(type, captureInfo, capturestart, captureend);
        }

        /// <summary>
        /// Runs the single LID conversion that matches the unit and color flag and returns its
        /// image. Every open server image is deleted first, and the result is read from a fixed
        /// index.
        /// </summary>
        private LuminanceImage InternalConvertAndGetLIDLuminanceImage(LIDResultUnit unit, bool color)
        {
            int parameterIndex = 0;
            // More than one match makes SingleOrDefault throw, and this line sits outside the try.
            // No match gives the default entry.
            var parameterentry = this.LIDParameters.Values.ToArray().Where(t => t.Unit == unit).Where(t => t.Color == color).SingleOrDefault();

            // The default entry equals Empty, so a missing conversion returns null here.
            if (parameterentry== LIDParameterEntry.Empty)
            {
                log.Warn("no matching LIDParameterEntry found!");
                return null;
            }

            parameterIndex = parameterentry.Index;

            LuminanceImage result = null;
            try
            {

                int imagecount = 0; // the lid-conversion has to create a new image, so first, we save the number of current images to find the new one afterwards
                int newimageindex = 0;

                if (string.IsNullOrEmpty(LIDFile) || !File.Exists(LIDFile))
                {
                    return result;
                }
                int returncode = LabsoftServer.iGetNumberImages(ref imagecount);
                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    return result;
                }


                // Deletes index 0 repeatedly, because the remaining images move down after each
                // delete.
                for (int i = 0; i < imagecount; i++)
                {
                    LabsoftServer.iImageDelete(0);
                }
                if (!OpenLIDDialog())
                {
                    return result;
                }
                var parameterCount = this.LIDParameters.Count;


                // The result index is fixed at 0 for luminance and 1 for color instead of being
                // counted from the images.
                newimageindex =  color == false ? 0 : 1; // the LID-image index is 0 for luminance and 1 for color

                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    return result;
                }
                returncode = LabsoftServer.iLIDexecute(parameterIndex);
                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    return result;
                }

                if (!CloseLIDDialog())
                {
                    return result;
                }
                returncode = LabsoftServer.iGetNumberImages(ref imagecount); // should be one image
                if (!LabSoftServer.CheckPossibleError(returncode))
                {
                    return result;
                }

                if (imagecount < 1)
                {
                    return result;
                }

                // The last capture's time is used as both start and end time for the converted
                // image.
                result = InternalGetImage(newimageindex, new CaptureInfo?(this.LastCaptureInfo), this.LastCaptureInfo.CaptureTime, this.LastCaptureInfo.CaptureTime);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message + Environment.NewLine + ex.StackTrace, ex);
            }
            return result;
        }

        /// <summary>
        /// Luminance variant: the conversion whose unit matches and whose color flag is false.
        /// </summary>
        public LuminanceImage ConvertAndGetLIDLuminanceImage(LIDResultUnit unit)
        {
            return InternalConvertAndGetLIDLuminanceImage(unit, false);
        }
        /// <summary>
        /// Color variant: the conversion whose unit matches and whose name contains "xy".
        /// </summary>
        public LuminanceImage ConvertAndGetLIDColorImage(LIDResultUnit unit)
        {
            return InternalConvertAndGetLIDLuminanceImage(unit, true);
        }

        /// <summary>
        /// Does nothing while disconnected.
        /// </summary>
        public void LoadCaptureParameterSet(string parametersetname)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iLoadCaptureParameterSet(parametersetname));
            }
        }

        /// <summary>
        /// Returns only the unit text, or "" while disconnected.
        /// </summary>
        private string GetConvertingUnits()
        {
            if (IsConnected)
            {
                var name = "";
                var unit = "";
                double factor = 0;
                LabSoftServer.CheckPossibleError(LabsoftServer.iGetConvertingUnits(ref name, ref unit, ref factor));
                return unit;
            }
            return "";
        }

        private void SetConvertingUnits(string name, string unit, double factor)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetConvertingUnits(name, unit, factor));
            }
        }

        /// <summary>
        /// Returns 0 while disconnected.
        /// </summary>
        private double GetRecalibrationFactor()
        {
            double result = 0;
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iGetRecalibrationFactor(ref result));
            }
            return result;
        }

        private void SetRecalibrationFactor(double factor)
        {
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetRecalibrationFactor(factor));
            }
        }

        /// <summary>
        /// Also stores the camera's selected focus-factor index as a side effect. Returns null when
        /// disconnected, on error, or for an empty list, so FocusFactors tries again on the next
        /// read.
        /// </summary>
        private List<FocusFactor> GetFocusFactors()
        {
            log.Debug($"GetFocusFactors");
            List<string> factors = new List<string>();
            if (IsConnected)
            {
                System.Array list = new string[0];
                int factorindex = 0;
                if (LabSoftServer.CheckPossibleError(LabsoftServer.iGetFocusFactorList(ref list, ref factorindex)))
                {
                    log.Debug($"iGetFocusFactorList returned a list of length {list.Length}");
                    this._focusFactorIndex = factorindex;
                    factors = (from entries in list.OfType<string>() select entries).ToList();
                }
                else
                {
                    log.Error($"Error in iGetFocusFactorList");
                }
            }

            if (factors==null || factors.Count == 0)
            {
                log.Warn("factors==null || factors.Count == 0, returning null");
                return null;
            }
            List<FocusFactor> result = new List<FocusFactor>();
            for (int i = 0; i < factors.Count; i++)
            {
                result.Add(new FocusFactor(factors[i]));
            }
            return result;
        }

        /// <summary>
        /// The local index changes only when the server accepts the new index.
        /// </summary>
        private void SetFocusFactor(int factorindex)
        {
            if (IsConnected && LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSetFocusFactor(factorindex)))
            {
                this._focusFactorIndex = factorindex;
            }
        }

        /// <summary>
        /// Stays -1, which means false, while disconnected or when the server writes no value.
        /// </summary>
        private bool GetIHaveControllableLens()
        {
            int result = -1;
            if (IsConnected)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iHaveControllableLens(ref result));
            }
            return result == 1;
        }

        private bool? _canSetAperture;
        public bool CanSetAperture
        {
            get
            {
                // An aperture of 0 means it cannot be set. GetAperture also returns 0 while
                // disconnected, so reading this too early caches false for good.
                if (!_canSetAperture.HasValue)
                {
                    if (GetAperture() == 0)
                    {
                        _canSetAperture = false;
                    }
                    else
                    {
                        _canSetAperture = true;
                    }
                }
                return _canSetAperture.HasValue && _canSetAperture.Value;
            }
            private set
            {
                _canSetAperture = value;
            }
        }

        /// <summary>
        /// Zeros while disconnected or without a controllable lens.
        /// </summary>
        private int[] GetMinMaxAperture()
        {
            int[] result = new int[2];

            if (IsConnected && HasControllableLens)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetMinMaxAperture(ref result[0], ref result[1]));
            }
            return result;
        }

        /// <summary>
        /// 0 while disconnected or without a controllable lens, and CanSetAperture treats 0 as not
        /// settable.
        /// </summary>
        private int GetAperture()
        {
            int result = 0;
            if (IsConnected && HasControllableLens)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetAperture(ref result));
            }
            return result;
        }

        private bool SetAperture(int aperture)
        {
            if (!CanSetAperture)
            {
                return false;
            }

            bool result = false;
            if (IsConnected && HasControllableLens)
            {
                result = LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSetAperture(aperture));
                if (!result)
                {
                    // One failure turns off settability for the life of this object.
                    CanSetAperture = false;
                }
            }

            return result;
        }

        /// <summary>
        /// False while disconnected, without a controllable lens, or on a server error.
        /// </summary>
        private bool SetFocusPosition(double focus)
        {
            if (IsConnected && HasControllableLens)
            {
                if (!LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSetFocus(focus)))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 0 while disconnected or without a controllable lens.
        /// </summary>
        private double GetFocusPosition()
        {
            double result = 0;
            if (IsConnected && HasControllableLens)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetFocus(ref result));
            }

            return result;
        }

        public enum AutoFocusScanTypes
        {
            linear,
            adaptive,
            combined
        }
        /// <summary>
        /// Linear maps to zoom 1, steps 0; adaptive to zoom 0, steps 1; combined to both 1. Any
        /// other value acts as adaptive. Returns (-1, -1) when skipped, and the focus cache is
        /// cleared afterwards.
        /// </summary>
        public (double check, double range) AutoFocus(AutoFocusScanTypes scantype = AutoFocusScanTypes.adaptive)
        {
            double check = -1d;
            double range = -1;
            if (IsConnected && HasControllableLens)
            {
                int zoom = 0;
                int steps = 0;
                switch (scantype)
                {
                    case AutoFocusScanTypes.linear:
                        zoom = 1;
                        steps = 0;
                        break;
                    case AutoFocusScanTypes.adaptive:
                        zoom = 0;
                        steps = 1;
                        break;
                    case AutoFocusScanTypes.combined:
                        zoom = 1;
                        steps = 1;
                        break;
                    default:
                        zoom = 0;
                        steps = 1;
                        break;
                }
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iAutoFocus(zoom, steps, ref check, ref range));
                this._focusPosition = -1;
            }
            return (check, range);
        }

        /// <summary>
        /// Returns (-1, -1) when disconnected or without a controllable lens. Otherwise the cached
        /// focus position is cleared for the next read.
        /// </summary>
        public (double check, double range) ReFocus()
        {
            double check = -1d;
            double range = -1;
            if (IsConnected && HasControllableLens)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iReFocus(ref check, ref range));
                this._focusPosition = -1;
            }
            return (check, range);
        }

        private AutoFocusParameters? GetAutoFocusParameters()
        {
            int subsampling = -1;
            int top = -1;
            int bottom = -1;
            int left = -1;
            int right = -1;

            if (IsConnected && HasControllableLens)
            {
                LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iGetFocusParameter(ref subsampling, ref top, ref bottom, ref left, ref right));
                // The reply code is not used here, so a failed call still gives parameters, all at
                // -1.
                return new AutoFocusParameters
                {
                    Subsampling = subsampling,
                    Top = top,
                    Bottom = bottom,
                    Left = left,
                    Right = right
                };
            }
            return null;
        }

        /// <summary>
        /// False while disconnected, without a controllable lens, or on a server error.
        /// </summary>
        private bool SetAutoFocusParameters(AutoFocusParameters focusparams)
        {
            bool result = false;

            if (IsConnected && HasControllableLens)
            {
                if (!LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iSetFocusParameter(focusparams.Subsampling, focusparams.Top, focusparams.Bottom, focusparams.Left, focusparams.Right)))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Each grey filter starts selected when its value is above 0. If the server's name and
        /// value counts differ, the list is empty. Each filter pushes the whole selection again
        /// when its selection changes.
        /// </summary>
        private List<DensityFilter> GetDensityFiltersList()
        {
            List<DensityFilter> result = new List<DensityFilter>();
            string[] entries = new string[] { };
            if (IsConnected)
            {
                System.Array names = new string[] { };
                System.Array values = new string[] { };
                if (LabSoftServer.CheckPossibleError(LabsoftServer.iGetGreyFilterList(ref names, ref values)))
                {
                    entries = new string[names.Length];
                    names.CopyTo(entries, 0);
                    var check = DoubleToBool(GetValues(values));
                    if (entries.Length == check.Length)
                    {
                        for (int i = 0; i < entries.Length; i++)
                        {
                            DensityFilter entry_i = new DensityFilter(entries[i], check[i]);
                            entry_i.OnSelectionChanged += DensityFilters_OnSelectionChanged;
                            result.Add(entry_i);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sends one "1" or "0" per filter in list order. For example, selections true, false, true
        /// give "1", "0", "1".
        /// </summary>
        private void SetDensityFilters()
        {
            if (IsConnected)
            {
                List<bool> bools = (from df in DensityFilters.Cast<DensityFilter>() select df.IsSelected).ToList();
                var downcast = GetValues(bools.ToArray());
                string text = "";
                for (int i = 0; i < bools.Count; i++)
                {
                    if (i == 0)
                    {
                        text += bools[i].ToString();
                    }
                    else
                    {
                        text = text + " | " + bools[i].ToString();
                    }
                }
                log.Debug("Setting densityfilters: " + text);
                LabSoftServer.CheckPossibleError(LabsoftServer.iSetGreyFilterList(ref downcast));
            }
        }

        #endregion

        private List<FocusFactor> _focusfactors;
        /// <summary>
        /// Cached after the first list that is not null, so a failed or empty read is tried again
        /// next time.
        /// </summary>
        public List<FocusFactor> FocusFactors
        {
            get
            {
                if (_focusfactors == null)
                {
                    _focusfactors = GetFocusFactors();
                }
                return _focusfactors;
            }
        }
        private int? _focusFactorIndex;

        /// <summary>
        /// Reading a missing index refetches the list, which also replaces the cached FocusFactors.
        /// It stays -1 when the camera reports none.
        /// </summary>
        public int SelectedFocusFactorIndex
        {
            get
            {
                if (!_focusFactorIndex.HasValue)
                {
                    _focusfactors = GetFocusFactors();
                }
                if (!this._focusFactorIndex.HasValue)
                {
                    return -1;
                }
                return this._focusFactorIndex.Value;
            }
            set
            {
                // Changes only the local index. The camera is switched only through the
                // SelectedFocusFactor setter.
                _focusFactorIndex = value;
            }
        }
        /// <summary>
        /// Fallback with a transmission of 1, returned when no focus factor is selected.
        /// </summary>
        public static FocusFactor FocusFactorOne = new FocusFactor("1") { Transmission = 1 };
        public FocusFactor SelectedFocusFactor
        {
            get
            {
                if (SelectedFocusFactorIndex > -1)
                {
                    return FocusFactors[SelectedFocusFactorIndex];
                }
                log.Debug($"SelectedFocusFactorIndex={SelectedFocusFactorIndex}, returning FocusFactorOne");
                return FocusFactorOne;
            }
            set
            {
                // Values not in the list are ignored. Contains and IndexOf use FocusFactor
                // equality, so the value has to match an entry from this list.
                if (FocusFactors.Contains(value))
                {
                    SetFocusFactor(FocusFactors.IndexOf(value));
                }
            }
        }

        private List<DensityFilter> _DensityFilters;
        /// <summary>
        /// Cached once built, even when empty, so a list read while disconnected stays empty after
        /// connecting.
        /// </summary>
        public List<DensityFilter> DensityFilters
        {
            get
            {
                if (_DensityFilters == null)
                {
                    _DensityFilters = GetDensityFiltersList();
                }
                return _DensityFilters;
            }
            private set
            {
                _DensityFilters = value;
            }
        }

        /// <summary>
        /// A new list on each read, in the same order as DensityFilters.
        /// </summary>
        public List<DensityFilter> SelectedDensityFilters
        {
            get
            {
                List<DensityFilter> retVal = new List<DensityFilter>();
                for (int i = 0; i < DensityFilters.Count; i++)
                {
                    if (DensityFilters[i].IsSelected)
                    {
                        retVal.Add(DensityFilters[i]);
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Parses each string with a comma turned into a dot and the invariant culture. For
        /// example, "0,5" gives 0.5. Text that cannot be parsed gives 0.
        /// </summary>
        private double[] GetValues(System.Array stringarray)
        {
            double[] result = new double[stringarray.Length];

            for (int i = 0; i < result.Length; i++)
            {
                double outvalue = 0;
                if (double.TryParse(((string)stringarray.GetValue(i)).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out outvalue))
                {
                    result[i] = outvalue;
                }
            }
            return result;
        }

        /// <summary>
        /// Any value above 0 is true, and 0 or a negative value is false.
        /// </summary>
        private bool[] DoubleToBool(double[] array)
        {
            bool[] result = new bool[array.Length];

            for (int i = 0; i < result.Length; i++)
            {
                if (array[i] > 0)
                {
                    result[i] = true;
                }
                else
                {
                    result[i] = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Invariant culture keeps a dot as the decimal separator whatever the machine's culture
        /// is.
        /// </summary>
        private System.Array GetValues(double[] array)
        {
            string[] result = new string[array.Length];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = array[i].ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// True becomes "1" and false becomes "0".
        /// </summary>
        private System.Array GetValues(bool[] boolarray)
        {
            string[] result = new string[boolarray.Length];

            for (int i = 0; i < boolarray.Length; i++)
            {
                if (boolarray[i])
                {
                    result[i] = "1";
                }
                else
                {
                    result[i] = "0";
                }
            }

            return result;
        }

        /// <summary>
        /// Only logs the versions, and only while connected.
        /// </summary>
        public void GetFirmwareInfo()
        {
            if (IsConnected)
            {
                int fpga = 0;
                int firmware = 0;
                int build = 0;
                int lens = 0;
                if (LabSoftServer.CheckPossibleError(LabSoftServer.LabSoft.iCamera_Firmware(ref fpga, ref firmware, ref build, ref lens)))
                {
                    log.Info(string.Format("Firmware-Info: FPGA({0}), Firmware({1}), Build({2}), Lens({3})", fpga, firmware, build, lens));
                }
            }
        }

        public override string ToString()
        {
            return CameraName + " | " + LensName;
        }
        /// <summary>
        /// Shared by all instances. It holds the result of the last scan, which goes with
        /// lastcalibrationfolder.
        /// </summary>
        private static List<CameraFolder> scannedcameras = new List<CameraFolder>();
        /// <summary>
        /// Lists each top-level subfolder of the calibration folder as a CameraFolder. The last
        /// list is reused unless a rescan is asked for or the folder differs from the last scan.
        /// Returns null when the folder does not exist.
        /// </summary>
        public static List<CameraFolder> GetAvailableCameras(string calibrationfolder = defaultcalibrationfolder, bool rescan = false)
        {
            if (string.IsNullOrEmpty(calibrationfolder))
            {
                log.Warn("given folder is empty, setting to default");
                calibrationfolder = defaultcalibrationfolder;
            }

            // A first call, or a folder different from the last scanned one, forces a rescan.
            if (!rescan)
            {

                if (string.IsNullOrEmpty(lastcalibrationfolder))
                {
                    rescan = true;
                }

                if (calibrationfolder != lastcalibrationfolder)
                {
                    rescan = true;
                }
            }


            if (string.IsNullOrEmpty(calibrationfolder))
            {
                return null;
            }

            // Checked before the cache is used, so a folder that has vanished gives null even when
            // a cached list exists.
            if (!new DirectoryInfo(calibrationfolder).Exists)
            {
                return null;
            }

            // Returns the same shared list object each time, not a copy.
            if (!rescan)
            {
                return scannedcameras;
            }

            var folders = new DirectoryInfo(calibrationfolder).GetDirectories("*", SearchOption.TopDirectoryOnly);
            List<CameraFolder> result = new List<CameraFolder>();
            for (int folderindex = 0; folderindex < folders.Length; folderindex++)
            {
                result.Add(new CameraFolder(folders[folderindex].FullName));
            }

            scannedcameras = result;
            lastcalibrationfolder = calibrationfolder;
            return result;
        }
        /// <summary>
        /// Path stays unset, so Connect selects the camera by these names and then fills Path from
        /// the server.
        /// </summary>
        public LabSoftCamera(string cameraname, string lensname)
        {
            this.CameraName = cameraname;
            this.LensName = lensname;
            LabSoftServer.CameraInstanceCreated(this);
        }

        /// <summary>
        /// The Path setter derives CameraName and LensName from the folder's last two parts.
        /// </summary>
        public LabSoftCamera(string lensfolder)
        {
            this.Path = lensfolder;
            LabSoftServer.CameraInstanceCreated(this);
        }
        /// <summary>
        /// The folder behind scannedcameras, compared by GetAvailableCameras to decide whether to
        /// scan again.
        /// </summary>
        private static string lastcalibrationfolder;
    }
}
