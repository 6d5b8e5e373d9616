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
		/// Set by IOSystem.CreateDevice; Connect depends on it.
		/// </summary>
		internal ZALDEDEX.IO.IDevice device;

		#region IAOObject
		public string[] Properties {
			get {
				return new string[] { };
			}
		}

		public object GetProperty(string propertyName) {
			return 12.4f;
		}

		public void SetProperty(string propertyName, object propertyValue) {

		}
		#endregion IAOObject

		public void Disconnect() {

		}

		public void Connect(string uriString) {
			this.device.Connect(uriString);
		}

		public void GrossesExperiment(object schnickSchnack) {
		}
	}
}
