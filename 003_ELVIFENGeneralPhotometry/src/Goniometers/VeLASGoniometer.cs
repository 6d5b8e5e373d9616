using System;
using MathNet.Spatial.Euclidean;
using MathNet.Spatial.Units;
using ELVIFEN.Mathnet.Spatial;

namespace ELVIFEN.GeneralPhotometry.Goniometers
{
    /// <summary>
    /// A two-axis goniometer driven by a horizontal guide D and a vertical guide S. It derives H
    /// and V in the platform-origin system, the photometer angle and the effective distance.
    /// Lengths are in mm.
    /// </summary>
    public class VeLASGoniometer : GoniometerGeometry
    {

        double _platformOriginX;
        double _platformOriginY;
        double _s;
        /// <summary>
        /// With D at 25 and S at 0, the constructor computes a valid initial pose.
        /// </summary>
        double _d = 25;
        double _a = 2.75;
        double _b = 0.8;
        double _c = 0.5;
        /// <summary>
        /// The field for the property d is separate from _d, the D axis position.
        /// </summary>
        double __d = 25;
        double _u = -14.29;
        double _r = 25;

        double _hlimitD90;
        double _hlimitDminus90;

        double _h;
        double _v;

        double _deff;
        double _photometerAngle;
   

        #region constructor

        public VeLASGoniometer()
        {
            // Limits are computed before the pose; both depend only on the fields initialised
            // above.
            GeometryChanged();
            DSChanged();
        }

        #endregion

        #region properties        

        public double PlatformOriginX 
        { 
            get => _platformOriginX;
            set 
            {
                _platformOriginX = value;
                // Only the angle limits depend on the platform origin; H, V and Deff are not
                // recomputed.
                GeometryChanged();
            }
        }
        public double PlatformOriginY
        {
            get { return _platformOriginY; }
            set 
            {
                _platformOriginY = value;
                GeometryChanged();
            }
        }
        

        /// <summary>
        /// Vertikale Führung 250mm
        /// </summary>
        public double S
        { 
            get => _s;
            set
            {
                // Equal values return early, so setting the same S does not trigger a
                // recomputation.
                if (value == _s)
                    return;
                _s = value;
                DSChanged();
            }
        }

        /// <summary>
        /// The generic second axis maps to the vertical guide S.
        /// </summary>
        public override double Axis2 { get => S; set => S = value; }

        
        /// <summary>
        /// Horizontale Führung, influeces Deff
        /// Distance of the center of platform origo system,
        /// the luminaire holder axis of PO (Platform Origo),
        /// to the photometer in mm
        /// </summary> 
        public double D
        { 
            get => _d;
            set
            {
                if (value == _d)
                    return;
                _d = value;
                DSChanged();
            }
        }
        /// <summary>
        /// Setting Axis1 recomputes twice, once inside D and once here; the result is the same.
        /// </summary>
        public override double Axis1
        {
            get => D;
            set
            {
                D = value;
                DSChanged();
            }
        }
        
        /// <summary>
        /// X offset 2.75 mm
        /// point from turning circle to center of earth IES 
        /// </summary>        
        public double a
        {
            get => _a;
            set
            {
                if (_a == value )
                    return;
                _a = value;
                GeometryChanged();
                DSChanged();
            }
        }
        /// <summary>
        /// Y offset 0.8 mm
        /// point from turning circle to center of earth IES 
        /// </summary>
        public double b
        { 
            get => _b; 
            set
            {
                if (_b == value)
                    return;
                _b = value;
                GeometryChanged();
                DSChanged();
            }
        }
        /// <summary>
        /// Z offset 0.5 mm
        /// point from turning circle to center of earth IES 
        /// </summary>
        public double c 
        { 
            get => _c; 
            set
            {
                if (_c == value)
                    return;
                _c = value;
                GeometryChanged();
                DSChanged();
            }
        }

        /// <summary>
        /// Abstand Losdrehpunkt zu Achse 25mm
        /// horizontalem Abstand zwischen 
        ///   1. Losdrehpunkt am Goniometersockel  (in der x-y-Ebene)
        /// und
        ///   2. senkrechter Goniometerachse  
        /// </summary>
        public double d 
        { 
            get => __d; 
            set
            {
                if (__d == value)
                    return;
                __d = value;
                GeometryChanged();
            }
        }
        /// <summary>
        /// X offset -14.29 mm
        /// </summary>
        public double u 
        { 
            get => _u; 
            set
            {
                if (_u == value)
                    return;
                _u = value;
                GeometryChanged();
                DSChanged();
            }
        } 
        /// <summary>
        /// Y offset
        /// </summary>
        public double v { get => Math.Sqrt(r * r - u * u); }
        /// <summary>
        /// in mm 25mm
        /// Bahnradius 
        /// Rotation of Y axis
        /// </summary>
        public double r
        { 
            get => _r;
            set
            {
                // The only geometry setter without an equality check; it also recomputes the pose,
                // because r enters the vertical-axis position in DSChanged.
                _r = value;
                GeometryChanged();
                DSChanged();
            }
        }


        /// <summary>
        /// Most left (H in PO system) limit on the D=90 line,
        /// angle in degree, from target point perspective 
        /// </summary>
        public double HlimitD90 { get => _hlimitD90; private set => _hlimitD90 = value; }
        /// <summary>
        /// Most left (H in PO system) limit on the D=-90 line,
        /// angle in degree, from target point perspective 
        /// </summary>
        public double HlimitDminus90 { get => _hlimitDminus90; private set => _hlimitDminus90 = value; }

