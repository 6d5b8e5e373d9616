/*
 * Adapter wrapper whose name must parse to the library's TF adapter type.
 */
using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO.Tinkerforge;
using ZALDEDEX.IO;
using ZALDEDEX.Quantities;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_TF)]
	public class TF : Adapter {
		internal ZALDEDEX.IO.Tinkerforge.TF tf;
		internal override ZALDEDEX.IO.IAdapter WrappedAdapter { get { return tf; } }

		public TF(string name) {
			// Any other adapter type fails this cast with InvalidCastException at construction.
			this.tf = (ZALDEDEX.IO.Tinkerforge.TF)ZALDEDEX.IO.Adapter.Parse(name);
		}
	}
}
