using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using log4net;
using System.Reflection;

namespace ZALDEDEX.IO.NI
{
	/// <summary>
	/// Class GPIB_NI
	/// </summary>
    public sealed class GPIB_NI: GPIB
    {
        #region API definitions
        /// Status and Command Bytes ///
        const string GpibAPI = "ni4882.dll";

        [DllImport(GpibAPI)]
        private static extern short ThreadIbsta();

        [DllImport(GpibAPI)]
        private static extern short ThreadIberr();

        [DllImport(GpibAPI)]
        private static extern short ThreadIbcnt();

        [DllImport(GpibAPI)]
        private static extern int ThreadIbcntl();

        [DllImport(GpibAPI)]
        private static extern StatusWord ibask (short ud, ushort option, out ushort v);

        [DllImport(GpibAPI)]
        private static extern short ibdev (short boardID, short pad, short sad, short tmo, short eot, ushort eos);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibclr (short ud);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibtrg(short ud);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibloc(short ud);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibrd(short ud, byte[] databuf, int cnt);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibwrt(short ud, byte[] databuf, int cnt);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibonl (short ud, ushort v);

        [DllImport(GpibAPI)]
        private static extern void DevClear (short boardID, ushort addr);

        [DllImport(GpibAPI)]
        private static extern void DevClearList (short boardID, ushort[] addrlist);

        [DllImport (GpibAPI)]
        private static extern void SendIFC (short boardID);

        [DllImport(GpibAPI)]
        private static extern void FindLstn(short boardID, ushort[] addrlist, ushort[] results, ushort limit);

        [DllImport(GpibAPI)]
        private static extern void Receive(short boardID, ushort addr, byte[] buffer, ushort cnt, ushort termination);

        [DllImport(GpibAPI)]
        private static extern void Send(short boardID, ushort addr, byte[] databuf, ushort datacnt, ushort eotMode);

        [DllImport(GpibAPI)]
        private static extern short ibfindA(byte[] udname);

        [DllImport(GpibAPI)]
        private static extern StatusWord ibconfig(short ud, ushort option, short v);

        [Flags]
        private enum StatusWord: ushort
        {
            ERR = (1 << 15),
            TIMO = (1 << 14),
            END = (1 << 13),
            SRQI = (1 << 12),
            RQS = (1 << 11),
            CMPL = (1 << 8),
            LOK = (1 << 7),
            REM = (1 << 6),
            CIC = (1 << 5),
            ATN = (1 << 4),
            TACS = (1 << 3),
            LACS = (1 << 2),
            DTAS = (1 << 1),
            DCAS = (1 << 0)
        }

        // Multiline Interface Messages
        const byte UNL = 0x3F;
        const byte UNT = 0x5F;
        const byte GTL = 0x01;
        const byte SDC = 0x04;
        const byte PPC = 0x05;
        const byte GET = 0x08;
        const byte TCT = 0x09;
        const byte LLO = 0x11;
        const byte DCL = 0x14;
        const byte PPU = 0x15;
        const byte SPE = 0x18;
        const byte SPD = 0x19;
        const byte PPE = 0x60;
        const byte PPD = 0x70;

        // GPIB Error Messages
        const byte EDVR = 0; /* DOS Error */
        const byte ECIC = 1; /* Not Controller-In-Charge */
        const byte ENOL = 2; /* No Listener */
        const byte EADR = 3; /* Address error */
        const byte EARG = 4; /* Invalid argument */
        const byte ESAC = 5; /* Not System Controller */
        const byte EABO = 6; /* Operation aborted */
        const byte ENEB = 7; /* No GPIB board */
        const byte EDMA = 8; /* DMA error */
        const byte EOIP = 10; /* Async I/O in progress */
        const byte ECAP = 11; /* No capability */
        const byte EFSO = 12; /* File system error */
        const byte EBUS = 14; /* Command byte transfer error */
        const byte ESTB = 15; /* Serial poll status byte lost */
        const byte ESRQ = 16; /* SRQ stuck in ON position */
        const byte ETAB = 20; /* The table problem */
        const byte ELCK = 21; /* Address or board is locked */
        const byte EARM = 22; /* ibnotify Callback could not be armed. */
        const byte EHDL = 23; /* Input handle is invalid */
        const byte EWIP = 26; /* Wait already in progress */
        const byte ERST = 27; /* The event notification was cancelled because GPIB.DLL or GPIB-488.DLL was re-started. */
        const byte EPWR = 28; /* The event notification was cancelled due to a power management event */

