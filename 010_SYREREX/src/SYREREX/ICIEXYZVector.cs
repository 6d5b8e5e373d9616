/*
 * Declares a read-only COM vector of three doubles, CIEX, CIEY and CIEZ, plus a CalculateCCT call
 * over an integer temperature range.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("BDD0366C-67D9-464C-A594-A0D0DFF3A02B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICIEXYZVector
    {
        [DispId(10)]
        Double CIEX { get; }

        [DispId(11)]
        Double CIEY { get; }

        [DispId(12)]
        Double CIEZ { get; }

        /// <summary>
        /// The units and order of the two temperature bounds are not fixed by this declaration.
        /// </summary>
        [DispId(100)]
        double CalculateCCT(int startTemperature, int endTemperature);
    }
}
