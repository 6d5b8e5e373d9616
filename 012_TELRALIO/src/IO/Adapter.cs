using ZALDEDEX.IO;
using System;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
    [ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Adapter)]
	public abstract class Adapter : Base {
		/// <summary>
		/// The ZALDEDEX.IO adapter that Name, IsOpen, Open and Close work on.
		/// </summary>
		internal abstract ZALDEDEX.IO.IAdapter WrappedAdapter { get; }
		public string Name { get { return WrappedAdapter.Name; } }

		public bool IsOpen {
			get {
				return WrappedAdapter.IsOpen;
			}
		}

		public void Open() {
			WrappedAdapter.Open();
		}

		public void Close() {
			WrappedAdapter.Close();
		}
	}
}
