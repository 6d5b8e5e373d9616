/*
 * Text device reachable over serial or a text adapter, reading one line per data request:
 * carriage-return-terminated on serial, ReadLine on the text adapter. Type is limited to 0–2, and
 * out-of-range values are logged and replaced by 2. Only type 2 identifies itself after
 * connecting, expecting an "IDN?" reply whose second space-separated word is "ELVIFEN-MCU2" and
 * whose third is the version.
 */
using System.IO.Ports;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public class TeleControl : Device<ResponseData<string>, ISERIAL, ITEXT>
    {
        private static new readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public readonly int Type;
        public TeleControl() : this(2) { }
        public TeleControl(int Type)
        {
            // Checks the parameter, which shadows the field, so the corrected value is what gets
            // stored.
            if (Type < 0 || Type > 2)
            {
                Log.Warn(string.Format("illegal Type {0} given - asuming 2", Type));
                Type = 2;
            }
            this.Type = Type;
            EOL = "\r";
        }
        protected override void GetData(ISERIAL adapter, ResponseData<string> response)
        {
            response.SetData(adapter.ReceiveTo(Encoding, "\r"));
        }
        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            adapter.BaudRate = 9600;
            adapter.DataBits = 8;
            adapter.Parity = Parity.None;
            adapter.StopBits = StopBits.One;
            adapter.Handshake = Handshake.None;
            adapter.DtrEnable = true;
            adapter.ReadTimeout = 1500;
        }
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            // Types 0 and 1 connect without identification.
            if (Type != 2) return;
            string[] IDN;
            try
            {
                WriteCommand("IDN?");
                IDN = Link.ReceiveTo(Encoding, "\r").Split(' ');
            }
            catch (System.Exception e)
            {
                throw new IOException("No MCU2 found." + e.Message);
            }
            if (IDN[1] != "ELVIFEN-MCU2") throw new IOException("No MCU2 found.");
            Model = IDN[1];
            Version = IDN[2];
        }
        protected override void GetData(ITEXT adapter, ResponseData<string> response)
        {
            response.SetData(adapter.ReadLine());
        }
    }
}