        // Extended Unlisten Protocol Mode
        const byte WCFG = 0x18;

        // Extended Configure Option
        const byte ECFG = 0x18;

        /// Board Configuration Information 
        const ushort EOS_MASK = 0x1C00;
        const ushort REOS = 0x0400;
        const ushort XEOS = 0x0800;
        const ushort BIN = 0x1000;

        // Secondary Address Values
        const int NO_SAD = 0;
        const int ALL_SAD = -1;

        // Board Configuration Options
        const ushort IbcPAD = 0x0001;   /* Primary Address */
        const ushort IbcSAD = 0x0002;   /* Secondary Address */
        const ushort IbcTMO = 0x0003;   /* Timeout setting */
        const ushort IbcEOT = 0x0004;   /* Send EOI with last data byte? */
        const ushort IbcPPC = 0x0005;   /* Parallel Poll Configure */
        const ushort IbcREADDR = 0x0006;    /* Repeat Addressing */
        const ushort IbcAUTOPOLL = 0x0007;  /* Automatic Serial Polling */
        const ushort IbcCICPROT = 0x0008;   /* Use CIC Protocol? */
        const ushort IbcIRQ = 0x0009;   /* Use hardware IRQ line */
        const ushort IbcSC = 0x000A;   /* Board is System Controller? */
        const ushort IbcSRE = 0x000B;   /* Assert SRE on device calls? */
        const ushort IbcEOSrd = 0x000C;   /* Terminate reads on EOS */
        const ushort IbcEOSwrt = 0x000D;   /* Send EOI with EOS character? */
        const ushort IbcEOScmp = 0x000E;   /* Use 7 or 8-bit EOS compare? */
        const ushort IbcEOSchar = 0x000F;   /* The EOS character. */
        const ushort IbcPP2 = 0x0010;   /* Use Parallel Poll Mode 2 */
        const ushort IbcTIMING = 0x0011;   /* NORMAL, HIGH, or VERY_HIGH timing */
        const ushort IbcDMA = 0x0012;   /* DMA channel (zero means no DMA) */
        const ushort IbcReadAdjust = 0x0013;   /* Swap bytes during ibrd() */
        const ushort IbcWriteAdjust = 0x0014;   /* Swap bytes during ibwrt() */
        const ushort IbcEventQueue = 0x0015;   /* Use Event Queue? */
        const ushort IbcSpollBit = 0x0016;   /* Use bit 6 or RSV for A-response */
        const ushort IbcSendLLO = 0x0017;   /* Enable Remote Programming vs Local Lockout */
        const ushort IbcSPollTime = 0x0018;   /* Timeout setting with serial polls */
        const ushort IbcPPollTime = 0x0019;   /* Parallel Poll Timeout duration */
        const ushort IbcEndBitIsNormal = 0x001A; /* Remove EOS from END bit of IBSTA */
        const ushort IbcUnAddr = 0x001B; /* Enable/Disable device unaddressing. */
        const ushort IbcSignalNumber = 0x001C; /* Real-Time Signal number to notify of event queue non-empty. */
        const ushort IbcBlockIfLocked = 0x001D; /* Block rather than get EBUSY error. */
        const ushort IbcHSCableLength = 0x001F; /* Cable Length for Tnt4882  */
        const ushort IbcIst = 0x0020; /* Ist status (VXI Rev 2.0) */
        const ushort IbcRsv = 0x0021; /* Rsv (Required Service request) register (IEEE1998 SRQ status protocol) */
        const ushort IbcLON = 0x0022; /* Listen Only Mode */
        const ushort IbcBNA = 0x200; /* BoardNumber of Board A when multiple boards of the same type share a card */

