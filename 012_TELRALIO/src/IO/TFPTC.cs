/*
 * Adds nothing to TemperatureSensor; its public parameterless constructor lets
 * IOSystem.CreateDevice create it by name.
 */
using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO.Tinkerforge;
using ZALDEDEX.IO;
using ZALDEDEX.Quantities;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_TFPTC)]
	public class TFPTC : TemperatureSensor {
		public TFPTC() {
		}
	}
}
