using ZALDEDEX.IO;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Adapter)]
	public abstract class Adapter : Base {
		/// <summary>
		/// Name, IsOpen, Open and Close return fixed values regardless of the adapter.
		/// </summary>
		public string Name { get { return "iuiu"; } }

		public bool IsOpen {
			get {
				return false;
			}
		}

		public void Open() {
		}

		public void Close() {

		}
	}
}
