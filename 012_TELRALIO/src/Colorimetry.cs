/*
 * Wraps the wavelength and spectral arrays in a SpectralHistogram and returns, as a double array,
 * what CQS.CalculateCQS901 computes from it.
 */
using System;
using System.Runtime.InteropServices;
using Tools.Lighting;
using Tools.Lighting.Colorimetry;
using Tools.Lighting.Colorimetry.ColorFidelity;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Colorimetry)]
	public class Colorimetry : Base {
		public double[] CalculateCQS901(ref double[] wavelengthValues, ref double[] spectralValues) {
			return CQS.CalculateCQS901(new SpectralHistogram(wavelengthValues, spectralValues, ""));
        }
	}
}
