/*
 * Shared base for the COM classes: it runs the configured path and probing setup once and keeps a
 * help link and the error code of the last ThrowException call.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Base)]
	public abstract class Base {
		/// <summary>
		/// Static, so one setup serves every instance and AOSystem.
		/// </summary>
		protected static bool initialized = false;

		public static void Initialize() {
			if (initialized)
				return;

			ZALDEDEX.Util.AddPathAndProbingFromConfig();

			initialized = true;
		}

		protected string helpLink = String.Empty;
		protected ErrCode lastError = ErrCode.NoError;

		public Base() {
			Initialize();
		}

		public string HelpLink {
			get { return helpLink; }
			set { helpLink = value; }
		}

		public AOVersion Version {
			get {
				return new AOVersion(Assembly.GetExecutingAssembly());
			}
		}

		public ErrCode LastError {
			get { return lastError; }
		}

		public void ThrowException(string Message, ErrCode ErrNo) {
			Exception ex = new Exception(Message);
			// LastError is set before the throw, so a COM client can read the code after the
			// failed call.
			this.lastError = ErrNo;			
			ex.HelpLink = string.Empty;
			throw ex;
		}
	}
}
