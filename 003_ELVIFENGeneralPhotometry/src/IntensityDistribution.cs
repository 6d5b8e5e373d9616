/*
 * Holds a luminous intensity grid indexed [azimuth plane, polar angle] in one system of planes and
 * derives photometric figures from it. The constructors apply symmetry handling and optional pole
 * averaging, then store the grid, which has no public setter afterwards. Most figures (extrema,
 * total, zonal and partial flux, direction, flux fractions, direct ratios, FWHM angles, centroid)
 * are computed on first read and cached in private fields. The interpolation methods serve the
 * conversions to other systems, the centroid rotation and the resampling; these, like the
 * arithmetic operators, return new instances and leave this one unchanged. Static helpers parse
 * and write separated value tables and pass rotation, merging and system conversion on to operator
 * classes.
 */
using ELVIFEN.Tools.Data;
using ZALDEDEX.Quantities;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Interpolations;
using ELVIFEN.GeneralPhotometry.IsoLines;
using MathNet.Numerics.LinearAlgebra;
using ELVIFEN.GeneralPhotometry.Standards;
using ELVIFEN.GeneralPhotometry.Operators;
using log4net;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Implements ICloneable by constructing a fresh instance from copied arrays, and IDisposable
    /// by clearing references and caches.
    /// </summary>
    public class IntensityDistribution : ICloneable, IDisposable
    {
        #region Constants

        /// <summary>
        /// Number of decimal places kept when ComputeCentroidVector rounds each summed component.
        /// Component residues smaller than about 5e-14 become exactly 0.
        /// </summary>
        const int vectordigits = 13;
        /// <summary>
        /// Number of decimal places kept for the downward and upward flux fractions, so 0.8123456
        /// becomes 0.81235.
        /// </summary>
        const int roundprecision = 5;

        #endregion Constants

        #region Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string _name;

        /// <summary>
        /// Intensity grid indexed [azimuth index, polar index]. The azimuth dimension counts all
        /// planes (FullCount), not only the planes stored in a symmetric angle list, and nearly
        /// every derived value reads this array.
        /// </summary>
        private double[,] _dIntensities;
        /// <summary>
        /// Quaternion form of the grid, built on first read of QIntensities. The real part is read
        /// as the intensity; interpolation replaces it and keeps the imaginary parts of the
        /// requested direction.
        /// </summary>
        private Quaternion[,] _qIntensities;

        Quantity _quantity;

        /// <summary>
        /// The value -1 marks "not yet computed" for Maximum and Minimum. A real extreme of exactly
        /// -1 would be recomputed on every read.
        /// </summary>
        double _maximum = -1;
        /// <summary>
        /// null until MaxPosition or MinPosition is first read; one scan fills both positions.
        /// </summary>
        Tuple<int, int> _maxPosition;
        double _minimum = -1;
        Tuple<int, int> _minPosition;
        /// <summary>
        /// Polar index of the largest value in each azimuth plane, filled once by
        /// PlaneMaximaPositions.
        /// </summary>
        int[] _planeMaximaPositions;

        /// <summary>
        /// Any value of 0 or below counts as "not computed", so a distribution whose flux
        /// integrates to 0 repeats the integration on every read.
        /// </summary>
        double _totalFlux = 0;

        /// <summary>
        /// Set on results of CorrectIntensityDistributionToCentroid, so that Centroidrotated on
        /// such a result returns the result itself and does not rotate again.
        /// </summary>
        bool _isCentroidRotated = false;
        /// <summary>
        /// Cached centroid-rotated copy. It stays null if the rotation fails, and then the next
        /// read tries again.
        /// </summary>
        IntensityDistribution _centroidrotated = null;
        Tuple<double, double> _centroidAngles = null;
        double _centroidIntensity = 0;
        Vector<double> _centroidVector = null;

        /// <summary>
        /// null until Direction is first read or set. A set value replaces the derived one and is
        /// never recomputed.
        /// </summary>
        LVKDirections? _direction = null;
        /// <summary>
        /// Fraction of the total flux below polar 90. null means not computed; a NaN result is
        /// stored back as null.
        /// </summary>
        double? _downwardFluxFraction = null;
        /// <summary>
        /// Running sums of the zonal fluxes: element i is the sum of zones 0 to i, so the last
        /// element is the flux of all zones.
        /// </summary>
        double[] _partialFluxes;
        /// <summary>
        /// Polar angles that belong to the partial fluxes. ComputePartialPolarFluxes writes them as
        /// an out parameter inside ZonalFluxes; nothing else sets them.
        /// </summary>
        double[] _partialFluxAngles;
        /// <summary>
        /// Cubic spline through the partial fluxes over their angles. It is built next to the zonal
        /// fluxes, with first-derivative boundary values of 0 at the start and the last partial
        /// flux at the end.
        /// </summary>
        CubicSpline zonalfluxspline;
        /// <summary>
        /// Flux in each polar zone, computed once with the DIN5032 option.
        /// </summary>
        double[] _zonalFluxes;

        /// <summary>
        /// Caches for FCL1 to FCL4 and FCU1 to FCU4; null means not yet computed, and each getter
        /// fills only its own field.
        /// </summary>
        private double? _fCL1 = null;
        private double? _fCL2 = null;
        private double? _fCL3 = null;
        private double? _fCL4 = null;
        private double? _fCU1 = null;
        private double? _fCU2 = null;
        private double? _fCU3 = null;
        private double? _fCU4 = null;

        /// <summary>
        /// Factor passed to the direct ratio computation in the DirectRatios getter; 1 unless SHR
        /// is set.
        /// </summary>
        double _shr = 1;
        /// <summary>
        /// Selects which class computes the direct ratios; changing it clears the cached ratios.
        /// </summary>
        DirectRatioComputations _directRatioComputations = DirectRatioComputations.DINEN13032_2;
        double[] _directRatios = null;
        double[] _ks = null;
        /// <summary>
        /// Re-entry guard for RecalculateDirectRatios. It is set while a recomputation runs and
        /// cleared at its end.
        /// </summary>
        bool computingdr = false;

        /// <summary>
        /// Polar angles at which FCs reads the partial flux; the same values as fcl_angles, held in
        /// a per-instance array.
        /// </summary>
        double[] fc_angles = new double[] { 41.4, 60, 75.5, 90 };
        /// <summary>
        /// Polar angles for FCL1 to FCL4. Each FCL is the cumulative flux from the start of the
        /// polar range up to one of these angles.
        /// </summary>
        static double[] fcl_angles = new double[] { 41.4, 60, 75.5, 90 };
        /// <summary>
        /// Polar angles for FCU1 to FCU4, in the same order as fcl_angles. Each FCU is the total
        /// flux minus the cumulative flux up to the angle, that is the flux beyond it.
        /// </summary>
        static double[] fcu_angles = new double[] { 138.6, 120, 104.5, 90 };
        double[] _fcs = null;

        double[] _fWHMAngles = null;
        /// <summary>
        /// Cache of AllFWHMAngles results, one entry per MaximumDefinition, created on first call.
        /// </summary>
        Dictionary<MaximumDefinition, double[]> _allFWHMAngles = null;

        Dictionary<MaximumDefinition, double[]> _allFWTMAngles = null;
        double[] _fWTMAngles = null;

        /// <summary>
        /// Cached return of light: the computed value for C-gamma grids, NaN for other systems.
        /// </summary>
        double? _rol = null;

        private double[,] _rawData;
        /// <summary>
        /// The double constructor stores the array it was given, before symmetry handling; the
        /// quaternion constructor stores the rebuilt double grid. No calculation in this class
        /// reads it.
        /// </summary>
        public double[,] RawData { get => _rawData; set => _rawData = value; }

        private double[] _rawAzimuth;
        /// <summary>
        /// Azimuth angles as passed to the constructor.
        /// </summary>
        public double[] RawAzimuth { get => _rawAzimuth; set => _rawAzimuth = value; }

        private double[] _rawPolar;
        /// <summary>
        /// Polar angles as passed to the constructor.
        /// </summary>
        public double[] RawPolar { get => _rawPolar; set => _rawPolar = value; }

        /// <summary>
        /// Interpolation scheme. It selects both the function and the number of neighbours per
        /// axis, through InterpolationFunction and InterpolationDegree.
        /// </summary>
        private InterpolationMethods _interpolation;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructing a luminous intensity distribution from azimuth angles, polar angles and a double[,] containing the intensities
        /// </summary>
        /// <param name="coordinatesystem"></param>
        /// <param name="azimuthangles"></param>
        /// <param name="polarangles"></param>
        /// <param name="intensities"></param>
        public IntensityDistribution(ISystemOfPlanes coordinatesystem, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, bool correctPolarZeroToMean = true)
        {
            // RawData keeps a reference to the array passed in. It is taken before ManageSymmetry
            // assigns its result to the local variable.
            this.RawData = intensities;
            this.RawAzimuth = azimuthangles.ToArray();
            this.RawPolar = polarangles.ToArray();

            // Symmetry handling runs first, so that pole averaging and every later calculation
            // work on the grid for all planes.
            intensities = SymmetryOperators.ManageSymmetry(azimuthangles, intensities);

            // The coordinate system must be set before CheckMeanValue, because CheckMeanValue
            // reads PolarAngleMinimum and PolarAngleMaximum to find the pole rows.
            this.CoordinateSystem = coordinatesystem;

            this.AzimuthAngles = azimuthangles;
            this.PolarAngles = polarangles;

            // Optional pole averaging: at the system's polar minimum and maximum, the values of
            // all planes are replaced by their mean, so every plane shows the same value there.
            // Import and raw conversion turn this off to keep values as read.
            if (correctPolarZeroToMean)
            {
                this.CheckMeanValue(ref intensities, azimuthangles, polarangles);
            }
            this.DIntensities = intensities;
        }

        /// <summary>
        /// Wraps the plain angle arrays in angle lists and passes them, with the same pole
        /// averaging choice, to the constructor above.
        /// </summary>
        public IntensityDistribution(ISystemOfPlanes coordinatesystem, double[] azimuthAngles, double[] polarAngles, double[,] intensities, bool correctPolarZeroToMean = true) :
            this(coordinatesystem, new CircularAngleList(azimuthAngles, true), new AngleList(polarAngles), intensities, correctPolarZeroToMean)
        { }

        /// <summary>
        /// Constructing a luminous intensity distribution from azimuth angles, polar angles and a Quaternion[,] containing the intensities
        /// </summary>
        /// <param name="azimuthangles"></param>
        /// <param name="polarangles"></param>
        /// <param name="intensities"></param>
        public IntensityDistribution(ISystemOfPlanes coordinatesystem, CircularAngleList azimuthangles, AngleList polarangles, Quaternion[,] intensities, bool correctPolarZeroToMean = true)
        {
            // Follows the same order as the double constructor: symmetry handling, coordinate
            // system, angles, then optional pole averaging of the real parts.
            intensities = SymmetryOperators.ManageSymmetry(azimuthangles, intensities);

            this.CoordinateSystem = coordinatesystem;

            this.AzimuthAngles = azimuthangles;
            this.PolarAngles = polarangles;

            if (correctPolarZeroToMean)
            {
                this.CheckMeanValue(ref intensities, azimuthangles, polarangles);
            }
            this.QIntensities = intensities;

            // The double grid is rebuilt from the real parts after averaging, so both
            // representations agree. It holds all planes (FullAngles), as the symmetry handling does.
            this.DIntensities = BuildDoubles(new AngleList(azimuthangles.FullAngles.ToArray()), polarangles, intensities);

            // Unlike the double constructor, the raw fields here are set after processing, from
            // the rebuilt double grid.
            this.RawData = this.DIntensities;
            this.RawAzimuth = azimuthangles.ToArray();
            this.RawPolar = polarangles.ToArray();
        }

        #endregion Constructor

        #region Props

        /// <summary>
        /// Gets the Name for this luminous intensity distribution.
        /// </summary>
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// Gets the intensity value at the specified azimuth and polar index
        /// </summary>
        /// <param name="azimuthindex"></param>
        /// <param name="polarindex"></param>
        /// <returns></returns>
        public double this[int azimuthindex, int polarindex]
        {
            get
            {
                // Direct grid access with no range check; the azimuth index runs over all planes.
                return DIntensities[azimuthindex, polarindex];
            }
        }

        /// <summary>
        /// Gets the intensity value at the specified azimuth and polar angle
        /// </summary>
        /// <param name="azimuthangle"></param>
        /// <param name="polarangle"></param>
        /// <returns></returns>
        public double this[double azimuthangle, double polarangle]
        {
            get
            {
                // Exact lookup only: angles that are not grid angles give 0, not an interpolated
                // value. Interpolate is the method for points between grid angles.
                int azimuthindex = -1;
                int polarindex = -1;

                if (this.ContainsValue(new Tuple<double, double>(azimuthangle, polarangle), out azimuthindex, out polarindex))
                {
                    return DIntensities[azimuthindex, polarindex];
                }
                return 0;
            }
        }

        /// <summary>
        /// Inclusive range test against the smallest and largest grid angle on each axis; the
        /// angles need not be grid points. With polar angles 0 to 90, polar 45.3 is contained.
        /// </summary>
        public bool Contains(double azimuthAngle, double polarAngle)
        {
            if (AzimuthAngles.Min > azimuthAngle) return false;
            if (AzimuthAngles.Max < azimuthAngle) return false;

            if (PolarAngles.Min > polarAngle) return false;
            if (PolarAngles.Max < polarAngle) return false;

            return true;
        }

        /// <summary>
        /// The whole rectangle must lie in range: each From is tested against the minimum and each
        /// To against the maximum, so the order From ≤ To is assumed.
        /// </summary>
        public bool Contains(double azimuthFrom, double azimuthTo, double polarFrom, double polarTo)
        {
            if (AzimuthAngles.Min > azimuthFrom) return false;
            if (AzimuthAngles.Max < azimuthTo) return false;

            if (PolarAngles.Min > polarFrom) return false;
            if (PolarAngles.Max < polarTo) return false;

            return true;
        }

        /// <summary>
        /// The last successful lookup of the single-argument ContainsValue: the angles and the grid
        /// indices they resolved to.
        /// </summary>
        Tuple<double, double> lastcontainstuple;
        Tuple<int, int> lastcontainsresult;

        /// <summary>
        /// Wraps the out overload. On a hit it records the angles and indices in lastcontainstuple
        /// and lastcontainsresult; a miss leaves the previous record in place.
        /// </summary>
        public bool ContainsValue(Tuple<double, double> angles)
        {
            int azimuthindex = -1;
            int polarindex = -1;

            bool result = ContainsValue(angles, out azimuthindex, out polarindex);
            if (result)
            {
                lastcontainstuple = angles;
                lastcontainsresult = new Tuple<int, int>(azimuthindex, polarindex);
            }
            return result;
        }

        /// <summary>
        /// Determines whether a value with the  specified index exists
        /// </summary>
        /// <param name="angles">Tuple with the azimuth and polar angle</param>
        /// <param name="azimuthindex">Index of the azimuth angle</param>
        /// <param name="polarindex">Index of the polar angle</param>
        /// <returns>Returns True or False depending
        /// if a value with the specified indices exists</returns>
        public bool ContainsValue(Tuple<double, double> angles, out int azimuthindex, out int polarindex)
        {
            // GetIndex gives a negative value for an angle that is not in the list, and the checks
            // below turn that into false.
            azimuthindex = this.AzimuthAngles.GetIndex(angles.Item1);
            polarindex = this.PolarAngles.GetIndex(angles.Item2);

            if (azimuthindex < 0)
            {
                return false;
            }
            if (polarindex < 0)
            {
                return false;
            }

            // The bounds follow the grid shape: azimuth indices up to FullCount (all planes),
            // polar indices up to Count.
            if (azimuthindex >= this.AzimuthAngles.FullCount)
            {
                return false;
            }
            if (polarindex >= this.PolarAngles.Count)
            {
                return false;
            }

            return true;
        }

        public ISystemOfPlanes CoordinateSystem { get; private set; }

        /// <summary>
        /// Replaces only the system. The grid and every cached value stay as they are, so flux,
        /// direction or centroid that were already computed under the old system are kept.
        /// </summary>
        public void SetCoordinateSystem(ISystemOfPlanes system)
        {
            this.CoordinateSystem = system;
        }

        public CircularAngleList AzimuthAngles { get; private set; }

        public AngleList PolarAngles { get; private set; }

        /// <summary>
        /// Read from the azimuth list, which both stores the symmetry and expands the planes
        /// (FullAngles, FullCount).
        /// </summary>
        public Symmetries Symmetry
        {
            get
            {
                return AzimuthAngles.Symmetry;
            }
        }

        public Quantity Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        public double[,] DIntensities
        {
            get { return this._dIntensities; }
            private set { this._dIntensities = value; }
        }

        public Quaternion[,] QIntensities
        {
            get
            {
                // Built on first read from the double grid. After the double constructor no
                // quaternions exist until then. The grid holds all planes (FullAngles), as
                // GetIndex and GetNeighbourAngles count them.
                if (this._qIntensities == null && this.DIntensities != null)
                {
                    this._qIntensities = BuildQuaternions(new AngleList(this.AzimuthAngles.FullAngles.ToArray()), this.PolarAngles, this.DIntensities);
                }
                return this._qIntensities;
            }
            private set
            {
                this._qIntensities = value;
            }
        }

        /// <summary>
        /// Gets the total number of intensity values
        /// </summary>
        public int IntensityCount
        {
            get
            {
                // Number of grid cells counted as all azimuth planes times polar angles. If the
                // grid or an angle list is missing, the exception is caught and 0 is returned.
                int result = 0;
                try
                {
                    int firstdim = DIntensities.GetLength(0);
                    int azimuthcount = AzimuthAngles.FullCount;

                    int secondim = DIntensities.GetLength(1);
                    int polarcount = PolarAngles.Count;

                    result = AzimuthAngles.FullCount * PolarAngles.Count;
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the Maximum value 
        /// </summary>
        public double Maximum
        {
            get
            {
                // Computed once with Max2D. With a null grid the sentinel -1 stays and is
                // returned.
                if (_maximum == -1 && DIntensities != null)
                {
                    _maximum = DIntensities.Max2D();
                }
                return _maximum;
            }
            private set
            {
                _maximum = value;
            }
        }

        /// <summary>
        /// Gets the position of the maximum intensity value
        /// </summary>
        public Tuple<int, int> MaxPosition
        {
            get
            {
                // A single FindMinMax pass gives both positions, so reading MaxPosition also
                // caches MinPosition, and MinPosition does the same for this one.
                if (_maxPosition == null)
                {
                    var extremums = FindMinMax(DIntensities);
                    MinPosition = extremums[0];
                    _maxPosition = extremums[1];
                }
                return _maxPosition;
            }
            set
            {
                _maxPosition = value;
            }
        }

        public Tuple<double, double> MaxAngles
        {
            get
            {
                // Turns the grid indices of the maximum back into azimuth and polar angles; null
                // only when no position could be found.
                if (MaxPosition != null)
                {
                    double aa = AzimuthAngles[MaxPosition.Item1];
                    double pa = PolarAngles[MaxPosition.Item2];

                    return new Tuple<double, double>(aa, pa);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Minimum value 
        /// </summary>
        public double Minimum
        {
            get
            {
                // Uses the same -1 sentinel as Maximum and is computed once with Min2D.
                if (_minimum == -1)
                {
                    _minimum = DIntensities.Min2D();
                }
                return _minimum;
            }
            private set
            {
                _minimum = value;
            }
        }

        /// <summary>
        /// Gets the position of the minimum intensity value
        /// </summary>
        public Tuple<int, int> MinPosition
        {
            get
            {
                if (_minPosition == null)
                {
                    var extremums = FindMinMax(DIntensities);
                    _minPosition = extremums[0];
                    MaxPosition = extremums[1];
                }
                return _minPosition;
            }
            set
            {
                _minPosition = value;
            }
        }

        public Tuple<double, double> MinAngles
        {
            get
            {
                if (MinPosition != null)
                {
                    double aa = AzimuthAngles[MinPosition.Item1];
                    double pa = PolarAngles[MinPosition.Item2];

                    return new Tuple<double, double>(aa, pa);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the maximum value of each azimuth plane
        /// </summary>
        public double[] PlaneMaxima
        {
            get
            {
                // Reads each plane at its cached maximum position, so the result always matches
                // PlaneMaximaPositions. For example, positions {3, 5} give {I[0,3], I[1,5]}.
                var result = new double[AzimuthAngles.FullCount];

                for (int i = 0; i < AzimuthAngles.FullCount; i++)
                {
                    result[i] = DIntensities[i, PlaneMaximaPositions[i]];
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the positions of the maximum value within each azimuth plane
        /// </summary>
        public int[] PlaneMaximaPositions
        {
            get
            {
                // Filled once per instance: Max1D scans plane i and reports the polar index of its
                // largest value through the out parameter.
                if (_planeMaximaPositions == null)
                {
                    int plane_max;

                    _planeMaximaPositions = new int[AzimuthAngles.FullCount];
                    for (int i = 0; i < AzimuthAngles.FullCount; i++)
                    {
                        DIntensities.Max1D(i, out plane_max);
                        _planeMaximaPositions[i] = plane_max;
                    }
                }

                return _planeMaximaPositions;
            }
        }

        /// <summary>
        /// Gets the I(0,0) center beam intensity 
        /// or the I(0,180)
        /// or beam intensity behind, depending on the calculation convention
        /// </summary>
        public double CenterBeamIntensity
        {
            get
            {
                // Upward distributions prefer polar 180 and fall back to 0; all other directions
                // prefer 0 and fall back to 180. Both read azimuth 0 through the exact indexer, so
                // a grid without these angles gives 0. Reading Direction can start the flux
                // calculations.
                double cbi = 0;
                bool contains180 = PolarAngles.Angles.Contains(180);
                bool contains0 = PolarAngles.Angles.Contains(0);
                if (this.Direction == LVKDirections.Up)
                {
                    if (contains180) cbi = this[0d, 180d];
                    else if (contains0) cbi = this[0d, 0d];
                }
                else
                {
                    if (contains0) cbi = this[0d, 0d];
                    else if (contains180) cbi = this[0d, 180d];
                }

                return cbi;
            }
        }

        /// <summary>
        /// Gets the total flux (lm) of this luminous intensity distribution. 
        /// </summary>
        public virtual double TotalFlux
        {
            get
            {
                // The coordinate system integrates the grid. A failure is logged and leaves 0, and
                // because 0 counts as "not computed" the next read tries again.
                if (_totalFlux <= 0)
                {
                    try
                    {
                        this._totalFlux = this.CoordinateSystem.ComputeTotalFlux(AzimuthAngles, PolarAngles, DIntensities);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message, ex);
                    }
                }

                return _totalFlux;
            }
        }

        /// <summary>
        /// Gets the overall Light Output Ratio of this luminaire.
        /// </summary>
        public virtual double LightOutputRatio
        {
            get
            {
                // The base class reports a ratio of 1; the property is virtual so that derived
                // types can supply their own value.
                return 1;
            }
        }

        public bool IsCentroidRotated
        {
            get
            {
                return this._isCentroidRotated;
            }
            set
            {
                _isCentroidRotated = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IntensityDistribution Centroidrotated
        {
            get
            {
                // Rotates with a threshold of half the maximum and caches the result. An instance
                // that already came out of a centroid rotation returns itself, which ends the
                // chain after one step.
                if (!IsCentroidRotated)
                {
                    if (this._centroidrotated == null)
                    {
                        this._centroidrotated = CorrectIntensityDistributionToCentroid(this, 0.5);
                    }
                    return this._centroidrotated;
                }
                else
                {
                    return this;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double MaximumAfterCentroidRotation { get => this.Centroidrotated.Maximum; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Tuple<double, double> CentroidAngles
        {
            get
            {
                // Angles of the centroid vector in this distribution's own system, cached after
                // the first read.
                if (_centroidAngles == null)
                {
                    _centroidAngles = this.CoordinateSystem.GetAngles(CentroidVector);
                }
                return _centroidAngles;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public double CentroidIntensity
        {
            get
            {
                // 0 also means "not computed", so a centroid vector of length 0 is computed again
                // on every read.
                if (_centroidIntensity == 0)
                {
                    _centroidIntensity = CentroidVector.L2Norm();
                }
                return _centroidIntensity;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vector<double> CentroidVector
        {
            get
            {
                // Uses the default threshold of ComputeCentroidVector, so only cells above half
                // the maximum contribute.
                if (this._centroidVector == null)
                {
                    this._centroidVector = ComputeCentroidVector(this);
                }
                return this._centroidVector;
            }
        }

        /// <summary>
        /// Gets the direction of this luminous intensity distribution
        /// Can be Up, Down or updn. The result depends on the downward flux fraction of
        /// this lid. More than 90% of flux below 90° is considered as pure down lid, less
        /// than 10% of flux below 90° is considered as upper lid, 10%- 90% is considered as updn
        /// </summary>
        public LVKDirections Direction
        {
            get
            {
                // Thresholds on DownwardFluxFraction: above 0.9 gives Down, below 0.1 gives Up,
                // anything else gives UpDn. A NaN fraction fails both tests and gives UpDn. For
                // example, 0.95 gives Down and 0.5 gives UpDn.
                if (_direction == null)
                {
                    if (this.DownwardFluxFraction > 0.9)
                    {
                        this._direction = LVKDirections.Down;
                    }
                    else if (this.DownwardFluxFraction < 0.1)
                    {
                        this._direction = LVKDirections.Up;
                    }
                    else
                    {
                        this._direction = LVKDirections.UpDn;
                    }
                }
                return _direction.Value;
            }
            set
            {
                // A value set here replaces the derived one for the life of the instance; nothing
                // recomputes it later.
                this._direction = value;
                Log.Info($"Direction manualle set to {value}");
            }
        }

        public double DownwardFluxFraction
        {
            get
            {
                if (_downwardFluxFraction == null)
                {
                    // Cumulative flux up to polar 90, divided by the total flux and rounded to
                    // five places. For example, 812.3 lm below 90 out of 1000 lm gives 0.8123.
                    this._downwardFluxFraction = InterpolatePartialFlux(90);
                    this._downwardFluxFraction = _downwardFluxFraction / TotalFlux;
                    this._downwardFluxFraction = Math.Round((double)_downwardFluxFraction, roundprecision);

                    // Clamping keeps the fraction inside [0, 1]. A positive partial flux divided
                    // by a total of 0 gives infinity, and the upper clamp turns that into 1.
                    if (_downwardFluxFraction < 0)
                    {
                        _downwardFluxFraction = Math.Max(_downwardFluxFraction.Value, 0);
                        Log.Debug($"DownwardFluxFraction={_downwardFluxFraction.Value} < 0, Math.Max(0,");
                    }
                    if (_downwardFluxFraction > 1)
                    {
                        _downwardFluxFraction = Math.Min(_downwardFluxFraction.Value, 1);
                        Log.Debug($"DownwardFluxFraction={_downwardFluxFraction.Value} > 1, Math.Min(1,");
                    }

                    // A NaN result, for example 0/0 when both fluxes are 0, is not cached: the
                    // next read computes again, and callers get NaN meanwhile.
                    if (double.IsNaN(_downwardFluxFraction.Value))
                    {
                        _downwardFluxFraction = null;
                    }
                }
                return _downwardFluxFraction ?? double.NaN;
            }
            // A set value bypasses the computation. A Direction that is already cached does not
            // change with it.
            set
            {
                this._downwardFluxFraction = value;
            }
        }

        public double DownwardFlux
        {
            // Derived on every read, so it follows a DownwardFluxFraction that was set by hand;
            // NaN when the fraction is NaN.
            get { return TotalFlux * DownwardFluxFraction; }
        }

        public double UpwardFluxFraction
        {
            // The complement is rounded again to five places, so 1 - 0.8123 reads as 0.1877
            // without floating-point residue.
            get { return Math.Round(1 - DownwardFluxFraction, roundprecision); }
        }

        public double UpwardFlux
        {
            get { return TotalFlux * UpwardFluxFraction; }
        }

        public double[] PartialFluxes
        {
            get
            {
                // Running sum of the zonal fluxes; for example, zones {10, 20, 30} give {10, 30,
                // 60}. Reading ZonalFluxes here also fills _partialFluxAngles. An empty zonal
                // array makes the first element access throw.
                if (_partialFluxes == null)
                {
                    double[] sumarray = new double[ZonalFluxes.Length];

                    sumarray[0] = ZonalFluxes[0];
                    for (int i = 1; i < sumarray.Length; i++)
                    {
                        sumarray[i] = ZonalFluxes[i] + sumarray[i - 1];
                    }
                    this._partialFluxes = sumarray;
                }
                return this._partialFluxes;
            }
        }

        public double[] PartialFluxAngles
        {
            get
            {
                // PartialFluxes is read only for its side effect. It starts ZonalFluxes, which
                // writes _partialFluxAngles; without this read the field can still be null.
                double[] values = this.PartialFluxes;

                return this._partialFluxAngles;
            }
        }

        /// <summary>
        /// Piecewise-linear lookup of cumulative flux at a polar angle. A grid angle returns its
        /// stored value, an angle before the first gives 0, and an angle after the last gives the
        /// last cumulative value. Any exception is logged and gives 0.
        /// </summary>
        public virtual double InterpolatePartialFlux(double angle)
        {
            double intensity = 0;

            try
            {
                if (this.PartialFluxAngles.Contains(angle))
                {
                    int ori = this.PartialFluxAngles.GetIndex(angle);
                    intensity = this.PartialFluxes[ori];

                }
                else if (angle < this.PartialFluxAngles.First())
                {
                    intensity = 0;
                }
                else if (angle > this.PartialFluxAngles.Last())
                {
                    intensity = this.PartialFluxes.Last();
                }
                else
                {
                    // Between grid angles, zw is the share of the segment that the angle has
                    // covered. For example, angles {80, 90} with partial fluxes {700, 800} and
                    // angle 85 give zw 0.5 and 750.
                    int lr = AngleList.LeftSegmentIndex(this.PartialFluxAngles, angle);
                    double zw = (angle - this.PartialFluxAngles[lr]) / (this.PartialFluxAngles[lr + 1] - this.PartialFluxAngles[lr]);
                    intensity = this.PartialFluxes[lr] + zw * (this.PartialFluxes[lr + 1] - this.PartialFluxes[lr]);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                Log.Error(msg, ex);
            }

            return intensity;
        }

        /// <summary>
        /// Gets the flux (lm) within each zone (beltwise).
        /// </summary>
        public double[] ZonalFluxes
        {
            get
            {
                // The computation returns the zone fluxes and, through its out parameter, the
                // polar angles that PartialFluxAngles and InterpolatePartialFlux use.
                if (_zonalFluxes == null)
                {
                    _zonalFluxes = CoordinateSystem.ComputePartialPolarFluxes(LuminousFluxComputations.DIN5032,
                        AzimuthAngles, PolarAngles, DIntensities, out _partialFluxAngles);
                    // _zonalFluxes is assigned before the spline is built. The spline reads
                    // PartialFluxes, which reads ZonalFluxes again and now finds it set, so there
                    // is no recursion.
                    this.zonalfluxspline = CubicSpline.InterpolateBoundariesSorted(this._partialFluxAngles, this.PartialFluxes, SplineBoundaryCondition.FirstDerivative, 0, SplineBoundaryCondition.FirstDerivative, PartialFluxes.Last());
                }
                return _zonalFluxes;
            }
        }

        public double FCL1
        {
            get
            {
                // Cumulative flux up to fcl_angles[0], cached on first read.
                if (_fCL1 == null)
                {
                    _fCL1 = InterpolatePartialFlux(fcl_angles[0]);
                }
                return (double)_fCL1;
            }
        }

        public double FCL2
        {
            get
            {
                // Cumulative flux up to fcl_angles[1], cached on first read.
                if (_fCL2 == null)
                {
                    _fCL2 = InterpolatePartialFlux(fcl_angles[1]);
                }
                return (double)_fCL2;
            }
        }

        public double FCL3
        {
            get
            {
                // Cumulative flux up to fcl_angles[2], cached on first read.
                if (_fCL3 == null)
                {
                    _fCL3 = InterpolatePartialFlux(fcl_angles[2]);
                }
                return (double)_fCL3;
            }
        }

        public double FCL4
        {
            get
            {
                // Cumulative flux up to fcl_angles[3]; with the values set above it equals the
                // flux below polar 90 before division by the total.
                if (_fCL4 == null)
                {
                    _fCL4 = InterpolatePartialFlux(fcl_angles[3]);
                }
                return (double)_fCL4;
            }
        }

        public double FCU1
        {
            get
            {
                // Flux beyond fcu_angles[0]: total flux minus the cumulative flux up to that
                // angle, with a floor of 0. For example, a total of 1000 and 930 up to the angle
                // give 70.
                if (_fCU1 == null)
                {
                    double fcl = InterpolatePartialFlux(fcu_angles[0]);
                    _fCU1 = TotalFlux - fcl;
                    _fCU1 = Math.Max((double)_fCU1, 0);
                }
                return (double)_fCU1;
            }
        }

        public double FCU2
        {
            get
            {
                // Same scheme for fcu_angles[1]. The floor of 0 absorbs a cumulative value that
                // slightly exceeds the total.
                if (_fCU2 == null)
                {
                    double fcl = InterpolatePartialFlux(fcu_angles[1]);
                    _fCU2 = TotalFlux - fcl;
                    _fCU2 = Math.Max((double)_fCU2, 0);
                }
                return (double)_fCU2;
            }
        }

        public double FCU3
        {
            get
            {
                // Same scheme for fcu_angles[2].
                if (_fCU3 == null)
                {
                    double fcl = InterpolatePartialFlux(fcu_angles[2]);
                    _fCU3 = TotalFlux - fcl;
                    _fCU3 = Math.Max((double)_fCU3, 0);
                }
                return (double)_fCU3;
            }
        }

        public double FCU4
        {
            get
            {
                // Same scheme for fcu_angles[3].
                if (_fCU4 == null)
                {
                    double fcl = InterpolatePartialFlux(fcu_angles[3]);
                    _fCU4 = TotalFlux - fcl;
                    _fCU4 = Math.Max((double)_fCU4, 0);
                }
                return (double)_fCU4;
            }
        }

        /// <summary>
        /// Gets or sets the SHR factor for SHR opetations (changing it will reset the DirectRatios to null)
        /// </summary>
        public double SHR
        {
            get => _shr;
            // Changing SHR drops the cached direct ratios, so the next read of DirectRatios
            // recomputes them with the new factor. Ks keeps its old values until then.
            set
            {
                _shr = value;
                DirectRatios = null;
            }
        }

        /// <summary>
        /// Gets or sets the method for calculatin the zonal k factors for direct ratios in SHR
        /// </summary>
        public DirectRatioComputations DirectRatioComputation
        {
            get => _directRatioComputations;
            set
            {
                // Only a real change clears the cache; setting the method that is already chosen
                // keeps the existing ratios.
                if (_directRatioComputations != value)
                {
                    _directRatioComputations = value;
                    this.DirectRatios = null;
                }
            }
        }

        public double[] DirectRatios
        {
            get
            {
                // Computed on first read with the chosen method and the current SHR. Ks is copied
                // right after from a static member of the computing class, so it reflects the
                // latest computation of that class. A method value not listed leaves both null.
                if (_directRatios == null)
                {
                    switch (DirectRatioComputation)
                    {
                        case DirectRatioComputations.LiTG3_5_ZoneMultiplicator:
                            this._directRatios = LiTG3_5.ComputeDirectRatios_ZoneMultiplicator(this, SHR);
                            this.Ks = LiTG3_5.Ks;
                            break;

                        case DirectRatioComputations.DINEN13032_2:
                            this._directRatios = DINEN13032_2.ComputeDirectRatios(this, SHR, false);
                            this.Ks = DINEN13032_2.Ks.ToArray();
                            break;
                    }
                }
                return this._directRatios;
            }
            private set
            {
                _directRatios = value;
            }
        }

        public double[] Ks
        {
            get { return _ks; }
            private set { _ks = value; }
        }

        /// <summary>
        /// Clears the cache and recomputes at once, passing 1 as the factor. Later reads of
        /// DirectRatios return these values until SHR or the method changes.
        /// </summary>
        public void RecalculateDirectRatios()
        {
            this.DirectRatios = null;

            // A recomputation that is already running makes this call return early, after the
            // cache has been cleared above.
            if (computingdr) return;
            computingdr = true;

            switch (DirectRatioComputation)
            {
                case DirectRatioComputations.LiTG3_5_ZoneMultiplicator:
                    this.DirectRatios = LiTG3_5.ComputeDirectRatios_ZoneMultiplicator(this, 1);
                    this.Ks = LiTG3_5.Ks;
                    break;

                case DirectRatioComputations.DINEN13032_2:
                    this.DirectRatios = DINEN13032_2.ComputeDirectRatios(this, 1, false);
                    this.Ks = DINEN13032_2.Ks.ToArray();
                    break;
            }

            computingdr = false;
        }

        public double[] FCs
        {
            get
            {
                // Cumulative flux at the four fc_angles, computed together on first read and
                // cached as one array.
                if (_fcs == null)
                {
                    _fcs = new double[] {
                        InterpolatePartialFlux(fc_angles[0]) ,
                        InterpolatePartialFlux(fc_angles[1]) ,
                        InterpolatePartialFlux(fc_angles[2]) ,
                        InterpolatePartialFlux(fc_angles[3])  };
                }
                return _fcs;
            }
        }

        /// <summary>
        /// Gets the FWHM angles of the first azimuth plane.
        /// </summary>
        public double[] FWHMAngles
        {
            get
            {
                // C-gamma grids measure the width against the maximum within opposite planes,
                // other systems against the beam maximum. The level is half of that maximum, and
                // the result is cached on first read.
                if (_fWHMAngles == null)
                {
                    if (this.CoordinateSystem.GetType() == typeof(CGammaSystem))
                    {
                        this._fWHMAngles = FWHMOperators.CalcFWHMAngles(this, 0.5, MaximumDefinition.WithinOppositePlanes);
                    }
                    else
                    {
                        this._fWHMAngles = FWHMOperators.CalcFWHMAngles(this, 0.5, MaximumDefinition.BeamMaximum);
                    }
                }
                return _fWHMAngles;
            }
        }

        /// <summary>
        /// Gets the FWHM angles of the first azimuth plane. FWHM - Full Width Half Maximum
        /// </summary>
        public double[] AllFWHMAngles(MaximumDefinition maximumDefinition = MaximumDefinition.BeamMaximum)
        {
            // One cache entry per MaximumDefinition at level 0.5. Only a non-null result is
            // stored, and the return reads the dictionary entry for the definition.
            if (_allFWHMAngles == null)
            {
                _allFWHMAngles = new Dictionary<MaximumDefinition, double[]>();
            }

            if (!_allFWHMAngles.ContainsKey(maximumDefinition))
            {
                var result = FWHMOperators.ComputeFWHMAngles(this, maximumDefinition, 0.5);
                if (result != null)
                    _allFWHMAngles.Add(maximumDefinition, result);
            }

            return _allFWHMAngles[maximumDefinition];
        }

        public double[] AllFWTMAngles(MaximumDefinition maximumDefinition = MaximumDefinition.BeamMaximum)
        {
            if (_allFWTMAngles == null)
            {
                _allFWTMAngles = new Dictionary<MaximumDefinition, double[]>();
            }

            // Same scheme at a tenth of the maximum. Here the result is stored even when it is
            // null, so a failed computation is not retried.
            if (!_allFWTMAngles.ContainsKey(maximumDefinition))
            {
                var result = FWHMOperators.ComputeFWHMAngles(this, maximumDefinition, 0.1);

                _allFWTMAngles.Add(maximumDefinition, result);
            }

            return _allFWTMAngles[maximumDefinition];
        }

        /// <summary>
        /// Gets the FWTM angles of the first azimuth plane. FWTM - Full Width Tenth Maximum
        /// </summary>
        public double[] FWTMAngles
        {
            get
            {
                // Level 0.1, with the maximum taken within each plane, for every coordinate
                // system.
                if (_fWTMAngles == null)
                {
                    this._fWTMAngles = FWHMOperators.CalcFWHMAngles(this, 0.1, MaximumDefinition.WithinEachPlane);
                }

                return _fWTMAngles;
            }
        }

        /// <summary>
        /// Gets the Return Of Light. Returns a negative value for upward decreasing distributions in CGamma system!
        /// </summary>
        public double ROL
        {
            get
            {
                // Computed only for C-gamma grids; other systems cache NaN so that the check is
                // not repeated.
                if (this._rol == null)
                {
                    if (this.CoordinateSystem.GetType() == typeof(CGammaSystem))
                    {
                        this._rol = ReturnOfLight.ComputeReturnOfLight(this);
                    }
                    else
                    {
                        this._rol = double.NaN;
                    }
                }
                return (double)_rol;
            }
        }

        #endregion Props

        #region Interpolation

        /// <summary>
        /// Maps Interpolation to a function that takes (azimuth angles, polar angles, value block,
        /// target azimuth, target polar). Unlisted values fall back to bilinear.
        /// </summary>
        public Func<double[], double[], double[,], double, double, double> InterpolationFunction
        {
            get
            {
                switch (this.Interpolation)
                {
                    case InterpolationMethods.Bilinear:
                        return SpatialInterpolation.Bilinear;

                    case InterpolationMethods.BicubicLagrange:
                        return SpatialInterpolation.BicubicLagrange;

                    case InterpolationMethods.BicubicHermite:
                        return SpatialInterpolation.BicubicHermite;

                    default:
                        return SpatialInterpolation.Bilinear;
                }
            }
        }

        /// <summary>
        /// Number of neighbour angles per axis that each scheme needs: 2 for bilinear and 4 for
        /// both bicubic schemes. The stencils of GetNeighbourAngles and of InterpolateDirect take
        /// their size from it.
        /// </summary>
        public int InterpolationDegree
        {
            get
            {
                switch (this.Interpolation)
                {
                    case InterpolationMethods.Bilinear:
                        return 2;

                    case InterpolationMethods.BicubicLagrange:
                        return 4;

                    case InterpolationMethods.BicubicHermite:
                        return 4;

                    default:
                        return 2;
                }
            }
        }

        /// <summary>
        /// Changing the scheme does not clear the memory of Interpolate, so results cached under
        /// the old scheme are still returned for their angles.
        /// </summary>
        public InterpolationMethods Interpolation
        {
            get
            {
                return _interpolation;
            }
            set
            {
                _interpolation = value;
            }
        }

        /// <summary>
        /// Same mapping as InterpolationFunction, including the bilinear fallback.
        /// </summary>
        public Func<double[], double[], double[,], double, double, double> SpatialInterpolationFunction
        {
            get
            {
                switch (this.Interpolation)
                {
                    case InterpolationMethods.Bilinear:
                        return SpatialInterpolation.Bilinear;

                    case InterpolationMethods.BicubicLagrange:
                        return SpatialInterpolation.BicubicLagrange;

                    case InterpolationMethods.BicubicHermite:
                        return SpatialInterpolation.BicubicHermite;

                    default:
                        return SpatialInterpolation.Bilinear;
                }
            }
        }

        /// <summary>
        /// Unpacks the angle tuple as (azimuth, polar).
        /// </summary>
        public Quaternion InterpolateQuaternion(Quaternion direction, Tuple<double, double> sourceangles)
        {
            var q = InterpolateQuaternion(direction, sourceangles.Item1, sourceangles.Item2);

            return q;
        }

        /// <summary>
        /// Bilinear interpolates an outgoing quaternion direction for a requested outgoing angle
        /// </summary>
        /// <param name="direction">quaternion direction to interpolate</param>
        /// <param name="sourceazimuthangle">target azimuth angle for interpolation</param>
        /// <param name="sourcepolarangle">target polar angle for interpolation</param>
        /// <returns>quaternion with interpolated intensity at the target angles, input quaternion direction</returns>
        public Quaternion InterpolateQuaternion(Quaternion direction, double sourceazimuthangle, double sourcepolarangle)
        {
            // Gathers the neighbour stencil on each axis as (angle, grid index) pairs, reads the
            // real parts of QIntensities there and interpolates them with the selected function.
            // The result carries the interpolated intensity and the requested direction's
            // imaginary parts. Missing stencils and any inner error are rethrown with a message
            // prefix.
            Quaternion result = new Quaternion();
            try
            {
                var azimuthangles = this.AzimuthAngles.GetNeighbourAngles(sourceazimuthangle, InterpolationDegree);
                var polarangles = this.PolarAngles.GetNeighbourAngles(sourcepolarangle, InterpolationDegree);

                if (azimuthangles == null)
                    throw new NullReferenceException("azimuthangles == null in InterpolateQuaternion");

                if (polarangles == null)
                    throw new NullReferenceException("polarangles == null in InterpolateQuaternion");

                double[,] fvalues = new double[azimuthangles.Length, polarangles.Length];

                for (int iaa = 0; iaa < azimuthangles.Length; iaa++)
                {
                    double azangle = azimuthangles[iaa].Item1;

                    for (int ipa = 0; ipa < polarangles.Length; ipa++)
                    {
                        try
                        {
                            double polarangle = polarangles[ipa].Item1;

                            // The first read of QIntensities converts the whole double grid, so
                            // the first interpolation of an instance carries that cost.
                            double value = this.QIntensities[azimuthangles[iaa].Item2, polarangles[ipa].Item2].Real;
                            fvalues[iaa, ipa] = value;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Error in InterpolateQuaternion for|for: " + ex.Message);
                        }
                    }
                }

                double targetvalue = this.InterpolationFunction(azimuthangles.Select(x => x.Item1).ToArray(), polarangles.Select(x => x.Item1).ToArray(),
                    fvalues, sourceazimuthangle, sourcepolarangle);

                // Real part = interpolated intensity; the imaginary parts are copied unchanged
                // from the direction that was passed in.
                result = new Quaternion(targetvalue, direction.ImagX, direction.ImagY, direction.ImagZ);
            }
            catch (Exception ex)
            {
                throw new Exception("Error in InterpolateQuaternion: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Per-instance memory of Interpolate results, keyed by the angle tuple. Tuple compares by
        /// value, so equal angle pairs share one entry. It is created on the first call with memory
        /// turned on.
        /// </summary>
        System.Collections.Concurrent.ConcurrentDictionary<Tuple<double, double>, double> interpolationmemory = null;
        /// <summary>
        /// Counters kept in static fields, so they add up the interpolations that ran and the
        /// memory hits over all instances.
        /// </summary>
        public static int interpolcount = 0;
        public static int memorycount = 0;

        /// <summary>
        /// Without memory, every call interpolates. With memory, a stored value is returned when
        /// present; otherwise the value is interpolated and stored.
        /// </summary>
        public double Interpolate(Tuple<double, double> angles, bool usememory = false)
        {
            double intensity = 0;

            if (!usememory)
            {
                intensity = this.InterpolateDirect(angles);
            }
            else if (interpolationmemory == null)
            {
                interpolationmemory = new System.Collections.Concurrent.ConcurrentDictionary<Tuple<double, double>, double>();
                intensity = this.InterpolateDirect(angles);
                interpolationmemory[angles] = intensity;
                interpolcount++;
            }
            else if (interpolationmemory.TryGetValue(angles, out intensity))
            {
                memorycount++;
            }
            else
            {
                intensity = this.InterpolateDirect(angles);
                interpolcount++;
                interpolationmemory[angles] = intensity;
            }

            return intensity;
        }

        /// <summary>
        /// Interpolates the intensity at the requested azimuth and polar angle
        /// </summary>
        /// <param name="angles">azimuth and polar angle for interpolation</param>
        /// <param name="limittopositiveonly">limits the result to non-negative values</param>
        /// <returns>interpolated intensity, 0 if the angles are out of range</returns>
        public double InterpolateDirect(Tuple<double, double> angles, bool limittopositiveonly = true)
        {
            double result = 0;

            try
            {
                // An angle outside the grid's minimum and maximum on either axis gives 0; nothing
                // is extrapolated.
                bool outofazimuthrange = !(angles.Item1 >= this.AzimuthAngles.Min && angles.Item1 <= this.AzimuthAngles.Max);
                bool outofpolarrange = !(angles.Item2 >= this.PolarAngles.Min && angles.Item2 <= this.PolarAngles.Max);

                if (outofazimuthrange || outofpolarrange)
                {
                    return result;
                }


                Tuple<double, int>[] azimuthtuples = null;
                Tuple<double, int>[] polartuples = null;

                /* Phi-Angle */
                bool anglefound_exactmatch_azimuth = this.AzimuthAngles.FullAngles.Contains(angles.Item1);
                bool anglefound_exactmatch_polar = this.PolarAngles.Angles.Contains(angles.Item2);

                // When the azimuth is a grid angle, the stencil is built around its index and
                // GetNeighbourAngles is not used. At the last plane the pair shifts left; with 24
                // planes, index 23 gives the pair [22, 23].
                if (anglefound_exactmatch_azimuth)
                {
                    int azimuthindex = this.AzimuthAngles.GetIndex(angles.Item1);

                    if (azimuthindex >= this.AzimuthAngles.FullCount - 1)
                    {
                        azimuthindex--;
                    }
                    int rightazimuthindex = azimuthindex + 1;
                    if (rightazimuthindex >= this.AzimuthAngles.FullCount)
                    {
                        rightazimuthindex = 0;
                    }

                    // Bilinear needs only the pair; the requested angle is one of its two members,
                    // so its weight goes fully to that member.
                    if (this.InterpolationDegree == 2)
                    {
                        azimuthtuples = new Tuple<double, int>[]{
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[azimuthindex], azimuthindex),
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[rightazimuthindex], rightazimuthindex)
                                };

                    }
                    else if (this.InterpolationDegree == 4)
                    {
                        // The outer two carry no weight at the grid angle, so past the ends
                        // they wrap round instead of leaving the grid.
                        int leftazimuthindex = (azimuthindex + this.AzimuthAngles.FullCount - 1) % this.AzimuthAngles.FullCount;
                        int outerazimuthindex = (rightazimuthindex + 1) % this.AzimuthAngles.FullCount;
                        azimuthtuples = new Tuple<double, int>[]{
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[leftazimuthindex], leftazimuthindex),
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[azimuthindex], azimuthindex),
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[rightazimuthindex], rightazimuthindex),
                                    new Tuple<double, int>(this.AzimuthAngles.FullAngles[outerazimuthindex], outerazimuthindex)
                                };
                    }
                }
                if (anglefound_exactmatch_polar)
                {
                    // Polar angles do not wrap. At the last polar angle the pair is shifted left
                    // instead, giving [n-2, n-1]; only the weightless outer two of a bicubic
                    // scheme wrap round.
                    int polarindex = this.PolarAngles.GetIndex(angles.Item2);
                    int rightpolarindex = polarindex + 1;
                    if (rightpolarindex >= this.PolarAngles.Count)
                    {
                        rightpolarindex--;
                        polarindex--;
                    }
                    if (rightpolarindex > this.PolarAngles.Count) rightpolarindex = 0;

                    if (this.InterpolationDegree == 2)
                    {
                        polartuples = new Tuple<double, int>[]{
                                    new Tuple<double, int>(this.PolarAngles[polarindex], polarindex),
                                    new Tuple<double, int>(this.PolarAngles[rightpolarindex], rightpolarindex)
                                    };
                    }
                    else if (this.InterpolationDegree == 4)
                    {
                        int leftpolarindex = (polarindex + this.PolarAngles.Count - 1) % this.PolarAngles.Count;
                        int outerpolarindex = (rightpolarindex + 1) % this.PolarAngles.Count;
                        polartuples = new Tuple<double, int>[]{
                                    new Tuple<double, int>(this.PolarAngles[leftpolarindex], leftpolarindex),
                                    new Tuple<double, int>(this.PolarAngles[polarindex], polarindex),
                                    new Tuple<double, int>(this.PolarAngles[rightpolarindex], rightpolarindex),
                                    new Tuple<double, int>(this.PolarAngles[outerpolarindex], outerpolarindex)
                                };
                    }
                }

                if (azimuthtuples != null && polartuples != null)
                {
                    // The pair (or the four of a bicubic scheme) may have been shifted, so the
                    // requested angle is not always the first element. The matching index is
                    // picked and the grid value is returned directly, without interpolation.
                    int ai = azimuthtuples[0].Item2;
                    int pi = polartuples[0].Item2;

                    if (!(angles.Item1 == azimuthtuples[0].Item1))
                    {
                        ai = azimuthtuples.First(x => x.Item1 == angles.Item1).Item2;
                    }

                    if (!(angles.Item2 == polartuples[0].Item1))
                    {
                        pi = polartuples.First(x => x.Item1 == angles.Item2).Item2;
                    }



                    // Both axes matched exactly, so the stored value is returned, clamped at 0
                    // when limittopositiveonly is set.
                    result = this.DIntensities[ai, pi];
                    if (limittopositiveonly) return Math.Max(result, 0);
                    return result;
                }

                //
                // Wenn die Interpolationswinkel nicht exakt passen!
                //

                if (azimuthtuples == null)
                {
                    // An axis without an exact match falls back to GetNeighbourAngles. If one axis
                    // matches and the other does not, the method still interpolates over both
                    // stencils.
                    azimuthtuples = this.AzimuthAngles.GetNeighbourAngles(angles.Item1, this.InterpolationDegree);
                }
                if (polartuples == null)
                {
                    polartuples = this.PolarAngles.GetNeighbourAngles(angles.Item2, this.InterpolationDegree);
                }

                // If either axis has no stencil, the result is 0.
                if (azimuthtuples == null || polartuples == null)
                {
                    return 0;
                }

                // Bilinear builds its 2x2 block by hand. The bicubic schemes collect an index grid
                // and let GetSubArray read the block.
                if (this.Interpolation == InterpolationMethods.Bilinear)
                {
                    double[,] fvalues = new double[,]
                    {
                                { this.DIntensities[azimuthtuples[0].Item2, polartuples[0].Item2], this.DIntensities[azimuthtuples[0].Item2, polartuples[1].Item2] },
                                { this.DIntensities[azimuthtuples[1].Item2, polartuples[0].Item2], this.DIntensities[azimuthtuples[1].Item2, polartuples[1].Item2] }
                    };

                    result = this.InterpolationFunction(new double[] { azimuthtuples[0].Item1, azimuthtuples[1].Item1 }, new double[] { polartuples[0].Item1, polartuples[1].Item1 },
                            fvalues, angles.Item1, angles.Item2);

                }
                else
                {
                    // indizes[a, p] holds the grid index pair for stencil position (a, p). For
                    // example, azimuth indices {5, 6, 7, 8} and polar indices {2, 3, 4, 5} give a
                    // 4x4 block.
                    int[,][] indizes = new int[azimuthtuples.Length, polartuples.Length][];
                    for (int iaa = 0; iaa < azimuthtuples.Length; iaa++)
                    {
                        for (int ipa = 0; ipa < polartuples.Length; ipa++)
                        {
                            indizes[iaa, ipa] = new int[] { azimuthtuples[iaa].Item2, polartuples[ipa].Item2 };
                        }
                    }

                    double[,] fvalues = this.DIntensities.GetSubArray(indizes);

                    result = this.InterpolationFunction(azimuthtuples.Select(x => x.Item1).ToArray(), polartuples.Select(x => x.Item1).ToArray(), fvalues, angles.Item1, angles.Item2);

                }

                // Bicubic schemes can overshoot below 0 next to steep edges, so the clamp keeps
                // intensities non-negative unless the caller turns it off.
                if (limittopositiveonly)
                {
                    result = Math.Max(result, 0);
                }

                string a_angles = "";
                for (int i = 0; i < azimuthtuples.Length; i++)
                {
                    a_angles += $"angle {azimuthtuples[i].Item1} at index {azimuthtuples[i].Item2}";
                    if (i >= azimuthtuples.Length - 1) a_angles += "\t";
                }
                string p_angles = "";
                for (int i = 0; i < polartuples.Length; i++)
                {
                    p_angles += $"angle {polartuples[i].Item1} at index {polartuples[i].Item2}";
                    if (i >= polartuples.Length - 1) p_angles += "\t";
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                throw;
            }

            return result;
        }

        public double BilinearInterpolateIndizes(double azimuthIndex, double polarIndex, bool limittopositiveonly = true)
        {
            // Works on fractional grid indices instead of angles. An index outside [0, count - 1]
            // on either axis logs a warning and gives 0.
            if (azimuthIndex < 0)
            {
                Log.Warn($"azimuthIndex={azimuthIndex} is out of bounds");
                return 0;
            }
            if (azimuthIndex > this.AzimuthAngles.FullCount - 1)
            {
                Log.Warn($"azimuthIndex={azimuthIndex} is out of bounds");
                return 0;
            }
            if (polarIndex < 0)
            {
                Log.Warn($"polarIndex={polarIndex} is out of bounds");
                return 0;
            }
            if (polarIndex > this.PolarAngles.Count - 1)
            {
                Log.Warn($"polarIndex={polarIndex} is out of bounds");
                return 0;
            }

            /* Floor at the azimuth coordinates to get the left corner of the cell */
            int azimuthLeft = (int)Math.Floor(azimuthIndex);
            int polarLeft = (int)Math.Floor(polarIndex);

            /* Calculate the residual after flooring */
            double left = azimuthIndex - azimuthLeft;
            double bottom = polarIndex - polarLeft;

            /* Extract a subarray around the targeted cell */
            int[,][] indizes = new int[2, 2][];
            // The cell is mapped onto the unit square, so the fractional parts act directly as
            // coordinates. For example, azimuth 2.25 and polar 5.5 read cells 2 to 3 and 5 to 6 at
            // (0.25, 0.5).
            double[] angles = new double[] { 0, 1 };

            for (int iaa = 0; iaa < 2; iaa++)
            {
                for (int ipa = 0; ipa < 2; ipa++)
                {
                    indizes[iaa, ipa] = new int[] { azimuthLeft + iaa, polarLeft + ipa };
                    // At the last index the neighbour would lie outside the grid, so the same row
                    // or column is read again and its weight is set to 0. A polar index of exactly
                    // Count - 1 therefore reads that row alone.
                    if (indizes[iaa, ipa][0] > this.AzimuthAngles.FullCount - 1)
                    {
                        indizes[iaa, ipa][0] = azimuthLeft;
                        left = 0;
                    }
                    if (indizes[iaa, ipa][1] > this.PolarAngles.Count - 1)
                    {
                        indizes[iaa, ipa][1] = polarLeft;
                        bottom = 0;
                    }
                }
            }

            double[,] fvalues = this.DIntensities.GetSubArray(indizes);

            // The unit coordinates {0, 1} serve both axes; the weights are the fractional parts
            // left or reset above.
            return SpatialInterpolation.Bilinear(angles, angles, fvalues, left, bottom);

        }

        public double[] GetAllPolarIntensities(double azimuthangle)
        {
            // Exact lookup; null when the azimuth is not a grid angle.
            int azimuthindex = this.AzimuthAngles.GetIndex(azimuthangle);
            if (azimuthindex < 0) return null;
            return GetAllPolarIntensities(azimuthindex);
        }

        public double[] GetAllPolarIntensities(int azimuthindex)
        {
            double[] result = new double[this.PolarAngles.Count];
            for (int polarindex = 0; polarindex < this.PolarAngles.Count; polarindex++)
            {
                result[polarindex] = this[azimuthindex, polarindex];
            }
            return this.DIntensities.GetColumn<double>(azimuthindex);
        }

        public double[] GetAllAzimuthIntensities(double polarangle)
        {
            // Exact lookup; null when the polar angle is not a grid angle.
            int polarindex = this.PolarAngles.GetIndex(polarangle);
            if (polarindex < 0) return null;
            return GetAllAzimuthIntensities(polarindex);
        }

        public double[] GetAllAzimuthIntensities(int polarindex)
        {
            double[] result = new double[this.AzimuthAngles.FullCount];
            for (int azimuthindex = 0; azimuthindex < this.AzimuthAngles.FullCount; azimuthindex++)
            {
                result[azimuthindex] = this[azimuthindex, polarindex];
            }
            return this.DIntensities.GetRow<double>(polarindex);
        }

        public Point2D[] GetIsoline(double level)
        {
            Point2D[] isoline = null;
            try
            {
                // Conrec contours the grid over its azimuth and polar angles. Only the first
                // returned line is kept. The result is null when Conrec returns null; an error,
                // for example an empty result, is logged and also gives null.
                var pnt = Conrec.ComputeContour(this.DIntensities, this.AzimuthAngles.ToArray(), this.PolarAngles.ToArray(), new double[] { level });
                if (pnt != null)
                {
                    isoline = pnt.First();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return isoline;
        }

        public Point2D[][] GetIsolines(double[] levels)
        {
            Point2D[][] isolines = null;
            try
            {
                // Returns every line for every level; errors are logged and give null.
                isolines = Conrec.ComputeContour(this.DIntensities, this.AzimuthAngles.ToArray(), this.PolarAngles.ToArray(), levels);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return isolines;
        }

        #endregion Interpolation

        #region Matrix Creation

        private Quaternion[,] BuildQuaternions(AngleList azimuthAngles, AngleList polarAngles, double[,] intensities)
        {
            // Each cell becomes the system's quaternion for its angles with the intensity
            // attached; the trailing 1 is passed as is. A cell whose conversion throws is logged
            // and left at the element's default value.
            Quaternion[,] matrix = new Quaternion[azimuthAngles.Count, polarAngles.Count];

            for (int i = 0; i < azimuthAngles.Count; i++)
            {
                for (int j = 0; j < polarAngles.Count; j++)
                {
                    try
                    {
                        matrix[i, j] = this.CoordinateSystem.GetQuaternion(azimuthAngles[i], polarAngles[j], intensities[i, j], 1);
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                        Log.Error(msg, ex);
                    }
                }
            }

            return matrix;
        }

        private double[,] BuildDoubles(AngleList azimuthAngles, AngleList polarAngles, Quaternion[,] intensities)
        {
            // Reads back only the real parts. The output size comes from the angle lists, so the
            // quaternion grid must be at least that large.
            double[,] matrix = new double[azimuthAngles.Count, polarAngles.Count];

            for (int i = 0; i < azimuthAngles.Count; i++)
            {
                for (int j = 0; j < polarAngles.Count; j++)
                {
                    matrix[i, j] = intensities[i, j].Real;
                }
            }

            return matrix;
        }

        public string GetExcelString(CultureInfo culture = null, string celldivider = "\t")
        {
            if (culture == null) culture = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();

            // Plain value table with one line per polar angle and one cell per azimuth angle,
            // without headers. Numbers use the given culture, the invariant culture by default.
            for (int polar = 0; polar < this.PolarAngles.Count; polar++)
            {
                for (int azimuth = 0; azimuth < this.AzimuthAngles.Count; azimuth++)
                {
                    double val = this.DIntensities[azimuth, polar];
                    sb.Append(val.ToString(culture));
                    if (azimuth < this.AzimuthAngles.Count - 1)
                    {
                        sb.Append(celldivider);
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }

        public string GetExcelAnglesString(CultureInfo culture = null, string celldivider = "\t")
        {
            // Passes CR LF as the line separator to GetTableString.
            return GetTableString(culture, "\r\n", celldivider);
        }

        public string GetTableString(CultureInfo culture = null, string lineseparator = "\r\n", string celldivider = "\t")
        {
            if (culture == null) culture = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();

            // The corner cell holds the system name. The layout depends on the system, and other
            // systems get only this cell.
            sb.Append(this.CoordinateSystem.Name);
            sb.Append(celldivider);

            // A-alpha: header row of all azimuth planes, then one line per polar angle from the
            // largest to the smallest, each line starting with its angle.
            if (this.CoordinateSystem is AAlphaSystem)
            {
                try
                {
                    for (int azimuth = 0; azimuth < this.AzimuthAngles.FullCount; azimuth++)
                    {
                        sb.Append(this.AzimuthAngles.FullAngles[azimuth].ToString(culture));
                        if (azimuth < this.AzimuthAngles.FullCount - 1)
                        {
                            sb.Append(celldivider);
                        }
                    }
                    sb.AppendLine();

                    // Reverse order, so the largest polar angle is on top. An error inside is
                    // swallowed and the text written so far is returned.
                    for (int polar = this.PolarAngles.Count - 1; polar >= 0; polar--)
                    {
                        sb.Append(this.PolarAngles[polar].ToString(culture));
                        sb.Append(celldivider);
                        for (int azimuth = 0; azimuth < this.AzimuthAngles.FullCount; azimuth++)
                        {
                            double val = this.DIntensities[azimuth, polar];
                            sb.Append(val.ToString(culture));
                            if (azimuth < this.AzimuthAngles.FullCount - 1)
                            {
                                sb.Append(celldivider);
                            }
                        }
                        sb.AppendLine();
                    }

                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }

            }
            else if (this.CoordinateSystem is BBetaSystem)
            {
                try
                {
                    for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                    {
                        sb.Append(this.PolarAngles[polar].ToString(culture));
                        if (polar < this.PolarAngles.Count - 1)
                        {
                            sb.Append(celldivider);
                        }
                    }
                    sb.AppendLine();

                    // B-beta: header row of polar angles, then azimuth lines from the largest to
                    // the smallest.
                    for (int azimuth = this.AzimuthAngles.Count - 1; azimuth >= 0; azimuth--)
                    {
                        double aa = this.AzimuthAngles[azimuth];
                        sb.Append(this.AzimuthAngles[azimuth].ToString(culture));
                        sb.Append(celldivider);

                        for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                        {
                            double pa = this.PolarAngles[polar];
                            double val = this.DIntensities[azimuth, polar];
                            sb.Append(val.ToString(culture));
                            if (polar < this.PolarAngles.Count - 1)
                            {
                                sb.Append(celldivider);
                            }
                        }
                        sb.AppendLine();
                    }
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }

            }
            else if (this.CoordinateSystem is CGammaSystem)
            {
                try
                {
                    for (int azimuth = 0; azimuth < this.AzimuthAngles.FullCount; azimuth++)
                    {
                        sb.Append(this.AzimuthAngles.FullAngles[azimuth].ToString(culture));
                        if (azimuth < this.AzimuthAngles.FullCount - 1)
                        {
                            sb.Append(celldivider);
                        }
                    }
                    sb.AppendLine();

                    // C-gamma: header of all azimuth planes and polar lines in ascending order.
                    for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                    {
                        sb.Append(this.PolarAngles[polar].ToString(culture));
                        sb.Append(celldivider);
                        for (int azimuth = 0; azimuth < this.AzimuthAngles.FullCount; azimuth++)
                        {
                            double val = this.DIntensities[azimuth, polar];
                            sb.Append(val.ToString(culture));
                            if (azimuth < this.AzimuthAngles.FullCount - 1)
                            {
                                sb.Append(celldivider);
                            }
                        }
                        sb.AppendLine();
                    }

                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }


            return sb.ToString();
        }

        public string GetExcelAnglesStringTransposed(string celldivider = "\t")
        {
            // Uses the row-building form, which produces the same layout.
            return GetExcelAnglesStringTransposedFast(celldivider);
        }

        public string GetExcelAnglesStringTransposedSlow(string celldivider = "\t")
        {
            // One line per azimuth angle with polar angles as columns. ToString uses the current
            // culture, so the decimal separator follows the machine settings.
            StringBuilder sb = new StringBuilder();

            sb.Append(this.CoordinateSystem.Name);
            sb.Append(celldivider);

            try
            {
                for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                {
                    // Header of polar angles after the system name cell.
                    sb.Append(this.PolarAngles[polar].ToString());
                    if (polar < this.PolarAngles.Count - 1)
                    {
                        sb.Append(celldivider);
                    }
                }
                sb.AppendLine();

                for (int azimuth = 0; azimuth < this.AzimuthAngles.Count; azimuth++)
                {
                    double aa = this.AzimuthAngles[azimuth];
                    sb.Append(this.AzimuthAngles[azimuth].ToString());
                    sb.Append(celldivider);

                    for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                    {
                        double pa = this.PolarAngles[polar];
                        double val = this.DIntensities[azimuth, polar];
                        sb.Append(val.ToString());
                        if (polar < this.PolarAngles.Count - 1)
                        {
                            sb.Append(celldivider);
                        }
                    }
                    sb.AppendLine();
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }

            return sb.ToString();
        }

        public string GetExcelAnglesStringTransposedFast(string celldivider = "\t")
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.CoordinateSystem.Name);
            sb.Append(celldivider);

            try
            {
                for (int polar = 0; polar < this.PolarAngles.Count; polar++)
                {
                    sb.Append(this.PolarAngles[polar].ToString());
                    if (polar < this.PolarAngles.Count - 1)
                    {
                        sb.Append(celldivider);
                    }
                }
                sb.AppendLine();

                for (int azimuth = 0; azimuth < this.AzimuthAngles.Count; azimuth++)
                {
                    // Reads a whole plane with GetColumn and joins it in one step instead of cell
                    // by cell. The current culture again sets the number format.
                    var intensities = this.DIntensities.GetColumn<double>(azimuth);

                    sb.AppendLine($"{this.AzimuthAngles[azimuth].ToString()}{celldivider}{string.Join(celldivider, intensities)}");
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }

            return sb.ToString();
        }

        public double[,] GetAngleLimits(ISystemOfPlanes targetsystem)
        {
            // Projects every grid direction into the target system and keeps the extreme angles.
            // The work grows with the number of azimuth angles times the number of polar angles.
            double[,] result = new double[2, 2];

            Stopwatch st = Stopwatch.StartNew();
            double aamin = double.MaxValue;
            double aamax = double.MinValue;
            double pamin = double.MaxValue;
            double pamax = double.MinValue;

            List<AnglePosition> outerangles = new List<AnglePosition>();
            for (int iaa = 0; iaa < this.AzimuthAngles.Count; iaa++)
            {
                for (int ipa = 0; ipa < this.PolarAngles.Count; ipa++)
                {
                    outerangles.Add(new AnglePosition() { AzimuthAngle = this.AzimuthAngles[iaa], PolarAngle = this.PolarAngles[ipa] });
                }
            }

            for (int i = 0; i < outerangles.Count; i++)
            {
                AnglePosition ap = outerangles[i];

                // Each grid angle pair becomes a direction vector in this system and is read back
                // as angles in the target system.
                var originalvector = this.CoordinateSystem.GetVector(ap.AzimuthAngle, ap.PolarAngle);
                var tangles = targetsystem.GetAngles(originalvector);
                if (tangles.Item1 < aamin) aamin = Math.Min(tangles.Item1, aamin);
                if (tangles.Item1 > aamax) aamax = Math.Max(tangles.Item1, aamax);
                if (tangles.Item2 < pamin) pamin = Math.Min(tangles.Item2, pamin);
                if (tangles.Item2 > pamax) pamax = Math.Max(tangles.Item2, pamax);
            }
            st.Stop();

            // The layout is [[azimuth min, polar min], [azimuth max, polar max]].
            return new double[,] { { aamin, pamin }, { aamax, pamax } };
        }

        [Obsolete("Please use ConvertTo(ISystemOfPlanes targetsystem, double targetpolarangle_delta, double targetazimuthangle_delta) to avoid angular problems. This method will removed in Version 2.0")]
        public IntensityDistribution ConvertTo(ISystemOfPlanes targetsystem, double[] targetazimuthangles, double[] targetpolarangles, bool luminousfluxcorrection = true)
        {
            // Wraps the target arrays in angle lists.
            return this.ConvertTo(targetsystem, new CircularAngleList(targetazimuthangles), new AngleList(targetpolarangles), luminousfluxcorrection);
        }

        [Obsolete("Please use ConvertTo(ISystemOfPlanes targetsystem, double targetpolarangle_delta, double targetazimuthangle_delta) to avoid angular problems. This method will removed in Version 2.0")]
        public IntensityDistribution ConvertTo(ISystemOfPlanes targetsystem, CircularAngleList targetazimuthangles, AngleList targetpolarangles, bool luminousfluxcorrection = true)
        {
            AnglePosition[,] aps = new AnglePosition[targetazimuthangles.Count, targetpolarangles.Count];
            AnglePosition[,] apt = new AnglePosition[targetazimuthangles.Count, targetpolarangles.Count];

            Quaternion[,] qintensities = new Quaternion[targetazimuthangles.Count, targetpolarangles.Count];
            double[,] intensities = new double[targetazimuthangles.Count, targetpolarangles.Count];

            for (int iaa = 0; iaa < targetazimuthangles.Count; iaa++)
            {
                for (int ipa = 0; ipa < targetpolarangles.Count; ipa++)
                {
                    try
                    {
                        apt[iaa, ipa] = new AnglePosition() { AzimuthAngle = targetazimuthangles[iaa], PolarAngle = targetpolarangles[ipa] };
                        aps[iaa, ipa] = new AnglePosition() { AzimuthAngle = iaa, PolarAngle = ipa };

                        double targetangle_azimuth = targetazimuthangles[iaa];
                        double targetangle_polar = targetpolarangles[ipa];

                        // EnsureRange brings the target angles into the system's valid range
                        // before the direction is formed.
                        targetsystem.EnsureRange(ref targetangle_azimuth, ref targetangle_polar);

                        Quaternion targetd = targetsystem.GetQuaternion(targetangle_azimuth, targetangle_polar);
                        // The target direction is expressed in this distribution's own angles and
                        // passed through RoundToDoublePrecision, so that the exact-match tests in
                        // QuaternionInterpolation compare the rounded values.
                        var origanalgles = this.CoordinateSystem.GetAngles(targetd);

                        origanalgles = ELVIFEN.Tools.Math.Rounding.RoundToDoublePrecision(origanalgles);

                        var testpolar = this.CoordinateSystem.IsInRange(origanalgles);

                        // Intensity comes from the source grid, and the direction is the target
                        // direction.
                        qintensities[iaa, ipa] = this.QuaternionInterpolation(targetd, origanalgles);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error during Interpolation", ex);
                    }
                    intensities[iaa, ipa] = qintensities[iaa, ipa].Real;
                }
            }

            // The new grid goes through the constructor again, so symmetry handling and pole
            // averaging also apply to the converted values.
            IntensityDistribution result = new IntensityDistribution(targetsystem, targetazimuthangles, targetpolarangles, intensities);

            if (luminousfluxcorrection)
            {
                // Scales the grid so that the converted distribution keeps the source flux. For
                // example, 1000 lm before and 980 lm after give a factor of about 1.0204, and the
                // distribution is rebuilt from the scaled grid.
                double oldflux = TotalFlux;
                double newflux = result.TotalFlux;
                var zw = oldflux / newflux;

                double[,] cintensities = intensities.ScaleArray(zw);
                result = new IntensityDistribution(targetsystem, targetazimuthangles, targetpolarangles, cintensities);
            }
            return result;
        }

        private Quaternion QuaternionInterpolation(Quaternion direction, Tuple<double, double> angles)
        {
            // Two-neighbour lookup. With no stencil on either axis the result is a zero-intensity
            // quaternion in the requested direction; a direction on grid angles of both axes
            // returns the stored quaternion; anything else is interpolated.
            Quaternion result = Quaternion.Identity;

            double azimuthangle = angles.Item1;
            double polarangle = angles.Item2;

            var azimuthangles = this.AzimuthAngles.GetNeighbourAngles(azimuthangle, 2);
            var polarangles = this.PolarAngles.GetNeighbourAngles(polarangle, 2);

            if (azimuthangles == null || polarangles == null)
            {
                result = new Quaternion(0, direction.ImagX, direction.ImagY, direction.ImagZ);
            }
            else
            {
                // An exact match means the requested angle equals one of its two neighbours.
                if (azimuthangles[0].Item1 == azimuthangle || azimuthangles[1].Item1 == azimuthangle)
                {
                    if (polarangles[0].Item1 == polarangle || polarangles[1].Item1 == polarangle)
                    {
                        int indexazimuth = this.AzimuthAngles.GetIndex(azimuthangle);
                        int indexpolar = this.PolarAngles.GetIndex(polarangle);

                        result = this.QIntensities[indexazimuth, indexpolar];
                        return result;
                    }
                }

                try
                {
                    result = this.InterpolateQuaternion(direction, angles);
                }
                catch (Exception ex)
                {
                    throw new Exception("Error during Interpolation", ex);
                }
            }

            return result;
        }

        public IntensityDistribution ConvertTo(ISystemOfPlanes targetsystem, float targetazimuth_angle_delta, float targetpolarangle_delta, bool luminousfluxcorrection = true)
        {
            // Builds regular target grids from the system's limits. The azimuth list stops one
            // step before the maximum; for example, limits 0 to 360 with a step of 15 give 0 to
            // 345, 24 planes.
            CircularAngleList targetazimuthangles = new CircularAngleList(
                (float)targetsystem.AzimuthAngleMinimum,
                (float)targetsystem.AzimuthAngleMaximum - targetazimuth_angle_delta, targetazimuth_angle_delta, 5);
            AngleList targetpolarangles = new AngleList(
                    targetsystem.PolarAngleMinimum,
                    targetsystem.PolarAngleMaximum, (double)targetpolarangle_delta, 5);

            Quaternion[,] qintensities = new Quaternion[targetazimuthangles.Count, targetpolarangles.Count];
            double[,] intensities = new double[targetazimuthangles.Count, targetpolarangles.Count];

            for (int iaa = 0; iaa < targetazimuthangles.Count; iaa++)
            {
                double targetangle_azimuth = targetazimuthangles[iaa];

                for (int ipa = 0; ipa < targetpolarangles.Count; ipa++)
                {
                    try
                    {
                        double targetangle_polar = targetpolarangles[ipa];

                        // The target direction is read back in this system's angles, and the
                        // neighbours found here decide between copying and interpolating.
                        Quaternion targetd = targetsystem.GetQuaternion(targetangle_azimuth, targetangle_polar);
                        var origanalgles = this.CoordinateSystem.GetAngles(targetd);

                        origanalgles = ELVIFEN.Tools.Math.Rounding.RoundToDoublePrecision(origanalgles);

                        var originalvector = this.CoordinateSystem.GetVector(origanalgles.Item1, origanalgles.Item2);

                        var neighbourazimuthangles = this.AzimuthAngles.GetNeighbourAngles(origanalgles.Item1, 2);
                        var neighbourpolarangles = this.PolarAngles.GetNeighbourAngles(origanalgles.Item2, 2);

                        try
                        {
                            // With no stencil the cell gets a zero-intensity quaternion in the
                            // target system's direction for that cell.
                            if (neighbourazimuthangles == null || neighbourpolarangles == null)
                            {
                                qintensities[iaa, ipa] = targetsystem.GetQuaternion(targetazimuthangles[iaa], targetpolarangles[ipa], 0, 1);
                            }
                            else
                            {
                                // Angles that match a grid point on both axes copy the stored
                                // quaternion without interpolation.
                                if (neighbourazimuthangles[0].Item1 == origanalgles.Item1 || neighbourazimuthangles[1].Item1 == origanalgles.Item1)
                                {
                                    if (neighbourpolarangles[0].Item1 == origanalgles.Item2 || neighbourpolarangles[1].Item1 == origanalgles.Item2)
                                    {
                                        int indexazimuth = this.AzimuthAngles.GetIndex(origanalgles.Item1);
                                        int indexpolar = this.PolarAngles.GetIndex(origanalgles.Item2);

                                        qintensities[iaa, ipa] = this.QIntensities[indexazimuth, indexpolar];
                                        // continue skips the copy at the end of the loop body, so it is done here.
                                        intensities[iaa, ipa] = qintensities[iaa, ipa].Real;
                                        continue;
                                    }
                                }

                                try
                                {
                                    qintensities[iaa, ipa] = this.InterpolateQuaternion(targetd, origanalgles);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("Error during Interpolation", ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Error during Interpolation", ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error during Interpolation", ex);
                    }
                    intensities[iaa, ipa] = qintensities[iaa, ipa].Real;
                }
            }

            // The converted grid is run through the constructor, so symmetry handling and pole
            // averaging apply again.
            IntensityDistribution result = new IntensityDistribution(targetsystem, targetazimuthangles, targetpolarangles, intensities);

            if (luminousfluxcorrection)
            {
                // Flux correction as in the list-based overload: the grid is scaled by source flux
                // over converted flux and rebuilt.
                double oldflux = this.TotalFlux;
                double newflux = result.TotalFlux;
                double zw = oldflux / newflux;

                double[,] cintensities = intensities.ScaleArray(zw);
                result = new IntensityDistribution(targetsystem, targetazimuthangles, targetpolarangles, cintensities);
            }
            return result;
        }

        public IntensityDistribution ConvertTo(ISystemOfPlanes targetsystem, bool luminousfluxcorrection = true)
        {
            // Keeps the source step sizes as target steps.
            double targetazimuth_angle_delta = this.AzimuthAngles.StepSize;
            double targetpolarangle_delta = this.PolarAngles.StepSize;

            // An uneven grid on either axis switches both steps to 1.
            if (!this.AzimuthAngles.Equidistant || !this.PolarAngles.Equidistant)
            {
                targetazimuth_angle_delta = 1;
                targetpolarangle_delta = 1;
            }

            return this.ConvertTo(targetsystem, (float)targetazimuth_angle_delta, (float)targetpolarangle_delta, luminousfluxcorrection);
        }

        public IntensityDistribution RawConvertTo(ISystemOfPlanes targetsystem)
        {
            IntensityDistribution result = null;

            try
            {
                double[,] rawresult = new double[this.AzimuthAngles.FullCount, this.PolarAngles.Count];

                List<double> targetaa = new List<double>();
                // Target azimuths come from mapping each source azimuth at the middle of the
                // system's polar range. This treats the target azimuth as depending only on the
                // source azimuth.
                double polar = (this.CoordinateSystem.PolarAngleMaximum + this.CoordinateSystem.PolarAngleMinimum) / 2;
                foreach (var aa in this.AzimuthAngles.Angles)
                {
                    var cq = this.CoordinateSystem.GetQuaternion(aa, polar);
                    var cangles = targetsystem.GetAngles(cq);
                    cangles = ELVIFEN.Tools.Math.Rounding.RoundToDoublePrecision(cangles);
                    targetaa.Add(cangles.Item1);
                }

                // Azimuth-Target-Angles
                List<double> sortedaa = new List<double>(targetaa);
                sortedaa.Sort();

                //  Polar-Target-Angles
                List<double> targetpa = new List<double>();
                // Target polar angles likewise come from the source polar angles at the middle of
                // the azimuth range.
                var aa_ = (this.CoordinateSystem.AzimuthAngleMaximum + this.CoordinateSystem.AzimuthAngleMinimum) / 2;
                foreach (var pa in this.PolarAngles.Angles)
                {
                    var cq = this.CoordinateSystem.GetQuaternion(aa_, pa);
                    var cangles = targetsystem.GetAngles(cq);
                    cangles = ELVIFEN.Tools.Math.Rounding.RoundToDoublePrecision(cangles);
                    targetpa.Add(cangles.Item2);
                }

                List<double> sortedpa = new List<double>(targetpa);
                sortedpa.Sort();

                // indextranspose[i] is the source azimuth index whose mapped angle sorts into
                // place i. For example, mapped {90, 0, 180} sort to {0, 90, 180} and give {1, 0,
                // 2}. With equal mapped angles IndexOf finds the first one, so both sorted places
                // read the same source plane.
                int[] indextranspose = new int[targetaa.Count];
                for (int i = 0; i < sortedaa.Count; i++)
                {
                    double newvalue = sortedaa[i];
                    indextranspose[i] = targetaa.IndexOf(newvalue);
                }
                // Same reordering for the polar axis.
                int[] polartranspose = new int[targetpa.Count];
                for (int i = 0; i < sortedpa.Count; i++)
                {
                    double newvalue = sortedpa[i];
                    polartranspose[i] = targetpa.IndexOf(newvalue);
                }

                for (int i = 0; i < targetaa.Count; i++)
                {
                    int azz = indextranspose[i];
                    for (int j = 0; j < targetpa.Count; j++)
                    {
                        // Values are copied in sorted order; nothing is interpolated.
                        rawresult[i, j] = this.DIntensities[azz, polartranspose[j]];
                    }
                }

                // Built with the constructor defaults, so symmetry handling and pole averaging
                // apply. Any failure is wrapped and rethrown.
                result = new IntensityDistribution(targetsystem, new CircularAngleList(sortedaa, true), new AngleList(sortedpa), rawresult);
            }
            catch (Exception ex)
            {
                throw new Exception("Exception in RawConvertTo", ex);
            }

            return result;
        }
        #endregion Matrix Creation

        #region Operators

        /// <summary>
        /// Subtracts one LID from another LID
        /// </summary>
        /// <param name="distribution1"></param>
        /// <param name="distribution2"></param>
        /// <returns></returns>
        public static IntensityDistribution operator -(IntensityDistribution distribution1, IntensityDistribution distribution2)
        {

            // Both operands are first expanded to all planes so that their grids can be aligned.
            if (distribution1.Symmetry != Symmetries.NoSymmetry)
            {
                distribution1 = SymmetryOperators.Unsymmetrize(distribution1);
            }
            if (distribution2.Symmetry != Symmetries.NoSymmetry)
            {
                distribution2 = SymmetryOperators.Unsymmetrize(distribution2);
            }

            // A common step from Algebra.LCM of both step sizes. Both operands are resampled to
            // it, so cell [i, j] refers to the same angles in each.
            var lcmazimuth = Algebra.LCM(distribution1.AzimuthAngles.StepSize, distribution2.AzimuthAngles.StepSize);
            var lcmpolar = Algebra.LCM(distribution1.PolarAngles.StepSize, distribution2.PolarAngles.StepSize);

            // Resampling returns new distributions; the operands stay unchanged.
            var intensities1 = ResolutionOperators.ChangeResolution(distribution1, lcmazimuth, lcmpolar, false, false);
            var intensities2 = ResolutionOperators.ChangeResolution(distribution2, lcmazimuth, lcmpolar, false, false);

            var azimuths = (CircularAngleList)intensities1.AzimuthAngles.Clone();
            var polars = (AngleList)intensities1.PolarAngles.Clone();

            // Cell-wise difference. The result takes the first operand's system and copies of its
            // angle lists.
            var intensities = ELVIFEN.Tools.Data.Arrays.ArraySubstract(intensities1.DIntensities, intensities2.DIntensities, true);

            return new IntensityDistribution(intensities1.CoordinateSystem, azimuths, polars, intensities);
        }

        public static IntensityDistribution operator +(IntensityDistribution distribution1, IntensityDistribution distribution2)
        {
            // Same alignment as subtraction: expand symmetric operands, then resample both to a
            // common step.
            if (distribution1.Symmetry != Symmetries.NoSymmetry)
            {
                distribution1 = SymmetryOperators.Unsymmetrize(distribution1);
            }
            if (distribution2.Symmetry != Symmetries.NoSymmetry)
            {
                distribution2 = SymmetryOperators.Unsymmetrize(distribution2);
            }

            var lcmazimuth = Algebra.LCM(distribution1.AzimuthAngles.StepSize, distribution2.AzimuthAngles.StepSize);
            var lcmpolar = Algebra.LCM(distribution1.PolarAngles.StepSize, distribution2.PolarAngles.StepSize);

            var intensities1 = ResolutionOperators.ChangeResolution(distribution1, lcmazimuth, lcmpolar, false, false);
            var intensities2 = ResolutionOperators.ChangeResolution(distribution2, lcmazimuth, lcmpolar, false, false);


            var azimuths = (CircularAngleList)intensities1.AzimuthAngles.Clone();
            var polars = (AngleList)intensities1.PolarAngles.Clone();

            // Cell-wise sum on the aligned grids.
            var intensities = ELVIFEN.Tools.Data.Arrays.ArrayAdd(intensities1.DIntensities, intensities2.DIntensities);

            return new IntensityDistribution(intensities1.CoordinateSystem, azimuths, polars, intensities);
        }

        public static IntensityDistribution operator +(IntensityDistribution distribution, double summand)
        {
            // Adds the summand to every cell and builds a new distribution from fresh angle lists.
            return new IntensityDistribution(distribution.CoordinateSystem, new CircularAngleList(distribution.AzimuthAngles.ToArray()),
                                            new AngleList(distribution.PolarAngles.ToArray()),
                                            ELVIFEN.Tools.Data.Arrays.ArrayAdd(distribution.DIntensities, summand));
        }

        public static IntensityDistribution operator *(IntensityDistribution distribution, double factor)
        {

            // Scales every cell through ArrayMultiply and builds a new distribution; the operand
            // stays unchanged.
            return new IntensityDistribution(distribution.CoordinateSystem, new CircularAngleList(distribution.AzimuthAngles.ToArray()), new AngleList(distribution.PolarAngles.ToArray()),
                                             ELVIFEN.Tools.Data.Arrays.ArrayMultiply(distribution.DIntensities, factor, 5));
        }

        public static IntensityDistribution operator *(double factor, IntensityDistribution distribution)
        {
            return distribution * factor;
        }

        public static IntensityDistribution operator /(IntensityDistribution distribution, double factor)
        {
            // Multiplies by the reciprocal; a factor of 0 makes the reciprocal infinite.
            return new IntensityDistribution(
                distribution.CoordinateSystem,
                new CircularAngleList(distribution.AzimuthAngles.ToArray()),
                new AngleList(distribution.PolarAngles.ToArray()),
                ELVIFEN.Tools.Data.Arrays.ArrayMultiply(distribution.DIntensities, 1 / factor, 5));
        }

        /// <summary>
        /// The number divided by each intensity; a zero intensity gives infinity.
        /// </summary>
        public static IntensityDistribution operator /(double factor, IntensityDistribution distribution)
        {
            // A grid of the right size is filled with the number, by adding it to zeros, and then
            // divided cell by cell by the intensities.
            double[,] intensities = distribution.DIntensities;
            return new IntensityDistribution(
                distribution.CoordinateSystem,
                new CircularAngleList(distribution.AzimuthAngles.ToArray()),
                new AngleList(distribution.PolarAngles.ToArray()),
                ELVIFEN.Tools.Data.Arrays.ArrayDivide(ELVIFEN.Tools.Data.Arrays.ArrayAdd(new double[intensities.GetLength(0), intensities.GetLength(1)], factor), intensities, false));
        }

        public static IntensityDistribution Normalize(IntensityDistribution intensityDistribution, double totaldistributionflux = 1000)
        {
            // Retrieve the photometric information
            double[,] intensities = intensityDistribution.DIntensities;

            // Normalize the photometric information to the given total flux
            double cwert = totaldistributionflux / intensityDistribution.TotalFlux;
            // For example, a total flux of 2500 lm normalised to 1000 gives cwert 0.4.
            double[,] cint = ELVIFEN.Tools.Data.Arrays.ArrayMultiply(intensities, cwert);

            // The input's own angle list objects are passed on, and the constructor runs symmetry
            // handling and pole averaging on the scaled grid.
            return new IntensityDistribution(intensityDistribution.CoordinateSystem, intensityDistribution.AzimuthAngles, intensityDistribution.PolarAngles, cint);
        }

        #endregion

        #region Statistics

        private static Tuple<int, int>[] FindMinMax(double[,] intensityarray)
        {
            // One pass finds both extremes, starting from cell [0, 0]. A null grid gives an array
            // of two nulls.
            Tuple<int, int>[] result = new Tuple<int, int>[2];

            if (intensityarray != null)
            {
                int indexofminimum_azimuth = 0;
                int indexofminimum_polar = 0;
                double minimum = intensityarray[indexofminimum_azimuth, indexofminimum_polar];

                int indexofmaximum_azimuth = 0;
                int indexofmaximum_polar = 0;
                double maximum = intensityarray[indexofmaximum_azimuth, indexofmaximum_polar];

                for (int azimuthindex = 0; azimuthindex < intensityarray.GetLength(0); azimuthindex++)
                {
                    for (int polarindex = 0; polarindex < intensityarray.GetLength(1); polarindex++)
                    {
                        // Strict comparisons keep the first position in scan order (azimuth outer,
                        // polar inner) when values tie.
                        if (intensityarray[azimuthindex, polarindex] < minimum)
                        {
                            minimum = intensityarray[azimuthindex, polarindex];
                            indexofminimum_azimuth = azimuthindex;
                            indexofminimum_polar = polarindex;
                        }

                        if (intensityarray[azimuthindex, polarindex] > maximum)
                        {
                            maximum = intensityarray[azimuthindex, polarindex];
                            indexofmaximum_azimuth = azimuthindex;
                            indexofmaximum_polar = polarindex;
                        }
                    }
                }

                result[0] = new Tuple<int, int>(indexofminimum_azimuth, indexofminimum_polar);
                result[1] = new Tuple<int, int>(indexofmaximum_azimuth, indexofmaximum_polar);
            }

            return result;
        }

        private double[] FindAngles(double[] columnvalues, double leveltofind)
        {
            double[] finalangles = null;

            // The profile is normally read against the polar angles of one plane.
            double[] angles = PolarAngles.Angles;
            if (columnvalues.Length != angles.Length)
            {
                // A profile of 2n-1 values spans two opposite half-planes. For polar {0, 10, 20}
                // the axis becomes {20, 10, 0, -10, -20}, with the second half negated.
                if (columnvalues.Length == angles.Length * 2 - 1)
                {
                    angles = new double[columnvalues.Length];

                    for (int i = 0; i < PolarAngles.Count; i++)
                    {
                        double value = PolarAngles[PolarAngles.Count - 1 - i];
                        angles[i] = value;
                        angles[columnvalues.Length - 1 - i] = -value;
                    }
                }
            }

            List<int[]> leftindizes = new List<int[]>();
            List<double[]> leftpolarangles = new List<double[]>();
            List<double[]> leftreadings = new List<double[]>();

            List<int[]> rightindizes = new List<int[]>();
            List<double[]> rightpolarangles = new List<double[]>();
            List<double[]> rightreadings = new List<double[]>();

            try
            {
                // Rising crossings (below the level, then at or above it) go to the left lists,
                // falling crossings to the right lists.
                for (int i = 0; i < columnvalues.Length - 1; i++)
                {
                    if (columnvalues[i] < leveltofind)
                    {
                        if (columnvalues[i + 1] >= leveltofind)
                        {
                            leftindizes.Add(new int[] { i, i + 1 });
                            leftpolarangles.Add(new double[] { angles[i], angles[i + 1] });
                            leftreadings.Add(new double[] { columnvalues[i], columnvalues[i + 1] });
                        }
                    }

                    if (columnvalues[i] >= leveltofind)
                    {
                        if (columnvalues[i + 1] < leveltofind)
                        {
                            rightindizes.Add(new int[] { i, i + 1 });
                            rightpolarangles.Add(new double[] { angles[i], angles[i + 1] });
                            rightreadings.Add(new double[] { columnvalues[i], columnvalues[i + 1] });

                        }
                    }
                }

                List<double> zwlists = new List<double>();
                List<double> zwanglei = new List<double>();
                if (leftindizes.Count > 0)
                {
                    for (int i = 0; i < leftindizes.Count; i++)
                    {
                        // zw is the share of the segment at which the level is reached. For
                        // example, readings 40 and 60 at angles 10 and 20 with level 50 give zw
                        // 0.5 and angle 15.
                        double zw = (leveltofind - leftreadings[i][0]) / (leftreadings[i][1] - leftreadings[i][0]);
                        double angle = leftpolarangles[i][0] + ((leftpolarangles[i][1] - leftpolarangles[i][0]) * zw);

                        zwlists.Add(zw);
                        zwanglei.Add(angle);
                    }
                }
                List<double> zw1lists = new List<double>();
                List<double> zw1anglei = new List<double>();
                if (rightindizes.Count > 0)
                {
                    for (int i = 0; i < rightindizes.Count; i++)
                    {
                        double zw = (leveltofind - rightreadings[i][0]) / (rightreadings[i][1] - rightreadings[i][0]);
                        double angle = rightpolarangles[i][0] + ((rightpolarangles[i][1] - rightpolarangles[i][0]) * zw);

                        zw1lists.Add(zw);
                        zw1anglei.Add(angle);
                    }

                }

                // No crossing at all gives null.
                if (leftindizes.Count == 0 && rightindizes.Count == 0)
                {
                    return null;
                }

                // If only one kind of crossing exists, every crossing of that kind is returned.
                if (zw1anglei == null || zw1anglei.Count == 0)
                {
                    if (zwanglei != null && zwanglei.Count > 0)
                    {
                        return zwanglei.ToArray();
                    }
                }
                if (zw1anglei.Count > 0 && (zwanglei == null || zwanglei.Count == 0))
                {
                    return zw1anglei.ToArray();
                }

                // One rising and one falling crossing form the pair [rising, falling].
                if (zw1anglei.Count == 1 && zwanglei.Count == 1)
                {
                    finalangles = new double[] { zwanglei[0], zw1anglei[0] };
                }
                else if (zw1anglei.Count == 2)
                {
                    // With two falling crossings, the largest value from the first falling segment
                    // to the last decides which crossings are used.
                    int f = rightindizes.First()[0];
                    int l = rightindizes.Last()[1];

                    double max = 0;
                    for (int i = f; i < l; i++)
                    {
                        if (columnvalues[i] > max)
                        {
                            max = columnvalues[i];
                        }
                    }
                    // A peak above fwtm_decision_factor times the level selects the last
                    // crossings, otherwise the first. For example, level 100 and peak 250 exceed 2
                    // x 100, so the last pair is used.
                    if (max / leveltofind > fwtm_decision_factor)
                    {
                        finalangles = new double[] { zwanglei.Last(), zw1anglei.Last() };
                    }
                    else
                    {
                        finalangles = new double[] { zwanglei.First(), zw1anglei.First() };
                    }
                }
                else
                {
                    // Any other mix pairs the first rising crossing with the first falling
                    // crossing.
                    finalangles = new double[] { zwanglei[0], zw1anglei[0] };
                }


                if (finalangles == null)
                {
                    finalangles = new double[] { zw1anglei.Last() };
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and whatever finalangles holds at that point is returned,
                // null if it was never set.
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return finalangles;
        }

        #endregion

        #region Operators and more

        /// <summary>
        /// Peak-to-level ratio that FindAngles uses to choose between crossing pairs.
        /// </summary>
        double fwtm_decision_factor = 2;

        /// <summary>
        /// Computes the Full Width Half Maximum angles of all azimuth planes.
        /// </summary>
        /// <param name="distribution"></param>
        /// <param name="maximum"></param>
        /// <param name="relintensity"></param>
        /// <returns></returns>
        public static double[] ComputeFWHMAngles(IntensityDistribution distribution, MaximumDefinition maximum = MaximumDefinition.BeamMaximum, double relintensity = 0.5)
        {
            double[] result = new double[distribution.AzimuthAngles.FullCount];

            // The level is relintensity times the overall maximum; for example, a maximum of 2000
            // at 0.5 gives 1000. Definitions not handled below keep this level.
            double intensitytofind = relintensity * distribution.Maximum;

            // CenterBeamIntensity uses the exact value at (0, 0), which is 0 when that angle pair
            // is not on the grid.
            if (maximum == MaximumDefinition.CenterBeamIntensity)
            {
                intensitytofind = relintensity * distribution[0d, 0d];
            }
            for (int i = 0; i < distribution.AzimuthAngles.FullCount; i++)
            {
                // WithinEachPlane takes the level from each plane's own maximum.
                if (maximum == MaximumDefinition.WithinEachPlane)
                {
                    intensitytofind = relintensity * distribution.PlaneMaxima[i];
                }

                // Each plane gets one angle from ComputeFWHMAngle, 0 when its profile never
                // crosses the level.
                result[i] = ComputeFWHMAngle(distribution, i, intensitytofind);
            }

            return result;
        }

        /// <summary>
        /// Computes the half maximum value angle in the specified plane.
        /// </summary>
        /// <param name="distribution"></param>
        /// <param name="azimuthindex"></param>
        /// <returns></returns>
        public static double ComputeFWHMAngle(IntensityDistribution distribution, int azimuthindex, double intensitytofind)
        {
            double a = 0;
            try
            {
                // The plane's polar profile is read with GetColumn and searched by FindAngles.
                double[] polarangles = distribution.PolarAngles.Angles;

                double[] columnvalues = distribution.DIntensities.GetColumn<double>(azimuthindex);
                var fwha = distribution.FindAngles(columnvalues, intensitytofind);

                if (fwha != null)
                {
                    // Only the first reported crossing is used; no crossing or an error gives 0.
                    a = fwha.First();
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return a;
        }

        /// <summary>
        /// Computes the centroid vector
        /// </summary>
        /// <param name="distribution"></param>
        /// <param name="thresholdpercent"></param>
        /// <returns></returns>
        public static MathNet.Numerics.LinearAlgebra.Double.Vector ComputeCentroidVector(IntensityDistribution distribution, double thresholdpercent = 0.5)
        {
            // Sums each intensity vector weighted by its cell's solid angle, over cells strictly
            // above thresholdpercent times the maximum. With threshold 0.5 and maximum 2000, only
            // cells above 1000 contribute.
            MathNet.Numerics.LinearAlgebra.Double.Vector result = new DenseVector(3);
            try
            {
                double[] sum = new double[3];
                var count = 0;
                var countoutside = 0;

                // Cells at or below this value are counted as outside and add nothing.
                double tosubtract = thresholdpercent * distribution.Maximum;

                for (int polarindex = 0; polarindex < distribution.PolarAngles.Count; polarindex++)
                {
                    for (int azimuthindex = 0; azimuthindex < distribution.AzimuthAngles.FullCount; azimuthindex++)
                    {
                        count++;
                        // count and countoutside tally cells inside and outside the threshold for
                        // the ratio computed after the loop.
                        if (distribution.DIntensities[azimuthindex, polarindex] > tosubtract)
                        {
                            var vector = distribution.CoordinateSystem.GetVector(distribution.AzimuthAngles[azimuthindex], distribution.PolarAngles[polarindex], distribution.DIntensities[azimuthindex, polarindex]);

                            double azimuthdelta = 0;
                            distribution.CoordinateSystem.ComputeSolidAngle(distribution.AzimuthAngles, azimuthindex, distribution.PolarAngles, polarindex);
                            // The cell's solid angle is the product of its azimuth and polar
                            // extents from ComputeSolidAzimuthAngle_DINEN13032 and
                            // ComputeSolidPolarAngle_DINEN13032.
                            double solidazimuth = distribution.CoordinateSystem.ComputeSolidAzimuthAngle_DINEN13032(distribution.AzimuthAngles, azimuthindex,
                                distribution.CoordinateSystem.AzimuthAngleMinimum, distribution.CoordinateSystem.AzimuthAngleMaximum, out azimuthdelta);
                            double polardelta = 0;
                            double solidpolar = distribution.CoordinateSystem.ComputeSolidPolarAngle_DINEN13032(distribution.PolarAngles, polarindex,
                                distribution.CoordinateSystem.PolarAngleMinimum, distribution.CoordinateSystem.PolarAngleMaximum, out polardelta);
                            double solidangle = solidazimuth * solidpolar;

                            // The vector, which carries the intensity, is scaled by the cell's
                            // solid angle before it is added.
                            Vector<double> weighted = vector * solidangle;

                            sum[0] += weighted[0];
                            sum[1] += weighted[1];
                            sum[2] += weighted[2];
                        }
                        else
                        {
                            countoutside++;
                        }
                    }
                }

                double percentin = countoutside / (double)count;

                // Each component is rounded to vectordigits places, so a residue such as 3e-15
                // left by sums that cancel becomes 0.
                result = new DenseVector(new double[]{ System.Math.Round(sum[0], vectordigits), System.Math.Round(sum[1], vectordigits),
                                                        System.Math.Round(sum[2], vectordigits) });
            }
            catch (Exception ex)
            {
                // The inner exception is rethrown when there is one, otherwise the caught
                // exception.
                if (ex.InnerException != null) throw ex.InnerException;
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Computes the centroid angles (delta,C-Plane)
        /// </summary>
        /// <param name="distribution"></param>
        /// <param name="thresholdpercent"></param>
        /// <returns></returns>
        public static Tuple<double, double> ComputeCentroidAngles(IntensityDistribution distribution, double thresholdpercent = 0.5)
        {
            // The centroid vector is read back as angles in the distribution's own system.
            var centroidvector = ComputeCentroidVector(distribution, thresholdpercent);
            return distribution.CoordinateSystem.GetAngles(centroidvector);
        }

        /// <summary>
        /// Computes the center axis of this LID as angle values.
        /// </summary>
        public static Tuple<double, double> ComputeMaximumAngles(IntensityDistribution distribution)
        {
            // Returns the angles of the grid maximum, not of the centroid.
            return distribution.MaxAngles;
        }

        /// <summary>
        /// Computes the mboxplot/TENEX ellipse angles.
        /// </summary>
        /// <param name="distribution">IntensityDistribution</param>
        /// <param name="percentage">Percentage/Fraction of Maximum</param>
        /// <returns></returns>
        public static double[] ComputeBeamAngleEllipse(IntensityDistribution distribution, MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double percentage = 0.5)
        {
            double[] result = null;
            double[] differences = null;
            try
            {
                // Beam angles per plane at the given level, over all azimuth planes.
                double[] fwhmangles = ComputeFWHMAngles(distribution, maximumDefinition, percentage);
                differences = new double[fwhmangles.Length];

                // The ellipse is fitted against all plane angles; the fit differences come back
                // through the out array.
                result = EllipseFitOperator.EllipseFitDegreesRot(distribution.AzimuthAngles.FullAngles, fwhmangles, out differences);

                var avg = ELVIFEN.Tools.Data.Arrays.Mean(differences);
                var stddev = ELVIFEN.Tools.Data.Arrays.StdDev(differences, avg);

                // Output: the sum of the first two fit values, each of them doubled, and the third
                // fit value. For example, a fit of {10, 6, 30} gives {16, 20, 12, 30}. Failures
                // are logged and give null.
                result = new double[]{ result[0] + result[1], result[0]*2, result[1]*2, result[2] };
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
                result = null;
            }

            return result;

        }

        /// <summary>
        /// Fits an ellipse to the beam angles and returns its parameters together with the standard deviation of the fit.
        /// </summary>
        /// <param name="distribution"></param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public static double[] ComputeBeamAngleEllipseParameters(IntensityDistribution distribution, out double[] fitdifferences, MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double percentage = 0.5, bool rotatetocentroid = true)
        {
            double[] result = null;
            fitdifferences = null;
            try
            {
                // The optional rotation comes first so that the centroid lies at (0, 0) before the
                // angles are measured. A failed rotation gives null, and the next step then throws
                // into the catch.
                if (rotatetocentroid)
                {
                    distribution = CorrectIntensityDistributionToCentroid(distribution, percentage);
                }

                double[] fwhmangles = ComputeFWHMAngles(distribution, maximumDefinition, percentage);
                fitdifferences = new double[fwhmangles.Length];

                result = EllipseFitOperator.EllipseFitDegreesRot(distribution.AzimuthAngles.FullAngles, fwhmangles, out fitdifferences);
                var fitavg = ELVIFEN.Tools.Data.Arrays.Mean(fitdifferences);
                var fitstddev = ELVIFEN.Tools.Data.Arrays.StdDev(fitdifferences, fitavg);


                // Output: the first three fit values and the standard deviation of the fit
                // differences.
                result = new double[] { result[0], result[1], result[2], fitstddev };
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
                result = null;
            }

            return result;

        }

        /// <summary>
        /// Computes the beam angle from a cosine fit of the C-planes.
        /// </summary>
        /// <param name="distribution">IntensityDistribution</param>
        /// <returns></returns>
        public static double ComputeBeamAngleCosine(IntensityDistribution distribution)
        {
            double result = 0;

            try
            {
                // The mean of the full angles of the C-plane fits. For example, {10, 12, 14}
                // gives 12. Returns 0 on failure.
                result = CPlaneCosineFitOperator.CPlaneCosineFit(distribution).Select(p => p.Item3).ToArray().Mean();
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
                result = 0;
            }

            return result;

        }

        /// <summary>
        /// Rotates "this" intensity distribution from centroid as center of rotation
        /// so that the the centroid angles lie at (0°,0°) in CGamma.
        /// </summary>
        /// <returns>Intensity Distribution with rotated angles.</returns>
        public static IntensityDistribution CorrectIntensityDistributionToCentroid(IntensityDistribution distribution,
            double thresholdpercent = 0.5)
        {
            // The centroid is computed before the try block, so a failure there reaches the caller
            // instead of giving null.
            var centroidangles = ComputeCentroidAngles(distribution, thresholdpercent);
            double centroidaa = centroidangles.Item1;
            // The centroid polar angle is negated, so the subtraction below adds it.
            double centroidpa = -1 * centroidangles.Item2;

            IntensityDistribution result = null;
            try
            {
                var source = distribution;
                ISystemOfPlanes sourcesystem = source.CoordinateSystem;
                CGammaSystem cgamma = new CGammaSystem();
                BBetaSystem bbeta = new BBetaSystem();

                double[,] intensities = source.DIntensities;
                Tuple<double, double>[,] targetangles = new Tuple<double, double>[intensities.GetLength(0), intensities.GetLength(1)];
                double[,] rotatedintensities = new double[intensities.GetLength(0), intensities.GetLength(1)];

                for (int iaa = 0; iaa < intensities.GetLength(0); iaa++)
                {
                    double aa = source.AzimuthAngles.FullAngles[iaa];
                    for (int ipa = 0; ipa < intensities.GetLength(1); ipa++)
                    {
                        double pa = source.PolarAngles[ipa];

                        // For each output grid point, the plane is turned so that the centroid
                        // plane sits at 0, tilted in B-beta by the centroid polar angle, read back
                        // as C-gamma angles and turned back by the centroid plane. The source is
                        // then sampled at those angles, which brings the centroid to (0, 0).
                        var vector = sourcesystem.GetVector(aa - centroidaa, pa);
                        var betaangles = bbeta.GetAngles(vector);
                        var rotatedvector = bbeta.GetVector(betaangles.Item1 - centroidpa, betaangles.Item2);
                        var cgammaangles = cgamma.GetAngles(rotatedvector);

                        double targetaa = cgammaangles.Item1 + centroidaa;
                        double targetpa = cgammaangles.Item2;
                        // Brings the target angles into C-gamma's valid range before sampling.
                        cgamma.EnsureRange(ref targetaa, ref targetpa);

                        targetangles[iaa, ipa] = new Tuple<double, double>(targetaa, targetpa);
                    }
                }

                for (int iaa = 0; iaa < rotatedintensities.GetLength(0); iaa++)
                {
                    for (int ipa = 0; ipa < rotatedintensities.GetLength(1); ipa++)
                    {
                        try
                        {
                            // Interpolates without memory. Negative values become 0, and a point
                            // that fails is logged and stays 0.
                            double value = source.Interpolate(targetangles[iaa, ipa], false);
                            if (value < 0) value = 0;
                            rotatedintensities[iaa, ipa] = value;
                        }
                        catch (Exception ex)
                        {
                            var msg = ex.Message;
                            Log.Error(msg, ex);
                        }
                    }
                }

                double oldflux = source.TotalFlux;
                var azimuths = new CircularAngleList(source.AzimuthAngles.FullAngles, true);
                var polars = new AngleList(source.PolarAngles.Angles);

                // The result is a C-gamma distribution on the source's full azimuth list and its
                // polar list.
                result = new IntensityDistribution(cgamma, azimuths, polars, rotatedintensities);
                // Marking the result stops its Centroidrotated from rotating it again.
                result.IsCentroidRotated = true;

                double fluxratio = result.TotalFlux / oldflux;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return result;
        }

        /// <summary>
        /// Rotates "this" intensity distribution from centroid as center of rotation
        /// so that the the centroid angles lie at (0°,0°) in CGamma. Rotates the resulting intensity distribution
        /// so that the ellipse major C-plane lies at 0°/180°
        /// </summary>
        /// <returns>Intensity Distribution with rotated angles.</returns>
        public static IntensityDistribution CorrectIntensityDistributionToCentroidAndRotateCPlanes(IntensityDistribution distribution, out double standarddeviation,
               MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double thresholdpercent = 0.5)
        {
            IntensityDistribution result = null;
            standarddeviation = 0;
            try
            {
                // First the centroid is brought to (0, 0); then the ellipse is fitted without a
                // second rotation.
                IntensityDistribution rotatedintensitydistribution = CorrectIntensityDistributionToCentroid(distribution, thresholdpercent);

                double[] cplanefiterrors = null;
                // A null fit result makes the index access below throw, and the method then
                // returns null through the catch.
                double[] ellipseangles = ComputeBeamAngleEllipseParameters(rotatedintensitydistribution, out cplanefiterrors, maximumDefinition, thresholdpercent, false);

                var avg = ELVIFEN.Tools.Data.Arrays.Mean(cplanefiterrors);
                var stddev = ELVIFEN.Tools.Data.Arrays.StdDev(cplanefiterrors, avg);
                standarddeviation = stddev;
                // The C planes are rotated by minus the third ellipse value, which brings the
                // ellipse's major plane to 0.
                result = RotateIntensityDistribution(rotatedintensitydistribution, -1 * ellipseangles[2]);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error("Error in CorrectIntensityDistributionToCentroidAndRotateCPlanes", ex);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Rotates "this" intensity distribution from centroid as center of rotation
        /// so that the the centroid angles lie at (0°,0°) in CGamma. Rotates the resulting intensity distribution
        /// so that the ellipse major C-plane lies at 0°/180°
        /// </summary>
        /// <returns>Intensity Distribution with rotated angles.</returns>
        public static IntensityDistribution CorrectIntensityDistributionToCentroidAndRotateCPlanes(IntensityDistribution distribution, out double standarddeviation, out double[] ellipseparameters,
               MaximumDefinition maximumDefinition = MaximumDefinition.CenterBeamIntensity, double thresholdpercent = 0.5)
        {
            IntensityDistribution result = null;
            standarddeviation = 0;
            // Starts as four zeros and is replaced by the fit result: three fit values and the
            // fit's standard deviation.
            ellipseparameters = new double[4];
            try
            {
                IntensityDistribution rotatedintensitydistribution = CorrectIntensityDistributionToCentroid(distribution, thresholdpercent);

                double[] cplanefiterrors = null;
                ellipseparameters = ComputeBeamAngleEllipseParameters(rotatedintensitydistribution, out cplanefiterrors, maximumDefinition, thresholdpercent, false);

                var avg = ELVIFEN.Tools.Data.Arrays.Mean(cplanefiterrors);
                var stddev = ELVIFEN.Tools.Data.Arrays.StdDev(cplanefiterrors, avg);
                standarddeviation = stddev;
                // Same rotation by minus the third ellipse value as in the overload above.
                result = RotateIntensityDistribution(rotatedintensitydistribution, -1 * ellipseparameters[2]);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error("Error in CorrectIntensityDistributionToCentroidAndRotateCPlanes", ex);
                result = null;
            }

            return result;
        }

        public static IntensityDistribution RotateIntensityDistribution(IntensityDistribution distribution, double cg_Cplane, double cg_polardelta)
        {
            ISystemOfPlanes cg = new CGammaSystem();
            var con = distribution;

            IntensityDistribution cgrotated = null;
            try
            {
                // Input that is not C-gamma is converted first, without flux correction.
                if (con.CoordinateSystem.GetType() != cg.GetType())
                {
                    var contmp = SystemConversionOperator.ConvertSystemTo(con, cg, false);

                    // The rotation angles are converted too: the direction they name in the
                    // original system is read back as C-gamma angles.
                    var newvector = con.CoordinateSystem.GetVector(cg_Cplane, cg_polardelta);
                    var conangles = cg.GetAngles(newvector);

                    cg_Cplane = conangles.Item1;
                    cg_polardelta = conangles.Item2;

                    con = contmp;
                }

                // RotateCIE70 rotates by the C-plane angle and the polar angle.
                cgrotated = RotationOperators.RotateCIE70(con, cg_Cplane, cg_polardelta);
                // Reading these values fills lazy caches of the result (plane maxima, extrema
                // positions, centroid). An error here is logged, and the rotated result is still
                // returned because it was assigned before.
                var testma = cgrotated.PlaneMaxima;
                var fwha = ComputeFWHMAngles(cgrotated);
                var ipos = cgrotated.MaxAngles;
                var centr = cgrotated.CentroidAngles;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return cgrotated;
        }


        public static IntensityDistribution RotateIntensityDistribution(IntensityDistribution distribution, double cdelta)
        {
            ISystemOfPlanes cg = new CGammaSystem();
            var con = distribution;

            IntensityDistribution cgrotated = null;
            try
            {
                if (con.CoordinateSystem.GetType() != cg.GetType())
                {
                    // Non-C-gamma input is converted without flux correction before the planes are
                    // turned.
                    con = SystemConversionOperator.ConvertSystemTo(con, cg, false);
                }

                // Turns the C planes by cdelta, followed by the same cache-filling reads as the
                // overload above.
                cgrotated = RotationOperators.RotateC(con, cdelta);
                var testma = cgrotated.PlaneMaxima;
                var fwha = ComputeFWHMAngles(cgrotated);
                var ipos = cgrotated.MaxAngles;
                var centr = cgrotated.CentroidAngles;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return cgrotated;
        }

        public static Tuple<int, string, IntensityDistribution> TestMergeIntensityDistributions(IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false)
        {
            Tuple<int, string, IntensityDistribution> result = null;
            try
            {
                // Passes the call to MergeOperators and returns its tuple; an error is logged and
                // gives null.
                result = MergeOperators.TestMergeIntensityDistributions(lower, upper, upperpartflip, interpolateToHigherResolution, false);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }
            return result;
        }

        public static IntensityDistribution MergeIntensityDistributions(IntensityDistribution lower, IntensityDistribution upper, FlipTypes upperpartflip = FlipTypes.C90_C270, bool interpolateToHigherResolution = false)
        {
            IntensityDistribution result = null;

            try
            {
                // Passes the call to MergeOperators; an error is logged and gives null.
                result = MergeOperators.MergeIntensityDistributions(lower, upper, upperpartflip, interpolateToHigherResolution, false);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Log.Error(msg, ex);
            }

            return result;
        }
        #endregion

        #region Convert

        public static double[,] Convert(double[,] intensities, ISystemOfPlanes sourcesysteminstance, double[] sourceAzimuthAngles, double[] sourcePolarAngles,
                                        ISystemOfPlanes targetsysteminstance, double[] targetAzimuthAngles, double[] targetPolarAngles)
        {
            // Wraps the raw arrays and builds a source distribution, which applies symmetry
            // handling and pole averaging.
            var caa = new CircularAngleList(sourceAzimuthAngles);
            var cpa = new AngleList(sourcePolarAngles);
            var ld = new IntensityDistribution(sourcesysteminstance, caa, cpa, intensities);

            var caat = new CircularAngleList(targetAzimuthAngles);
            var cpat = new AngleList(targetPolarAngles);
            // Converts to the given target angle lists without flux correction and returns only
            // the grid.
            var ldnew = SystemConversionOperator.ConvertSystemTo(ld, targetsysteminstance, caat, cpat, false);
            return ldnew.DIntensities;
        }

        public static double[,] Convert(double[,] intensities, ISystemOfPlanes sourcesystem, double[] sourceAzimuthAngles, double[] sourcePolarAngles,
                                        ISystemOfPlanes targetsystem, double targetAzimuthAngleDelta, double targetPolarAngleDelta, bool luminousfluxcorrection = true)
        {
            // Same wrapping; the conversion uses regular target steps and optional flux
            // correction.
            var caa = new CircularAngleList(sourceAzimuthAngles);
            var cpa = new AngleList(sourcePolarAngles);
            var ld = new IntensityDistribution(sourcesystem, caa, cpa, intensities);

            return SystemConversionOperator.ConvertSystemTo(ld, targetsystem, targetAzimuthAngleDelta, targetPolarAngleDelta, luminousfluxcorrection).DIntensities;
        }

        public static double[,] RawConvert(double[,] intensities, ISystemOfPlanes sourcesystem, double[] sourceAzimuthAngles, double[] sourcePolarAngles,
                                     ISystemOfPlanes targetsystem)
        {
            double[,] result = null;
            // null when the source system reports that it cannot raw-convert to the target, or
            // when the conversion returns null.
            if (sourcesystem.CanDoRawConvert(targetsystem))
            {
                var intensitydistribution = RawConvertIntensityDistribution(intensities, sourcesystem, sourceAzimuthAngles, sourcePolarAngles, targetsystem);
                if (intensitydistribution != null)
                {
                    result = intensitydistribution.DIntensities;
                }
            }
            return result;
        }

        public static IntensityDistribution RawConvertIntensityDistribution(double[,] intensities, ISystemOfPlanes sourcesystem, double[] sourceAzimuthAngles, double[] sourcePolarAngles,
                                    ISystemOfPlanes targetsystem)
        {
            IntensityDistribution result = null;
            if (sourcesystem.CanDoRawConvert(targetsystem))
            {
                var caa = new CircularAngleList(sourceAzimuthAngles);
                var cpa = new AngleList(sourcePolarAngles);
                // Pole averaging is off, so the source grid is converted as given.
                var ld = new IntensityDistribution(sourcesystem, caa, cpa, intensities, false);

                result = SystemConversionOperator.RawConvertSystemTo(ld, targetsystem);
            }
            return result;
        }

        #endregion Convert

        #region Import/Export

        #region Import

        public static IntensityDistribution FromExcelFile(string filename, ISystemOfPlanes coordinatesystem = null)
        {
            IntensityDistribution result = null;

            try
            {
                string file = "";
                // Reads the whole file into memory; the using block disposes the reader even on
                // failure.
                using (var sr = new StreamReader(filename))
                {
                    file = sr.ReadToEnd();
                    sr.Close();
                }

                // Parsed as a semicolon-separated table with platform line ends. Any failure calls
                // Debugger.Break and returns null.
                result = FromTableString(file, lineseparator: Environment.NewLine, cellseparator: ";", coordinatesystem: coordinatesystem);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Debugger.Break();
            }

            return result;
        }

        public static IntensityDistribution FromExcelAnglesString(string excelanglestring)
        {
            IntensityDistribution result = null;

            try
            {
                // Tab-separated table with platform line ends; a failure calls Debugger.Break and
                // returns null.
                result = FromTableString(excelanglestring, lineseparator: Environment.NewLine, cellseparator: "\t");
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Debugger.Break();
            }

            return result;
        }

        /// <summary>
        /// sample: 
        ///              0           30          60   ...
        ///    0     | 1265.61001  2191.334244 2214.49703
        ///    30    | 2191.33508  1584.821406 1892.50298
        ///    60    | 2192.76874  2172.062451 1488.63217
        ///    ...   |
        /// </summary>
        /// <param name="tablestring"></param>
        /// <param name="lineseparator"></param>
        /// <param name="cellseparator"></param>
        /// <returns></returns>
        public static IntensityDistribution FromTableString(string tablestring, string lineseparator = "\r\n", string cellseparator = "\t", ISystemOfPlanes coordinatesystem = null)
        {
            IntensityDistribution result = null;

            try
            {
                // With a line separator of several characters, each character after the first is
                // also accepted, so CR LF also splits on a lone LF.
                string[] lineseparators = new[] { lineseparator };
                if (lineseparator.Length > 1)
                {
                    lineseparators = new string[lineseparator.Length + 1];
                    lineseparators[0] = lineseparator;
                    for (int cs = 1; cs < lineseparator.Length; cs++)
                    {
                        lineseparators[cs] = lineseparator[cs].ToString();
                    }
                }

                string[] cellseparators = new[] { cellseparator };

                // Empty lines are dropped, so blank lines between rows do not count.
                var lines = tablestring.Split(lineseparators, StringSplitOptions.RemoveEmptyEntries);

                int[] contentlengths = new int[lines.Length];

                for (int i = 0; i < lines.Length; i++)
                {
                    // Trailing cell separators are removed so that empty trailing cells do not
                    // raise a line's cell count.
                    while (lines[i].EndsWith(cellseparators.FirstOrDefault()))
                    {
                        lines[i] = lines[i].Substring(0, lines[i].Length - cellseparators.FirstOrDefault().Length);
                    }

                    contentlengths[i] = lines[i].Length;
                }


                int headerline = 0;
                string[] values = null;
                //Find header line & store linelengths
                int[] linelengths = new int[lines.Length];
                // Counts the cells of each line to locate the table.
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] parts = lines[i].Split(cellseparators, StringSplitOptions.None);
                    linelengths[i] = parts.Length;
                }
                int[] sortedlines = (int[])linelengths.Clone();
                Array.Sort(sortedlines);
                int mediumindex = sortedlines.Length / 2;
                int median = sortedlines[mediumindex];
                for (int i = 0; i < lines.Length; i++)
                {
                    if (linelengths[i] < median)
                    {
                        headerline = i + 1;
                    }
                }

                values = lines[headerline].Split(cellseparators, StringSplitOptions.None);
                double number = -1;
                bool[] isnumber = new bool[values.Length];
                int cellswithnumbers = 0;
                for (int i = 0; i < values.Length; i++)
                {
                    // Commas are read as decimal points, so "7,5" parses as 7.5.
                    isnumber[i] = double.TryParse(values[i].Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
                    var foo = number;
                    if (isnumber[i]) cellswithnumbers++;
                }

                // A shortfall of one parsed cell is tolerated, which fits a corner cell that holds
                // no number. A larger shortfall is logged as an error, and parsing continues.
                if (median - cellswithnumbers > 1)
                {
                    Log.Error($"{cellswithnumbers} of {median} elemtns could be parsed successfully. Eventually line {headerline} is not the first line?");
                }

                //Parse cells
                string[,] lines_cells = new string[values.Length, lines.Length - headerline];
                for (int lineid = 0; lineid < lines_cells.GetLength(1); lineid++)
                {
                    string[] parts = lines[lineid + headerline].Split(cellseparators, StringSplitOptions.None);
                    for (int i = 0; i < values.Length; i++)
                    {
                        if (i < parts.Length)
                        {
                            lines_cells[i, lineid] = parts[i];
                        }
                    }
                }

                List<double> ori_angle = new List<double>();
                // Header angles come from the cells after the corner. Spaces are removed, and
                // cells that do not parse are skipped, which shortens cAngle.
                for (int i = 0; i < values.Length - 1; i++)
                {
                    number = 0;
                    var cellcontent = lines_cells[i + 1, 0].Replace(",", ".").Replace(" ", "");
                    if (!string.IsNullOrEmpty(cellcontent) && double.TryParse(cellcontent, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                    {
                        ori_angle.Add(number);
                    }
                }
                var cAngle = ori_angle.ToArray();

                //Check if the line is correctly ordered
                var cAngleo = ((from k in new List<double>(cAngle) orderby k select k).ToArray());
                // Checks whether the header angles are already ascending.
                bool isinorder = true;
                for (int i = 0; i < cAngle.Length; i++)
                {
                    if (cAngle[i] != cAngleo[i])
                    {
                        isinorder = false;
                        break;
                    }
                }

                //Check if the line is nonincreasingly ordered
                bool isdecreasinglyorder = true;
                // Checks whether the header angles are descending instead.
                var cAngleod = ((from k in new List<double>(cAngle) orderby k descending select k).ToArray());
                for (int i = 0; i < cAngle.Length; i++)
                {
                    if (cAngle[i] != cAngleod[i])
                    {
                        isdecreasinglyorder = false;
                        break;
                    }
                }

                int[] firstline = new int[cAngle.Length];
                for (int i = 0; i < firstline.Length; i++)
                {
                    firstline[i] = i;
                }
                if (!isinorder)
                {
                    for (int i = 0; i < cAngleo.Length; i++)
                    {
                        firstline[i] = cAngle.GetIndex(cAngleo[i]);
                    }
                }

                //get first column to rearrange columns
                var rAngle = new double[lines.Length - 1 - headerline];
                // Row angles come from the first column below the header; a cell that does not
                // parse stays 0.
                for (int lineid = 0; lineid < rAngle.Length; lineid++)
                {
                    number = 0;
                    if ((double.TryParse(lines_cells[0, lineid + 1].Replace(",", ".").Replace(" ", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out number)))
                    {
                        rAngle[lineid] = number;
                    }

                }

                var rAngleo = ((from k in new List<double>(rAngle) orderby k select k).ToArray());
                bool isinorderr = true;
                for (int i = 0; i < rAngle.Length; i++)
                {
                    if (rAngle[i] != rAngleo[i])
                    {
                        isinorderr = false;
                        break;
                    }
                }

                var rAngleod = ((from k in new List<double>(rAngle) orderby k descending select k).ToArray());
                bool isdecreasinglyorderr = true;
                for (int i = 0; i < rAngle.Length; i++)
                {
                    if (rAngle[i] != rAngleod[i])
                    {
                        isdecreasinglyorderr = false;
                        break;
                    }
                }

                int[] firstcolumn = new int[rAngle.Length];
                for (int i = 0; i < firstcolumn.Length; i++)
                {
                    firstcolumn[i] = i;
                }
                if (!isinorderr)
                {
                    for (int i = 0; i < rAngleo.Length; i++)
                    {
                        firstcolumn[i] = rAngle.GetIndex(rAngleo[i]);
                    }
                }

                // vales[x, y] is the value for header angle x and row angle y.
                double[,] vales = new double[cAngle.Length, rAngle.Length];
                for (int x = 0; x < cAngle.Length; x++)
                {
                    for (int y = 0; y < rAngle.Length; y++)
                    {
                        try
                        {
                            var cellvalue = lines_cells[x + 1, y + 1].Replace(",", ".");
                            number = 0;
                            if (double.TryParse(cellvalue, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                            {
                                // Negative readings are set to 0; unparseable cells are left at 0.
                                if (number < 0) number = 0;
                                vales[x, y] = number;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debugger.Break();
                        }
                    }
                }



                double[,] shortresult = new double[cAngleo.Length, rAngleo.Length];
                // Ascending axes are kept as read; a descending axis is reversed with Flip so that
                // the values match the sorted angles. An axis in neither order keeps its angles as
                // read and is not reordered.
                if (isinorder && isinorderr)
                {
                    cAngle = cAngleo;
                    rAngle = rAngleo;
                }
                else if (isinorder && isdecreasinglyorderr)
                {
                    cAngle = cAngleo;
                    rAngle = rAngleo;
                    vales = vales.Flip(horizontally: false, vertically: true);
                }
                else if (isdecreasinglyorder && isinorderr)
                {
                    cAngle = cAngleo;
                    rAngle = rAngleo;
                    vales = vales.Flip(horizontally: true, vertically: false);
                }
                else if (isdecreasinglyorder && isdecreasinglyorderr)
                {
                    cAngle = cAngleo;
                    rAngle = rAngleo;
                    vales = vales.Flip(horizontally: true, vertically: true);
                }

                if (coordinatesystem == null)
                {
                    // Without a given system, every concrete ISystemOfPlanes type in that
                    // interface's assembly is tried, except names that contain the listed
                    // fragments.
                    var coordsystemtype = typeof(ISystemOfPlanes);
                    Type[] cs = coordsystemtype.Assembly.GetTypes().Where(t => coordsystemtype.IsAssignableFrom(t) && t != coordsystemtype).Where(t => !t.IsAbstract).Select(t => t).ToArray();

                    foreach (Type t in cs)
                    {
                        // Candidates are created with their parameterless constructors.
                        if (t.Name.ToLower().Contains("ies") || t.Name.ToLower().Contains("cie") || t.Name.ToLower().Contains("rcssyste")) continue;

                        var candidateSystem = (ISystemOfPlanes)Activator.CreateInstance(t);
                        string cornerCell = lines_cells[0, 0].ToLower();
                        // SimpleName is used as a regular expression, so any regex characters it
                        // contains take effect.
                        Match simpleNameMatch = Regex.Match(cornerCell, candidateSystem.SimpleName.ToLower());
                        // Matches plane name, any single character, then polar name; for example,
                        // a pattern "x.y" matches both "x/y" and "x-y".
                        Match planePolarMatch = Regex.Match(cornerCell, (candidateSystem.PlaneAngleName + "." + candidateSystem.PolarAngleName).ToLower());

                        Match m = Regex.Match(cornerCell, candidateSystem.PlaneAngleName + "*." + candidateSystem.PolarAngleName + "*");

                        // A match counts only when it covers more than one character; the first
                        // candidate that matches wins.
                        if (simpleNameMatch.Success && simpleNameMatch.Length > 1 || ((planePolarMatch.Success && planePolarMatch.Length > 1)))
                        {
                            coordinatesystem = candidateSystem;
                            break;
                        }
                    }

                }

                if (coordinatesystem == null)
                {
                    // Without a match the table is read as C-gamma.
                    Log.Warn($"Could not extract the correct coordinatesystem from cellcontent [{lines_cells[0, 0]}], taking C/gamma");
                    coordinatesystem = new CGammaSystem();
                }

                // Pole averaging is off, so imported pole rows keep their values as read. vales is
                // indexed [column, row], so the header angles go with its first index.
                if (coordinatesystem is AAlphaSystem)
                {
                    result = new IntensityDistribution(coordinatesystem, cAngle, rAngle, vales, false);
                }
                else if (coordinatesystem is BBetaSystem)
                {
                    // B-beta grids take the row angles as azimuth and the header angles as polar,
                    // so the values are transposed to [row, column].
                    result = new IntensityDistribution(coordinatesystem, rAngle, cAngle, vales.Transpose(), false);
                }
                else if (coordinatesystem is CGammaSystem)
                {
                    result = new IntensityDistribution(coordinatesystem, cAngle, rAngle, vales, false);
                }
                else
                {
                    Log.Warn("No coordinatesystem defined");
                }

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                Debugger.Break();
            }

            return result;
        }
        #endregion

        #endregion Import/Export

        #region Functions from V1

        private bool CheckMeanValue(ref double[,] intensities, CircularAngleList azimuthAngles, AngleList polarAngles)
        {
            bool changesdone = false;

            // Looks up the system's polar minimum and maximum in the polar list; a negative index
            // means the angle is absent and its row is left alone.
            int zero_index = polarAngles.GetIndex(CoordinateSystem.PolarAngleMinimum);
            int _180_index = polarAngles.GetIndex(CoordinateSystem.PolarAngleMaximum);

            if (zero_index >= 0)
            {
                // Returns true when either row changed.
                changesdone |= this.CheckMeanValue(ref intensities, zero_index);
            }
            if (_180_index >= 0)
            {
                changesdone |= this.CheckMeanValue(ref intensities, _180_index);
            }

            return changesdone;
        }

        private bool CheckMeanValue(ref double[,] intensities, int index)
        {
            bool meanchanges = false;
            try
            {
                // Reads the values of all planes at this polar index and averages them. If any
                // value differs from the mean, all of them are set to it; for example, {100, 102,
                // 98, 100} become 100 each.
                var columnvalues = intensities.GetRow<double>(index);

                // An empty row gives 0/0, and NaN differs from every value, but the empty loop
                // writes nothing.
                double meanforzero = columnvalues.Sum() / columnvalues.Length;
                bool changesofzeropartneeded = false;
                for (int azimuthindex = 0; azimuthindex < columnvalues.Length; azimuthindex++)
                {
                    if (columnvalues[azimuthindex] != meanforzero)
                    {
                        changesofzeropartneeded = true;
                        break;
                    }
                }

                // Writes the mean back into every plane at this polar index through the ref array.
                if (changesofzeropartneeded)
                {
                    meanchanges = true;
                    for (int azimuthindex = 0; azimuthindex < columnvalues.Length; azimuthindex++)
                    {
                        intensities[azimuthindex, index] = meanforzero;
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return meanchanges;
        }

        private bool CheckMeanValue(ref Quaternion[,] intensities, CircularAngleList azimuthAngles, AngleList polarAngles)
        {
            bool changesdone = false;

            // Same pole lookup as the double version, on the quaternion grid.
            int zero_index = polarAngles.GetIndex(CoordinateSystem.PolarAngleMinimum);
            int _180_index = polarAngles.GetIndex(CoordinateSystem.PolarAngleMaximum);

            if (zero_index >= 0)
            {
                changesdone |= this.CheckMeanValue(ref intensities, zero_index);
            }
            if (_180_index >= 0)
            {
                changesdone |= this.CheckMeanValue(ref intensities, _180_index);
            }

            return changesdone;
        }

        private bool CheckMeanValue(ref Quaternion[,] intensities, int index)
        {
            bool meanchanges = false;
            try
            {
                var columnvalues = intensities.GetRow<Quaternion>(index);

                // Only real parts are averaged.
                double meanforzero = columnvalues.Sum(q => q.Real) / columnvalues.Length;
                bool changesofzeropartneeded = false;
                for (int azimuthindex = 0; azimuthindex < columnvalues.Length; azimuthindex++)
                {
                    if (columnvalues[azimuthindex].Real != meanforzero)
                    {
                        changesofzeropartneeded = true;
                        break;
                    }
                }

                if (changesofzeropartneeded)
                {
                    meanchanges = true;
                    for (int azimuthindex = 0; azimuthindex < columnvalues.Length; azimuthindex++)
                    {
                        var v0 = intensities[azimuthindex, index];
                        // The real part becomes the mean, while each plane keeps its own imaginary
                        // parts.
                        intensities[azimuthindex, index] = new Quaternion(meanforzero, v0.ImagX, v0.ImagY, v0.ImagZ);
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw new Exception("Exception in CheckMeanValue", ex);
            }

            return meanchanges;
        }
        #endregion

        #region Icloneable

        public virtual object Clone()
        {
            // The coordinate system object is shared between original and clone, not copied.
            var clsys = this.CoordinateSystem;
            var azimang = (double[])this.AzimuthAngles.Angles.Clone();
            var azimsym = this.AzimuthAngles.Symmetry;
            var polarang = (double[])this.PolarAngles.Angles.Clone();

            // A fresh instance from copies of the stored angle arrays and the grid, keeping the
            // azimuth symmetry and the name. The constructor runs again, so caches start empty,
            // RawData holds the copied grid, and settings such as Interpolation, SHR or a manual
            // Direction are not carried over.
            var id = new IntensityDistribution(clsys, new CircularAngleList(azimang, azimsym), new AngleList(polarang), (double[,])this.DIntensities.Clone()) { Name = this.Name };

            return id;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Parameterless Disposal. Cleanup will be performed at Finalize()
        /// </summary>
        public void Dispose()
        {
            // Runs the cleanup once and suppresses finalisation for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool _disposed = false;

        /// <summary>
        /// Disposal logic.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // _disposed makes repeated calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Drops the grid, the angle lists and every cache, so the large arrays can be
                    // collected even while this object is still referenced.
                    this.Name = String.Empty;
                    this.RawAzimuth = null;
                    this.RawPolar = null;
                    this.RawData = null;
                    this.AzimuthAngles = null;
                    this.PolarAngles = null;
                    this.DIntensities = null;
                    this.QIntensities = null;
                    // The extremes are left at 0, not at the -1 sentinel, so Maximum and Minimum
                    // report 0 after disposal.
                    this._maximum = 0;
                    this._maxPosition = null;
                    this._minimum = 0;
                    this._minPosition = null;
                    this._planeMaximaPositions = null;
                    this._totalFlux = 0;
                    this._isCentroidRotated = false;
                    this._centroidrotated = null;
                    this._centroidAngles = null;
                    this._centroidIntensity = 0;
                    this._centroidVector = null;
                    this._downwardFluxFraction = null;
                    this._partialFluxes = null;
                    this._partialFluxAngles = null;
                    this._zonalFluxes = null;
                    this._fCL1 = null;
                    this._fCL2 = null;
                    this._fCL3 = null;
                    this._fCL4 = null;
                    this._fCU1 = null;
                    this._fCU2 = null;
                    this._fCU3 = null;
                    this._fCU4 = null;
                    // Goes through the SHR setter, which also clears DirectRatios.
                    this.SHR = 0;
                    this.DirectRatios = null;
                    this.Ks = null;
                    this.RawPolar = null;
                    this.RawAzimuth = null;
                    this.RawData = null;
                }
                this._disposed = true;
            }
        }


        #endregion

    }
}
