/*
 * GPIB device whose triggered reply carries two photocurrent readings, channels A and B, parsed by
 * regex into Photocurrent quantities. Channel A becomes the response's main data. Connecting sets
 * a delay of 240 and takes one reading, turning any failure into "No I1000SD connected".
 */
using System;
using System.Text.RegularExpressions;
using log4net;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class I1000SD : Device<I1000SD.Data, IGPIB>
    {
        public class Data : ResponseData<Quantities.Photocurrent>
        {
            /// <summary>
            /// Groups 1 and 4 are the channel A and B values, in a form such as "+12.3456E-3".
            /// </summary>
            private static readonly Regex DataRE = new Regex(@"^A([+-]\d\d\.\d\d\d\dE[+-]\d)A(.)(.),B([+-]\d\d\.\d\d\d\dE[+-]\d)A(.)");
            public Calibration Calibration { get; private set; }

            public Quantities.Photocurrent ChannelA { get; private set; }
            public Quantities.Photocurrent ChannelB { get; private set; }
            public string DataString { get; private set; }

            internal void SetData(string dataStr)
            {
                var match = DataRE.Match(dataStr);
                // A non-matching reply throws before any property changes, so the previous reading
                // stays.
                if (!match.Success) throw new DataFormatException("I1000SD format problem");
                DataString = dataStr;
                var channelA = new Quantities.Photocurrent();
                ((Quantities.Quantity)channelA).Value = match.Groups[1].Value.Parse<double>();
                ChannelA = channelA;
                var channelB = new Quantities.Photocurrent();
                ((Quantities.Quantity)channelB).Value = match.Groups[4].Value.Parse<double>();
                ChannelB = channelB;
                // Only channel A goes to the base as response data; channel B lives in its own
                // property.
                base.SetData(ChannelA);
            }

            public override string ToString()
            {
                return string.Format("{0} {1}", ChannelA, ChannelB);
            }
        }

        protected override void GetData(IGPIB adapter, Data data)
        {
            GPIB.Trigger(this);
            data.SetData(Read(2048));
        }

        protected override void OnAfterConnect(IGPIB adapter)
        {
            GetDataDelay = 240;
            try
            {
                GetDataGeneric();
            }
            catch (Exception e)
            {
                throw new IOException("No I1000SD connected: " + e.GetType().Name + " (" + e.Message);
            }
        }
    }
}
