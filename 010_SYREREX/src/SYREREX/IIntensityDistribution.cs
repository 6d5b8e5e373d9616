/*
 * Declares a read-only COM view of an intensity distribution. It exposes a two-dimensional
 * intensity grid, polar and azimuth angle lists, centroid values, total flux, maximum angles and a
 * plane system id. It also has a settable direct-ratio mode with its ratio and Ks arrays. It does
 * not extend IAOBase.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("54BF68B8-67D0-4CE8-9802-98A15F20C2EF")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IIntensityDistribution
    {
        [DispId(10)]
        double[,] DIntensities { get; }

        /// <summary>
        /// AzimuthAngles and AnglesAzimuth return circular lists, while PolarAngles and AnglesPolar
        /// return plain angle lists.
        /// </summary>
        [DispId(15)]
        AngleList PolarAngles { get; }

        /// <summary>
        /// Each angle list is exposed under two names with separate DispIds, so clients may bind
        /// either name.
        /// </summary>
        [DispId(20)]
        CircularAngleList AzimuthAngles { get; }

        [DispId(25)]
        CircularAngleList AnglesAzimuth { get; }

        [DispId(30)]
        AngleList AnglesPolar { get; }

        [DispId(35)]
        Double[] CentroidVector { get; }

        [DispId(40)]
        Double[] CentroidAngles { get; }

        [DispId(45)]
        Double CentroidIntensity { get; }

        [DispId(50)]
        Double TotalFlux { get; }

        [DispId(55)]
        Double[] MaxAngles { get; }

        [DispId(60)]
        PlaneSystemId SystemId { get; }

        /// <summary>
        /// The only settable member of this interface.
        /// </summary>
        [DispId(100)]
        DirectRatioComputations DirectRatioComputation { get; set; }

        [DispId(105)]
        Double[] DirectRatios { get; }

        [DispId(110)]
        Double[] Ks { get; }
    }
}
