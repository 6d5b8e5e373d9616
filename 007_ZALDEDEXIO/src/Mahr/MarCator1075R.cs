using ZALDEDEX.Quantities;
using System.IO.Ports;
using System.Threading;

namespace ZALDEDEX.IO.Mahr
{
    /// <summary>
    /// Driver for the MarCator 1075R dial gauge. Each read triggers the gauge over DTR and returns
    /// one length.
    /// </summary>
    public class MarCator1075R : Device<ResponseData<Length>, ISERIAL>
    {
        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {            
            {
                // Base setup runs first, so the line settings below override anything it sets.
                base.OnBeforeConnect(adapter, connection);

                // MarCator Anzeige 1075R mit seriellem Ausgang...
                // Serielle Schnittstelle: 4800 Baud, out 2 "DTR disable/enable", in 7 Databits, Parity even, Stopbits 2
                adapter.BaudRate = 4800;
                adapter.DataBits = 7;
                adapter.Parity = Parity.Even;
                adapter.StopBits = StopBits.Two;
                adapter.Handshake = Handshake.None;
                // The 1075R doesn't like it, so set the timeouts to something reasonable
                connection.ReadTimeout = 2000;
                connection.WriteTimeout = 2000;
            }
        }

        protected override void GetData(ISERIAL adapter, ResponseData<Length> response)
        {
            {
                // DTR is pulsed high then low to request one reading. The pauses give the gauge
                // time to send before the receive starts.
                adapter.DtrEnable = true;
                // ca. UT - MarCator 1075 R
                Thread.Sleep(300);
                adapter.DtrEnable = false;
                Thread.Sleep(100);

                // Lesen der Daten bis zu \r ohne für ein Zeilenende (vorher "\r\n")
                var strRecieved = Link.ReceiveTo(Encoding, "\r");
                // The unit comes from the position of the decimal point. "+0.1234" has '.' at
                // index 2 and is read as inch, while "+12.345" is read as mm. A reply shorter than
                // three characters throws here.
                response.SetData(Quantity<Length, Meter>.New(strRecieved[2] == '.' ? typeof(Inch) : typeof(Millimeter), double.Parse(strRecieved, System.Globalization.CultureInfo.InvariantCulture)));
            }
        }
    }
}
