/*
 * Behaves exactly as TemperatureSensor; the public parameterless constructor is what
 * IOSystem.CreateDevice needs to build it by name.
 */
using ZALDEDEX.IO.Tinkerforge;
using ZALDEDEX.Quantities;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_TFThermocouple)]
	public class TFThermocouple : TemperatureSensor {
		public TFThermocouple() {
		}
	}
}
