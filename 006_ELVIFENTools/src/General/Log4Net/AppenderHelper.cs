/*
 * Gives access to the log4net repository that this class's own logger belongs to. Its helpers list
 * the configured appenders, pick appenders by type, and read the target paths of file appenders.
 * They can also silence every file appender and attach a new appender to the root logger. Each
 * call reads the repository afresh, so results reflect appenders added or removed since the last
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace ELVIFEN.Tools.General.Log4Net
{
    public static class AppenderHelper
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
                (MethodBase.GetCurrentMethod().DeclaringType);

        public static IEnumerable<IAppender> CurrentAppenders()
        {
            return Log.Logger.Repository.GetAppenders();
        }

        /// <summary>
        /// Returns the first appender of type T in repository order, or default (null for class
        /// types) when none is attached.
        /// </summary>
        public static T CurrentAppender<T>() where T : IAppender
        {
            return CurrentAppenders().OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<FileAppender> CurrentFileAppenders()
        {
            return CurrentAppenders().OfType<FileAppender>();
        }

        public static IEnumerable<string> CurrentFiles()
        {
            return CurrentFileAppenders().Select(x => x.File);
        }

        public static void TurnOffFileAppenders()
        {
            // The message is logged before the loop, so it can still reach the file appenders
            // before they are silenced.
            Log.Debug("Turning off FileAppenders");
            foreach (var fa in CurrentFileAppenders())
            {
                // MinimalLock opens the file only while writing, ImmediateFlush writes each event
                // through, and the OFF threshold drops every further event; ActivateOptions must
                // come last so the appender applies these settings.
                fa.LockingModel = new FileAppender.MinimalLock();
                fa.ImmediateFlush = true;
                fa.Threshold = Log.Logger.Repository.LevelMap["OFF"];
                fa.ActivateOptions();
            }
        }

        public static void Add(IAppender appender)
        {
            // The cast throws InvalidCastException if the repository is not a Hierarchy. Appenders
            // on Root receive events from every logger that passes events up to root.
            var hierarchy = (Hierarchy)Log.Logger.Repository;
            hierarchy.Root.AddAppender(appender);
        }
    }
}
