using System;
using MathNet.Spatial.Euclidean;
using MathNet.Spatial.Units;
using MathNet.Numerics.LinearAlgebra;
using ELVIFEN.Mathnet.Spatial;
using MathNet.Spatial;
using VectorExtensions = ELVIFEN.Mathnet.Spatial.VectorExtensions;

namespace ELVIFEN.GeneralPhotometry.Goniometers
{
    /// <summary>
    /// Describes a goniometer whose object frame is turned first by H about Z and then by V about
    /// X; both derived vectors are cached until an axis changes.
    /// </summary>
    public class TypeA : GoniometerGeometry
    {
        /// <summary>
        /// Defaults to a V/H system; HeadlampHVVector reads its angles through whichever system is
        /// assigned here.
        /// </summary>
        ISystemOfPlanes _objectSystemOfPlanes = new VHSystem();

        double _hHeadlamp;
        double _vHeadlamp;
        double _h;
        double _v;

        // computed
        Vector3D? _headlampHVVector;
        Vector3D? _opticalAxisVector;

        /// <summary>
        /// A public static mutable field, so assigning it changes the optical axis for every
        /// instance, and cached vectors are not cleared when it changes.
        /// </summary>
        public static Vector3D _objectOpticalAxis = UnitVector3D.ZAxis.ToVector3D();

        CoordinateSystem _objectCS;


        /// <summary>
        /// Der Winkel in Grad, den der Scheinwerfer längs des zu messenden Bildes drehbar ist
        /// </summary>
        public double HHeadlamp
        {
            get => _hHeadlamp;
            set
            {
                _hHeadlamp = value;
                // Only the headlamp vector depends on the headlamp angles, so the cached optical
                // axis is kept.
                _headlampHVVector = null;
            }
        }

        /// <summary>
        /// Der Winkel in Grad, den der Scheinwerfer über dem zu messenden Bild drehbar ist
        /// </summary>
        public double VHeadlamp
        {
            get => _vHeadlamp;
            set
            {
                _vHeadlamp = value;
                _headlampHVVector = null;
            }
        }

        /// <summary>
        /// Der Winkel in Grad, den die Goniometerachse um sich selbst drehbar ist
        /// </summary>
        public double H
        {
            get => _h;
            set
            {
                // Skips cache invalidation when the value is unchanged, so repeated writes of the
                // same angle keep both cached vectors.
                if (value != _h)
                {
                    _h = value;
                    _opticalAxisVector = null;
                    _headlampHVVector = null;
                }
            }
        }

        /// <summary>
        /// The goniometer's second generic axis is the H rotation.
        /// </summary>
        public override double Axis2 { get => H; set => H = value; }

        /// <summary>
        /// Der Winkel in Grad, den der Empfänger auf einem Kreisbahnbogen um sich selbst drehbar ist
        /// </summary>
        public double V
        {
            get => _v;
            set
            {
                if (value != _v)
                {
                    _v = value;
                    _opticalAxisVector = null;
                    _headlampHVVector = null;
                }
            }

        }
        /// <summary>
        /// The goniometer's first generic axis is the V rotation.
        /// </summary>
        public override double Axis1 { get => V; set => V = value; }

        /// <summary>
        /// Das Koordinatensystem in dem sich das zu messende Bild befindet
        /// </summary>
        public ISystemOfPlanes ObjectSystemOfPlanes
        {
            get
            {
                return _objectSystemOfPlanes;
            }
            set
            {
                // Cached vectors are not cleared here, so changing the system after a read leaves
                // HeadlampHVVector based on the previous system until H, V or a headlamp angle
                // changes.
                _objectSystemOfPlanes = value;
            }
        }


        /// <summary>
        /// Vektor vom Zentrum des zu rotierenden Bildes in Richtung des Scheinwerfers
        /// </summary> 
        public Vector3D HeadlampHVVector
        {
            get
            {
                if (!_headlampHVVector.HasValue)
                {
                    // The radius and exponent are both 1, so the result is a unit direction in the
                    // object system.
                    var a = ObjectSystemOfPlanes.GetVector(HHeadlamp, VHeadlamp, 1, 1);
                    Vector3D b = ObjectCS.TransformToCoordSys(a.FromVector());
                    // H is applied before V; swapping the two rotations gives a different
                    // direction for any nonzero pair.
                    Vector3D c = b.Rotate(UnitVector3D.ZAxis, Angle.FromDegrees(H));
                    // V is negated, so a positive V tilts the vector the opposite way to a
                    // positive rotation about X.
                    Vector3D d = c.Rotate(UnitVector3D.XAxis, -Angle.FromDegrees(V));
                    _headlampHVVector = d;
                }
                // After the block above the cache is always set, so the null-vector branch is
                // never reached.
                if (_headlampHVVector.HasValue)
                    return _headlampHVVector.Value;
                else
                    return VectorExtensions.NullVector3D;
            }
        }

        /// <summary>
        /// Vektor von der (ggfs. nach H und V gedrehten) optischen Achse des zu messenden Bildes
        /// </summary>
        public Vector3D OpticalAxisVector
        {
            get
            {
                try
                {
                    if (!_opticalAxisVector.HasValue)
                    {
                        // The optical axis goes through TransformFromCoordSys, while the headlamp
                        // vector uses TransformToCoordSys.
                        Vector3D r = ObjectCS.TransformFromCoordSys(ObjectOpticalAxis);
                        Vector3D rotvector = r.Rotate(UnitVector3D.ZAxis, Angle.FromDegrees(H));
                        Vector3D rotvector2 = rotvector.Rotate(UnitVector3D.XAxis, -Angle.FromDegrees(V));
                        _opticalAxisVector = rotvector2;
                    }
                    if (_opticalAxisVector.HasValue)
                        return _opticalAxisVector.Value;
                    else
                        return VectorExtensions.NullVector3D;
                }
                catch (Exception e)
                {
                    // Any exception in the transform or the rotations is swallowed, and the caller
                    // gets a NaN vector instead.
                    string text = e.Message;
                }
                return MathNet.Spatial.Euclidean.Vector3D.NaN;
            }
        }

        /// <summary>
        /// Maps object x to world -X, object y to world Z and object z to world Y. The frame is
        /// built once and reused.
        /// </summary>
        public CoordinateSystem ObjectCS
        {
            get
            {
                if (_objectCS == null)
                {
                    Vector<double> xaxis = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { -1, 0, 0 });
                    Vector<double> yaxis = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { 0, 0, 1 });
                    Vector<double> zaxis = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { 0, 1, 0 });
                    _objectCS = new MathNet.Spatial.Euclidean.CoordinateSystem(Point3D.Origin, UnitVector3D.OfVector(xaxis), UnitVector3D.OfVector(yaxis), UnitVector3D.OfVector(zaxis));
                    return _objectCS;
                }
                else
                    return _objectCS;
            }
        }

        public static Vector3D ObjectOpticalAxis { get => _objectOpticalAxis; }
    }
}
