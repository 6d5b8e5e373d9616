// Stand-in for Tools.Lighting.SignalProcessing.BlinkSignal of the maker's Tools.Lighting library
// (not in the repo): a sampled light signal (Y, or X/Y/Z for a colour signal) at a fixed rate.
// T is the sample time in milliseconds (first sample at 0). OnTrigger is the level that separates on
// from off: half-way between the lowest and the highest Y.
using System;
using System.Linq;

namespace Tools.Lighting.SignalProcessing
{
    public class BlinkSignal
    {
        public BlinkSignal(double[] y, double samplingRateHz)
            : this(null, y, null, samplingRateHz)
        {
        }

        public BlinkSignal(double[] x, double[] y, double[] z, double samplingRateHz)
            : this(x, y, z, Enumerable.Range(0, y.Length).Select(i => 1000.0 * i / samplingRateHz).ToArray(), samplingRateHz)
        {
        }

        internal BlinkSignal(double[] x, double[] y, double[] z, double[] t, double samplingRateHz)
        {
            X = x;
            Y = y;
            Z = z;
            T = t;
            SamplingRateHz = samplingRateHz;
            OnTrigger = y.Length == 0 ? double.NaN : (y.Min() + y.Max()) / 2;
        }

        public double OnTrigger { get; }
        public double SamplingRateHz { get; }
        /// <summary>null for a luminance-only signal.</summary>
        public double[] X { get; }
        public double[] Y { get; }
        /// <summary>null for a luminance-only signal.</summary>
        public double[] Z { get; }
        public double[] T { get; }

        internal bool HasColor => X != null && Z != null;

        /// <summary>The signal resampled (linear interpolation) at newSamplingRateHz over the same time span.</summary>
        public BlinkSignal SamplingRateConversion(double newSamplingRateHz)
        {
            int n = (int)Math.Floor((T[T.Length - 1] - T[0]) / 1000 * newSamplingRateHz + 1e-9) + 1;
            var t = new double[n];
            for (int k = 0; k < n; k++) t[k] = T[0] + 1000.0 * k / newSamplingRateHz;
            double[] Resample(double[] v) => v == null ? null : t.Select(tk => At(v, tk)).ToArray();
            return new BlinkSignal(Resample(X), Resample(Y), Resample(Z), t, newSamplingRateHz);
        }

        double At(double[] v, double t)
        {
            double p = (t - T[0]) / 1000 * SamplingRateHz;
            int i = Math.Min((int)Math.Floor(p), v.Length - 2);
            if (i < 0) return v[0];
            double f = p - i;
            return v[i] + (v[i + 1] - v[i]) * f;
        }

        internal BlinkSignal Slice(int from, int to)
        {
            double[] Part(double[] v) => v?.Skip(from).Take(to - from + 1).ToArray();
            return new BlinkSignal(Part(X), Part(Y), Part(Z), Part(T), SamplingRateHz);
        }
    }
}
