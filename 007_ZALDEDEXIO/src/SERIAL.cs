/*
 * Serial adapter that wraps one System.IO.Ports.SerialPort, built from the adapter name. It
 * forwards open, close, timeouts, buffer discards, byte transfer and line settings to that port. A
 * static property lists port names in the form the constructor expects.
 */
using System;
using System.Collections.Generic;
using IO = System.IO;
using Ports = System.IO.Ports;
using System.Text;

namespace ZALDEDEX.IO {

    [IsAdapterType]
    public class SERIAL : AdapterDirect<ISERIAL>, ISERIAL {
        protected Ports.SerialPort port;
        public SERIAL (Uri portUri) : base(portUri) {
            // On Unix the name is a bare device name such as ttyS0, so "/dev/" is prepended here
            // and stripped again in Available.
            port = new Ports.SerialPort((Util.IsUnix ? "/dev/" : "") + Name);
        }

        /// <summary>
        /// Only names starting with "/dev/ttyS" are probed by an open and close, and an IOException
        /// drops the port from the list. Results are sorted case-insensitively with the current
        /// culture.
        /// </summary>
        public static string[] Available {
            get {
                List<string> list = new List<string>();
                foreach (string str in Ports.SerialPort.GetPortNames()) {
                    if (str.StartsWith("/dev/ttyS")) {
                        Ports.SerialPort p = new Ports.SerialPort(str);
                        try {
                            p.Open();
                            p.Close();
                        } catch (IO.IOException) { continue; } catch (Exception) { /* irgendetwas ist falsch, also lieber -> list.Add(str) */ }
                    }
                    // Stripping "/dev/" lets, for example, "/dev/ttyUSB0" be listed as "ttyUSB0",
                    // which the constructor turns back into the full path on Unix.
                    list.Add(str.StartsWith("/dev/") ? str.Substring(5) : str);
                }
                list.Sort(StringComparer.CurrentCultureIgnoreCase);
                return list.ToArray();
            }
        }

        public override void Open () => port.Open();
        public override bool IsOpen => port.IsOpen;
        public override void Close () { Log.Debug("SERIAL " + port.PortName + " close."); port.Close(); }
        public override int ReadTimeout { get => port.ReadTimeout; set => port.ReadTimeout = value; }
        public override int WriteTimeout { get => port.WriteTimeout; set => port.WriteTimeout = value; }
        public override void DiscardInBuffer () => port.DiscardInBuffer();
        public override void DiscardOutBuffer () => port.DiscardOutBuffer();

        /// <summary>
        /// Writes the whole buffer, unlike Receive, which returns how many bytes SerialPort.Read
        /// actually delivered, possibly fewer than size.
        /// </summary>
        public override void Send (byte[] buffer) => port.Write(buffer, 0, buffer.Length);
        public override int Receive (byte[] buffer, int size) => port.Read(buffer, 0, size);
        protected override int BytesToRead () => port.BytesToRead;

        public override bool DataAvailable => port.BytesToRead > 0;
        public int ReceiveByte () => port.ReadByte();
        public string ReceiveTo (Encoding encoding, string EOD) => port.ReadTo(EOD);

        public int BaudRate { get => port.BaudRate; set => port.BaudRate = value; }
        public Ports.Parity Parity { get => port.Parity; set => port.Parity = value; }
        public int DataBits { get => port.DataBits; set => port.DataBits = value; }
        public Ports.StopBits StopBits { get => port.StopBits; set => port.StopBits = value; }
        public Ports.Handshake Handshake { get => port.Handshake; set => port.Handshake = value; }
        public bool DtrEnable { get => port.DtrEnable; set => port.DtrEnable = value; }
        public string ReadExisting () => port.ReadExisting();
    }
}
