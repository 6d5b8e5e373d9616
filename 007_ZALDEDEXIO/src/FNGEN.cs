/*
 * Pseudo adapter that, instead of doing byte I/O, yields a time-dependent float from F(). The
 * float comes from the waveform chosen by Form, with time measured in seconds since construction.
 * F looks up Form's formula in fnTable, adds Offset and uniform noise, and clamps the result to
 * Minimum. Open and Close do nothing and IsOpen is always true, while Send, Receive and
 * BytesToRead throw. Parse creates it for the name "FNGEN" via the [IsAdapterType] mark and
 * Available.
 */
using System;
using System.Collections.Generic;

namespace ZALDEDEX.IO
{
	/// <summary>
	/// Pseudo adapter - for testing and fake measurements
	/// </summary>
	[IsAdapterType]
	public class FNGEN : AdapterDirect<IFNGEN>, IFNGEN
	{
		public enum FnForm
		{
			Constant,
			Custom,
			Sawrooth,
			Sine,
			Square,
			Triangle
		}
		public float Amplitude { get; set; } = 12;
		public Func<float, float> CustomF { get; set; } = t => 0F;
		/// <summary>
		/// Defaults to Constant, the first enum value, so with default settings F returns
		/// Amplitude, 12.
		/// </summary>
		public FnForm Form { get; set; }
		/// <summary>
		/// Defaults to 0, so negative values from Sine, Triangle and the other waveforms are
		/// clipped to 0 unless Minimum is lowered.
		/// </summary>
		public float Minimum { get; set; }
		public float Noise { get; set; }
		public float Offset { get; set; }
		public float Period { get; set; } = 10;
		public float PeriodShift { get; set; }

		private readonly DateTime OpenDateTime;
		private readonly Random rand = new Random();

		/// <summary>
		/// Period is in seconds. Double modulo keeps the phase in [0, Period) even for negative t,
		/// e.g. from a negative PeriodShift, because C# % keeps the dividend's sign. Triangle with
		/// Amplitude 12 and Period 10: at t=0 the phase is 7.5, giving 4.8*|7.5-5|-12 = 0; at t=2.5
		/// the phase is 0, giving 4.8*5-12 = 12. Sawtooth starts at 0 at t=0, rises toward 12, then
		/// drops to -12. Square is +Amplitude while the sine is at or above zero.
		/// </summary>
		private readonly Dictionary<FnForm, Func<FNGEN, float, float>> fnTable = new Dictionary<FnForm, Func<FNGEN, float, float>>()
		{
			{ FnForm.Constant,  (FNGEN G, float t) => G.Amplitude },
			{ FnForm.Custom,    (FNGEN G, float t) => G.CustomF(t) },
			{ FnForm.Triangle,  (FNGEN G, float t) => 4 * G.Amplitude / G.Period * Math.Abs(((t - G.Period / 4) % G.Period + G.Period) % G.Period - G.Period / 2) - G.Amplitude },
			{ FnForm.Sine,      (FNGEN G, float t) => G.Amplitude * (float)Math.Sin(2 * Math.PI * t / G.Period) },
			{ FnForm.Square,    (FNGEN G, float t) => Math.Sin(2 * Math.PI * t / G.Period) >= 0 ? G.Amplitude : -G.Amplitude },
			{ FnForm.Sawrooth,  (FNGEN G, float t) => 2 * G.Amplitude / G.Period * (((t + G.Period / 2) % G.Period + G.Period) % G.Period) - G.Amplitude }
		};
		/// <summary>
		/// Constructor
		/// 
		/// </summary>
		/// <param name="uri">unused URI</param>
		public FNGEN(Uri uri)
			: base(uri)
		{
			// Time origin for F, taken at construction rather than at Open.
			OpenDateTime = DateTime.Now;
		}

		public static string[] Available => new[] { "FNGEN" };

		//**********************************
		// Members
		public override void Open() { }
		public override bool IsOpen { get => true; }
		public override void Close() { }
		public override int ReadTimeout { get => 0; set { } }
		public override int WriteTimeout { get => 0; set { } }
		/// <summary>
		/// Byte-level I/O throws; values are read through F.
		/// </summary>
		public override void    Send(byte[] buffer)                    => throw new NotImplementedException();
		public override int Receive(byte[] buffer, int size)           => throw new NotImplementedException();
		protected override int BytesToRead() => throw new NotImplementedException();
		public override bool DataAvailable { get => true; }
		public float F()
		{
			var t = (float)(DateTime.Now - OpenDateTime).TotalSeconds;
			// 2*rand*Noise - Noise is uniform in [-Noise, Noise), e.g. [-0.5, 0.5) for Noise 0.5.
			var t1 = fnTable[Form](this, t + PeriodShift) + Offset + 2 * (float)rand.NextDouble() * Noise - Noise;

			if (t1 < Minimum)
				t1 = Minimum;

			return t1;
		}
	}
}
