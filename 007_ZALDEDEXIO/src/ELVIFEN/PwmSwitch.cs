/*
 * Serial PWM switch driver that sends frequency and duty-cycle settings as "*" commands with one
 * decimal place. The Version, "V1.0" or "V2.0", picks the serial settings applied before
 * connecting: 19200 baud and one stop bit for V1.0, 9600 baud and two stop bits otherwise. Because
 * of that it can only change while disconnected. Data reads are not supported.
 */
using System.IO.Ports;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class PwmSwitch : Device<Response, ISERIAL>
    {
        #region constructors
        public PwmSwitch(string version)
        {
            Version = version;
            // Commands end with a carriage return.
            EOL = "\r";
        }
        public PwmSwitch() : this("V2.0") { }
        #endregion

        public new string Version
        {
            get => base.Version;
            set
            {
                // Setting the same version is allowed in any state; a different one only while
                // disconnected.
                if (value != base.Version && ConnectionState != ConnectionState.Disconnected)
                {
                    var msg = "PwmSwitch: Can't change version to " + value + " until disconnected";
                    Log.Error(msg);
                    throw new IOException(msg);
                }
                // Case is normalized, so "v1.0" is stored as "V1.0"; any other text throws
                // ArgumentException.
                var v = value.ToUpperInvariant();
                switch (v)
                {
                    case "V2.0":
                    case "V1.0":
                        base.Version = v;
                        break;
                    default:
                        var msg = "Illegal/unkown version \"" + value + "\"";
                        Log.Error(msg);
                        throw new System.ArgumentException(msg);
                }
            }
        }

        private void SetParameter(string param, float val)
        {
            // The value is written with one decimal place, e.g. "F" with 12.34 gives "*F12.3".
            var msg = "*{0}{1:0.0}".FormatIC(param, val);
            WriteCommand(msg);
        }

        public void SetFrequency(float frequency)
        {
            if (frequency < 0.1f || frequency > 1000f) throw new System.ArgumentOutOfRangeException("Frequency must be [0.1...1000]");
            SetParameter("F", frequency);
        }

        public void SetDutyCycle(float dutyCycle)
        {
            // Both ends, 0 and 100, are accepted.
            if (dutyCycle < 0f || dutyCycle > 100f) throw new System.ArgumentOutOfRangeException("Duty cycle must be [0...100]");
            SetParameter("P", dutyCycle);
        }

        #region abstract methods
        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            adapter.BaudRate = Version == "V1.0" ? 19200 : 9600;
            adapter.DataBits = 8;
            adapter.Parity = Parity.None;
            adapter.StopBits = Version == "V1.0" ? StopBits.One : StopBits.Two;
            adapter.Handshake = Handshake.None;
            adapter.DtrEnable = true;
            adapter.WriteTimeout = 1000;
        }
        protected override void GetData(ISERIAL adapter, Response response)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
