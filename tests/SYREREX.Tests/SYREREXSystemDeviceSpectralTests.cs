/*
 * Checks that SYREREXSystem lists supported device and sensor type names, creates instances by
 * name and refuses unknown names, with the temperature sensor reading the 21.5 amplitude of the
 * FNGEN simulation.
 */
using System;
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
            // GenericDevice is a listed device but not a sensor, so building a temperature sensor
            // from it fails.
            Assert.ThrowsAny<Exception>(() => AOSystem.CreateTemperatureSensor("GenericDevice"));
            Assert.NotNull(AOSystem.CreatePwmSwitch("V1.0"));
        }
    }
}
