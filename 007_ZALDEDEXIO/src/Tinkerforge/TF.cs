using System;
using Tinkerforge;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     IAdapterBus implementation to represent one TF-daemon.
    /// </summary>
    [IsAdapterType]
    public class TF : AdapterBus<ITF, TFUid>, ITF
    {
        internal IPConnection ipcon;

        /// <summary>
        /// The connection is set up here, but no socket opens until Open.
        /// </summary>
        public TF(Uri TFDaemonUri) : base(TFDaemonUri)
        {
            ipcon = new IPConnection();
            // The timeout is in milliseconds; four seconds leaves room for slow calls such as a
            // brick reset.
            ipcon.SetTimeout(4000); //4s
            // Dropped connections are re-established by the Tinkerforge library rather than by
            // this class.
            ipcon.SetAutoReconnect(true);
        }

        public object IPConnection => ipcon;

        public static string[] Available => new[] { typeof(TF).Name };

        public override TFUid GetAddressFromString(string addressString)
        {
            return new TFUid(addressString);
        }

        /// <summary>
        ///     This method is called to open the instance.<br />
        /// </summary>
        public override void Open()
        {
            try
            {
                // A URI without a port reports -1, so the default daemon port 4223 is used
                // instead.
                ipcon.Connect(Uri.Host, Uri.Port < 0 ? 4223 : Uri.Port);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        ///     This method is called to close the instance.<br />
        /// </summary>
        public override void Close()
        {
            ipcon.Disconnect();
        }

        /// <summary>
        ///     This method performs a check if the instance is currently open.
        ///     It can be used to make sure that a device is only connected, if the instance is really open.
        /// </summary>
        public override bool IsOpen => ipcon.GetConnectionState() == global::Tinkerforge.IPConnection.CONNECTION_STATE_CONNECTED;

        /// <summary>
        ///     Timeout used when receiving responses from the Brick or Bricklet.
        ///     If a getter is called with a timeout and no response is received within the timeout
        ///     a Com.TimoutException will be thrown by the getter.
        ///     A lower timeout can be used. However, some actions, like reset on the Brick, may take a while to complete.
        ///     Note that the timeout need to be adjusted before calling the action.
        ///     So if a small timeout is used for normal operation an higher timeout has to be used for reset etc.
        /// </summary>
        public override int ReadTimeout
        {
            // Read and write share the one connection-wide timeout, so changing either one changes
            // both.
            get => ipcon.GetTimeout();
            set => ipcon.SetTimeout(value);
        }

        public override int WriteTimeout
        {
            get => ReadTimeout;
            set => ReadTimeout = value;
        }

        /// <summary>
        ///     Gets the timeout of the the external hardware for the Tinkerforge bricklets
        /// </summary>
        public override int GetReadTimeout(TFUid dvc)
        {
            // The timeout is not per device; every bricklet on this daemon shares the connection
            // timeout, whatever dvc is.
            return ReadTimeout;
        }

        /// <summary>
        ///     Sets the timeout of the the external hardware for the Tinkerforge bricklets
        /// </summary>
        /// <param name="dvc">Address of bricklet</param>
        /// <param name="tmo">Timeout in milliseconds</param>
        public override void SetReadTimeout(TFUid dvc, int tmo)
        {
            ReadTimeout = tmo;
        }

        /// <summary>
        ///     Sets the timeout of the the external hardware for the Tinkerforge bricklets
        /// </summary>
        /// <param name="dvc">Address of bricklet</param>
        /// <param name="tmo">Timeout in milliseconds</param>
        public override void SetWriteTimeout(TFUid dvc, int tmo)
        {
            WriteTimeout = tmo;
        }

        /// <summary>
        ///     Gets the timeout of the the external hardware for the Tinkerforge bricklets
        /// </summary>
        /// <param name="dvc">Address of bricklet</param>
        public override int GetWriteTimeout(TFUid dvc)
        {
            return WriteTimeout;
        }

        public override void Send(TFUid device, byte[] buffer)
        {
            throw new NotImplementedException();
        }

        public override int Receive(TFUid device, byte[] buffer, int size)
        {
            throw new NotImplementedException();
        }

        public override int BytesToRead(TFUid device)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Returns true, if data are available to read.
        /// </summary>
        public override bool DataAvailable => true;
    }
}
