/*
 * GPIB device that drives four relays through one cached status byte and reads back one status
 * byte, which Data decodes into switch mode, telecontrol, end-switch and power-unit flags.
 * RelayStatus updates the cache before sending, so RelaySet can change one bit without reading the
 * device first.
 */
using ZALDEDEX.Quantities;
using System;
using static System.FormattableString;

namespace ZALDEDEX.IO.ELVIFEN
{
    public class ControlUnit : Device<ControlUnit.Data, IGPIB>, IRelayComponent
    {
        protected byte _cachedRelayStatus;
        public virtual int RelayCount => 4;

        public uint RelayStatus
        {
            get => _cachedRelayStatus;
            set
            {
                // Only the low four bits are kept and sent with 0x40 set; relays 0 and 2 on gives
                // status 0b0101 and the byte 0x45.
                _cachedRelayStatus = (byte)(value & (uint)0xF);
                Write((byte)(0x40 | _cachedRelayStatus));
            }
        }
        public void RelaySet(int relay, bool status)
        {
            if (relay < 0 || relay >= RelayCount)
                throw new ArgumentOutOfRangeException(Invariant($"Invalid RelayNo {relay}"));
            // Relay 2 gives mask 4; the new status is the cached one with that bit set or cleared.
            var v = 1 << relay;
            RelayStatus = (uint)((status) ? _cachedRelayStatus | v : _cachedRelayStatus & ~v);
        }

        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData((byte)this.Link.ReceiveByte());
        }

        public new void Write(byte b)
        {
            base.Write(b);
        }

        public class Data : ResponseData<byte>
        {
            public bool AutoSwitch => (Data & 0b00000011) == 0b0000_0001;
            public bool StopSwitch => (Data & 0b00000011) == 0b0000_0010;
            public bool ManualSwitch => (Data & 0b00000011) == 0b0000_0011;
            public bool TelecontrolOn => (Data & 0b00000100) == 0b0000_0100;
            /// <summary>
            /// Both power-unit flags report on when their bit is clear.
            /// </summary>
            public bool PowerunitXon => (Data & 0b00001000) == 0b0000_0000;
            public bool EndSwitchH => (Data & 0b00010000) == 0b0001_0000;
            public bool EndSwitchV => (Data & 0b00100000) == 0b0010_0000;
            public bool PowerunitYon => (Data & 0b10000000) == 0b0000_0000;

            public override string ToString()
            {
                // When neither Auto nor Stop matches, which includes the bit pattern 00, the mode
                // prints as Manual.
                return (AutoSwitch ? "Auto" : StopSwitch ? "Stop" : "Manual") +
                       (TelecontrolOn ? " TelecontrolOn" : "") +
                       (EndSwitchH ? " EndswH" : "") + (EndSwitchV ? " EndswV" : "") +
                       (PowerunitXon ? " PowerunitXon" : "") + (PowerunitYon ? " PowerunitYon" : "");
            }
        }

    }
}
