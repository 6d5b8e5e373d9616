// Stand-in for NI-VISA .NET (NationalInstruments.Visa.dll, Windows only, not served here): a
// message-based session with raw I/O. A plain simulation of the instrument: bytes written are
// queued and read back (loopback).
using System;
using System.Collections.Generic;

namespace NationalInstruments.Visa
{
	public class MessageBasedSession : IDisposable
	{
		public string ResourceName { get; }
		public int TimeoutMilliseconds { get; set; } = 2000;
		public RawIO RawIO { get; } = new RawIO();

		internal MessageBasedSession(string resourceName)
		{
			ResourceName = resourceName;
		}

		public void Dispose() { }
	}

	public class RawIO
	{
		readonly Queue<byte> loop = new Queue<byte>();

		public void Write(byte[] buffer)
		{
			foreach (var b in buffer)
				loop.Enqueue(b);
		}

		public void Read(byte[] buffer, long index, long count, out long actualCount, out Ivi.Visa.ReadStatus readStatus)
		{
			actualCount = 0;
			while (actualCount < count && loop.Count > 0)
				buffer[index + actualCount++] = loop.Dequeue();
			if (actualCount == 0)
				throw new TimeoutException("VISA read timeout");
			readStatus = loop.Count == 0 ? Ivi.Visa.ReadStatus.EndReceived : Ivi.Visa.ReadStatus.MaximumCountReached;
		}
	}
}
