/*
 * Reads the wrapped device's generic data as a Quantity and returns its value; any other data type
 * fails the cast.
 */
using ZALDEDEX.Quantities;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_TemperatureSensor)]
	public abstract class TemperatureSensor : Sensor {
		public override double GetValue() {
			return this.GetTemperature();
		}

		public double GetTemperature() {
			return ((Quantity)this.device.GetDataGeneric().DataObj).Value;
		}
	}
}
