// Stand-in for Tools.Lighting.SignalProcessing.BlinkAnalysis of the maker's Tools.Lighting library
// (not in the repo): finds the on/off cycles of a blinking light.
// On-phases are the runs of samples at or above the signal's OnTrigger; off-gaps shorter than half
// a period of upperBlinkFrequencyLimit_Hz (faster modulation, e.g. PWM) are bridged. On-phases
// cut by the start or end of the record are left out. Each cycle's signal slice reaches from the
// middle of the off-gap before it to the middle of the gap after it (or the record's ends). The
// rise times are interpolated crossings of 5 % and 95 % between the slice's minimum and maximum,
// the on-time the interpolated OnTrigger crossings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools.Lighting.SignalProcessing
{
    public static class BlinkAnalysis
    {
        public static SingleBlinkCycle[] Analyze(BlinkSignal signal, double upperBlinkFrequencyLimit_Hz)
        {
            var y = signal.Y;
            int n = y.Length;
            double level = signal.OnTrigger;
            double minGapSamples = signal.SamplingRateHz / (2 * upperBlinkFrequencyLimit_Hz);

            var phases = new List<int[]>();
            for (int i = 0; i < n; i++)
            {
                if (y[i] < level) continue;
                int s = i;
                while (i + 1 < n && y[i + 1] >= level) i++;
                if (phases.Count > 0 && s - phases[phases.Count - 1][1] - 1 < minGapSamples)
                    phases[phases.Count - 1][1] = i;
                else
                    phases.Add(new[] { s, i });
            }
            phases.RemoveAll(p => p[0] == 0 || p[1] == n - 1);

            var cycles = new List<SingleBlinkCycle>();
            for (int k = 0; k < phases.Count; k++)
            {
                int s = phases[k][0], e = phases[k][1];
                int from = k == 0 ? 0 : (phases[k - 1][1] + s) / 2;
                int to = k == phases.Count - 1 ? n - 1 : (e + phases[k + 1][0] + 1) / 2;
                double max = double.MinValue, min = double.MaxValue;
                for (int i = from; i <= to; i++) { max = Math.Max(max, y[i]); min = Math.Min(min, y[i]); }

                double Crossing(int a, double l) => signal.T[a] + (l - y[a]) / (y[a + 1] - y[a]) * 1000 / signal.SamplingRateHz;
                double l5 = min + 0.05 * (max - min), l95 = min + 0.95 * (max - min);
                int i5 = s;
                while (i5 > from && y[i5 - 1] >= l5) i5--;
                int i95 = i5;
                while (y[i95] < l95) i95++;

                var cycle = new SingleBlinkCycle
                {
                    SamplingRate = signal.SamplingRateHz,
                    MaxLuminance = max,
                    Time5Percent_ms = i5 > from ? Crossing(i5 - 1, l5) : signal.T[i5],
                    Time95Percent_ms = i95 > from ? Crossing(i95 - 1, l95) : signal.T[i95],
                    OnTime = Crossing(e, level) - Crossing(s - 1, level),
                    AverageLuminance = y.Skip(s).Take(e - s + 1).Average(),
                    Signal = signal.Slice(from, to),
                };
                if (signal.HasColor)
                {
                    double X = signal.X.Skip(s).Take(e - s + 1).Sum(), Y = y.Skip(s).Take(e - s + 1).Sum(), Z = signal.Z.Skip(s).Take(e - s + 1).Sum();
                    cycle.Color = new[] { X / (X + Y + Z), Y / (X + Y + Z) };
                }
                cycles.Add(cycle);
            }
            return cycles.ToArray();
        }
    }
}
