using System;
using System.Reflection;

namespace Tools.Windows.Logging.Namespace
{
    /// <summary>
    /// A configured log handler: one of Log4cs's static handler methods (ConsoleOutHandler,
    /// ConsoleErrorHandler, Messagebox, FileHandler) with its parameter (the file name for
    /// FileHandler).
    /// </summary>
    public class Handler
    {
        public bool Enabled = true;
        private readonly MethodInfo m_Method;
        private readonly string m_Param;

        public Handler(string methodName, string param)
        {
            m_Method = typeof(Log4cs).GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            if (m_Method == null)
            {
                throw new ArgumentException("Unknown log handler " + methodName);
            }
            m_Param = param;
        }

        public void Invoke(object sender, Log4cs.LogEventArgs args)
        {
            m_Method.Invoke(null, new object[] { sender, args, m_Param });
        }
    }
}
