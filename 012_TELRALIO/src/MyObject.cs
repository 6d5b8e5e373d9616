/*
 * Holds two strings that COM clients can read and write; both start as "nulo", so reads before any
 * write return that text, not null.
 */
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_MyObject)]
	public class MyObject {
		private string value1 = "nulo";
		private string value2 = "nulo";

		public MyObject() {
		}
		public string Value1 {
			get {
				return value1;
			}

			set {
				value1 = value;
			}
		}

		public string Value2 {
			get {
				return value2;
			}

			set {
				value2 = value;
			}
		}
	}
}
