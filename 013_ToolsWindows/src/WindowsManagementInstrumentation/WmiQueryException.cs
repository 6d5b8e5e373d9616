using System;

namespace Tools.Windows.WindowsManagementInstrumentation
{
    /// <summary>
    /// Thrown by <see cref="WmiQuery.Run"/> when the query fails; the cause is the inner exception
    /// (under Mono, WMI itself is not implemented: NotImplementedException).
    /// </summary>
    public class WmiQueryException : Exception
    {
        public WmiQueryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
