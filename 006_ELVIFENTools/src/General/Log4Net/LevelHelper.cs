using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System;

namespace ELVIFEN.Tools.General.Log4Net
{
    /// <summary>
    /// Helpers for changing log levels in log4net.
    /// 
    /// Levels in log4net are used for identifying the importance of log messages.
    /// Messages with low importance are ignored and aren’t written in logfiles.
    /// </summary>
    public static class LevelHelper
    {
        /// <summary>
        /// Logger instance
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Sets the log level of the root logger to the specified value.
        /// 
        /// The root logger is the default logger from logger tree - it is always existing
        /// and all other loggers are descendants of this logger.
        /// </summary>
        /// <param name="level">Level to set</param>
        public static void SetRootLevel(Level level)
        {
            // Only a Hierarchy repository has a root logger whose level can be set; any other
            // repository type leaves the level unchanged and logs an error instead.
            if (!(LogManager.GetRepository() is Hierarchy hierarchy))
            {
                Log.Error("Cannot change root level because Hierarchy is null");
                return;
            }

            // Descendant loggers with no level of their own take the root level, so this changes
            // every logger that has no explicit level.
            hierarchy.Root.Level = level;
            // Raising the change notification lets listeners on the repository react to the new
            // level.
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Sets the log level of the root logger to debug and below.
        /// </summary>
        public static void SetDebugRootLevel()
        {
            // Debug lets debug messages and all levels above them through.
            SetRootLevel(Level.Debug);
        }
    }
}
