/*
 * Abstract connection between a device and its adapter: raw byte send and receive, single-byte and
 * delimiter-terminated reads, and read and write timeouts.
 */
using log4net;
using System.Reflection;

namespace ZALDEDEX.IO {
    public abstract class Link {
        /// <summary>
        /// One logger named after Link, shared by all subclasses.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public abstract IAdapter Adapter { get; }

        public abstract void Send (byte[] buffer);
        public abstract int Receive (byte[] buffer, int size);
        public abstract int ReceiveByte ();
        public abstract string ReceiveTo (System.Text.Encoding encoding, string EOD);

        public abstract int ReadTimeout { get; set; }
        public abstract int WriteTimeout { get; set; }
    }
}
