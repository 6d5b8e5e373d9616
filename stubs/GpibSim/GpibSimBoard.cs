// Stand-in for the NI-488.2 GPIB driver (ni4882.dll, Windows only) that GPIB_NI calls, together
// with the board in the PC and the cable. A plain simulation of a GPIB board "GPIB0": it is found
// by Adapter.Parse like GPIB_NI (once this assembly is loaded), and it passes the bus traffic to
// the SimInstrument registered at each primary address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALDEDEX.IO;

namespace GpibSim
{
	public sealed class GpibSimBoard : GPIB
	{
		/// <summary>The simulated instruments on the bus, by primary address.</summary>
		public static readonly Dictionary<int, SimInstrument> Instruments = new Dictionary<int, SimInstrument>();

		public static string[] Available => new[] { "GPIB0" };

		static short nextUd;
		readonly Dictionary<short, Queue<byte>> output = new Dictionary<short, Queue<byte>>();
		readonly Dictionary<short, int> timeouts = new Dictionary<short, int>();

		public GpibSimBoard(Uri boardUri) : base(boardUri) { }

		SimInstrument Listener(GpibAddr addr)
		{
			if (addr.Ud < 0) throw new ZALDEDEX.IO.IOException("GPIB ERR EDVR (not attached)");
			if (!Instruments.TryGetValue(addr.PA, out var instrument)) throw new ZALDEDEX.IO.IOException("GPIB ERR ENOL (no listener)");
			return instrument;
		}

		void Answer(GpibAddr addr, string reply)
		{
			if (reply == null) return;
			foreach (var b in Encoding.ASCII.GetBytes(reply)) output[addr.Ud].Enqueue(b);
		}

		public override void Open() => Attach(null, address);
		public override void Close() => Detach(null, address);

		protected override void Attach(IDevice<IGPIB> device, GpibAddr addr)
		{
			if (addr.Ud >= 0) throw new ZALDEDEX.IO.IOException("Device or board already connected");
			addr.Ud = nextUd++;
			output[addr.Ud] = new Queue<byte>();
			timeouts[addr.Ud] = 3000;
		}

		protected override void Detach(IDevice<IGPIB> device, GpibAddr addr)
		{
			if (addr.Ud < 0) return;
			output.Remove(addr.Ud);
			addr.Ud = -1;
		}

		public override void Send(GpibAddr addr, byte[] buffer) => Answer(addr, Listener(addr).Command(Encoding.ASCII.GetString(buffer)));

		/// <summary>Nothing to talk: the read times out, as the driver reports it (TIMO).</summary>
		public override int Receive(GpibAddr addr, byte[] buffer, int size)
		{
			Listener(addr);
			var queue = output[addr.Ud];
			if (queue.Count == 0) throw new TimeoutException("GPIB");
			int count = 0;
			while (count < size && queue.Count > 0) buffer[count++] = queue.Dequeue();
			return count;
		}

		public override void Trigger(GpibAddr addr) => Answer(addr, Listener(addr).Trigger());
		public override void Clear(GpibAddr addr) { Listener(addr); output[addr.Ud].Clear(); }
		public override void Remote(GpibAddr addr) => Listener(addr).Remote = true;
		public override void Local(GpibAddr addr) => Listener(addr).Remote = false;

		public override int BytesToRead(GpibAddr addr) => output[addr.Ud].Count;
		public override bool DataAvailable => output.Values.Any(q => q.Count > 0);
		public override int ReadTimeout { get => GetReadTimeout(address); set => SetReadTimeout(address, value); }
		public override int WriteTimeout { get => ReadTimeout; set => ReadTimeout = value; }
		public override int GetReadTimeout(GpibAddr addr) => timeouts[addr.Ud];
		public override void SetReadTimeout(GpibAddr addr, int milliseconds) => timeouts[addr.Ud] = milliseconds;
		public override int GetWriteTimeout(GpibAddr addr) => GetReadTimeout(addr);
		public override void SetWriteTimeout(GpibAddr addr, int milliseconds) => SetReadTimeout(addr, milliseconds);
	}

	/// <summary>
	/// A simulated instrument: answers to commands and to the group execute trigger (null = no
	/// answer).
	/// </summary>
	public class SimInstrument
	{
		public Func<string, string> OnCommand = command => null;
		public Func<string> OnTrigger = () => null;
		public bool Remote { get; set; }

		public virtual string Command(string text) => OnCommand(text);
		public virtual string Trigger() => OnTrigger();
	}
}
