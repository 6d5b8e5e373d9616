using System.Linq;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    /// <summary>Flicker analysis through SYREREX's BlinkSignal over the Tools.Lighting stand-in.</summary>
    public class FlickerTests
    {
        readonly SYREREXSystem AOSystem = new SYREREXSystem();

        [Fact]
        public void SquareWave_CyclesOnTimeAverage()
        {
            // 1.5 Hz, 200 ms on at 100, 10 kHz, 3 s; the last on-phase is cut by the record's end
            var y = Enumerable.Range(0, 30000).Select(i => i % 6667 >= 2000 && i % 6667 < 4000 ? 100.0 : 0.0).ToArray();
            var signal = AOSystem.CreateBlinkSignal(ref y, 10000);
            Assert.Equal(50, signal.OnTrigger);
            Assert.Equal(4, signal.Analyze(20));
            var c = signal.GetBlinkCycle(1);
            Assert.Equal(200, c.OnTime, 1);
            Assert.Equal(100, c.AverageLuminance);
            Assert.Equal(100, c.MaxLuminance);
            Assert.InRange(c.RampUpTime_ms, 0, 0.1);
            Assert.Null(c.Color);
        }

        [Fact]
        public void RampedColourPulse_RiseTimes_Color_Resampled()
        {
            // 1 kHz: off to 100 ms, linear ramp to 200 at 200 ms, held to 500 ms, off; x = 0.25, y = 0.5
            var y = Enumerable.Range(0, 1000).Select(i => i < 100 ? 0 : i < 200 ? 2.0 * (i - 100) : i < 500 ? 200 : 0).ToArray();
            var x = y.Select(v => v / 2).ToArray();
            var z = y.Select(v => v / 2).ToArray();
            var signal = AOSystem.CreateBlinkSignalColor(ref x, ref y, ref z, 1000);
            Assert.Equal(1, signal.Analyze(50));
            var c = signal.GetBlinkCycle(0);
            Assert.Equal(105, c.Time5Percent_ms, 6);
            Assert.Equal(195, c.Time95Percent_ms, 6);
            Assert.Equal(90, c.RampUpTime_ms, 6);
            Assert.Equal(349.5, c.OnTime, 6);
            Assert.Equal(new[] { 0.25, 0.5 }, c.Color.Select(v => System.Math.Round(v, 9)));
            Assert.Equal(c.T.Length, c.Y.Length);

            var slow = signal.SamplingRateConversion(250);
            Assert.Equal(250, slow.Y.Length);
            Assert.Equal(1, slow.Analyze(50));
            Assert.Equal(90, slow.GetBlinkCycle(0).RampUpTime_ms, 6);
        }

        [Fact]
        public void PwmInsideBlink_BridgedBelowUpperFrequencyLimit()
        {
            // 200 Hz PWM (60 % duty) switched by a 2 Hz blink, 20 kHz, 2 s
            var y = Enumerable.Range(0, 40000).Select(i => i > 1000 && i % 10000 < 5000 && i % 100 < 60 ? 50.0 : 0).ToArray();
            var signal = AOSystem.CreateBlinkSignal(ref y, 20000);
            Assert.Equal(4, signal.Analyze(20));
            Assert.Equal(0.6 * 50, signal.GetBlinkCycle(1).AverageLuminance, 0);
            Assert.Equal(190, signal.Analyze(1000)); // every PWM pulse is a cycle
        }
    }
}
