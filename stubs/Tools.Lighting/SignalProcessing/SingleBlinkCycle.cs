// Stand-in for Tools.Lighting.SignalProcessing.SingleBlinkCycle of the maker's Tools.Lighting
// library (not in the repo): one on/off cycle found by BlinkAnalysis.Analyze.
// Units: all times in milliseconds (OnTime, Time[] and the *_ms values, on the signal's time axis).
// AverageLuminance is the mean over the on-time; Color is {x, y} of the mean X, Y, Z over the
// on-time (null for a luminance-only signal).
namespace Tools.Lighting.SignalProcessing
{
    public class SingleBlinkCycle
    {
        public double SamplingRate { get; internal set; }
        public double RampUpTime_ms => Time95Percent_ms - Time5Percent_ms;
        public double MaxLuminance { get; internal set; }
        public double[] Color { get; internal set; }
        public double AverageLuminance { get; internal set; }
        public double OnTime { get; internal set; }
        public double[] Time => Signal.T;
        public double Time5Percent_ms { get; internal set; }
        public double Time95Percent_ms { get; internal set; }
        public BlinkSignal Signal { get; internal set; }
    }
}
