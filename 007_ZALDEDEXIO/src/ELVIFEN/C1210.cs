/*
 * Drives an instrument over GPIB or TCP whose comma-separated replies are parsed by regex into
 * three exponent values (X, Y, Z), two fixed-decimal values (x, y) and a range code. Connecting
 * identifies the device on each bus, GPIB by a "VL" query and TCP by "*IDN?". A reading is
 * triggered, by a GPIB trigger or "*TRG", and the reply goes to the nested Data class, whose
 * stored Match feeds the property getters. The outer Range property reads from the last response,
 * fetching one if none exists, and its setter writes the range command.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class C1210 : Device<C1210.Data, IGPIB, ITCP>
    {
        private static new readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public class Data : ResponseData<string>
        {
            /// <summary>
            /// The prefix has seven groups; group 4 is read as the overload flag and group 5 as the
            /// range, so the value groups start at 8.
            /// </summary>
            private const string PStart = @"^(\d\d),(\d),(\d\d),(\d),(\d),(\d),00,(\d\d),";
            /// <summary>
            /// PX is a sign or space, up to two integer digits, two decimals and a two-digit
            /// exponent; Px is a plain d.dddd number.
            /// </summary>
            private const string PX = @"([ -][ \d]\d\.\d\dE[-\+]\d\d),";
            private const string Px = @"(\d\.\d\d\d\d),";
            private static readonly Regex Format0 = new Regex(PStart + ".+");
            private static readonly Regex Format6 = new Regex(PStart + PX + PX + PX + Px + Px);
            private static readonly Regex Format7 = new Regex(PStart + PX + PX + PX + Px + Px + @"([ \d]\d\d\d\d),(.\d\d.\d),");

            #region instance fields
            private Match match;
            #endregion

            public override void SetData(string @string)
            {
                // The stored text drops the last character, but the regex runs on the full string.
                // Length picks the pattern: over 75 characters uses Format7, over 60 Format6,
                // otherwise Format0, which only checks the prefix.
                base.SetData(@string.Substring(0, @string.Length - 1));
                if (@string.Length > 75)
                {
                    match = Format7.Match(@string);
                }
                else if (@string.Length > 60)
                {
                    match = Format6.Match(@string);
                }
                else
                {
                    match = Format0.Match(@string);
                }
                if (!match.Success) throw new IOException("Invalid C1210 response \"" + Data + "\"");
            }

            private float Get(int group)
            {
                string overload = match.Groups[4].Value;
                // Parsed when the overload flag is "0" (no overload); any other flag gives NaN.
                return overload == "0" ? match.Groups[group].Value.Parse<float>() : float.NaN;
            }

            #region properties


            public float X
            {
                get { return Get(8); }
            }
            public float Y
            {
                get { return Get(9); }
            }
            public float Z
            {
                get { return Get(10); }
            }
            public float x
            {
                get { return Get(11); }
            }
            public float y
            {
                get { return Get(12); }
            }

            public int Range
            {
                get
                {
                    // Range code comes from group 5 of the last parsed response.
                    return int.Parse(match.Groups[5].Value);
                }
            }
            #endregion
        }

        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(2048));
        }

        protected override void OnAfterConnect(IGPIB adapter)
        {
            try
            {
                Write("VL\n");
                var e = Read(2048);
                // The version is the reply after its first six characters, that is after "C1210"
                // and one separator.
                if (e.StartsWith("C1210")) { Model = "C1210"; Version = e.Substring(6); return; }
            }
            catch (Exception) { }
            // Any failure of the query, including a read error, ends up as this exception.
            throw new IOException("No C1210 connected");
        }

        protected override void GetData(ITCP adapter, Data data)
        {
            Write("*TRG\n");
            data.SetData(Read(2048));
        }


        protected override void OnAfterConnect(ITCP adapter)
        {
            try
            {
                Write("*IDN?\n");
                var e = Read(2048);
                if (e.StartsWith("ELVIFEN,IB1ETH_C1210")) { Model = "C1210_ETH"; return; }
            }
            catch (Exception) { }
            throw new IOException("No C1210 connected");
        }

        public int Range
        {
            get
            {
                // Takes a reading first when none has been taken yet.
                if (LastDataGeneric == null) GetDataGeneric();
                return ((Data)LastDataGeneric).Range;
            }

            set
            {
                if (value < -1 || value > 6) throw new ArgumentOutOfRangeException("Illegal Range " + value);
                // -1 selects "A", sent as "RA\n"; 0 to 6 send their digit, e.g. 3 sends "R3\n".
                var r = value < 0 ? "A" : value.ToString();
                Write("R" + r + "\n");
            }
        }
    }
}
