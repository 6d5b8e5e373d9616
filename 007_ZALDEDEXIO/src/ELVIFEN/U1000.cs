/*
 * GPIB device whose triggered reply, read up to 24 characters, starts with an 11-character number
 * exposed as Value. Connecting reads once and parses the value, reporting any failure as "No U1000
 * connected".
 */
using System;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class U1000 : Device<U1000.Data, IGPIB>
    {
        public class Data : ResponseData<string>
        {
            public float Value
            {
                get { return Data.Substring(0, 11).Parse<float>(); }
            }
        }

        public U1000() { }

        /// <summary>
        /// Connects immediately to the given address.
        /// </summary>
        public U1000(GPIB ifc, int addr)
        {
            ifc.Connect(this, (GpibAddr)addr);
        }

        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(24));
        }

        protected override void OnAfterConnect(IGPIB adapter)
        {
            try { var s = ((Data)GetDataGeneric()).Value; }
            catch (Exception) { throw new IOException("No U1000 connected"); }
        }
    }
}
