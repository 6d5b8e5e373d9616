/*
 * Exposes the four parts of a given assembly's version number to COM clients, reading them from
 * the assembly name on each property access rather than storing them.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_AOVersion)]
	public class AOVersion {
		protected readonly Assembly assembly;

		public AOVersion(Assembly assembly) {
			this.assembly = assembly;
		}

		public int Major {
			get { return assembly.GetName().Version.Major; }
		}

		public int Minor {
			get { return assembly.GetName().Version.Minor; }
		}

		public int Build {
			get { return assembly.GetName().Version.Build; }
		}

		public int Revision {
			get { return assembly.GetName().Version.Revision; }
		}
	}
}
