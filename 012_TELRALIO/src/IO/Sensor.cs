/*
 * Base for devices that give one numeric reading, as a double, through GetValue.
 */
using ZALDEDEX.IO;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Sensor)]
	public abstract class Sensor : Device {
		public abstract double GetValue();
	}
}
