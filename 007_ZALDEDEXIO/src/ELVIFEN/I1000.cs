/*
 * GPIB device that reads a triggered text reply and, while connecting, probes the reply format to
 * build a Model string listing detected options. Probing reads once, sends command byte 7 and
 * possibly 6, and checks the two characters at offset 9 of each following reply.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class I1000 : Device<ResponseData<String>, IGPIB>
    {
        public bool Opt07 { get; private set; }
        protected override void GetData(IGPIB adapter, ResponseData<string> data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(2048));
            Log.Debug("read " + data.Data.ToLiteral());
            // A reply is valid only when character 13 is '7'.
            data.IsValid = data.Data[13] == '7';
        }

        protected override void OnAfterConnect(IGPIB adapter)
        {
            var l = new List<string>();
            GetDataDelay = 240;
            try
            {
                var v = GetData();
                // The first reading must have "A " at offset 11 and a decimal point at index 2 or
                // 3; a point at index 3 marks Opt07.
                if (v.Data.Substring(11, 2) != "A " || v.Data[2] != '.' && v.Data[3] != '.') throw new Exception("Data does not conform to the expected format");
                v.Data.Substring(0, 11).Parse<float>();
                if (Opt07 = v.Data[3] == '.') l.Add("Opt07(fast)");
                Write((byte)7);
                v = GetData();
                // Expected codes shift by one with Opt07: 09, or 10 with Opt07, after byte 7 means
                // Opt04; otherwise byte 6 is sent and 08, or 09, means Opt03.
                if (!Opt07 && v.Data.Substring(9, 2) == "09"
                    || Opt07 && v.Data.Substring(9, 2) == "10") l.Add("Opt04");
                else
                {
                    Write((byte)6);
                    v = GetData();
                    if (!Opt07 && v.Data.Substring(9, 2) == "08"
                        || Opt07 && v.Data.Substring(9, 2) == "09") l.Add("Opt03");
                }
                Model = ("I1000 " + string.Join(", ", l)).Trim();
            }
            catch (Exception e)
            {
                throw new IOException("No I1000 connected: " + e.GetType().Name + " (" + e.Message);
            }
        }
    }
}
