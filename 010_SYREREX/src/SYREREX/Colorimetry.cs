/*
 * Exposes the lighting library's CQS.CalculateCQS901 to automation clients. m_WrappedObject stays
 * unset, so AOBase property access acts on this object itself.
 */
using System.Runtime.InteropServices;
using Tools.Lighting.Colorimetry;
using Tools.Lighting.Colorimetry.ColorFidelity;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IColorimetry))]
    [Guid(GUIDs.COM_Colorimetry)]
    public class Colorimetry : AOBase, IColorimetry
    {
        /// <summary>
        /// Wavelengths and spectral values pair up by index.
        /// </summary>
        public double[] CalculateCQS901(ref double[] wavelengthValues, ref double[] spectralValues)
        {
            // The histogram is built with an empty name, and the ref arrays are never reassigned.
            return CQS.CalculateCQS901(new SpectralHistogram(wavelengthValues, spectralValues, ""));
        }
    }
}
