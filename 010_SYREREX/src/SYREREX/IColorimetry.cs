/*
 * Declares one COM colorimetry call that takes wavelength and spectral value arrays and returns a
 * double array.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("838E5928-D104-44AE-817E-F89B70A3D9F2")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IColorimetry
    {
        /// <summary>
        /// Both arrays are passed by reference, the form COM automation clients use for array
        /// arguments.
        /// </summary>
        [DispId(10)]
        double[] CalculateCQS901(ref double[] wavelengthValues, ref double[] spectralValues);
    }
}
