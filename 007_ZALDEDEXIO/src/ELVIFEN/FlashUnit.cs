/*
 * Serial device set to 500000 baud, 8 data bits, no parity, one stop bit, RTS handshake and a
 * one-second read timeout before connecting; data reads are not supported and throw
 * NotSupportedException.
 */
using System;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class FlashUnit : Device<ResponseData<byte[]>, ISERIAL>
    {
        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            adapter.BaudRate = 500000;
            adapter.DataBits = 8;
            adapter.Parity = System.IO.Ports.Parity.None;
            adapter.StopBits = System.IO.Ports.StopBits.One;
            adapter.Handshake = System.IO.Ports.Handshake.RequestToSend;
            adapter.ReadTimeout = 1000;
        }

        protected override void GetData(ISERIAL adapter, ResponseData<byte[]> data)
        {
            throw new NotSupportedException();
        }
    }
}
