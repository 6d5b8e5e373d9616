// Stands in for a serial port / a GPIB bus with a device behind it (tests only): the adapter named
// by the URI scheme (e.g. "SIMPWM:") passes what a driver sends to the device function registered
// under that name and queues its answer for the driver to read; on GPIB a trigger sends "*TRG".
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using ZALDEDEX.IO;

namespace SYREREX.Tests
{
    /// <summary>
    /// Serial adapter that hands each sent buffer to the device function registered under its Name
    /// and queues the answer as bytes, to be read back through Receive.
    /// </summary>
    [IsAdapterType]
    public class SIM : AdapterDirect<ISERIAL>, ISERIAL
    {
        /// <summary>
        /// Code page 28591 is ISO-8859-1, which maps each byte 0..255 to one char and back, so
        /// buffers round-trip through text.
        /// </summary>
        internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        /// <summary>
        /// Static and shared by every SIM, so each access takes its lock.
        /// </summary>
        private static readonly Dictionary<string, Func<SIM, string, string>> devices = new Dictionary<string, Func<SIM, string, string>>();
        /// <summary>
        /// Answer bytes waiting to be read; Answer, Receive and BytesToRead all lock it.
        /// </summary>
        private readonly Queue<byte> input = new Queue<byte>();
        private bool open, dtr;

        /// <summary>
        /// Registers a device: it gets each sent buffer (Latin-1 text) and returns the answer or null.
        /// </summary>
        internal static void Register(string name, Func<SIM, string, string> device)
        {
            lock (devices) devices[name] = device;
        }

        public static string[] Available { get { lock (devices) return devices.Keys.ToArray(); } }

        public SIM(Uri uri) : base(uri) { }

        /// <summary>
        /// Each sent buffer as text, in order, for tests to inspect.
        /// </summary>
        internal readonly List<string> Sent = new List<string>();
        /// <summary>
        /// Called when DtrEnable is set to true, so a device can react to the line.
        /// </summary>
        internal Action<SIM> OnDtr;

        internal void Answer(string text)
        {
            lock (input) foreach (var b in Latin1.GetBytes(text)) input.Enqueue(b);
        }

        public override void Open() => open = true;
        public override bool IsOpen => open;
        public override void Close() => open = false;
        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        public override void Send(byte[] buffer)
        {
            var text = Latin1.GetString(buffer);
            Func<SIM, string, string> device;
            // A Name with no registered device throws KeyNotFoundException here, before the buffer
            // is recorded.
            lock (devices) device = devices[Name];
            lock (Sent) Sent.Add(text);
            // The device runs outside both locks; a null answer queues nothing.
            var answer = device(this, text);
            if (answer != null) Answer(answer);
        }

        public override int Receive(byte[] buffer, int size)
        {
            int n = 0;
            // Copies at most size bytes and returns fewer, down to 0, when the queue runs out,
            // without waiting for more.
            lock (input) while (n < size && input.Count > 0) buffer[n++] = input.Dequeue();
            return n;
        }

        protected override int BytesToRead() { lock (input) return input.Count; }
        public override bool DataAvailable => BytesToRead() > 0;

        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }
        public bool DtrEnable
        {
            get => dtr;
            // Only setting true calls OnDtr; setting false calls nothing.
            set { dtr = value; if (value) OnDtr?.Invoke(this); }
        }

        public string ReadExisting()
        {
            // Sizes the buffer to the queued count, then decodes only the bytes that Receive
            // copied.
            var buffer = new byte[BytesToRead()];
            return Latin1.GetString(buffer, 0, Receive(buffer, buffer.Length));
        }
    }

    /// <summary>
    /// GPIB counterpart with one static device function for every address; the address arguments
    /// are ignored and its queue takes no lock.
    /// </summary>
    [IsAdapterType]
    public class SIMGPIB : GPIB
    {
        internal static Func<string, string> Device;
        private readonly Queue<byte> input = new Queue<byte>();

        public SIMGPIB(Uri uri) : base(uri) { }

        public static string[] Available => new[] { "SIMGPIB" };

        private void Write(string text)
        {
            // Device has to be assigned before the first send or trigger.
            var answer = Device(text);
            if (answer != null) foreach (var b in SIM.Latin1.GetBytes(answer)) input.Enqueue(b);
        }

        public override void Open() => address.Ud = 0;
        public override void Close() => address.Ud = -1;
        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }
        public override bool DataAvailable => input.Count > 0;
        public override void Send(GpibAddr address, byte[] buffer) => Write(SIM.Latin1.GetString(buffer));
        public override int Receive(GpibAddr address, byte[] buffer, int size)
        {
            int n = 0;
            while (n < size && input.Count > 0) buffer[n++] = input.Dequeue();
            return n;
        }
        public override int BytesToRead(GpibAddr address) => input.Count;
        public override int GetReadTimeout(GpibAddr address) => ReadTimeout;
        public override void SetReadTimeout(GpibAddr address, int milliseconds) => ReadTimeout = milliseconds;
        public override int GetWriteTimeout(GpibAddr address) => WriteTimeout;
        public override void SetWriteTimeout(GpibAddr address, int milliseconds) => WriteTimeout = milliseconds;
        /// <summary>
        /// A trigger reaches the device as the text *TRG, in the same way as a sent command.
        /// </summary>
        public override void Trigger(GpibAddr address) => Write("*TRG");
        public override void Clear(GpibAddr address) { }
        public override void Remote(GpibAddr address) { }
        public override void Local(GpibAddr address) { }
    }
}