        const ushort NOADDR = 0xFFFF;

        // Board Attribute Options
        const ushort IbaPAD = IbcPAD;
        const ushort IbaSAD = IbcSAD;
        const ushort IbaTMO = IbcTMO;
        const ushort IbaEOT = IbcEOT;
        const ushort IbaPPC = IbcPPC;
        const ushort IbaREADDR = IbcREADDR;
        const ushort IbaAUTOPOLL = IbcAUTOPOLL;
        const ushort IbaCICPROT = IbcCICPROT;
        const ushort IbaIRQ = IbcIRQ;
        const ushort IbaSC = IbcSC;
        const ushort IbaSRE = IbcSRE;
        const ushort IbaEOSrd = IbcEOSrd;
        const ushort IbaEOSwrt = IbcEOSwrt;
        const ushort IbaEOScmp = IbcEOScmp;
        const ushort IbaEOSchar = IbcEOSchar;
        const ushort IbaPP2 = IbcPP2;
        const ushort IbaTIMING = IbcTIMING;
        const ushort IbaDMA = IbcDMA;
        const ushort IbaReadAdjust = IbcReadAdjust;
        const ushort IbaWriteAdjust = IbcWriteAdjust;
        const ushort IbaSendLLO = IbcSendLLO;
        const ushort IbaSPollTime = IbcSPollTime;
        const ushort IbaPPollTime = IbcPPollTime;
        const ushort IbaEndBitIsNormal = IbcEndBitIsNormal;
        const ushort IbaUnAddr = IbcUnAddr;
        const ushort IbaSignalNumber = IbcSignalNumber;
        const ushort IbaBlockIfLocked = IbcBlockIfLocked;
        const ushort IbaHSCableLength = IbcHSCableLength;
        const ushort IbaIst = IbcIst;
        const ushort IbaRsv = IbcRsv;
        const ushort IbaLON = IbcLON;
        const ushort IbaSerialNumber = 0x23; /* The Serial Number assigned by the driver manufacturer */
        const ushort IbaBNA = IbcBNA;

        // Ibrd/Ibwrt Reason for Termination
        const byte NULLend = 0;
        const byte NLend = 1;
        const byte DABend = 2;
        const short STOPend = 256;

        // IBSTA Bits
        const ushort ValidEOI = 1 << 7;
        const ushort ValidATN = 1 << 6;
        const ushort ValidSRQ = 1 << 5;
        const ushort ValidREN = 1 << 4;
        const ushort ValidIFC = 1 << 3;
        const ushort ValidNRFD = 1 << 2;
        const ushort ValidNDAC = 1 << 1;
        const ushort ValidDAV = 1 << 0;

        // T1 GPIB Transfer State Diagram Constants
        const ushort BusEOI = 1 << 15;
        const ushort BusATN = 1 << 14;
        const ushort BusSRQ = 1 << 13;
        const ushort BusREN = 1 << 12;
        const ushort BusIFC = 1 << 11;
        const ushort BusNRFD = 1 << 10;
        const ushort BusNDAC = 1 << 9;
        const ushort BusDAV = 1 << 8;

        // Timeout Values and Meanings
        const short TNONE = 0;
        const short T10us = 1;
        const short T30us = 2;
        const short T100us = 3;
        const short T300us = 4;
        const short T1ms = 5;
        const short T3ms = 6;
        const short T10ms = 7;
        const short T30ms = 8;
        const short T100ms = 9;
        const short T300ms = 10;
        const short T1s = 11;
        const short T3s = 12;
        const short T10s = 13;
        const short T30s = 14;
        const short T100s = 15;
        const short T300s = 16;
        const short T1000s = 17;
        #endregion

        #region Members

        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        const string _Prefix = "GPIB";

        static bool ibfindA_called = false;

        readonly short adapterNum;
        
        #endregion

