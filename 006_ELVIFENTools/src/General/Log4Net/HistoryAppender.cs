/*
 * Keeps the most recent logging events in memory as HistoryItem objects and raises NewMessage for
 * each newly stored one. One lock guards both the bounded queue and the running total, so readers
 * get consistent snapshots while logging threads append. The instance must be attached to the
 * repository, for example with AppenderHelper.Add, before FindCurrentInstance can return it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net.Appender;
using log4net.Core;

namespace ELVIFEN.Tools.General.Log4Net
{
    public class HistoryAppender : IAppender
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
                (MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Upper bound on the queue length; once it is exceeded, the oldest item is removed.
        /// </summary>
        public const int MaxHistoryLength = 1000;

        public event Action<HistoryItem> NewMessage;

        public Func<LoggingEvent, bool> Ignore { get; }

        private long _totalEventCount;
        readonly object _historyLock = new object();

        private readonly Queue<HistoryItem> _history = new Queue<HistoryItem>();

        public IEnumerable<HistoryItem> GetCurrentHistory()
        {
            lock (_historyLock)
            {
                // Copies the queue while the lock is held, so callers can enumerate the result
                // while new events keep arriving.
                var history = _history.ToList();
                return history;
            }

        }

        public long TotalEventCount
        {
            get
            {
                lock (_historyLock)
                {
                    return _totalEventCount;
                }
            }
        }

        public int CurrentEventCount
        {
            get
            {
                lock (_historyLock)
                {
                    return _history.Count;
                }
            }
        }

        /// <summary>
        /// Returns null when no HistoryAppender is attached.
        /// </summary>
        public static HistoryAppender FindCurrentInstance()
        {
            return AppenderHelper.CurrentAppender<HistoryAppender>();
        }

        string IAppender.Name { get; set; }

        /// <summary>
        /// Closing keeps the stored history and the subscribers unchanged.
        /// </summary>
        void IAppender.Close()
        {
            // do nothing
        }

        public bool IsIgnored(LoggingEvent loggingEvent)
        {
            // Events from this class's own logger are never filtered out, so errors thrown by
            // NewMessage handlers still appear in the history.
            if (loggingEvent.LoggerName == Log.Logger.Name)
            {
                return false;
            }
            return Ignore != null && Ignore(loggingEvent);
        }

        void IAppender.DoAppend(LoggingEvent loggingEvent)
        {
            if (IsIgnored(loggingEvent))
            {
                return;
            }
            HistoryItem newItem;
            lock (_historyLock)
            {
                // The sequence number is the total before the increment, so the first stored event
                // gets 0. The getter re-enters the same lock, which Monitor allows.
                newItem = new HistoryItem(loggingEvent, TotalEventCount);

                _totalEventCount++;

                _history.Enqueue(newItem);

                // For example, the 1001st event pushes the count to 1001, and the event with
                // sequence 0 is removed.
                if (_history.Count > MaxHistoryLength)
                {
                    _history.Dequeue();
                }
            }
            try
            {
                // Handlers run after the lock is released, so a slow handler does not hold up
                // other threads. This class's own events are not raised again, so the error logged
                // below cannot loop back into a failing handler.
                if (NewMessage != null && loggingEvent.LoggerName != Log.Logger.Name)
                {
                    NewMessage(newItem);
                }
            }
            catch (Exception ex)
            {
                Log.Error("NewMessage handler has caused an exception!", ex);
            }
        }
    }
}
