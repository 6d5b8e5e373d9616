/*
 * Forwards messages at four levels to a named log4net logger; the same name gives the same
 * underlying logger, and where messages go depends on the loaded log4net configuration.
 */
using log4net;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_Logger)]
	public class Logger {
		protected ILog _logger;

		public Logger(string Name) {
			this._logger = LogManager.GetLogger(Name);
		}

		public string Name {
			get { return _logger.Logger.Name; }
		}

		public void Debug(string Message) {
			_logger.Debug(Message);
		}

		public void Info(string Message) {
			_logger.Info(Message);
		}

		public void Warn(string Message) {
			_logger.Warn(Message);
		}

		public void Error(string Message) {
			_logger.Error(Message);
		}
	}
}
