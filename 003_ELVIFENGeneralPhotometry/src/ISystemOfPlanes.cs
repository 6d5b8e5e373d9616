using System;
using ELVIFEN.Tools.Math.Geometry;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// Describes an angular coordinate system: its angle ranges, handedness, conversions between
    /// angles, vectors and quaternions, and flux and solid-angle integration over an intensity
    /// grid.
    /// </summary>
    public interface ISystemOfPlanes
    {
        #region properties

        /// <summary>
        /// The human readable name of the system
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The simple name of the system used for comparisons
        /// </summary>
        string SimpleName { get; }

        /// <summary>
        /// The name of the plane angle defined in this system
        /// </summary>
        string PlaneAngleName { get; }

        /// <summary>
        /// The name of the polar angle defined in this system
        /// </summary>
        string PolarAngleName { get; }

        /// <summary>
        /// the corresponding <see cref="CoordinateSystems"/>
        /// </summary>
        CoordinateSystems CoordinateSystem { get; }

        /// <summary>
        /// The minimum azimuth angle
        /// </summary>
        double AzimuthAngleMinimum { get; }

        /// <summary>
        /// The maximum azimuth angle
        /// </summary>
        double AzimuthAngleMaximum { get; }

        /// <summary>
        /// The overall azimuthgal angle of this system
        /// e.g. a system with 0 and 180 degree azimuth angle has 
        /// an overall azimuthal angle of 180 degrees
        /// </summary>
        double AzimuthAngleRange { get; }

        /// <summary>
        /// The minimum polar angle
        /// </summary>
        double PolarAngleMinimum { get; }

        /// <summary>
        /// The maximum polar angle
        /// </summary>
        double PolarAngleMaximum { get; }
        /// <summary>
        /// The overall polar angle of this system
        /// e.g. a system with 0 and 180 degree polar angle has 
        /// an overall polar angle of 180 degrees
        /// </summary>
        double PolarAngleRange { get; }

        /// <summary>
        /// Is it a right handed coordinate systems
        /// </summary>
        bool RightHanded { get; }

        /// <summary>
        /// Is it a left handed coordinate systems
        /// </summary>
        bool LeftHanded { get; }

        /// <summary>
        /// Is azimuth the X Axis
        /// </summary>
        bool AzimuthX { get; }

        /// <summary>
        /// Is the X Axis inverted
        /// </summary>
        bool XInverted { get; }

        /// <summary>
        /// Is the y axis inverted
        /// </summary>
        bool YInverted { get; }
        #endregion

        #region functions for coordinate system calculations

        /// <summary>
        /// Returns a vector for the angles; TypeA calls this with r = 1 and exponent = 1.
        /// </summary>
        Vector<double> GetVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1);
        MathNet.Spatial.Euclidean.Vector3D GetSpatialVector(double azimuthangle, double polarangle, double r = 1, double exponent = 1);
        /// <summary>
        /// Inverse of GetVector; both angles are returned as a tuple in the order (azimuth, polar).
        /// </summary>
        Tuple<double, double> GetAngles(Vector<double> v);
        Quaternion GetQuaternion(double azimuthangle, double polarangle, double r = 1, double exponent = 1);
        Tuple<double, double> GetAngles(Quaternion q);
        /// <summary>
        /// Converts angles given in this system into the named target system.
        /// </summary>
        Tuple<double, double> GetAAlphaAngles(Tuple<double, double> isystemangles);
        Tuple<double, double> GetBBetaAngles(Tuple<double, double> isystemangles);
        Tuple<double, double> GetCGammaAngles(Tuple<double, double> isystemangles);
        #endregion

        #region functions for intensity distribution calculations
        /// <summary>
        /// Selects the rule used by ComputeFlux and ComputeFluxes.
        /// </summary>
        LuminousFluxComputations FluxComputation { get; set; }
        double ComputeTotalFlux(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities);
        double ComputeFlux(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities);
        /// <summary>
        /// The intensity array is indexed [azimuth, polar], as the generators fill it.
        /// partialFluxAngles receives the integration boundaries.
        /// </summary>
        double[,] ComputeFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles);
        double[,] ComputeFluxes_DINEN13032(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles);
        double[,] ComputeFluxes_DIN5032(CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles);
        double[] ComputePartialAzimuthFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities);
        double[] ComputePartialPolarFluxes(LuminousFluxComputations fluxcomputation, CircularAngleList azimuthangles, AngleList polarangles, double[,] intensities, out double[] partialFluxAngles);
        bool IsValidDelta(double azimuthdelta, double polardelta, bool mustincludemean = false);
        bool CanDoRawConvert(ISystemOfPlanes targetsystem);
        /// <summary>
        /// Adjusts the angles in place into this system's range.
        /// </summary>
        void EnsureRange(ref double azimuthangle, ref double polarangle);
        void EnsureRange(ref Tuple<double, double> azimuthAndpolarAngle);
        bool IsInRange(Tuple<double, double> azimuthAndPolarAngle);
        double ComputeSolidAngle(CircularAngleList azimuthangles, int a, AngleList polarangles, int p);
        double ComputeSolidAzimuthAngle_DIN5032(CircularAngleList azimuthangles, int a, double azimuthangleMinimum, double azimuthangleMaximum, out double endintegrationangle);
        double ComputeSolidAzimuthAngle_DINEN13032(CircularAngleList azimuthangles, int a, double azimuthangleMinimum, double azimuthangleMaximum, out double endintegrationangle);
        double ComputeSolidPolarAngle_DIN5032(AngleList polarangles, int p, double polarangleMinimum, double polarangleMaximum, out double endintegrationangle);
        double ComputeSolidPolarAngle_DINEN13032(AngleList polarangles, int p, double polarangleMinimum, double polarangleMaximum, out double endintegrationangle);
        #endregion

    }
}