        /// <summary>
        /// In PO axis system, in degree
        /// </summary>
        public double H { get => _h; private set => _h = value; }
        /// <summary>
        /// In PO axis system, in degree
        /// </summary>
        public double V { get => _v; private set => _v = value; }

        /// <summary>
        /// With the defaults, asin(-14.29/25) gives an Alpha of about -34.9°.
        /// </summary>
        public double Alpha => (180 / Math.PI) * Math.Asin(u / r);

        /// <summary>
        /// Effective distance of luminaire and photometer
        /// </summary>
        public double Deff { get => _deff; private set => _deff = value; }
        /// <summary>
        /// Angle between optical axis of the photometer and the position of the luminaire
        /// </summary>
        public double PhotometerAngle { get => _photometerAngle; private set => _photometerAngle = value; }

        /// <summary>
        /// The factor grows without bound as PhotometerAngle approaches 90°. For example, at 60°
        /// the factor is 2.
        /// </summary>
        public double CosineCorrectionFactor => 1.0 / Math.Cos((Math.PI / 180.0) * PhotometerAngle);


        /// <summary>
        /// Deff squared over the squared track radius r, the nominal distance of the photometer.
        /// For example, Deff 30 and r 25 give 900/625 = 1.44.
        /// </summary>
        public double DistanceCorrectionFactor => Deff * Deff / (r * r);

        #endregion
        #region methods
        void GeometryChanged()
        {
            // Winkellimit auf D = 90° Wert
            var limitD90 = DSSystem.ComputeHVFromDS(90, 0, d, a, b, c, u, r, PlatformOriginX, PlatformOriginY);
            // Winkellimit auf D = -90° Wert
            var limitDminus90 = DSSystem.ComputeHVFromDS(-90, 0, d, a, b, c, u, r, PlatformOriginX, PlatformOriginY);

            // Only the H component (Item1) of each limit is kept.
            HlimitD90 = limitD90.Item1;
            HlimitDminus90 = limitDminus90.Item1;

        }

        /// <summary>
        ///  The goniometer consists of a base axis and a shorter lamp axis vertical to the base axis.
        ///  When the D axis is zero (i.e. the two axes are at a right angle), you will get a nominal 90° horizontal (H) by 90°
        /// </summary>
        void DSChanged()
        {
            // origin
            Point3D Orig = new Point3D(0, 0, 0);

            // z axis (ZAxis) s
            Point3D cplane = Orig;
            UnitVector3D cplanedirection = UnitVector3D.ZAxis;


            // goniometer base axis
            // Punkt im 3D Raum (x,y,z)
            Point3D p1 = new Point3D(-b, a, c);
            Vector3D v1 = UnitVector3D.YAxis.ToVector3D();
            // Richtung im 3D Raum
            Ray3D rr1 = new Ray3D(p1, v1.Normalize());

            // wichtiger Punkt für die Richtung
            Plane ip1 = new Plane(new Point3D(0, d, 0), new Vector3D(0, -1, 0).Normalize());
            // Schnittpunkt zwischen Richtung rr1 von Punkt p1 und der Ebene ip1
            rr1.IntersectionWith(ip1);

            // vertical axis
            double sqr = Math.Sqrt(r * r - -u * -u);
            // The vertical-axis point lies on a circle of radius r in XY, raised by S along Z.
            Point3D p2 = new Point3D(-u, sqr, cplane.Z + S);
            Vector3D v2 = new Vector3D(u, -sqr, 0);
            Plane ip2 = new Plane(p2, v2.Normalize());
            Ray3D rr2 = new Ray3D(p1, p2 - p1);
            // This result is also discarded.
            rr2.IntersectionWith(ip2);

            // rotate as a function of D
            Point3D p1r = p1.Rotate(cplanedirection, Angle.FromDegrees(D));
            Vector3D v1r = v1.Rotate(cplanedirection, Angle.FromDegrees(D));
            Ray3D rr1r = new Ray3D(p1r, v1r.Normalize());

            // Ray3D.Rotate returns a new ray, and that return value is discarded here.
            rr1.Rotate(cplanedirection, Angle.FromDegrees(D));

            rr1r.IntersectionWith(ip1);
            rr1r.IntersectionWith(ip2);

            // create final vector photocenter to lamp
            Vector3D resvector = p2 - p1r;
            Ray3D rr3 = new Ray3D(p1r, resvector.Normalize());

            // H is the left angle in the PO platform origo coordinate system
            double h = (180 / Math.PI) * Math.Atan2(resvector.Y, resvector.X);
            // Subtracting 90 shifts the reference so that a vector along +Y gives h = 0. H is D
            // minus that angle.
            h = h - 90;
            H = D - h;

            // V is the angle to the vertical axis
            var sideSum = Math.Sqrt(resvector.X * resvector.X + resvector.Y * resvector.Y);
            // Measured against c rather than p1r.Z. When the XY projection is zero, Atan receives
            // ±infinity and gives ±90°.
            V = (180 / Math.PI) * Math.Atan((S - c) / sideSum);

            // v2 points from the vertical-axis point back toward the Z axis, so the result is
            // measured from the opposite direction.
            PhotometerAngle = 180 - resvector.AngleTo(v2).Degrees;

            Deff = resvector.Length;
        }

        /// <summary>
        /// Writes both fields directly, bypassing the equality checks, so the pose is recomputed
        /// exactly once.
        /// </summary>
        public void SetDS(double D, double S)
        {
            this._d = D;
            this._s = S;
            this.DSChanged();
        }

        #endregion
    }

}
