/*
 * Scene ties one room to a list of luminaires and works out values from them on demand: polar
 * angles from each luminaire to floor points, summed fluxes, DLOR and DLUR ratios, a point raster
 * for every room face, and summed CIE 40 geometric multipliers. Most results sit in null or
 * nullable fields until first read and are then cached. Setters clear the caches that depend on
 * them: Luminaires clears the angle, flux and ratio caches, and RasterCalculator or
 * RasterParameters clear the raster. RC, RW and RF read and write the room's three-element
 * reflectance array.
 */
using ELVIFEN;
using ELVIFEN.GeneralPhotometry;
using ELVIFEN.Mathnet;
using ELVIFEN.Mathnet.Numerics;
using ELVIFEN.Tools;
using ELVIFEN.Tools.Math.Interpolations;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    public class Scene
    {
        private Room _room;
        private List<Luminaire> _luminaires;
        /// <summary>
        /// Outer index follows the order of Luminaires, and each inner list holds the angles for
        /// that luminaire; null means the lists are built on next read.
        /// </summary>
        private List<List<double>> _LuminaireBottomEdgeAngles;
        private List<List<double>> _LuminaireBottomSideAngles;
        /// <summary>
        /// A null value marks a sum that is not yet computed, which lets a real sum of 0 be cached
        /// too.
        /// </summary>
        private double? _totalFlux;
        private double? _totalLampFlux;
        private double? _downwardFlux;
        private double? _upwardFlux;

        /// <summary>
        /// The default raster function is called with RasterParameters for each face, so the
        /// parameter array must match what the chosen function expects.
        /// </summary>
        private Func<Surface, object[], Point[,]> _rastercalculator = RasterCalculation.CalcLiTGRaster;
        private object[] _rasterparameters = new object[] { 8 };
        private Point[][,] _rasterpoints;

        private double? _dlor;
        private double? _dlur;

        public Room Room { get { return _room; } set { _room = value; } }

        public List<Luminaire> Luminaires
        {
            get { return _luminaires; }
            // Replacing the luminaire list drops the cached bottom-edge and side angles, the flux
            // sums, DLOR and DLUR, so they are computed again for the new list.
            set { _luminaires = value; LuminaireBottomEdgeAngles = null; LuminaireBottomSideAngles = null; _totalFlux = null; _totalLampFlux = null; _downwardFlux = null; _upwardFlux = null; _dlor = null; _dlur = null; }
        }

        public List<List<double>> LuminaireBottomEdgeAngles { get { if (_LuminaireBottomEdgeAngles == null) { _LuminaireBottomEdgeAngles = ComputeBottomEdgeAngles(); } return _LuminaireBottomEdgeAngles; } private set { _LuminaireBottomEdgeAngles = value; } }

        /// <summary>
        /// For each luminaire in list order, the floor surface's Points are flattened in
        /// enumeration order and turned into the polar angle from that luminaire to each point, so
        /// every inner list has one entry per floor point.
        /// </summary>
        private List<List<double>> ComputeBottomEdgeAngles()
        {
            var bottom = this.Room[FaceDirections.Bottom];
            var LuminaireBottomEdgeAngles = new List<List<double>>();

            foreach (Luminaire l in Luminaires)
            {
                LuminaireBottomEdgeAngles.Add(bottom.Points.Cast<Point>().Select(p => l.GetPolarAngleToPoint(p)).ToList());
            }

            return LuminaireBottomEdgeAngles;
        }
        public List<List<double>> LuminaireBottomSideAngles { get { if (_LuminaireBottomSideAngles == null) { _LuminaireBottomSideAngles = ComputeBottomSideAngles(); } return _LuminaireBottomSideAngles; } private set { _LuminaireBottomSideAngles = value; } }
        /// <summary>
        /// Each luminaire gets four floor-plane points, at height bottom.MinVector.Z, where a line
        /// through its position meets the floor edges XMin, XMax, YMin and YMax, in that order.
        /// Example: a luminaire at (2, 3) over a floor spanning x 0..4 and y 0..6 gives (0, 3), (4,
        /// 3), (2, 0) and (2, 6).
        /// </summary>
        private List<List<double>> ComputeBottomSideAngles()
        {
            var bottom = this.Room[FaceDirections.Bottom];

            var LuminaireBottomSideAngles = new List<List<double>>();

            foreach (Luminaire l in Luminaires)
            {
                var bsa = new List<double>();
                bsa.Add(l.GetPolarAngleToPoint(new Point(bottom.XMin, l.Position.GetY(), bottom.MinVector.Z)));
                bsa.Add(l.GetPolarAngleToPoint(new Point(bottom.XMax, l.Position.GetY(), bottom.MinVector.Z)));
                bsa.Add(l.GetPolarAngleToPoint(new Point(l.Position.GetX(), bottom.YMin, bottom.MinVector.Z)));
                bsa.Add(l.GetPolarAngleToPoint(new Point(l.Position.GetX(), bottom.YMax, bottom.MinVector.Z)));
                LuminaireBottomSideAngles.Add(bsa);
            }

            return LuminaireBottomSideAngles;
        }
        /// <summary>
        /// Each flux sum is computed on first read and then cached. Replacing Luminaires clears
        /// these sums. With an empty list each sum is 0.
        /// </summary>
        public double TotalFlux { get { if (_totalFlux is null) { _totalFlux = this.Luminaires.Sum(l => l.TotalLuminousFlux); } return _totalFlux.Value; } }
        public double TotalLampFlux { get { if (_totalLampFlux is null) { _totalLampFlux = this.Luminaires.Sum(l => l.TotalLampFlux); } return _totalLampFlux.Value; } }
        public double DownwardFlux { get { if (_downwardFlux is null) { _downwardFlux = this.Luminaires.Sum(l => l.DownwardFlux); } return _downwardFlux.Value; } }
        public double UpwardFlux { get { if (_upwardFlux is null) { _upwardFlux = this.Luminaires.Sum(l => l.UpwardFlux); } return _upwardFlux.Value; } }

        public Func<Surface, object[], Point[,]> RasterCalculator
        {
            get { return _rastercalculator; }
            set
            {
                _rastercalculator = value;
                RasterPoints = null;
            }
        }
        public object[] RasterParameters
        {
            get { return _rasterparameters; }
            set
            {
                _rasterparameters = value;
                RasterPoints = null;
            }
        }
        /// <summary>
        /// Built on first read: slot i holds the raster of the face fetched with the FaceDirections
        /// value numbered i. If the calculator or the parameters are null, nothing is cached and
        /// null is returned.
        /// </summary>
        public Point[][,] RasterPoints
        {
            get
            {
                if (_rasterpoints == null)
                {
                    if (RasterCalculator != null && RasterParameters != null)
                    {
                        _rasterpoints = new Point[this.Room.Faces.Count][,];

                        for (int i = 0; i < this.Room.Faces.Count; i++)
                        {
                            FaceDirections fd = (FaceDirections)i;
                            Surface s = this.Room[fd];
                            Point[,] points = RasterCalculator.Invoke(s, RasterParameters);
                            _rasterpoints[i] = points;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                }

                return _rasterpoints;
            }
            private set { _rasterpoints = value; }
        }
        /// <summary>
        /// Each luminaire's distances to the walls at x = 0, x = Width, y = 0 and y = Length, each
        /// divided by Room.Lph, form four corner pairs. Each pair is looked up separately. Lookups
        /// that return null add nothing, and the four GM sums are then added across all luminaires.
        /// Example: Width 4, Length 6, Lph 2 and a luminaire at (1, 3) give (0.5, 1.5), (1.5, 1.5),
        /// (0.5, 1.5) and (1.5, 1.5).
        /// </summary>
        public GeneralPhotometry.Standards.CIE40.GeometricMultiplier ComputeCIE40GeometricMultipliers()
        {
            var luGeometricMultipliers = new List<GeneralPhotometry.Standards.CIE40.GeometricMultiplier>();
            foreach (var lu in Luminaires)
            {
                List<Tuple<double, double>> relativelupos = new List<Tuple<double, double>>();
                List<GeneralPhotometry.Standards.CIE40.GeometricMultiplier> geometricMultipliers = new List<GeneralPhotometry.Standards.CIE40.GeometricMultiplier>();
                relativelupos.Add(new Tuple<double, double>(lu.Position.GetX() / this.Room.Lph, lu.Position.GetY() / this.Room.Lph));
                relativelupos.Add(new Tuple<double, double>((this.Room.Width - lu.Position.GetX()) / this.Room.Lph, lu.Position.GetY() / this.Room.Lph));
                relativelupos.Add(new Tuple<double, double>(lu.Position.GetX() / this.Room.Lph, (this.Room.Length - lu.Position.GetY()) / this.Room.Lph));
                relativelupos.Add(new Tuple<double, double>((this.Room.Width - lu.Position.GetX()) / this.Room.Lph, (this.Room.Length - lu.Position.GetY()) / this.Room.Lph));

                for (int i = 0; i < relativelupos.Count; i++)
                {
                    GeneralPhotometry.Standards.CIE40.GeometricMultiplier? gm = GeneralPhotometry.Standards.CIE40.GetGeometricMultiplier(relativelupos[i], true);
                    if (gm != null) geometricMultipliers.Add(gm.Value);
                }

                // X_H and Y_H are set to 0 because a summed multiplier has no single relative
                // position.
                var sumgeomultiplier = new GeneralPhotometry.Standards.CIE40.GeometricMultiplier()
                {
                    GM1 = geometricMultipliers.Select(gm => gm.GM1).Sum(),
                    GM2 = geometricMultipliers.Select(gm => gm.GM2).Sum(),
                    GM3 = geometricMultipliers.Select(gm => gm.GM3).Sum(),
                    GM4 = geometricMultipliers.Select(gm => gm.GM4).Sum(),
                    X_H = 0,
                    Y_H = 0,
                };
                luGeometricMultipliers.Add(sumgeomultiplier);
            }

            // With an empty luminaire list every GM total is 0.
            var Total= new GeneralPhotometry.Standards.CIE40.GeometricMultiplier()
            {
                GM1 = luGeometricMultipliers.Select(gm => gm.GM1).Sum(),
                GM2 = luGeometricMultipliers.Select(gm => gm.GM2).Sum(),
                GM3 = luGeometricMultipliers.Select(gm => gm.GM3).Sum(),
                GM4 = luGeometricMultipliers.Select(gm => gm.GM4).Sum(),
                X_H = 0,
                Y_H = 0,
            };

            return Total;

        }
        public InterpolationTypes Interpolation
        {
            get { return _interpolation; }
            // ResetComputations runs only when the value actually changes, so setting the same
            // interpolation again keeps the cached values.
            set
            {
                if (value != _interpolation)
                {
                    _interpolation = value;
                    ResetComputations();
                }
            }
        }
        /// <summary>
        /// The summed luminaire DLOR is divided by the lamp flux summed directly from the list, not
        /// taken from the TotalLampFlux cache. Example: DLOR values of 600 and 400 with lamp fluxes
        /// of 1000 each give 1000 / 2000 = 0.5. An empty list gives 0 / 0, which is NaN for
        /// doubles.
        /// </summary>
        public double DLOR
        {
            get
            {
                if (_dlor is null)
                {
                    _dlor = Luminaires.Sum(l => l.DLOR);
                    _dlor = _dlor / Luminaires.Sum(l => l.TotalLampFlux);
                }
                return _dlor.Value;
            }
        }
        public double DLUR
        {
            get
            {
                if (_dlur is null)
                {
                    _dlur = Luminaires.Sum(l => l.DLUR);
                    // Same ratio as DLOR, but the denominator comes from the cached TotalLampFlux.
                    // That cache is cleared whenever the luminaire list is replaced.
                    _dlur = this._dlur / this.TotalLampFlux;
                }
                return _dlur.Value;
            }
        }
        /// <summary>
        /// The value starts at 1.0 and is only stored here. Nothing in this class reads it or
        /// clears a cache when it changes.
        /// </summary>
        public double MaintenanceFactor
        {
            get { return _maintenanceFactor; }
            set
            {
                _maintenanceFactor = value;
            }
        }

        private InterpolationTypes _interpolation = InterpolationTypes.Direct;
        private double _maintenanceFactor = 1.0;
        private void ResetComputations()
        {
            _upwardFlux = null;
        }

        /// <summary>
        /// Luminaires is assigned through its setter, so every derived cache starts empty.
        /// </summary>
        public Scene(Room room, List<Luminaire> luminaires)
        {
            this.Room = room;
            Luminaires = luminaires;
        }

        /// <summary>
        /// SHR is set after the chained constructor has assigned the room and luminaires.
        /// </summary>
        public Scene(Room room, List<Luminaire> luminaires, double shr) : this(room, luminaires) { SHR = shr; }

        /// <summary>
        /// The single luminaire is wrapped in a new list, so later changes to that list do not
        /// touch any list the caller holds.
        /// </summary>
        public Scene(Room room, Luminaire singleluminaire)
        {
            this.Room = room;
            List<Luminaire> luminaires = new List<Luminaire>();
            luminaires.Add(singleluminaire);
            Luminaires = luminaires;
        }

        /// <summary>
        /// Each reflectance setter rebuilds the array from the current values of the other two, so
        /// after the three assignments the room holds exactly rc, rw and rf.
        /// </summary>
        public Scene(Room room, List<Luminaire> luminaires, double rc, double rf, double rw) : this(room, luminaires)
        {
            RC = rc; RF = rf; RW = rw;
        }
        /// <summary>
        /// Static, so the flag is shared by every Scene instance.
        /// </summary>
        private static bool _multiThreading = true;
        public static bool MultiThreading { get { return _multiThreading; } set { _multiThreading = value; } }

        private double _shr;
        public double SHR { get { return _shr; } set { _shr = value; } }

        private bool _divideLuminaires = false;
        public bool DivideLuminaires { get { return _divideLuminaires; } set { _divideLuminaires = value; } }

        /// <summary>
        /// The array order is ceiling, wall, floor, which is not the RC, RF, RW order of the
        /// constructor. Setters do nothing when Room is null, but the getters index
        /// Room.Reflectances without a null check.
        /// </summary>
        public double RC { get { return this.Room.Reflectances[0]; } set { if (this.Room != null) this.Room.Reflectances = new double[] { value, RW, RF }; } }
        public double RW { get { return this.Room.Reflectances[1]; } set { if (this.Room != null) this.Room.Reflectances = new double[] { RC, value, RF }; } }
        public double RF { get { return this.Room.Reflectances[2]; } set { if (this.Room != null) this.Room.Reflectances = new double[] { RC, RW, value }; } }

        /// <summary>
        /// Returns the same four wall-distance pairs that ComputeCIE40GeometricMultipliers builds,
        /// for the luminaire at index l. An index outside the list throws
        /// ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public List<Tuple<double, double>> GetRelativeLuminairePositions(int l)
        {
            Luminaire current = this.Luminaires[l];
            var relativelupos = new List<Tuple<double, double>>()
            {
                new Tuple<double,double>(current.Position.GetX() / this.Room.Lph , current.Position.GetY() / this.Room.Lph),
                new Tuple<double,double>((this.Room.Width - current.Position.GetX()) / this.Room.Lph , current.Position.GetY() / this.Room.Lph),
                new Tuple<double,double>(current.Position.GetX() / this.Room.Lph , (this.Room.Length - current.Position.GetY()) / this.Room.Lph),
                new Tuple<double,double>((this.Room.Width - current.Position.GetX()) / this.Room.Lph , (this.Room.Length - current.Position.GetY()) / this.Room.Lph),

            };
            return relativelupos;
        }
    }
}
