/*
 * Starts, stops and checks one Windows service by name; Start and Stop turn any exception, such as
 * an unknown service or missing rights, into a false result.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_WindowsServiceController)]
	public class WindowsServiceController : Base {
		protected ServiceController sc;

		public WindowsServiceController(string ServiceName) {
			this.sc = new ServiceController(ServiceName);
		}

		public bool IsRunning {
			get { return this.sc.Status == ServiceControllerStatus.Running; }
		}

		public bool Start() {
			try {
				// Returns once the start is requested and does not wait for the service to reach
				// Running.
				this.sc.Start();
			} catch (Exception) {
				return false;
			}

			return true;
		}

		public bool Stop() {
			try {
				this.sc.Stop();
			} catch (Exception) {
				return false;
			}

			return true;
		}
	}
}
