using System;
using System.Linq;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    public class SYREREXSystemDeviceSpectralTests
    {
        readonly SYREREXSystem AOSystem = new SYREREXSystem();

        [Fact]
        public void Devices_CreatedByName_OnSimulationAdapters()
        {
            Assert.Contains("GenericDevice", AOSystem.SupportedDevices);
            Assert.Contains("TFTemperature", AOSystem.SupportedSensors);
            Assert.DoesNotContain("GenericDevice", AOSystem.SupportedSensors);

            var sensor = AOSystem.CreateTemperatureSensor("TFTemperature");
            sensor.Connect("FNGEN:?Amplitude=21.5");
            Assert.Equal(ConnectionState.Connected, sensor.ConnectState);
            Assert.Equal(21.5, sensor.GetTemperature(), 3);
            sensor.Disconnect();

            var device = AOSystem.CreateDevice("GenericDevice");
            Assert.Equal(ConnectionState.Disconnected, device.ConnectState);
            Assert.Throws<ArgumentException>(() => AOSystem.CreateDevice("NoSuchDevice"));
            Assert.ThrowsAny<Exception>(() => AOSystem.CreateTemperatureSensor("GenericDevice"));
            Assert.NotNull(AOSystem.CreatePwmSwitch("V1.0"));
        }

        /// <summary>
        /// Planck radiator at 2856 K (CIE illuminant A), 380..780 nm in 5 nm.
        /// </summary>
        static (double[] wl, double[] e) IlluminantA()
        {
            var wl = Enumerable.Range(0, 81).Select(i => 380.0 + 5 * i).ToArray();
            var e = wl.Select(l => 1 / (Math.Pow(l * 1e-9, 5) * (Math.Exp(1.4388e-2 / (l * 1e-9 * 2856)) - 1)) * 1e-14).ToArray();
            return (wl, e);
        }

        [Fact]
        public void SpectralAndFlicker_ThroughToolsLighting()
        {
            var (wl, e) = IlluminantA();
            var xyz = AOSystem.CalculateSpectralCIEXYZ(ref wl, ref e, InterpolationMethods.Linear, CalculationMethods.Use1nmValues, ColorimetricObserver.CIE1931);
            double sum = xyz.CIEX + xyz.CIEY + xyz.CIEZ;
            Assert.Equal(0.4476, xyz.CIEX / sum, 3);
            Assert.Equal(0.4074, xyz.CIEY / sum, 3);
            Assert.Equal(2856, AOSystem.CreateCIEXYZVector(xyz.CIEX, xyz.CIEY, xyz.CIEZ).CalculateCCT(2000, 10000), 0);

            var cri = AOSystem.CalculateCRI(ref wl, ref e);
            Assert.Equal(15, cri.Length);
            Assert.Equal(100, cri[0], 0);

            double rate = 1000;
            var y = Enumerable.Range(0, 1000).Select(i => (i % 100) < 30 ? 1.0 : 0.0).ToArray();
            var blink = AOSystem.CreateBlinkSignal(ref y, rate);
            Assert.InRange(blink.Analyze(100), 9, 10);
            Assert.Equal(30, blink.GetBlinkCycle(1).OnTime, 2);
        }
    }
}
