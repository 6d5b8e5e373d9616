/*
 * Defines the V/H and X/Y systems of planes as thin subclasses of BBetaSystem and AAlphaSystem.
 * Each one supplies its display names and its CoordinateSystems tag. The angle ranges, reference
 * vectors and angle–vector conversions are not overridden here, so they come from the base
 * classes. Each CanDoRawConvert override decides whether a raw conversion to another
 * ISystemOfPlanes is allowed. It checks the target's exact runtime type first and then its base
 * family, so V/H accepts any BBetaSystem target and X/Y accepts any AAlphaSystem target.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// This specific system is created in-house. THIS SYSTEM IS SHOULD NEVER BE USED
    /// </summary>
    [Obsolete("This is intended for future use, DO NOT USE NOW")]
    public class IESVLSystem : BaseSystem
    {
        public override string Name => throw new NotImplementedException();
        public override string SimpleName => throw new NotImplementedException();
        public override string PlaneAngleName => throw new NotImplementedException();
        public override string PolarAngleName => throw new NotImplementedException();
        public override CoordinateSystems CoordinateSystem => throw new NotImplementedException();
        public override double AzimuthAngleMinimum => throw new NotImplementedException();
        public override double AzimuthAngleMaximum => throw new NotImplementedException();
        public override double PolarAngleMinimum => throw new NotImplementedException();
        public override double PolarAngleMaximum => throw new NotImplementedException();
        public override Vector<double> AzimuthVector => throw new NotImplementedException();
        public override Vector<double> ZeroPolarVector => throw new NotImplementedException();
        public override Vector<double> NinetyPolarVector => throw new NotImplementedException();
        public override Tuple<double, double> GetAngles(Vector<double> v) { throw new NotImplementedException(); }
        public override Tuple<double, double> GetAngles(Quaternion q) { throw new NotImplementedException(); }
        public override Quaternion GetQuaternion(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector3D GetSpatialVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector<double> GetVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// This specific system is created in-house. THIS SYSTEM IS SHOULD NEVER BE USED
    /// </summary>
    [Obsolete("This is intended for future use, DO NOT USE NOW")]
    public class IESYXSystem : BaseSystem
    {
        public override string Name => throw new NotImplementedException();
        public override string SimpleName => throw new NotImplementedException();
        public override string PlaneAngleName => throw new NotImplementedException();
        public override string PolarAngleName => throw new NotImplementedException();
        public override CoordinateSystems CoordinateSystem => throw new NotImplementedException();
        public override double AzimuthAngleMinimum => throw new NotImplementedException();
        public override double AzimuthAngleMaximum => throw new NotImplementedException();
        public override double PolarAngleMinimum => throw new NotImplementedException();
        public override double PolarAngleMaximum => throw new NotImplementedException();
        public override Vector<double> AzimuthVector => throw new NotImplementedException();
        public override Vector<double> ZeroPolarVector => throw new NotImplementedException();
        public override Vector<double> NinetyPolarVector => throw new NotImplementedException();
        public override Tuple<double, double> GetAngles(Vector<double> v) { throw new NotImplementedException(); }
        public override Tuple<double, double> GetAngles(Quaternion q) { throw new NotImplementedException(); }
        public override Quaternion GetQuaternion(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector3D GetSpatialVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector<double> GetVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
    }
    /// <summary>
    /// This specific system is created in-house. THIS SYSTEM IS SHOULD NEVER BE USED
    /// </summary>
    [Obsolete("This is intended for future use, DO NOT USE NOW")]
    public class IESHVSystem : BaseSystem
    {
        public override string Name => throw new NotImplementedException();
        public override string SimpleName => throw new NotImplementedException();
        public override string PlaneAngleName => throw new NotImplementedException();
        public override string PolarAngleName => throw new NotImplementedException();
        public override CoordinateSystems CoordinateSystem => throw new NotImplementedException();
        public override double AzimuthAngleMinimum => throw new NotImplementedException();
        public override double AzimuthAngleMaximum => throw new NotImplementedException();
        public override double PolarAngleMinimum => throw new NotImplementedException();
        public override double PolarAngleMaximum => throw new NotImplementedException();
        public override Vector<double> AzimuthVector => throw new NotImplementedException();
        public override Vector<double> ZeroPolarVector => throw new NotImplementedException();
        public override Vector<double> NinetyPolarVector => throw new NotImplementedException();
        public override Tuple<double, double> GetAngles(Vector<double> v) { throw new NotImplementedException(); }
        public override Tuple<double, double> GetAngles(Quaternion q) { throw new NotImplementedException(); }
        public override Quaternion GetQuaternion(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector3D GetSpatialVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
        public override Vector<double> GetVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// This specific system is provided by IES.
    /// </summary>
    public class VHSystem : BBetaSystem
    {
        /// <inheritdoc/>
        public override string Name => "V/H";

        /// <inheritdoc/>
        public override string SimpleName => "V H";

        /// <inheritdoc/>
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.VH;

        /// <inheritdoc/>
        public override string PlaneAngleName => "V";

        /// <inheritdoc/>
        public override string PolarAngleName => "H";


        /// <inheritdoc/>
        public override bool CanDoRawConvert(ISystemOfPlanes targetsystem)
        {
            // GetType compares exact runtime types, so a target of the same concrete class as this
            // instance returns true at once, even when this instance is a subclass of VHSystem. A
            // null target throws NullReferenceException here, before either check runs.
            if (targetsystem.GetType() == GetType())
                return true;
            // Failing an exact match, any target that is a BBetaSystem is accepted, whatever its
            // concrete class. For example, another class deriving from BBetaSystem has a different
            // runtime type, so it fails the first check but returns true here.
            if (targetsystem is BBetaSystem)
                return true;
            // Only a target that is neither the same runtime type nor a BBetaSystem reaches this
            // line and gets false. This includes AAlphaSystem-based systems such as XYSystem,
            // unless such a class also derives from BBetaSystem.
            return false;
        }
    }

    /// <summary>
    /// This specific system is provided by IES.
    /// </summary>
    public class XYSystem : AAlphaSystem
    {
        /// <inheritdoc/>
        public override string Name => "X/Y";

        /// <inheritdoc/>
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.XY;

        /// <inheritdoc/>
        public override string PlaneAngleName => "X";

        /// <inheritdoc/>
        public override string PolarAngleName => "Y";

        /// <inheritdoc/>
        public override bool CanDoRawConvert(ISystemOfPlanes targetsystem)
        {
            // As in VHSystem, the exact runtime types are compared first, so a target of the same
            // concrete class returns true without the family test. Unlike VHSystem, this class
            // leaves SimpleName to its base class. A null target throws NullReferenceException
            // from GetType here.
            if (targetsystem.GetType() == GetType())
                return true;
            // Any other AAlphaSystem target, whatever its concrete class, is accepted next. For
            // example, a different subclass of AAlphaSystem fails the type comparison above but
            // passes here.
            if (targetsystem is AAlphaSystem)
                return true;
            // A target outside the AAlphaSystem family gets false. A BBetaSystem-based target such
            // as VHSystem ends here unless its class also derives from AAlphaSystem.
            return false;
        }
    }
}
