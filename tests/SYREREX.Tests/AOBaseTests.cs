/*
 * Checks the name-based property access shared by Range, ThorLabsFW and SegmentDisplay: listing,
 * setting and reading properties by name. It also checks that errors come out as COMException
 * carrying the error code, with LastError set.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace SYREREX.Tests
{
    public class AOBaseTests
    {
        [Fact]
        public void PropertiesAreReadAndWrittenByNameOnTheWrappedObject()
        {
            var range = new Range();
            Assert.Contains("Min", range.Properties);
            range.SetProperty("Max", 2.5);
            // A double 2.5 set here reads back as the float 2.5f, so the value takes the
            // property's own type.
            Assert.Equal(2.5f, range.GetProperty("Max"));

            var wheel = new ThorLabsFW();
            Assert.Contains("BaudRate", wheel.Properties);
            wheel.SetProperty("BaudRate", 9600);
            Assert.Equal(9600, wheel.BaudRate);

            var display = new SegmentDisplay();
            Assert.Equal(new[] { "Value", "ColorScheme", "Digits", "FixedDecimal", "Unit", "ShowExponent", "ShowSign" }, display.Properties);
            display.SetProperty("ColorScheme", 2);
            // The int 2 comes back as the enum value ColorScheme.Amber.
            Assert.Equal(ColorScheme.Amber, display.GetProperty("ColorScheme"));
        }

        [Fact]
        public void ThrowExceptionSetsLastErrorAndThrows()
        {
            var range = new Range();
            Assert.Equal(ErrCode.NoError, range.LastError);
            var e = Assert.Throws<COMException>(() => range.ThrowException("device timed out", ErrCode.DeviceTimeout));
            Assert.Equal("device timed out", e.Message);
            Assert.Equal((int)ErrCode.DeviceTimeout, e.ErrorCode);
            Assert.Equal(ErrCode.DeviceTimeout, range.LastError);

            Assert.Throws<COMException>(() => range.GetProperty("Nothing"));
            // An unknown property name sets LastError to Arg before throwing, on reads as on
            // writes.
            Assert.Equal(ErrCode.Arg, range.LastError);
            var display = new SegmentDisplay();
            Assert.Throws<COMException>(() => display.SetProperty("Width", 10));
            Assert.Equal(ErrCode.Arg, display.LastError);
        }
    }
}
