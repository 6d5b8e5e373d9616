using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALDEDEX.IO;
using System.Reflection;
using log4net;

namespace ZALDEDEX.IO.Conrad
{
    public sealed class RelayCard1977x0 : Device<Response, ISERIAL>, IRelayComponent
    {
		#region Fields
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        enum CMD : byte
        {
            NOP, Setup, GetPort, SetPort, GetOption, SetOption, SetSingle, DelSingle, Toggle 
        }

        byte[] boards;
		#endregion

        protected override void GetData(ISERIAL adapter, Response data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The card needs 19200 8N1 with no handshake and DTR on. Both link timeouts are 2 s.
        /// </summary>
        protected override void OnBeforeConnect(ISERIAL adapter, Link link)
        {
            adapter.BaudRate = 19200;
            adapter.DataBits = 8;
            adapter.Parity = System.IO.Ports.Parity.None;
            adapter.StopBits = System.IO.Ports.StopBits.One;
            adapter.Handshake = System.IO.Ports.Handshake.None;
            adapter.DtrEnable = true;
            link.ReadTimeout = 2000;
            link.WriteTimeout = 2000;
        }
        /// <summary>
        /// Setup is sent to address 1. Each card in the chain answers in turn, and a frame with
        /// command 1 marks the end. If no further frame arrives, ReadResponse throws IOException,
        /// which ends the scan normally. At most 256 boards are recorded.
        /// </summary>
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            base.OnAfterConnect(adapter);
            var actBoards = new List<byte>();
            byte rCmd, rAdr, rByte;
            CMD_Send(CMD.Setup, 1, 0, out rCmd, out rAdr, out rByte);
            actBoards.Add(rByte);
            try
            {
                for (int n = 0; n < 255; n++)
                {
                    ReadResponse(out rCmd, out rAdr, out rByte);
                    if (rCmd == 1) break; // No more boards
                    actBoards.Add(rByte);
                    Log.Debug(string.Format("Add board {0}", n + 2));
                }
            }
            catch (IOException) { }
            boards = actBoards.ToArray();
        }

        public int NumberOfBoards
        {
            get { return boards.Length; }
        }

        /// <summary>
        /// A frame is four bytes: command, address, data and the XOR of the first three. A valid
        /// answer has its command byte equal to the sent command inverted, e.g. SetPort 3 is
        /// answered by 252.
        /// </summary>
        private void CMD_Send(CMD cmd, byte adr, byte data, out byte rCmd, out byte rAdr, out byte rData)
        {
            byte[] command = new byte[4];
            command[0] = (byte)cmd;
            command[1] = adr;
            command[2] = data;
            command[3] = (byte)(command[0] ^ command[1] ^ command[2]); // XOR-Checksum
            WriteCommand(command);
            ReadResponse(out rCmd, out rAdr, out rData);
            if (rCmd != (byte)(command[0] ^ 0xff)) throw new IOException(string.Format("Wrong answer-frame. Expected {0}, got {1}", (byte)(command[0] ^ 0xff), rCmd));
            Log.Debug(string.Format("Sent {0},{1},{2}. Response {3},{4},{5}", cmd, adr, data, rCmd, rAdr, rData));
        }
        /// <summary>
        /// Polls for about 1 s, 51 tries at 20 ms each, before giving up. A checksum mismatch is
        /// only logged and the frame is still returned.
        /// </summary>
        private void ReadResponse(out byte rCmd, out byte rAdr, out byte rData)
        {
            for (int n = 0; n <= 50; n++)
            {
                if (Link.Adapter.DataAvailable)
                {
                    byte[] buffer = new byte[4];
                    Read(buffer);
                    rCmd = buffer[0];
                    rAdr = buffer[1];
                    rData = buffer[2];
                    if ((byte)(rCmd ^ rAdr ^ rData) != buffer[3]) Log.Error("Wrong XOR Checksum");
                    return;
                }
                Thread.Sleep(20);
            }
            throw new IOException("Did not receive Response");
        }

        public int RelayCount
        {
            get { return 8 * boards.Length; }
        }
        /// <summary>
        /// Only the first four boards fit in 32 bits. Board 1 is the lowest byte: the loop reads
        /// the highest board first and shifts each earlier value up.
        /// </summary>
        public uint RelayStatus
        {
            get
            {
                int boardCnt = Math.Min(4, boards.Length);
                byte[] data = new byte[boardCnt];
                uint status = 0;
                for (int n = data.Length - 1; n >= 0; n--)
                {
                    byte rCmd, rAdr, rData;
                    CMD_Send(CMD.GetPort, (byte)(n + 1), 0, out rCmd, out rAdr, out rData);
                    status = (status << 8) | rData;
                }
                return status;
            }
            set
            {
                int boardCnt = Math.Min(4, boards.Length);
                for (int n = 0; n < boardCnt; n++)
                {
                    byte rCmd, rAdr, rData;
                    CMD_Send(CMD.SetPort, (byte)(n + 1), (byte)(value & 0xFF), out rCmd, out rAdr, out rData);
                    value >>= 8;
                }
            }
        }
        public void RelaySet(int relay, bool status)
        {
            if (relay < 0 || relay >= RelayCount) throw new ArgumentOutOfRangeException("Invalid RelayNo " + relay);
            byte rCmd, rAdr, rData;
            // Board addresses start at 1, so relay 10 is bit 2 on board 2.
            CMD_Send(status ? CMD.SetSingle : CMD.DelSingle, (byte)(1 + relay / 8), (byte)(1 << relay % 8), out rCmd, out rAdr, out rData);
        }
	}
}
