/*
 * Wraps a device object and lets COM clients reach its public properties by name through
 * reflection, and connect or disconnect it.
 */
using ZALDEDEX.IO;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Device)]
	[ComSourceInterfaces(typeof(IAOObject))]
	public class Device : Base, IAOObject {
		/// <summary>
		/// Set by IOSystem.CreateDevice; until then the members that use it fail with a null
		/// reference.
		/// </summary>
		internal ZALDEDEX.IO.IDevice device;

		#region IAOObject
		public string[] Properties {
			get {
				return Array.ConvertAll(this.device.GetType().GetProperties(), p => p.Name);
			}
		}

		public object GetProperty(string propertyName) {
			return this.device.GetType().GetProperty(propertyName).GetValue(this.device, null);
		}

		public void SetProperty(string propertyName, object propertyValue) {
			System.Reflection.PropertyInfo p = this.device.GetType().GetProperty(propertyName);
			// Converts with invariant culture first, so a string "1.5" for a double property
			// becomes 1.5; an unknown name leaves p null.
			p.SetValue(this.device, Convert.ChangeType(propertyValue, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
		}
		#endregion IAOObject

		public void Disconnect() {
			this.device.Disconnect();
		}

		public void Connect(string uriString) {
			this.device.Connect(uriString);
		}

		public void GrossesExperiment(object schnickSchnack) {
		}
	}
}
