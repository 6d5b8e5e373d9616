/*
 * Drives the RS232 bricklet as a serial port. Bytes are turned into characters through Encoding
 * before Write, and characters from Read are turned back into bytes. Serial settings map onto the
 * bricklet's six configuration bytes, which are kept in private fields. Each property getter
 * refreshes them with GetConfig, and each setter refreshes them, changes one field, then writes
 * all six back with SetConfig, so the other settings keep their device values.
 */
using System;
using System.IO.Ports;
using System.Text;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF RS232-Bricklet.
    /// </summary>
    public sealed class TFRS232 : TFBricklet<Response, global::Tinkerforge.BrickletRS232>, ISERIAL
    {
        /// <summary>
        /// The bricklet's baudrate code is the index into this table, so code 5 means 9600 and code
        /// 12 means 230400. Reordering the table would change what every code means.
        /// </summary>
        private static readonly int[] supportedBaudrates =
            { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 57600, 115200, 230400 };

        /// <summary>
        /// Parity codes are the positions in this array: 0 None, 1 Odd, 2 Even, 3 Mark, 4 Space.
        /// </summary>
        private static readonly Parity[] supportedParities = { Parity.None, Parity.Odd, Parity.Even, Parity.Mark, Parity.Space };

        /// <summary>
        /// Last configuration read by GetConfig. Every property refreshes these fields before it
        /// reads or changes them.
        /// </summary>
        private byte baudrate;
        private byte hardwareFlowcontrol;
        private byte parity;
        private byte softwareFlowcontrol;
        private byte stopbits;
        private byte wordlength;

        protected override void GetData(ITF adapter, Response response)
        {
            throw new NotImplementedException();
        }

        protected override void GetData(IFNGEN adapter, Response response)
        {
            throw new NotImplementedException();
        }

        internal override void WriteBuffer(byte[] buffer, int count)
        {
            // Array.Resize replaces only the local reference. A count below the length trims the
            // data sent, and a count above it pads with zero bytes.
            Array.Resize(ref buffer, count);
            Send(buffer);
        }

        internal override int ReadBuffer(byte[] buffer, int count)
        {
            return Receive(buffer, count);
        }

        private void GetConfig()
        {
            bricklet.GetConfiguration(out baudrate, out parity, out stopbits, out wordlength, out hardwareFlowcontrol,
                out softwareFlowcontrol);
        }

        private void SetConfig()
        {
            bricklet.SetConfiguration(baudrate, parity, stopbits, wordlength, hardwareFlowcontrol, softwareFlowcontrol);
        }

        #region IAdapterDirect<ISERIAL> Implementation

        public string Name => GetType().Name;
        /// <summary>
        /// Returns the adapter's URI, which is the daemon's, not an address of this bricklet.
        /// </summary>
        public Uri Uri => Link.Adapter.Uri;

        public bool IsOpen => Link.Adapter.IsOpen;

        public void Open()
        {
            //nothing to do. Bricklet is opened through Device<..>.Connect(..) method
        }

        public void Close()
        {
            //nothing to do. Bricklet closed through Device<..>.Disconnect(..) method
        }

        public void DiscardInBuffer()
        {
            Link.Adapter.DiscardInBuffer();
        }

        public void DiscardOutBuffer()
        {
            Link.Adapter.DiscardOutBuffer();
        }

        /// <summary>
        /// Fixed at 30, and assignments have no effect.
        /// </summary>
        public int ReadTimeout
        {
            get => 30;
            set { }
        }

        public int WriteTimeout
        {
            get => 30;
            set { }
        }

        public void Connect(IDevice<ISERIAL> device)
        {
            //nothing to do. Bricklet is connected through Device<..>.Connect(..) method
        }

        public void Disconnect(IDevice<ISERIAL> device)
        {
            //nothing to do. Bricklet is disconnected through Device<..>.Disconnect(..) method
        }

        public void Send(byte[] buffer)
        {
            // The byte cast keeps only the low eight bits of the length, so 300 characters would
            // be passed as 44.
            var sendBuffer = Encoding.GetChars(buffer);
            bricklet.Write(sendBuffer, (byte)sendBuffer.Length);
        }

        public int Receive(byte[] buffer, int count)
        {
            // The received characters go back through the adapter's Encoding into buffer.
            bricklet.Read(out var chars, out var len);
            // Converts only the first len characters. The buffer must hold all resulting bytes or
            // Array.Copy throws, and the byte count is returned.
            var bytes = Encoding.GetBytes(chars, 0, len);
            Array.Copy(bytes, buffer, bytes.Length);
            return bytes.Length;
        }

        public int BytesToRead()
        {
            throw new NotImplementedException();
        }

        public int ReceiveByte()
        {
            throw new NotImplementedException();
        }

        public string ReceiveTo(Encoding encoding, string EOD)
        {
            return ReadTo(EOD);
        }

        public int BaudRate
        {
            get
            {
                GetConfig();
                // The configuration code indexes the table, so a code outside its 13 entries
                // throws IndexOutOfRangeException.
                return supportedBaudrates[baudrate];
            }
            set
            {
                // Searches for an exact match, and the matching index is what gets written; 9600
                // is found at index 5. An unsupported rate throws before the device is touched.
                for (byte i = 0; i < supportedBaudrates.Length; ++i)
                    if (value == supportedBaudrates[i])
                    {
                        GetConfig();
                        baudrate = i;
                        SetConfig();
                        return;
                    }

                throw new ArgumentException("unsupported Baudrate " + value);
            }
        }

        public Parity Parity
        {
            get
            {
                GetConfig();
                return supportedParities[parity];
            }
            set
            {
                // Uses the same search as BaudRate, so Even is stored as code 2.
                for (byte i = 0; i < supportedParities.Length; ++i)
                    if (value == supportedParities[i])
                    {
                        GetConfig();
                        parity = i;
                        SetConfig();
                        return;
                    }

                throw new ArgumentException("unsupported Parity " + value);
            }
        }


        /// <summary>
        ///     Gets or sets the data bits for the DE15 interface.
        ///     data bits can be {5, 6, 7, 8}
        /// </summary>
        public int DataBits
        {
            get
            {
                GetConfig();
                // Returned as stored, and the setter writes the plain bit count from 5 to 8.
                return wordlength;
            }
            set
            {
                if (value < 5 || value > 8)
                    throw new ArgumentException("unsupported DataBits " + value);
                GetConfig();
                wordlength = (byte)value;
                SetConfig();
            }
        }

        /// <summary>
        ///     Gets or sets the stop bits for the DE15 interface.
        ///     StopBits can be {1, 2}
        /// </summary>
        public StopBits StopBits
        {
            get
            {
                GetConfig();
                // Code 1 maps to One, and any other code is reported as Two.
                return stopbits == 1 ? StopBits.One : StopBits.Two;
            }
            set
            {
                if (value != StopBits.One && value != StopBits.Two)
                    throw new ArgumentException("unsupported StopBits " + value);
                GetConfig();
                stopbits = (byte)(value == StopBits.One ? 1 : 2);
                SetConfig();
            }
        }

        /// <summary>
        ///     Gets or sets the physical signal flow control for the DE15 interface.
        /// </summary>
        public Handshake Handshake
        {
            get
            {
                GetConfig();
                // Combines the flags into System.IO.Ports.Handshake, with software as bit 0 and
                // hardware as bit 1. Hardware alone gives 2 (RequestToSend), and both flags give 3
                // (RequestToSendXOnXOff).
                return (Handshake)(softwareFlowcontrol + 2 * hardwareFlowcontrol);
            }
            set
            {
                GetConfig();
                // Splits the enum the other way: RequestToSendXOnXOff (3) sets both flags, and
                // XOnXOff (1) sets only the software flag.
                hardwareFlowcontrol = (byte)((int)value >> 1);
                softwareFlowcontrol = (byte)((int)value & 1);
                SetConfig();
            }
        }

        /// <summary>
        ///     Gets or sets a value that enables the Data Terminal Ready (DTR) signal during serial communication.
        ///     value has no meaning, always false, may change in future implementations
        /// </summary>
        public bool DtrEnable { get => false; set { } }

        public string ReadExisting()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
