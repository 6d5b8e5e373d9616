using NationalInstruments.Visa;
using System;

namespace ZALDEDEX.IO.NI.MSWIN
{
    public sealed class VISA_MSWIN : ZALDEDEX.IO.VISA
    {

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Resource manager
        /// </summary>
        /// <seealso cref="ResourceManager"/>
        private static readonly ResourceManager rmSession = new ResourceManager();

        /// <summary>
        /// Available identifiers
        /// </summary>
        public new static string[] Available
        {
            // The base list is hidden by this one, so "VISA" is the only identifier offered.
            get => new[] { "VISA" };
        }

        /// <summary>
        /// Encapsulates MessageBasedSession into VISAResource
        /// </summary>
        /// <param name="address">VISAResource to attach to device</param>
        /// <returns>Message based session encapsulated into this resource</returns>
        private static MessageBasedSession MBS(VISAResource address) => (MessageBasedSession)address.mbs;

        /// <summary>
        /// Resolves given URI and constructs VISA
        /// </summary>
        /// <param name="uri">URI to be resolved</param>
        public VISA_MSWIN(System.Uri uri) : base(uri) { }

        /// <summary>
        /// Check whether underlying driver is really open
        /// </summary>
        /// <remarks>NI VISA has no VISA level connection state, so this returns always true.</remarks>
        public override bool IsOpen => true;

        #region Open communication channel

        public override VISAResource GetAddressFromString(string resourceName)
        {
            // The name is stored as given. No session exists until the device is attached.
            return new VISAResource(resourceName);
        }

        /// <summary>
        /// Opens communication channel to communicate with this device.
        /// </summary>
        public override void Open() { }
        /// <summary>
        /// Closes communication channel to communicate with this device.
        /// </summary>
        public override void Close() { }
        #endregion

        #region Device attach / detach
        /// <summary>
        /// Attaches device
        /// </summary>
        /// <param name="device">Device to attach to</param>
        /// <param name="resource">Resource to attach</param>
        protected override void Attach(IDevice<IVISA> device, VISAResource resource)
        {
            if (MBS(resource) != null)
                Log.Warn("Session of the resource not null");
            try
            {
                // The opened session is cast to a message-based session. A session of any other
                // kind throws InvalidCastException here, which the handler below logs with its own
                // message. Any session already on the resource is replaced after the warning
                // above.
                resource.mbs = (MessageBasedSession)rmSession.Open(resource.ResourceName);
            }
            catch (Exception exception)
            {
                // Every failure is logged here and turned into a ZALDEDEX.IO.IOException naming the
                // resource. The original exception is not attached to it, so this log line is the
                // only record of the cause.
                Log.Error(exception is System.InvalidCastException ? "Resource must be a message-based session" : exception.Message);
                throw new IOException($"Can't attach VISA resource {resource}");
            }
        }

        /// <summary>
        /// Detaches device
        /// </summary>
        /// <param name="device">Device to detach</param>
        /// <param name="resource">Resource to dettach</param>
        protected override void Detach(IDevice<IVISA> device, VISAResource resource)
        {
            // Detaching a resource that was never attached, or detaching it twice, only logs a
            // warning and changes nothing.
            if (MBS(resource) == null)
            {
                Log.Warn("Session null");
                return;
            }
            MBS(resource).Dispose();
            // Clearing the session after disposal lets a later Attach open a new one without the
            // warning. It also makes a repeated Detach return early.
            resource.mbs = null;
        }
        #endregion

        #region Send / Receive



        /// <summary>
        /// Receives an bytes from the device.
        /// </summary>
        /// <returns>Amount of bytes received</returns>
        /// <param name="resource">Resource to read from</param>
        /// <param name="buffer">The destination buffer</param>
        /// <param name="size">The number of requested bytes</param>
        public override int Receive(VISAResource resource, byte[] buffer, int size)
        {
            long retCount;
            Ivi.Visa.ReadStatus status;
            // The read status is not passed back; callers see only the byte count.
            MBS(resource).RawIO.Read(buffer, 0, size, out retCount, out status);
            return (int)retCount;
        }

        /// <summary>
        /// Sends an array of bytes to the device in all or nothing fashion.
        /// </summary>
        /// <param name="resource">Device to send bytes to</param>
        /// <param name="buffer">A zero-terminated array of bytes to send</param>
        public override void Send(VISAResource resource, byte[] buffer)
        {
            // The whole buffer is handed to the raw write in one call.
            MBS(resource).RawIO.Write(buffer);
        }

        #endregion

        #region Timeouts / state

        /// <summary>
        /// Adapter-wide values; each session keeps its own timeout (one for reading and writing).
        /// </summary>
        public override int ReadTimeout { get; set; } = 2000;
        public override int WriteTimeout { get; set; } = 2000;
        public override int GetReadTimeout(VISAResource resource) => MBS(resource).TimeoutMilliseconds;
        public override void SetReadTimeout(VISAResource resource, int milliseconds) => MBS(resource).TimeoutMilliseconds = milliseconds;
        public override int GetWriteTimeout(VISAResource resource) => MBS(resource).TimeoutMilliseconds;
        public override void SetWriteTimeout(VISAResource resource, int milliseconds) => MBS(resource).TimeoutMilliseconds = milliseconds;

        /// <remarks>A message-based session reports no count of waiting bytes.</remarks>
        public override int BytesToRead(VISAResource resource) => throw new NotSupportedException("VISA reports no byte count");
        public override bool DataAvailable => true;

        #endregion
    }
}
