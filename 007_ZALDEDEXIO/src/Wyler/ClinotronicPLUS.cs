/*
 * Wyler inclinometer driver over a serial port or a text adapter. Every serial command is echoed
 * back and checked in SendCommand before the actual reply line is read with ReceiveTo. On connect
 * it reads the sensor address from EEPROM, then the version and a three-part serial number, all
 * via the broadcast address 0xFF. GetData later sends to the stored address.
 */
using Mono.Options;
using ZALDEDEX.Quantities;
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Linq.Expressions;
using System.IO.Ports;
using ZALDEDEX.IO;

namespace ZALDEDEX.IO.Wyler {
    /// <summary>
    /// Wyler Blue Clino Sensor
    /// </summary>
    public sealed class ClinotronicPLUS : Device<ResponseData<Angle>, ISERIAL, ITEXT> {
        public ClinotronicPLUS () {
            GetDataDelay = 300;
        }

        protected override void OnBeforeConnect (ISERIAL adapter, Link connection) {
            adapter.BaudRate = 9600;
            adapter.DataBits = 7;
            adapter.Parity = Parity.None;
            adapter.StopBits = StopBits.Two;
            adapter.Handshake = Handshake.None;
            adapter.ReadTimeout = 1000;
        }

        protected override void OnAfterConnect (ISERIAL adapter) {
            // Must come first, since the angle reads in GetData send to myAddress.
            myAddress = SensorAddress();

            // Read Firmware & Hardware Versions
            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadId, 0);
            string Response = Link.ReceiveTo(Encoding, "\r");
            int idx = Response.Length - 11;
            int nSw, nHw;
            // The character eleven from the end is a status digit that must be "0"; the software
            // and hardware numbers follow as three hex digits each.
            if (Response.Substring(idx, 1) != "0")
                throw new IOException("Wyler-Problem");
            nSw = (int.Parse(Response.Substring(Response.Length - 9, 3), NumberStyles.AllowHexSpecifier));
            nHw = (int.Parse(Response.Substring(Response.Length - 5, 3), NumberStyles.AllowHexSpecifier));

            // Read Serial Number
            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadEEPROM, 2560);
            string Response1 = Link.ReceiveTo(Encoding, "\r");
            string Reponse2_serial1 = Response1.Substring(Response1.Length - 4, 2);

            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadEEPROM, 2816);
            string Response2 = Link.ReceiveTo(Encoding, "\r");
            string Reponse2_serial2 = Response2.Substring(Response2.Length - 4, 2);

            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadEEPROM, 3072);
            string Response3 = Link.ReceiveTo(Encoding, "\r");
            string Reponse2_serial3 = Response3.Substring(Response3.Length - 4, 2);

            // Each EEPROM read yields one byte, joined high to low: "01", "E2", "40" give 0x01E240
            // = 123456.
            int nInputValue = int.Parse(Reponse2_serial3 + Reponse2_serial2 + Reponse2_serial1, NumberStyles.AllowHexSpecifier);

            Model = "Wyler Typ " + nHw.ToString() + " Adr." + myAddress.ToString();
            Version = nSw.ToString();
            // Values below 259999 map the ten-thousands part to a letter: 123456 gives 12 + 64 =
            // 'L' and "L3456"; larger values use '?'.
            SerialNumber = string.Format("{0}{1:0000}", nInputValue < 259999 ? Convert.ToChar(nInputValue / 10000 + 64) : '?', nInputValue % 10000);
        }

        protected override void GetData (ISERIAL adapter, ResponseData<Angle> data) {
            long nInputValue;

            SendCommand(myAddress, Opcode.ReadAngle, 0);
            string hex = Link.ReceiveTo(Encoding, "\r");
            // Do not read the whole string. Otherwise the event number of the clino FIFO becomes a part of the result.
            // This results in totally nonsense output (randomly changing + or - sign), therefore
            // the leading part is ignored.
            int idx = hex.Length - 9; // '+/-' Sign + 7 Hex digits
            if (hex.Substring(idx, 7) == "0000000")
                throw new IOException("Winkel, Winkel an der Wand ...");
            // Seven hex digits are 28 bits; shifting left by 4 moves their top bit into bit 31 of
            // the int, so "FFFFFFF" becomes -16.
            nInputValue = (int.Parse(hex.Substring(idx, 7), NumberStyles.HexNumber) << 4);
            // hard to believe this is the way wyler acutally calcualtes the true angle. it is rather way off.
            double maxRAW = 843314856.5326262, maxDEG = 180;
            // The stored angle value is the raw value times maxDEG divided by maxRAW, rounded to
            // four decimals.
            double arcSeconds = Math.Round(((nInputValue * maxDEG) / maxRAW), 4);
            data.SetData(new Angle { Value = arcSeconds });
        }

        protected override void GetData (ITEXT adapter, ResponseData<Angle> data) => data.SetData(Quantity<Angle, degree>.Parse(adapter.ReadLine()));

        private void SendCommand (byte adr, Opcode opcode, int data) {
            string message = string.Format("{0:X2}{1:X1}{2:X1}{3:X8}", adr, 1, (byte)opcode, data);
            int i, cs = 0;
            for (i = 0; i < message.Length; i++)
                cs += (Convert.ToByte(message[i]) - (message[i] <= '9' ? '0' : 55));
            // The checksum is the low byte of the sum of each character's hex digit value, written
            // as two hex digits after six '~'.
            message = string.Format("~~~~~~{0}{1:X2}", message, cs & 0xff);
            Write(message + "\r");
            string Resonse = Link.ReceiveTo(Encoding, "\r");
            // The sensor echoes the frame, and the echo must end with that frame minus its first
            // '~', otherwise IOException.
            if (!Resonse.EndsWith(message.Substring(1)))
                throw new IOException("Wyler Response mismatch [" + message + "]->[" + Resonse + "]");
        }

        private const byte ADDRESS_TO_SENSOR = 0xFF;
        private byte myAddress;

        private byte SensorAddress () {
            byte nDeviceAddress;

            SendCommand(ADDRESS_TO_SENSOR, Opcode.ReadEEPROM, 0);  //Device-Adresse abfragen
            string m = Link.ReceiveTo(Encoding, "\r");
            int offset = m.Length - 11;
            // Rejects a non-zero status digit or an address of "00". The two address characters
            // start seven places after the status digit, which is the same position as the Length
            // - 4 parsed below.
            if (m.Substring(offset, 1) != "0" || m.Substring(offset + 7, 2) == "00")  //Rückgabe Fehler
                throw new IOException("Wyler problem");
            nDeviceAddress = byte.Parse(m.Substring(m.Length - 4, 2), NumberStyles.AllowHexSpecifier);
            return nDeviceAddress;
        }

    }
}
