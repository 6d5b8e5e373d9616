/*
 * Entry object for COM clients: runs the shared one-time setup, reports the assembly version and
 * creates Logger and WindowsServiceController objects.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_AOSystem)]
	public class AOSystem {
		public AOSystem() {
			// AOSystem does not derive from Base, so it has to call the setup itself.
			Base.Initialize();
		}

		public AOVersion Version {
			get {
				return new AOVersion(Assembly.GetExecutingAssembly());
			}
		}

		public void LoggerSetup(string configFile) {
			ZALDEDEX.Util.L4NSetup(configFile);
		}

		#region create functions
		public Logger LoggerCreate(string Name) {
			return new Logger(Name);
		}

		public WindowsServiceController WindowsServiceControllerCreate(string ServiceName) {
			return new WindowsServiceController(ServiceName);
		}
		#endregion create functions
	}
}
