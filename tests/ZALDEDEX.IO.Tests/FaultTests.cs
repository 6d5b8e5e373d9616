/*
 * Exercises the drivers and the adapter layer against simulated instruments: serial lines answered
 * by lambdas in SimulatedSerialLine, GPIB instruments registered in GpibSimBoard by bus address, a
 * replay file, a Tinkerforge endpoint, a function generator URI and a TCP line simulator. Each
 * test registers its simulator before it connects the driver, because the driver already talks to
 * the instrument during Connect. Several simulators record the commands they receive, so a test
 * can check the framing as well as the parsed values. The simulator registries are static and
 * keyed by port name or bus address, and the tests here each use their own key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GpibSim;
using Xunit;
using ZALDEDEX.IO.BelektroniG;
using ZALDEDEX.IO.ELVIFEN;
using ZALDEDEX.IO.FUG;
using ZALDEDEX.IO.Keithley;
using ZALDEDEX.IO.Tinkerforge;

namespace ZALDEDEX.IO.Tests
{
    /// <summary>Rules, branches and error paths of the drivers and the adapter layer.</summary>
    public class FaultTests
    {
        [Fact]
        public void TextReplayEndsWithNoDataAndDisconnectClosesTheAdapter()
        {
            var uri = DeviceJobTests.Replay("query.txt");
            var text = new GenericDevice();
            text.Connect(uri);
            Assert.Equal(7, text.Query<int>("VAL"));
            // ReadLine runs on its own task so that a hang at the end of the data fails the
            // five-second wait instead of blocking the whole test run.
            var read = Task.Run(() => text.ReadLine());
            Assert.True(((IAsyncResult)read).AsyncWaitHandle.WaitOne(5000), "ReadLine at the end of data does not return");
            // The task faults, and its AggregateException wraps the IOException raised once the
            // replay has no more lines.
            Assert.IsType<IOException>(read.Exception.InnerException);

            // The adapter for the same URI is checked after Disconnect to see that the file behind
            // it is closed.
            var adapter = Adapter.Parse(uri);
            text.Disconnect();
            Assert.False(adapter.IsOpen);
            text.Connect(uri);                     // reopens the file from its start
            Assert.Equal(7, text.Query<int>("VAL"));
        }

        [Fact]
        public void SerialIdentificationAndReadings()
        {
            // The lambda answers only the identification and data queries, and any other command
            // yields null.
            SimulatedSerialLine.Add("SIMPWM", "\r", cmd =>
                cmd == "PMS:IDN?" ? "PMS:IDN:ELVIFEN,PMS,1.2\r"
                : cmd == "PMS:DAT?" ? "PMS:DAT:50.0,10.0;60.0,20.0;70.0,30.0;80.0,40.0;90.0,50.0;100.0,60.0;31.5\r" : null);
            var mux = (PwmMux)Device.Parse("PwmMux");
            mux.Connect("SIMPWM:");
            Assert.Equal("1.2", mux.Version);
            var data = mux.GetData().Data;
            // The data reply holds six comma pairs and then a temperature, and the second number
            // of each pair is the duty cycle, so "50.0,10.0" gives 10.
            Assert.Equal(new[] { 10f, 20f, 30f, 40f, 50f, 60f }, data.Dutycycles);
            Assert.Equal(31.5f, data.Temperature);

            // Encodes an int as four bytes, most significant first, which is the byte order the
            // HAT replies use.
            Func<int, byte[]> int32 = v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            var hatCommands = new List<string>();
            SimulatedSerialLine.Instruments["SIMHAT"] = cmd =>
            {
                // The first two ASCII bytes of every binary command are its command code.
                var c = Encoding.ASCII.GetString(cmd, 0, 2);
                hatCommands.Add(c);
                // N2 gives serial 4711, N3 gives 1002003 for the version and T1 gives -1250 for
                // the reading; s1 is acknowledged with 1 only when the seven-byte command holds
                // 0xD0 at index 5, where the low byte of 2000 lands if the value follows the
                // two-byte code as a big-endian int32.
                return c == "N1" ? Encoding.ASCII.GetBytes("HAT1") : c == "N2" ? int32(4711) : c == "N3" ? int32(1002003)
                    : c == "T1" ? int32(-1250) : c == "s1" && cmd.Length == 7 && cmd[5] == 0xD0 ? new byte[] { 1 } : new byte[0];
            };
            var hat = (HATControl)Device.Parse("HATControl");
            hat.Connect("SIMHAT:");
            // 1002003 is split into groups of three digits, 1, 002 and 003, and printed as
            // 01.002.003.
            Assert.Equal("01.002.003", hat.Version);
            Assert.Equal("4711", hat.SerialNumber);
            // The reading -1250 is divided by 1000, giving -1.25.
            Assert.Equal(-1.25, hat.GetData().Data.Value, 6);
            hat.SetPointTemperature = 2.0f;           // 2000 = 0x07D0, acknowledged with 1
            hat.Disconnect();
            // Once disconnected, setting the set point must throw rather than drop the write.
            Assert.Throws<IOException>(() => hat.SetPointTemperature = 2.0f);
        }

        [Fact]
        public void KeithleyOverRangeIsNaNAndCommandsEndOnce()
        {
            var commands = new List<string>();
            GpibSimBoard.Instruments[16] = new SimInstrument
            {
                OnCommand = cmd =>
                {
                    commands.Add(cmd);
                    // Trimming lets the cases match the bare command, while the list still keeps
                    // each command with the terminator the driver sent.
                    switch (cmd.TrimEnd('\n'))
                    {
                        // 9.9E37 is the over-range value, which Fetch must return as NaN.
                        case "FETCh?": return "9.9E37\n";
                        case "READ?": return "1.5\n";
                        case "SENS:VOLT:DC:RANG?": return "10\n";
                        case "*STB?": return "0\n";
                        default: return null;
                    }
                }
            };
            var dmm = new KeithleyDMM6500();
            dmm.Connect("GPIB0:16");
            Assert.Equal(1.5, (double)dmm.GetDataGeneric().DataObj);
            Assert.True(double.IsNaN(dmm.Measurement.Fetch(1000)));
            // Seeing the status query with exactly one newline shows the driver polls the status
            // byte with a single terminator.
            Assert.Contains("*STB?\n", commands);
            Assert.All(commands, c => Assert.False(c.EndsWith("\n\n"), c));
            dmm.Disconnect();
        }

        [Fact]
        public void C1210ValuesAreNaNOnlyWhenOverloaded()
        {
            // OnTrigger captures flag, so changing it changes the next reading without registering
            // a new instrument.
            var flag = "0";
            GpibSimBoard.Instruments[9] = new SimInstrument
            {
                OnCommand = cmd => cmd == "VL\n" ? "C1210 V1.0\n" : null,
                OnTrigger = () => "01,0,00," + flag + ",3,0,00,00,  1.23E+01,  2.50E+01,  3.00E+00,0.3127,0.3290,\n"
            };
            var c1210 = new C1210();
            c1210.Connect("GPIB0:9");
            // Y is the second float field, 2.50E+01; the fourth field is the one the driver treats
            // as the overload flag.
            Assert.Equal(25.0f, c1210.GetData().Y, 3);     // flag 0: no overload
            flag = "1";
            Assert.True(float.IsNaN(c1210.GetData().Y));
            c1210.Disconnect();
        }

        [Fact]
        public void TinkerforgeRs232ReceivesWhatTheBrickletRead()
        {
            var rs232 = new TFRS232();
            rs232.Connect("TF://localhost:4223/rs1");
            Assert.Equal("RS232 Bricklet", rs232.Model);
            rs232.BaudRate = 9600;
            Assert.Equal(9600, rs232.BaudRate);
            rs232.Send(Encoding.ASCII.GetBytes("PING"));   // the stand-in loops TX back to RX
            var buffer = new byte[60];
            // Receive returns the count of bytes written into the buffer, which bounds the string
            // that is compared.
            var count = rs232.Receive(buffer, buffer.Length);
            Assert.Equal("PING", Encoding.ASCII.GetString(buffer, 0, count));
            // WriteBuffer sends only the first count bytes of the buffer
            typeof(TFRS232).GetMethod("WriteBuffer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(rs232, new object[] { Encoding.ASCII.GetBytes("PONG\0\0"), 4 });
            // Only PONG comes back, so the two trailing NUL bytes were never sent.
            count = rs232.Receive(buffer, buffer.Length);
            Assert.Equal("PONG", Encoding.ASCII.GetString(buffer, 0, count));
        }

        [Fact]
        public void FngenFormsStayWithinTheirAmplitudeFromTheStart()
        {
            // read within the first quarter of a 400 s period; values below Minimum (0) read as 0
            foreach (var form in new[] { "Triangle", "Sine", "Square", "Sawrooth" })
            {
                var device = new GenericDevice();
                device.Connect($"FNGEN:?Form={form}&Amplitude=2&Period=400");
                float value = float.Parse((string)device.GetDataGeneric().DataObj, System.Globalization.CultureInfo.InvariantCulture);
                // At the start of a period the square form sits at its full amplitude of 2, while
                // the other forms are still near 0.
                if (form == "Square")
                    Assert.Equal(2f, value);
                else
                    Assert.InRange(value, 0f, 0.1f);
            }
        }

        [Fact]
        public void AngleCorrectionWithoutTablesLeavesAngles()
        {
            var angles = new[] { -12.5, 0, 45.25 };
            // With a count of 1 and no tables, the angles pass through unchanged and no error is
            // reported; a count of 0 is rejected with an ArgumentException.
            Assert.True(AngleCorrection.CorrectAngles(ref angles, 1, AngularEncoder.A13pm180, out var error));
            Assert.Null(error);
            Assert.Equal(new[] { -12.5, 0, 45.25 }, angles);
            Assert.False(AngleCorrection.CorrectAngles(ref angles, 0, AngularEncoder.A13pm180, out error));
            Assert.IsType<ArgumentException>(error);
        }

        [Fact]
        public void TablesWithRowHeadersTransformToText()
        {
            var computed = new Data.Table("A", "B");
            computed.RowHeaderFunc = i => "r" + i;
            computed.Add(1, "x");                        // the computed header is not a fixed one
            computed.Add(22, "yy");
            // Each column is padded to its widest cell, so the header column is two wide from "r0"
            // and column A two wide from "22", and the dash line repeats that width per column.
            Assert.Equal("   A  B \n-- -- --\nr0 1  x \nr1 22 yy\n",
                new Data.StringTransformer().Transform(computed).Replace(Environment.NewLine, "\n"));

            var fixedHeads = new Data.Table("A", "B");
            fixedHeads.Add(1, 2);
            fixedHeads.Add(3, 4);
            // The computed headers are replaced by fixed ones here, and each column shrinks to one
            // character wide.
            fixedHeads.RowHeader = new[] { new object[] { "a", "b" } };   // one header line, one entry per row
            Assert.Equal("  A B\n- - -\na 1 2\nb 3 4\n",
                new Data.StringTransformer().Transform(fixedHeads).Replace(Environment.NewLine, "\n"));
        }

        [Fact]
        public void BisyncReplyTooShortToParseIsAnIOException()
        {
            // A frame is DLE STX, the text, DLE ETX and a checksum that XORs every text byte,
            // starting from 0x13.
            Func<string, byte[]> frame = t => new byte[] { 0x10, 0x02 }.Concat(Encoding.ASCII.GetBytes(t))
                .Concat(new byte[] { 0x10, 0x03, Encoding.ASCII.GetBytes(t).Aggregate((byte)0x13, (b, c) => (byte)(b ^ c)) }).ToArray();
            var ack = new byte[] { 0x06 };
            SimulatedSerialLine.Instruments["SIMB510F1"] = cmd =>
            {
                // Skipping the two leading bytes and the three trailing ones (DLE, ETX and
                // checksum) leaves the command letter.
                var c = Encoding.ASCII.GetString(cmd, 2, cmd.Length - 5).TrimEnd();
                // V and E get an ACK before their frames, v gets its frame alone and every other
                // command gets ACK and OK.
                return c == "V" ? ack.Concat(frame("ELVIFEN B510,4711")).ToArray()
                    : c == "v" ? frame("2.01")
                    : c == "E" ? ack.Concat(frame("OK")).Concat(frame("1,-----")).ToArray()   // F1 reply with no number
                    : ack.Concat(frame("OK")).ToArray();
            };
            var b510 = (B510)Device.Parse("B510");
            b510.Connect("SIMB510F1:");
            var e = Assert.Throws<IOException>(() => b510.GetData());
            // The message starts with the unparsable reply in brackets.
            Assert.StartsWith("Format [1,-----]", e.Message);
            b510.Disconnect();
        }

        [Fact]
        public void ConnectAsyncAgainAfterAFailedConnect()
        {
            // With no instrument at address 6, the first ConnectAsync has to fail.
            GpibSimBoard.Instruments.Remove(6);        // no instrument on the bus yet
            var u1000 = new U1000 { Connection = "GPIB0:6" };
            var failed = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();
            u1000.OnConnectError += (s, e) => failed.Set();
            u1000.OnConnectDone += (s, e) => done.Set();
            u1000.ConnectAsync();
            Assert.True(failed.Wait(5000), "the first connect does not fail");
            Thread.Sleep(100);                         // the connect task ends after its error event

            // This instrument answers triggers only, which is enough for the second connect to
            // succeed.
            GpibSimBoard.Instruments[6] = new SimInstrument { OnTrigger = () => "+1.2345E-03\n" };
            u1000.ConnectAsync();
            Assert.True(done.Wait(5000), "the second connect does not run");
            Assert.Equal(ConnectionState.Connected, u1000.ConnectionState);
            u1000.Disconnect();
        }

        [Fact]
        public async Task FugInitializeNotifiesEverySubscriber()
        {
            // The simulator yields the listener, its port and the task that serves lines until the
            // client closes.
            var (listener, port, simulator) = DeviceJobTests.TcpLineSimulator(line =>
            {
                // queries answer "<name>:<value>", other commands "E0"
                var name = line.TrimStart('>').TrimEnd('?');
                // For example, ">KE?" gets "KE:0", ">H1?" gets "H1:" and 32 zeros, a name starting
                // with D gets 1 and anything else gets 100, which becomes both maxima.
                return (!line.EndsWith("?") ? "E0"
                    : name + ":" + (name == "KE" ? "0" : name == "H1" ? new string('0', 32) : name.StartsWith("D") ? "1" : "100")) + "\n";
            });

            var fug = new PowerSupply_FUG2();
            int first = 0, second = 0;
            fug.OnPropertyChanged += (s, e) => first++;
            fug.OnPropertyChanged += (s, e) => second++;
            fug.Initialize("TCP://127.0.0.1:" + port, false, false, "");
            Assert.Equal(100f, fug.MaxVoltage);
            Assert.Equal(100f, fug.MaxCurrent);
            // Equal counts on both handlers show that each subscriber is called for every change,
            // and at least two changes are expected.
            Assert.True(first >= 2 && second == first, $"{first} {second}");
            fug.Disconnect();
            // Awaiting the simulator first lets it finish serving the closed connection before the
            // listener stops.
            await simulator;
            listener.Stop();
        }
    }
}
