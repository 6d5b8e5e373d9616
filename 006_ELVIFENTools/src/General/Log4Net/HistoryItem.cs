using log4net.Core;
using System;

namespace ELVIFEN.Tools.General.Log4Net
{
    /// <summary>
    /// A class to store information on one log event
    /// </summary>
    public class HistoryItem
    {
        /// <summary>
        /// Copies the event's fields once, so the item can be kept after log4net has finished with
        /// the event. Reading RenderedMessage here formats the message at capture time, not when
        /// the item is shown.
        /// </summary>
        public HistoryItem(LoggingEvent loggingEvent, long totalIndex)
        {
            TimeStamp = loggingEvent.TimeStamp;
            Thread = loggingEvent.ThreadName;
            Level = loggingEvent.Level;
            Logger = loggingEvent.LoggerName;
            Message = loggingEvent.RenderedMessage;
            // The running index is supplied by the caller, not read from the event, so numbering
            // and uniqueness depend on whoever creates the items.
            TotalIndex = totalIndex;
            // Holds the exception object itself, which is null when the event carried no
            // exception.
            ExceptionObject = loggingEvent.ExceptionObject;
        }

        /// <summary>
        /// The time the event occured
        /// </summary>
        public DateTime TimeStamp { get; }
        /// <summary>
        /// Thread information
        /// </summary>
        public string Thread { get; }
        /// <summary>
        /// The log4net debug level
        /// </summary>
        public Level Level { get; }
        /// <summary>
        /// Name of the logger that originated event
        /// </summary>
        public string Logger { get; }
        /// <summary>
        /// User supplied string that comes with the logging event
        /// </summary>
        public string Message { get; }
        /// <summary>
        /// Exception supplied with the event, it is null for most cases.
        /// </summary>
        public Exception ExceptionObject { get; }
        /// <summary>
        /// Running index of the logging event
        /// </summary>
        public long TotalIndex { get; }
    }
}
