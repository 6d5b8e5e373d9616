using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GpibSim;
using Xunit;
using ZALDEDEX.IO;
using ZALDEDEX.IO.BelektroniG;
using ZALDEDEX.IO.ELVIFEN;
using ZALDEDEX.IO.Tinkerforge;
using ZALDEDEX.Quantities;

// Adapters are shared per URI in a static cache, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALDEDEX.IO.Tests
{
    /// <summary>The device jobs, each through the drivers the way SYREREX calls them.</summary>
    public class DeviceJobTests
    {
        /// <summary>
        /// CodeBase is a file URI, so it goes through Uri.LocalPath to get a plain directory, and
        /// "data" sits beside the test assembly.
        /// </summary>
        internal static string Data(string file) => Path.Combine(Path.GetDirectoryName(new Uri(typeof(DeviceJobTests).Assembly.CodeBase).LocalPath), "data", file);

        /// <summary>Copies a replay file so that each test gets its own TEXT adapter.</summary>
        internal static string Replay(string file)
        {
            // The GUID prefix makes the path, and so the adapter URI, unique per call, for example
            // "TEXT:?Path=<temp>/<guid>_query.txt".
            var copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_" + file);
            File.Copy(Data(file), copy);
            return "TEXT:?Path=" + copy;
        }

        [Fact]
        public void AdapterFromUriAndDeviceFactory()
        {
            var fngen = (FNGEN)Adapter.Parse("FNGEN:?Form=Triangle&Amplitude=2.5&Period=4");
            Assert.Equal(FNGEN.FnForm.Triangle, fngen.Form);
            Assert.Equal(2.5f, fngen.Amplitude);
            // Parsing the same URI a second time returns the cached instance, not a new adapter.
            Assert.Same(fngen, Adapter.Parse("FNGEN:?Form=Triangle&Amplitude=2.5&Period=4"));
            Assert.Contains("TEXT", Adapter.GetAvailable("TEXT"));

            Assert.Contains("U1000", Device.TypeNames);
            Assert.Contains("FUGTEST", Device.TypeNames);
            Assert.Equal(new[] { "FNGEN", "TF" }, Device.GetSupportedAdaptertypeNames(typeof(TFTemperature)));
            var device = Device.Parse("TFTemperature?OnGetDataDoneDelay=7");
            Assert.IsType<TFTemperature>(device);
            // DefaultProperties keeps the query part of the parsed string, leading '?' included.
            Assert.Equal("?OnGetDataDoneDelay=7", device.DefaultProperties);
        }

        [Fact]
        public void GenericDeviceOnFngenAndText()
        {
            var gen = new GenericDevice();
            gen.Connect("FNGEN:?Form=Constant&Amplitude=4.5");
            Assert.Equal(ConnectionState.Connected, gen.ConnectionState);
            // The generic reading is a string, parsed with the invariant culture so the decimal
            // point is read the same on any locale.
            Assert.Equal(4.5f, float.Parse((string)gen.GetDataGeneric().DataObj, System.Globalization.CultureInfo.InvariantCulture));

            var text = new GenericDevice();
            text.Connect(Replay("query.txt"));
            text.WriteCommand("*RST");            // TEXT is read-only: commands are dropped
            Assert.Equal(7, text.Query<int>("VAL?"));
            text.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, text.ConnectionState);
        }

        [Fact]
        public void SerialDriversOnTextReplay()
        {
            var hat = (HATControl)Device.Parse("HATControl");
            hat.Connect(Replay("hatcontrol.txt"));
            Assert.Equal(21.5, hat.GetData().Data.Value, 6);

            var tele = (TeleControl)Device.Parse("TeleControl");
            tele.Connect(Replay("telecontrol.txt"));
            Assert.Equal("MCU2 READY", tele.GetValidReading().DataObj);
        }

        /// <summary>
        /// A one-client instrument on a free loopback TCP port: each line it receives is answered
        /// with answer(line), or not at all when that is null.
        /// </summary>
        internal static (TcpListener listener, int port, Task simulator) TcpLineSimulator(Func<string, string> answer)
        {
            // Port 0 lets the OS pick a free port, which is then read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var simulator = Task.Run(() =>
            {
                // Only one client is accepted. The loop ends when that client disconnects and
                // ReadLine returns null, which is why awaiting the task after Disconnect
                // completes.
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var reply = answer(line);
                        // Replies are written raw, so each answer must carry its own terminator,
                        // as the "\n" in the callers does.
                        if (reply != null) { var b = Encoding.ASCII.GetBytes(reply); stream.Write(b, 0, b.Length); }
                    }
                }
            });
            return (listener, port, simulator);
        }

        [Fact]
        public async Task C1210OverTcpSimulator()
        {
            var (listener, port, simulator) = TcpLineSimulator(line =>
                line == "*IDN?" ? "ELVIFEN,IB1ETH_C1210,0,1.0\n"
                : line == "*TRG" ? "01,0,00,0,3,0,00,00,  1.23E+01,  2.50E+01,  3.00E+00,0.3127,0.3290,\n" : null);

            var c1210 = new C1210();
            c1210.Connect("TCP://127.0.0.1:" + port);
            Assert.Equal("C1210_ETH", c1210.Model);
            var data = c1210.GetData();
            // In the trigger reply, Y is the second float field (2.50E+01 = 25.0), x is 0.3127,
            // and the range comes from the fifth comma field, 3.
            Assert.Equal(25.0f, data.Y, 3);
            Assert.Equal(0.3127f, data.x, 4);
            Assert.Equal(3, c1210.Range);
            c1210.Disconnect();
            await simulator;
            listener.Stop();
        }

        [Fact]
        public void U1000OnGpibStandIn()
        {
            var triggers = 0;
            // OnTrigger post-increments, so the first trigger answers +1.2340E-03 and the second
            // +1.2341E-03. The test expects GetData's value to come from the second trigger, after
            // two triggers in total.
            GpibSimBoard.Instruments[5] = new SimInstrument { OnTrigger = () => $"+1.234{triggers++}E-03\n" };
            var u1000 = new U1000();
            u1000.Connect("GPIB0:5");
            Assert.Equal(ConnectionState.Connected, u1000.ConnectionState);
            Assert.Equal(1.2341e-3f, u1000.GetData().Value, 7);
            Assert.Equal(2, triggers);
            u1000.Disconnect();
        }

        [Fact]
        public void TinkerforgeTemperatureOnFngen()
        {
            var tf = (TFTemperature)Device.Parse("TFTemperature");
            tf.Connect("FNGEN:?Form=Constant&Amplitude=21.5&Offset=0.25");
            var reading = (ResponseData<Temperature>)tf.GetValidReading();
            // The constant form yields Amplitude plus Offset: 21.5 + 0.25 = 21.75.
            Assert.Equal(21.75, reading.Data.Value, 5);
            Assert.True(Device.IsSensor(typeof(TFTemperature)));
        }

        [Fact]
        public void ReadingsCarryUnits()
        {
            var hat = (HATControl)Device.Parse("HATControl");
            hat.Connect(Replay("hatcontrol.txt"));
            var first = hat.GetData().Data;
            var second = hat.GetData().Data;
            Assert.Equal(typeof(DegreeCelsius), first.Unit);
            Assert.Equal("21.5 °C", first.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(22.25, second.Value, 6);
            // The second replayed reading, 22.25 °C, converts to 22.25 + 273.15 = 295.4 K.
            Assert.Equal(295.4, second.GetIn<Kelvin>().Amount, 6);
        }

        [Fact]
        public void BisyncPhotometerB510OnSimulatedLine()
        {
            // DLE STX text DLE ETX BCC, BCC = 0x13 xor the text bytes.
            Func<string, byte[]> frame = t => new byte[] { 0x10, 0x02 }.Concat(Encoding.ASCII.GetBytes(t))
                .Concat(new byte[] { 0x10, 0x03, Encoding.ASCII.GetBytes(t).Aggregate((byte)0x13, (b, c) => (byte)(b ^ c)) }).ToArray();
            var ack = new byte[] { 0x06 };
            // The key matches the adapter name in the "SIMB510:" URI. "V" answers ACK plus the
            // identity frame, split at the comma into Model and SerialNumber. "v" answers the
            // version frame without an ACK. "E" answers ACK, an OK frame, then the data frame.
            SimulatedSerialLine.Instruments["SIMB510"] = cmd =>
            {
                var c = Encoding.ASCII.GetString(cmd, 2, cmd.Length - 5).TrimEnd();   // the command line ends in EOL
                return c == "V" ? ack.Concat(frame("ELVIFEN B510,4711")).ToArray()
                    : c == "v" ? frame("2.01")
                    : c == "E" ? ack.Concat(frame("OK")).Concat(frame("30,5,00,2,3,1,00,1,1.234E+02")).ToArray()
                    : ack.Concat(frame("OK")).ToArray();
            };
            var b510 = (B510)Device.Parse("B510");
            b510.Connect("SIMB510:");
            Assert.Equal("ELVIFEN B510", b510.Model);
            Assert.Equal("4711", b510.SerialNumber);
            Assert.Equal("2.01", b510.Version);
            var data = b510.GetData();
            Assert.True(data.IsValid);
            // In the data frame "30,5,00,2,3,1,00,1,1.234E+02", the fifth field gives range 3 and
            // the last gives 123.4.
            Assert.Equal(3, data.Range);
            Assert.Equal(123.4f, data.Value, 3);
            b510.Disconnect();
        }
    }
}
