/*
 * Declares a read-only COM result of float arrays and two float scalars. Its DispIds step by 10
 * from 100 to 170, so late-bound callers keep stable ids. It does not extend IAOBase, so it has no
 * LastError or property-bag members.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("9C4AC33A-7031-48B6-B197-236435FBD694")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICFIResult
    {
        [DispId(100)]
        float[] BinDeltaA { get; }

        [DispId(110)]
        float[] BinDeltaB { get; }

        [DispId(120)]
        float[] BinRfi { get; }

        [DispId(130)]
        float[] DeltaA { get; }

        [DispId(140)]
        float[] DeltaB { get; }

        [DispId(150)]
        float Rf { get; }

        [DispId(160)]
        float[] Rfi { get; }

        [DispId(170)]
        float Rg { get; }
    }
}
