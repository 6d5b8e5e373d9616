/*
 * Wraps log4net loggers for COM clients. Each instance holds the logger named at construction and
 * forwards messages and level checks to it, while the static Log is the shared logger that the
 * library's own classes, such as PlaneSystem, write to.
 */
using System;
using log4net;
using System.Runtime.InteropServices;
using ZALDEDEX.IO;
using static ZALDEDEX.Util;
using ELVIFENConv = ELVIFEN.GeneralPhotometry;

namespace SYREREX
{
    [Guid("25DA290E-CA38-4E87-A1CF-62E38F8202D1")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ILogger))]
    public sealed class Logger : AOBase, ILogger
    {
        internal static readonly ILog Log = LogManager.GetLogger("SYREREX");

        /// <summary>
        /// Casts the wrapped object on every access; it holds an ILog once the constructor has set
        /// it.
        /// </summary>
        internal new ILog logger => (ILog)m_WrappedObject;
        
        internal Logger(string name)
        {
            m_WrappedObject = LogManager.GetLogger(name);
        }
        public void Debug(string Message) => logger.Debug(Message);
        public void Info(string Message) => logger.Info(Message);
        public void Warn(string Message) => logger.Warn(Message);
        public void Error(string Message) => logger.Error(Message);
        public void Fatal(string Message) => logger.Fatal(Message);
        public bool IsDebugEnabled => logger.IsDebugEnabled;
        public bool IsInfoEnabled => logger.IsInfoEnabled;
        public bool IsWarnEnabled => logger.IsWarnEnabled;
    }
}
