/*
 * Wyler inclinometer driver over a serial port or a text adapter. On the serial path, commands are
 * hex-encoded frames with a checksum. Identification on connect uses the broadcast address 0xFF
 * and stores the sensor's own address for later angle reads, so OnAfterConnect must run before
 * GetData. Replies are parsed from eight hex characters near their end.
 */
using Mono.Options;
using ZALDEDEX.Quantities;
using System;
using System.IO;
using System.Linq.Expressions;
using System.IO.Ports;
using System.Threading;
using ZALDEDEX.IO;

namespace ZALDEDEX.IO.Wyler {
    /// <summary>
    /// Blue Digimar/Clino, whatever the differences actually are.
    /// </summary>
    public sealed class BlueClino : Device<ResponseData<Angle>, ISERIAL, ITEXT> {
        public BlueClino () {
            GetDataDelay = 300;
        }

        protected override void OnBeforeConnect (ISERIAL adapter, Link connection) {
            adapter.BaudRate = 9600;
            adapter.DataBits = 7;
            adapter.Parity = Parity.None;
            adapter.StopBits = StopBits.Two;
            adapter.Handshake = Handshake.None;
            adapter.ReadTimeout = 2000;
        }

        protected override void OnAfterConnect (ISERIAL adapter) {
            int nSw, nHw;
            long nInputValue;

            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadId, 0);  //Version abfragen
            TransferMessageOk(ADDRESS_TO_SENSOR, Opcode.ReadId, 0x55AA55AA, out nInputValue);
            // Upper 16 bits hold the software number and lower 16 the hardware number: 0x00030002
            // gives 3 and 2.
            nSw = (int)((nInputValue >> 16) & 0xFFFF);
            nHw = (int)(nInputValue & 0xFFFF);
            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadSnAndAddr, 0);  //Adresse abfragen
            TransferMessageOk(ADDRESS_TO_SENSOR, Opcode.ReadId, 0x55AA55AA, out nInputValue);
            nDeviceAddress = (byte)((nInputValue >> 24) & 0xFF);
            // Low 19 bits are the serial number; its ten-thousands digit picks a letter, so 12345
            // becomes "A2345".
            int nInputSerialno = (int)(nInputValue & 524287);
            char c = (char)((nInputSerialno / 10000) - 1 + 65);
            SerialNumber = c.ToString() + (nInputSerialno % 10000).ToString("0000");

            Model = "BlueClino " + nHw.ToString() + " Addr." + nDeviceAddress.ToString();
            Version = nSw.ToString();
        }

        protected override void GetData (ISERIAL adapter, ResponseData<Angle> data) {
            long nInputValue;

            SendCommand(nDeviceAddress, Opcode.ReadAngle, 0);  //Daten oder Status abfragen
            TransferMessageOk(nDeviceAddress, Opcode.ReadId, 0x55AA55AA, out nInputValue);
            //this pass analog signal - in 28-bits see structure in description of protocol.
            long mantinputlevel = nInputValue & 0x0FFFFFFF;
            // Sign-extends the 28-bit value: with bit 27 set, 0x0FFFFFFF becomes 0xFFFFFFFF, which
            // the int cast turns into -1.
            if ((mantinputlevel & 0x08000000) != 0)
                mantinputlevel = mantinputlevel | 0xF0000000;
            // Scales so that 5.2707178533289135e+07 raw counts equal 180 degrees, rounded to four
            // decimals below.
            double d = (int)mantinputlevel * 180f / 5.2707178533289135e+07;
            data.SetData(new Angle { Value = Math.Round(d, 4) });
        }

        protected override void GetData (ITEXT adapter, ResponseData<Angle> data) => data.SetData(Quantity<Angle, degree>.Parse(adapter.ReadLine()));

        private const byte ADDRESS_TO_SENSOR = 0xFF;
        private byte nDeviceAddress;
        /// <summary>
        /// The checksum sums each character's hex digit value and keeps the low byte as two hex
        /// digits: "1A" gives 1 + 10 = 11, appended as "0B".
        /// </summary>
        private static string MakeSendString (string cmd) {
            int i, cs;
            for (i = cs = 0; i < cmd.Length; i++)
                cs += (Convert.ToByte(cmd[i]) - (cmd[i] <= '9' ? '0' : 55));
            return string.Format("~~~~~~{0}{1:X2}\r", cmd, cs & 0xff);
        }
        private void SendCommand (byte adr, Opcode opcode, long data) {
            // Clears stale input so the next Receive sees only this command's reply, and the 120
            // ms sleep after writing delays the following read.
            Link.Adapter.DiscardInBuffer();
            string m = MakeSendString("0000000000" + string.Format("{0:X2}{1:X1}{2:X1}{3:X8}", adr, 1, (byte)opcode, data));
            Write(m);
            Thread.Sleep(120);
        }
        private void TransferMessageOk (byte _nDeviceAddress, Opcode _nOpcode, long _nOutputData, out long _nInputData) {
            int i;

            SendCommand(_nDeviceAddress, _nOpcode, _nOutputData);
            _nInputData = 0;
            byte[] b = new byte[40];
            int c = Link.Receive(b, b.Length);
            if (c < 24)  //Rückgabe Fehler
                throw new IOException(string.Format("BlueClino problem (got {0})", c));
            // The eight characters from c-11 up to c-4 are read as hex, with 'A' (65) giving 10
            // and '0' (48) giving 0, so "0000002A" yields 42.
            for (i = c - 11; i < c - 3; i++) {
                _nInputData = _nInputData << 4;
                _nInputData = _nInputData + (b[i] - (b[i] >= 65 ? 55 : 48));
            }
        }
    }
}
