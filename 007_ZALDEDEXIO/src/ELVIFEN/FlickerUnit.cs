/*
 * Serial device opened at 1000000 baud with RTS handshake and one-second timeouts. After
 * connecting it sends "FLI:IDN?" and takes Model and Version from the carriage-return-terminated
 * reply. Data reads are not supported.
 */
using System;
using System.Text.RegularExpressions;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class FlickerUnit : Device<ResponseData<byte[]>, ISERIAL>
    {
        /// <summary>
        /// Group 1 is the text after the ELVIFEN word up to "; Version", group 2 the rest of the
        /// line.
        /// </summary>
        private static readonly Regex m_format = new Regex(@"^.*ELVIFEN\s+(.+); Version\s+(.+)$");

        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            adapter.BaudRate = 1000000;
            adapter.DataBits = 8;
            adapter.Parity = System.IO.Ports.Parity.None;
            adapter.StopBits = System.IO.Ports.StopBits.One;
            adapter.Handshake = System.IO.Ports.Handshake.RequestToSend;
            adapter.ReadTimeout = 1000;
            adapter.WriteTimeout = 1000;
        }
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            WriteCommand("FLI:IDN?\r");
            var resp = Link.ReceiveTo(Encoding, "\r");
            // A reply that does not match leaves both groups empty, so Model and Version become
            // empty strings.
            var g = m_format.Match(resp).Groups;
            Model = g[1].Value;
            Version = g[2].Value;
        }
        protected override void GetData(ISERIAL adapter, ResponseData<byte[]> data)
        {
            throw new NotSupportedException();
        }
    }
}
