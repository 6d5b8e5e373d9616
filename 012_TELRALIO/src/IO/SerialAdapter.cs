/*
 * Adapter wrapper built from a parsed adapter name that adds access to BaudRate.
 */
using ZALDEDEX.IO;
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_SerialAdapter)]
	public class SerialAdapter : Adapter {
		internal ZALDEDEX.IO.IAdapter serialAdapter;
		internal override ZALDEDEX.IO.IAdapter WrappedAdapter { get { return serialAdapter; } }

		public int BaudRate {
			// The cast runs on each access, so an adapter without ISERIAL fails here rather than
			// at construction.
			get { return ((ISERIAL)serialAdapter).BaudRate; }
			set { ((ISERIAL)serialAdapter).BaudRate = value; }
		}

		public SerialAdapter(string name) {
			this.serialAdapter = ZALDEDEX.IO.Adapter.Parse(name);
		}
	}
}
