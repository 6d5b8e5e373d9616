/*
 * Lists adapter types and available adapters, and builds Device wrappers by class name.
 */
using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_IO)]
	public class IOSystem : Base {
		public string[] GetAdapterTypes() {
			Type[] types = ZALDEDEX.IO.Adapter.Types;
			string[] srtTypes = new string[types.Length];
			for (int i = 0; i < types.Length; i++)
				srtTypes[i] = types[i].Name;
			return srtTypes;
		}

		public string[] GetAvailableAdapter(string adapterType) {
			return ZALDEDEX.IO.Adapter.GetAvailable(adapterType);
		}

		public Device CreateDevice(string deviceName) {
			Device d = null;

			// Candidates are public, non-abstract Device subclasses; the first whose class name
			// equals deviceName and whose constructor succeeds is used.
			Type[] elvifenDevices = ZALDEDEX.Util.GetSubclassesOf(typeof(Device), t => t.IsPublic && !t.IsAbstract);

			foreach (Type dc in elvifenDevices) {
				if (dc.Name == deviceName) {
					try {
						d = (Device)Activator.CreateInstance(dc);
					} catch {
						continue;
					}
					break;
				}
			}

			if (d == null)
				throw new ArgumentException("Invalid Devicename");

			// The same name goes to Parse, so "TFPTC" yields a TFPTC wrapper around the parsed
			// device.
			d.device = ZALDEDEX.IO.Device.Parse(deviceName);

			return d;
		}
	}
}
