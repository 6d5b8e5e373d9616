/*
 * GPIB multiplexer driver. A triggered read returns 18 characters: the first 11 are a number, and
 * characters 13 to 17 hold status, group and input digits. Settings are sent as single bytes, each
 * kind in its own code block: range 0–7, front-panel control 8, input 16–23, group 32–37.
 * Connecting reads once and checks that value and status parse.
 */
using System;
using System.Text;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class S1000Mux : Device<S1000Mux.Data, IGPIB>
    {
        #region types
        public class Data : ResponseData<string>
        {
            private byte[] _infoBytes;
            public float Value
            {
                get { return Data.Substring(0, 11).Parse<float>(); }
            }

            public byte[] InfoBytes
            {
                // Cached on first use, taken from characters 13 to 17 of the reply.
                get { return _infoBytes ?? (_infoBytes = Encoding.ASCII.GetBytes(Data.Substring(13, 5))); }
            }

            public int Status
            {
                // Digits become numbers by subtracting '0', e.g. '3' gives 3; group and input come
                // from the fourth and fifth info bytes.
                get { return InfoBytes[0] - '0'; }
            }
            public int Group
            {
                get { return InfoBytes[3] - '0'; }
            }
            public int Input
            {
                get { return InfoBytes[4] - '0'; }
            }

            public override string ToString()
            {
                return string.Format("[{0}],Status={1},Group={2},Input={3}", Data.Substring(0, 13), Status, Group, Input);
            }
        }
        #endregion

        #region constructors
        public S1000Mux() { }
        /// <summary>
        /// Connects right away at the given address through the supplied interface.
        /// </summary>
        public S1000Mux(GPIB ifc, int addr)
        {
            ifc.Connect(this, (GpibAddr)addr);
        }
        #endregion

        #region instance methods
        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(18));
        }
        protected override void OnAfterConnect(IGPIB adapter)
        {
            try
            {
                // Reading Value and Status forces parsing, so a malformed reply fails here and is
                // reported as no mux connected.
                var d = (Data)GetDataGeneric();
                var v = d.Value;
                var s = d.Status;
            }
            catch (Exception) { throw new IOException("No S1000 Mux connected"); }
        }

        public int Channel
        {
            set
            {
                if (value < 0 || value > 47) throw new ArgumentOutOfRangeException("Channel must be in [0,…,47]");
                // Splits into two writes, e.g. 19 gives group 2 (byte 34) then input 3 (byte 19).
                Group = value / 8;
                Input = value % 8;
            }
        }

        public int Group
        {
            set
            {
                if (value < 0 || value > 5) throw new ArgumentOutOfRangeException("Group must be in [0,…,5]");
                Write((byte)(value + 32));
            }
        }

        public int Input
        {
            set
            {
                if (value < 0 || value > 7) throw new ArgumentOutOfRangeException("Input must be in [0,…,7]");
                Write((byte)(value + 16));
            }
        }


        public int Range
        {
            set
            {
                if (value < 0 || value > 7) throw new ArgumentOutOfRangeException("Range must be in [0,…,7]");
                Write((byte)value);
            }
        }

        public void EnableFrontpanelControls()
        {
            Write((byte)8);
        }
        #endregion
    }
}
