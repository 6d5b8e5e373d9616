using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace ZALDEDEX.IO.Tests
{
    /// <summary>
    /// A serial port with a simulated instrument on the other end, found by Adapter.Parse under the
    /// names registered in Instruments (Mono's SerialPort cannot open a pseudo-terminal: setting
    /// RTS fails there with ENOTTY). Each write is one command; the instrument's answer is queued
    /// for reading, and reading an empty queue times out as SerialPort does.
    /// </summary>
    [IsAdapterType]
    public class SimulatedSerialLine : AdapterDirect<ISERIAL>, ISERIAL
    {
        public static readonly Dictionary<string, Func<byte[], byte[]>> Instruments = new Dictionary<string, Func<byte[], byte[]>>();
        public static string[] Available => Instruments.Keys.ToArray();

        readonly Queue<byte> input = new Queue<byte>();
        bool open;

        public SimulatedSerialLine(Uri uri) : base(uri) { }

        /// <summary>An instrument answering ASCII command lines (terminator removed).</summary>
        public static void Add(string name, string eol, Func<string, string> answer) =>
            Instruments[name] = cmd => Encoding.ASCII.GetBytes(answer(Encoding.ASCII.GetString(cmd).TrimEnd(eol.ToCharArray())) ?? "");

        public override void Open() => open = true;
        public override void Close() => open = false;
        public override bool IsOpen => open;
        public override bool DataAvailable => input.Count > 0;
        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }
        protected override int BytesToRead() => input.Count;

        public override void Send(byte[] buffer)
        {
            foreach (var b in Instruments[Name](buffer)) input.Enqueue(b);
        }

        public override int Receive(byte[] buffer, int size)
        {
            if (input.Count == 0) throw new TimeoutException("The operation has timed out.");
            int count = 0;
            while (count < size && input.Count > 0) buffer[count++] = input.Dequeue();
            return count;
        }

        public string ReadExisting()
        {
            var rtn = Encoding.ASCII.GetString(input.ToArray());
            input.Clear();
            return rtn;
        }

        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }
        public bool DtrEnable { get; set; }
    }
}
