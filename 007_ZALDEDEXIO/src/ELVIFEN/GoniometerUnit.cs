/*
 * GPIB device that triggers the goniometer unit, reads its text reply and parses it into a value
 * and two angles. Data.SetData matches the reply against DataRE and stores each angle as an
 * integer in hundredths of a degree, with Angle1 and Angle2 kept in step as degrees. Format errors
 * raise DataFormatException, which GetData retries. OnAfterConnect takes one reading to confirm
 * that a unit answers.
 */
using ZALDEDEX.Quantities;
using System;
using System.Text.RegularExpressions;
using static System.FormattableString;

namespace ZALDEDEX.IO.ELVIFEN
{

    public class GoniometerUnit : Device<GoniometerUnit.Data, IGPIB>
    {

        /// <summary>
        /// Makes three tries in all: a DataFormatException on the third try is rethrown, and any
        /// other exception leaves at once.
        /// </summary>
        protected override void GetData(IGPIB adapter, GoniometerUnit.Data data)
        {
            int tries = 0;
            while (true)
                try
                {
                    GPIB.Trigger(this);
                    data.SetData(Read(128));
                    return;
                }
                catch (DataFormatException)
                {
                    if (++tries >= 3) throw;
                }
        }

        /// <summary>
        /// Any failure of the test reading is logged and replaced by an IOException that propagates
        /// out of OnAfterConnect.
        /// </summary>
        protected override void OnAfterConnect(IGPIB adapter)
        {
            base.OnAfterConnect(adapter);
            try
            {
                GetDataGeneric();
            }
            catch (Exception exc)
            {
                Log.Error($"{exc.GetType().Name}: {exc.Message}");
                throw new IOException("No ´GoniometerUnit connected");
            }
        }

        public class Data : ResponseData<string>
        {
            #region Regex
            /// <summary>
            /// Group 1 is the leading value, group 2 the single character after it, and groups 3
            /// and 4 the two angles; the pattern is anchored only at the start, so trailing text is
            /// accepted.
            /// </summary>
            private static readonly Regex DataRE = new Regex("^" + RExp + "," + RExy + "," + RExy +
                                          "(," + RExp + "," + RExp + ")?");
            private const string RExp = @"  ([+-]\d\d\.\d\d\dE[+-]\d\d),(.)";
            private const string RExy = @"([+-]\d\d\d\.\d\d)";
            #endregion

            private float value;

            public float Value => value;

            private int angle1H;

            /// <summary>
            /// Raw value of Angles1
            /// </summary>
            /// <returns></returns>
            public int Angle1H
            {
                get => angle1H;
                set
                {
                    angle1H = value;
                    Angle1 = value / 100d;
                }
            }

            private int angle2H;

            /// <summary>
            /// Raw value of Angles2
            /// </summary>
            /// <returns></returns>
            public int Angle2H
            {
                get => angle2H;
                set
                {
                    angle2H = value;
                    Angle2 = value / 100d;
                }
            }

            public double Angle1 { get; private set; }

            public double Angle2 { get; private set; }

            public override void SetData(String @string)
            {
                // The stored string drops the last character, while the regex sees the whole
                // reply; an empty reply makes Substring throw ArgumentOutOfRangeException, which
                // GetData does not retry.
                base.SetData(@string.Substring(0, @string.Length - 1));

                Match m = DataRE.Match(@string);

                if (!m.Success) throw new DataFormatException("GUnit response does not match - [" + @string + "]");
                try
                {
                    value = m.Groups[1].Value.Parse<float>();

                    // Removes the decimal point: +123.45 becomes +123 plus 45, giving +12345, so
                    // Angle1H is 12345 and Angle1 is 123.45.
                    Angle1H = Invariant($"{m.Groups[3].Value.Substring(0, 4)}{m.Groups[3].Value.Substring(5)}").Parse<int>();
                    Angle2H = Invariant($"{m.Groups[4].Value.Substring(0, 4)}{m.Groups[4].Value.Substring(5)}").Parse<int>();
                }
                catch (FormatException)
                {
                    throw new DataFormatException("GUnit response invalid value(s) - [" + @string + "]");
                }
            }
        }
    }
}
