/*
 * Base class for the bricklet wrappers. OnBeforeConnect builds the typed Tinkerforge bricklet from
 * the link's UID and the adapter's IP connection, and OnAfterConnect then reads its identity to
 * fill Model and Version. Subclasses read and configure the hardware through the shared bricklet
 * field, which is set only after a connect has run.
 */
using System;
using System.Linq;
using log4net;
using Tinkerforge;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     TF-Bricklet base implementation.
    /// </summary>
    public abstract class TFBricklet<READINGTYPE, BRICKLETTYPE> : Device<READINGTYPE, ITF, IFNGEN>
        where READINGTYPE : Response, new()
        where BRICKLETTYPE : global::Tinkerforge.Device
    {
        internal BRICKLETTYPE bricklet;

        protected override void OnBeforeConnect(ITF adapter, Link connection)
        {
            var tfConn = (LinkBus<ITF, TFUid>)connection;
            // The connection must be a LinkBus<ITF, TFUid>, or the cast throws. BRICKLETTYPE needs
            // a constructor that takes the UID string and the IP connection object.
            bricklet = (BRICKLETTYPE)Activator.CreateInstance(typeof(BRICKLETTYPE),
                tfConn.Address.Uid, adapter.IPConnection);
        }

        protected override void OnAfterConnect(ITF adapter)
        {
            var originalTmo = Link.ReadTimeout;
            string uid, connectedUid;
            char position;
            var hardwareVersion = new byte[3];
            var firmwareVersion = new byte[3];
            // Uses a short 500 ms timeout for up to four identity queries. Each failure is logged,
            // and the first success ends the loop.
            Link.ReadTimeout = 500;
            for (var i = 0; i < 4; ++i)
                try
                {
                    bricklet.GetIdentity(out uid, out connectedUid, out position,
                        out hardwareVersion, out firmwareVersion, out var deviceIdentifier);
                    break;
                }
                catch (Exception e)
                {
                    Device.Log.Error($"({typeof(BRICKLETTYPE)} try#{i + 1} {e.GetType()} {e.Message}");
                }

            Link.ReadTimeout = originalTmo;

            //get display name of bricklet from Tinkerforge's static field
            try
            {
                Model = (string)bricklet.GetType().GetField("DEVICE_DISPLAY_NAME").GetValue(bricklet);
            }
            catch
            {
                Model = "";
            }

            // If every try failed, the version arrays stay zeroed and give "0.0.0;0.0.0". Firmware
            // {2,0,3} with hardware {1,1,0} gives "2.0.3;1.1.0".
            Version = string.Join(".", firmwareVersion.Select(x => x)) + ";" +
                      string.Join(".", hardwareVersion.Select(x => x));
        }

        internal virtual void WriteBuffer(byte[] buffer, int count)
        {
            throw new NotImplementedException();
        }

        internal virtual int ReadBuffer(byte[] buffer, int count)
        {
            throw new NotImplementedException();
        }
    }
}