        public GPIB_NI(Uri boardUri) : base(boardUri)
        {
            // The scheme must be the prefix followed by the board number, e.g. "GPIB0" gives
            // adapter 0; any other suffix makes short.Parse throw.
            adapterNum = short.Parse(Uri.Scheme.Substring(_Prefix.Length));
        }

        /// <summary>
        /// Converts the NI timeout code to milliseconds. Odd codes are powers of ten, even codes
        /// three times a power of ten: 11 gives 10^3 = 1000 ms, 12 gives 10^3 * 3 = 3000 ms. Zero
        /// or a negative code means no timeout and returns 0.
        /// </summary>
        private static int TimeoutEnum2ms(int tmo)
        {
            // The integer division (tmo + 1) / 2 picks the decade and (tmo + 1) % 2 adds the
            // factor 3, so 5 gives 10^0 = 1 ms and 6 gives 3 ms.
            if (tmo > 0) return (int)(Math.Round(Math.Pow(10, (tmo + 1) / 2 - 3) * Math.Pow(3, (tmo + 1) % 2)));
            else return 0;
        }
        /// <summary>
        /// Rounds a millisecond timeout up to the next NI timeout code. For example, 2000 ms gives
        /// 12 (3 s) and 3000 ms gives 13 (10 s), because the second test fails at 9.5 * s. Zero or
        /// a negative value gives 0, no timeout, and the result never passes T1000s.
        /// </summary>
        private static short TimeoutMs2Enum(int timeout)
        {
            // s starts at 10e-3, which is 0.01 and not 1e-3, so these thresholds are compared
            // directly with the millisecond value.
            double s = 10e-3;
            short n = 0;

            // Each pass advances the code twice: once for the step to 3 * s and once for the step
            // to 10 * s.
            while (timeout > 0 && n++ < T1000s)
            {
                if (timeout < 3 * s) break;
                n++;
                if (timeout < 9.5 * s) break;
                s *= 10;
            }

            return n;
        }
        /// <summary>
        /// Every wrapped driver call is routed through here so a status word is turned into an
        /// exception. The timeout flag is tested first, so a timed-out call raises TimeoutException
        /// rather than IOException even though ERR is also set.
        /// </summary>
        private static StatusWord CheckIBSTA(StatusWord ibsta)
        {
            if ((ibsta & StatusWord.TIMO) == StatusWord.TIMO) throw new TimeoutException(_Prefix);
            if ((ibsta & StatusWord.ERR) == StatusWord.ERR) throw new IOException("GPIB " + ibsta.ToString());
            return ibsta;
        }

        public override void Trigger(GpibAddr Address)
        {
            CheckIBSTA(ibtrg(Address.Ud));
        }
        public override void Clear(GpibAddr Address)
        {
            CheckIBSTA(ibclr(Address.Ud));
        }
        /// <summary>
        /// Remote is done by setting the SRE option to 1 on the descriptor, not by a separate
        /// remote-enable call.
        /// </summary>
        public override void Remote(GpibAddr Address)
        {
            CheckIBSTA(ibconfig(Address.Ud, IbcSRE, 1));
        }
        public override void Local(GpibAddr Address)
        {
            CheckIBSTA(ibloc(Address.Ud));
        }

        /// <summary>
        /// Probes boards 0 to 7 by opening a throwaway descriptor for each. A board is listed only
        /// when ibdev succeeds and the thread error is EDVR. Every probe descriptor is taken
        /// offline again. If the driver library is absent the result is an empty array, with a
        /// warning in the log.
        /// </summary>
        public static new string[] Available
        {
            get
            {
                List<string> availList = new List<string>();
                try
                {
                    short boardID;
                    // This one-time ibfindA call runs once per process; the flag is set only if
                    // the call returns without an exception. A missing entry point leaves the flag
                    // false, so the call is tried again next time.
                    if (!ibfindA_called)
                    {
                        try
                        {
                            boardID = ibfindA(new byte[] { (byte)'A', (byte)'B', (byte)'C', (byte)0 });
                            if (boardID != -1) ibonl(boardID, 0);
                            ibfindA_called = true;
                        }
                        catch (EntryPointNotFoundException) { }
                    }
                    // Return a list with found boards
                    for (short n = 0; n < 8; n++)
                        if (((boardID = ibdev(n, 0, 0, T100us, 0, REOS)) >= 0) && (ThreadIberr() == EDVR))
                        {
                            availList.Add(string.Format("{0}{1}", _Prefix, n));
                            ibonl(boardID, 0);
                        }
                }
                catch (DllNotFoundException ex)
                {
                    Log.Warn(ex.Message);
                }
                return availList.ToArray();
            }
        }

