/*
 * Declares a COM angle list that extends IAngleList with count, min, max, mean, spacing and a
 * plain array copy. IIntensityDistribution returns this type for its azimuth angles, with DispIds
 * stepping by 10 from 10 to 70.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("1713B340-CB59-4D87-B6A6-6277EC640160")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICircularAngleList : IAngleList
    {
        [DispId(10)]
        int Count { get; }

        [DispId(20)]
        double Min { get; }

        [DispId(30)]
        double Max { get; }

        [DispId(40)]
        double Mean { get; }

        [DispId(50)]
        Boolean Equidistant { get; }

        [DispId(60)]
        Double StepSize { get; }

        [DispId(70)]
        Double[] AngleArray { get; }
    }
}
