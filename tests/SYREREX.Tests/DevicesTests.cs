/*
 * Drives device driver classes against simulated ports. A test registers a handler under an
 * adapter name with SIM.Register, or sets SIMGPIB.Device, and that handler receives each text a
 * driver sends and returns the answer, or null for none. The driver connects by address.
 * Adapter.Parse on the same address returns that simulated port, whose Sent log and Answer method
 * let the test check the commands written and push unsolicited data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Adapter = ZALDEDEX.IO.Adapter;

namespace SYREREX.Tests
{
    public class DevicesTests
    {
        /// <summary>
        /// Turns byte values into a Latin-1 string, one char per byte, and appends a check byte
        /// that is the XOR of the first three values, so at least three must be given. Frame(6, 2,
        /// 4) yields bytes 6, 2, 4, 0 because 6 ^ 2 ^ 4 = 0.
        /// </summary>
        private static string Frame(params int[] b) => SIM.Latin1.GetString(b.Select(x => (byte)x).Concat(new[] { (byte)(b[0] ^ b[1] ^ b[2]) }).ToArray());

        [Fact]
        public void SensorByNameOnFngenGivesReadingsAndConnectState()
        {
            var sensor = new Sensor("TFTemperature");
            Assert.Equal(ConnectionState.Disconnected, sensor.ConnectState);
            Assert.False(sensor.DataAvailable);
            // The FNGEN address configures the simulated source in its query string; with a
            // constant form every reading equals the Amplitude, 21.5 here.
            sensor.Connect("FNGEN:?Form=Constant&Amplitude=21.5");
            Assert.Equal(ConnectionState.Connected, sensor.ConnectState);
            Assert.Null(sensor.LastReading);
            var reading = sensor.GetReading();
            Assert.True(reading.HasValue);
            Assert.Equal(21.5f, reading.Value);
            Assert.Equal(21.5f, sensor.LastReading.Value);
            Assert.Equal("TFTemperature", sensor.DeviceType);
            sensor.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, sensor.ConnectState);
        }

        [Fact]
        public void GenericDeviceSendsAndReceivesText()
        {
            // The handler answers an identification query with a fixed line and otherwise returns
            // the sent text in upper case, so every send produces an answer.
            SIM.Register("SIMECHO", (sim, text) => text.StartsWith("*IDN?") ? "SIM,ECHO,1\n" : text.ToUpperInvariant());
            var device = new GenericDevice();
            device.Connect("SIMECHO:");
            device.Send("ping");
            Assert.True(device.DataAvailable);
            Assert.Equal("PING", device.Receive());
            device.SendCommand("*IDN?");
            Assert.Equal("SIM,ECHO,1\n", device.GetReading().Text);
            var bytes = new byte[] { 0x61, 0x62 };
            // The bytes 0x61 0x62 reach the handler as "ab" and come back as "AB". ReceiveByte
            // takes the first answer byte, and ReceiveBytes returns how many it copied, 1 here.
            device.SendBytes(ref bytes);
            Assert.Equal((byte)'A', device.ReceiveByte());
            var buffer = new byte[8];
            Assert.Equal(1, device.ReceiveBytes(ref buffer));
            Assert.Equal((byte)'B', buffer[0]);
            device.Disconnect();
        }

        [Fact]
        public void TemperatureSensorOnTinkerforgeReportsTemperatureAndProbe()
        {
            var sensor = new TemperatureSensor("TFPTC");
            sensor.Connect("TF://localhost/ptc1");
            Assert.Equal(21.5, sensor.GetTemperature(), 3);
            Assert.Equal(-1, sensor.OpenCircuit);
            Assert.Equal(1, sensor.SensorConnected);
            Assert.Throws<ArgumentException>(() => new TemperatureSensor("PwmMux"));
        }

        [Fact]
        public void PwmMuxAndPwmSwitchSetFrequenciesAndDutyCycles()
        {
            float[] f = new float[6], d = new float[6];
            SIM.Register("SIMPWM", (sim, text) =>
            {
                // Set commands name a one-based channel after PM, and FRQ or PRO picks the
                // frequency or duty array, written at index channel minus 1.
                var m = Regex.Match(text, @"^PM(\d):(FRQ|PRO) ([\d.]+)\r$");
                if (m.Success)
                    (m.Groups[2].Value == "FRQ" ? f : d)[int.Parse(m.Groups[1].Value) - 1] = float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
                if (text == "PMS:IDN?\r") return "PMS:IDN:ELVIFEN,PMS,1.2\r";
                // The data answer lists the six channels as frequency,duty pairs separated by
                // semicolons, then the temperature 31.5.
                if (text == "PMS:DAT?\r") return "PMS:DAT:" + string.Join(";", f.Select((x, i) => x + "," + d[i])) + ";31.5\r";
                return null;
            });
            var mux = new PwmMux();
            mux.Connect("SIMPWM:");
            Assert.Equal("1.2", mux.Version);
            // freqs[1] must hold 250 afterwards, and the handler stores into index 1 only for a
            // PM2 command, so the channel given here counts from zero.
            mux.SetFrequency(1, 250f);
            var duty = new float[] { 10, 20, 30, 40, 50, 60 };
            mux.SetDutyCycles(ref duty);
            float[] freqs = null, duties = null;
            float temperature = 0;
            mux.GetParameters(ref freqs, ref duties, ref temperature);
            Assert.Equal(250f, freqs[1]);
            Assert.Equal(duty, duties);
            Assert.Equal(31.5f, mux.GetTemperature());

            SIM.Register("SIMSWITCH", (sim, text) => null);
            var pwmSwitch = new PwmSwitch("v1.0");
            pwmSwitch.Connect("SIMSWITCH:");
            // Parsing the same address again yields the port the switch is connected through, so
            // its Sent log holds the switch's commands.
            var port = (SIM)Adapter.Parse("SIMSWITCH:");
            Assert.Equal(19200, port.BaudRate);
            pwmSwitch.SetFrequency(50f);
            pwmSwitch.SetDutyCycle(12.5f);
            Assert.Equal(new[] { "*F50.0\r", "*P12.5\r" }, port.Sent);
            Assert.Throws<ArgumentOutOfRangeException>(() => pwmSwitch.SetFrequency(1000.5f));
        }

        [Fact]
        public void ThorLabsFilterWheelMovesToPosition()
        {
            int position = 1;
            SIM.Register("SIMFW", (sim, text) =>
            {
                var cmd = text.TrimEnd('\r');
                // The handler echoes each command and ends with a "> " prompt. The identification
                // line is split at "version" into the model and version strings.
                if (cmd == "*idn?") return cmd + "\rTHORLABS FW102C version 1.07\r> ";
                if (cmd == "pos?") return cmd + "\r" + position + "\r> ";
                if (cmd.StartsWith("pos=")) position = int.Parse(cmd.Substring(4));
                return cmd + "\r> ";
            });
            var wheel = new ThorLabsFW();
            wheel.Connect("SIMFW:");
            Assert.Equal("THORLABS FW102C", wheel.Model);
            Assert.Equal("1.07", wheel.Version);
            // Setting the position sends pos=4, which the handler records; reading it back sends
            // pos? and parses the number between the echo and the prompt.
            wheel.StepperPosition = 4;
            Assert.Equal(4, position);
            Assert.Equal(4, wheel.StepperPosition);
        }

        [Fact]
        public void TeleControlAndMcuControlExchangeCommandStrings()
        {
            Func<SIM, string, string> mcu = (sim, text) => text == "IDN?\r" ? "IDN ELVIFEN-MCU2 2.1\r" : null;
            SIM.Register("SIMTC", mcu);
            var tele = new TeleControl();
            tele.Connect("SIMTC:");
            Assert.Equal("ELVIFEN-MCU2", tele.Model);
            Assert.Equal("2.1", tele.Version);
            tele.SendCommand("LED 1");
            var port = (SIM)Adapter.Parse("SIMTC:");
            Assert.Equal("LED 1\r", port.Sent.Last());
            port.Answer("KEY 5\r");
            // Unsolicited text pushed with Answer becomes the next reading, with its carriage
            // return removed.
            Assert.Equal("KEY 5", tele.GetReading().Text);

            SIM.Register("SIMMCU", mcu);
            var control = new MCUControl();
            var received = new List<string>();
            // The loop below waits up to 100 × 20 ms = 2 s for both events, so they may arrive
            // after Answer returns. A line without a key, such as STOP, yields an empty key.
            control.CommandReceived += (command, key) => { lock (received) received.Add(command + "|" + key); };
            control.Connect("SIMMCU:");
            port = (SIM)Adapter.Parse("SIMMCU:");
            port.Answer("START A\rSTOP\r");
            for (int i = 0; i < 100 && received.Count < 2; i++) Thread.Sleep(20);
            control.SendTeleControlStr("Hello");
            control.Disconnect();
            Assert.Equal(new[] { "START|A", "STOP|" }, received);
            Assert.Equal("Hello\r", port.Sent.Last());
        }

        [Fact]
        public void RelayCardCountsBoardsAndSwitchesRelays()
        {
            SIM.Register("SIMRELAY", (sim, text) =>
            {
                // Text maps back to bytes one to one through Latin-1. A first byte of 1 is the
                // setup command; any other command is answered with a frame carrying its
                // complement, for example 6 ^ 255 = 249.
                var b = SIM.Latin1.GetBytes(text);
                // Setup: two cards answer, then the command comes back from the end of the chain.
                return b[0] == 1 ? Frame(254, 1, 0) + Frame(254, 2, 0) + Frame(1, 3, 0) : Frame(b[0] ^ 255, b[1], b[2]);
            });
            var card = new RelayCard197730();
            card.Connect("SIMRELAY:");
            Assert.Equal(2, card.NumberOfBoards);
            card.SetRelay(10, true);
            card.SetRelay(3, false);
            var port = (SIM)Adapter.Parse("SIMRELAY:");
            // Skip(1) drops the setup frame. Relay 10 is bit 10 - 8 = 2 of the second board
            // (address 2), mask 4, sent with byte 6 for on. Relay 3 is bit 3 of board 1, mask 8,
            // sent with byte 7 for off.
            Assert.Equal(new[] { Frame(6, 2, 4), Frame(7, 1, 8) }, port.Sent.Skip(1));
            // Two boards of eight give relays 0 to 15, so 16 is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => card.SetRelay(16, true));
        }

        [Fact]
        public void MarCatorReadsLengthInMillimetresOrInches()
        {
            SIM.Register("SIMGAUGE", (sim, text) => null);
            var port = (SIM)Adapter.Parse("SIMGAUGE:");
            var answers = new Queue<string>(new[] { "+12.345\r", "+0.5000\r" });
            // The handler never answers. Instead, each call of the OnDtr hook delivers the next
            // queued line, so each of the two readings below must trigger it once.
            port.OnDtr = sim => sim.Answer(answers.Dequeue());
            var gauge = new MarCator1075R();
            gauge.Connect("SIMGAUGE:");
            // +12.345 is read as millimetres and returned in metres as 0.012345. The next answer,
            // +0.5000, is read as inches: 0.5 × 25.4 = 12.7 mm, expected as 0.0127.
            Assert.Equal(0.012345, gauge.GetReading().Value, 6);
            Assert.Equal(0.0127, gauge.GetMeasurement().Value, 6);
        }
    
        [Fact]
        public void S1000MuxSelectsChannelAndReadsIt()
        {
            int group = 0, input = 0;
            // The first character works as a code: 32 to 37 select group 0 to 5, 16 to 23 select
            // input 0 to 7, and *TRG returns a reading whose value is the group number.
            SIMGPIB.Device = text =>
            {
                var b = text[0];
                if (b >= 32 && b <= 37) group = b - 32;
                else if (b >= 16 && b <= 23) input = b - 16;
                // A reading: 11 characters value, then status 0, group and input.
                return text == "*TRG" ? string.Format("+{0}.0000E+00, 000{1}{2}", group, group, input) : null;
            };
            var mux = new S1000Mux();
            mux.Connect("SIMGPIB://localhost/5");
            // Channel 19 gives group 19 / 8 = 2 and input 19 % 8 = 3, so the reading is
            // +2.0000E+00 with status 0, group 2 and input 3.
            mux.Channel = 19;
            var reading = (IS1000MuxReading)mux.GetReading();
            Assert.Equal(2, reading.Group);
            Assert.Equal(3, reading.Input);
            Assert.Equal(0, reading.Status);
            Assert.Equal(2f, reading.Value);
            // Six groups of eight inputs give channels 0 to 47.
            Assert.Throws<ArgumentOutOfRangeException>(() => mux.Channel = 48);
        }
    }
}