        #region IDevice-Members
        public override void Open()
        {
            // Open and Close act on the board's own address, with a null device, so log messages
            // use this object's name.
            Attach(null, address);
        }
        public override void Close()
        {
            Detach(null, address);
        }
        #endregion
        #region GPIB members
        public override int ReadTimeout 
        { 
            get { return GetReadTimeout(address); } 
            set { SetReadTimeout(address, value); } 
        }
        public override int WriteTimeout 
        { 
            get { return GetWriteTimeout(address); } 
            set { SetWriteTimeout(address, value); } 
        }
        /// <summary>
        /// Returns the number of bytes actually read, which comes from the thread's ibcnt after
        /// ibrd.
        /// </summary>
        public override int Receive(GpibAddr device, byte[] buffer, int size)
        {
            CheckIBSTA(ibrd(device.Ud, buffer, size));
            return ThreadIbcntl();
        }
        public override void Send(GpibAddr device, byte[] buffer)
        {
            CheckIBSTA(ibwrt(device.Ud, buffer, buffer.Length));
        }
        public override int BytesToRead(GpibAddr device)
        {
            throw new NotImplementedException();
        }

        public override bool DataAvailable
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #region Timeout
        /// <summary>
        /// The driver keeps one timeout per descriptor, so the write timeout getter and setter
        /// share it with the read timeout.
        /// </summary>
        public override int GetReadTimeout(GpibAddr dvc)
        {
            ushort tmo;
            CheckIBSTA(ibask(dvc.Ud, IbcTMO, out tmo));
            return TimeoutEnum2ms(tmo);
        }
        public override void SetReadTimeout(GpibAddr dvc, int tmo)
        {
            // The value is rounded up to a driver timeout code, so reading it back can return a
            // larger number, e.g. setting 2000 reads back 3000.
            CheckIBSTA(ibconfig(dvc.Ud, IbcTMO, TimeoutMs2Enum(tmo)));
        }
        public override int GetWriteTimeout(GpibAddr dvc)
        {
            return GetReadTimeout(dvc);
        }
        public override void SetWriteTimeout(GpibAddr dvc, int tmo)
        {
            SetReadTimeout(dvc, tmo);
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// A descriptor of zero or more marks an address as already attached; Detach resets it to
        /// -1. The default timeout is 3 s, and reads end on a linefeed end-of-string character.
        /// </summary>
        protected override void Attach(IDevice<IGPIB> device, GpibAddr addr)
        {
            string deviceInfo = device == null ? ToString() : device.ToString();

            if (addr.Ud >= 0) throw new IOException("Device or board already connected: " + deviceInfo);
            Log.Debug("Attach GPIB " + deviceInfo);
			/// Attach device gets an UD (UniversalDescriptor), that identifies the hardware adapter and the device
            addr.Ud = ibdev(adapterNum, addr.PA, addr.SA, T3s, 0, REOS | '\n');
            if (addr.Ud < 0) throw new IOException("Can't attach GPIB device or board: " + deviceInfo);
        }
        protected override void Detach(IDevice<IGPIB> device, GpibAddr addr)
        {
            // Detaching an address that is not attached does nothing, so Detach may be called
            // twice.
            if (addr.Ud < 0) return;
            CheckIBSTA(ibonl(addr.Ud, 0));
            addr.Ud = -1;
        }
        #endregion
    }
}
