/*
 * Duration always reports 0; Data reports null unless a subclass overrides it, as the only virtual
 * member.
 */
using System.Runtime.InteropServices;

namespace TELRALIO.IO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_TransferData)]
	public abstract class TransferData : Base {
		public long Duration {
			get {
				return 0;
			}
		}

		public virtual object Data {
			get {
				return null;
			}
		}
	}
}
