/*
 * Shows the segment display and the device panel on real forms and checks what they render by
 * reading their private LCD labels through reflection. The SegmentDisplay tests set digits,
 * decimals, exponent and sign modes and compare the number and exponent texts. The WFCDevice test
 * lets the panel poll a simulated sensor on its timer and checks both the raised value and the
 * shown text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SYREREX.Forms;
using Xunit;
using ZALDEDEX.WinForms;

// GDI+ text layout (libgdiplus/pango) is not thread-safe, so no two tests may draw at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYREREX.Tests
{
    public class DisplayTests
    {
        /// <summary>
        /// Reads a private instance field by name through reflection; with a wrong name GetField
        /// returns null and the call throws.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// DoEvents handles the pending window messages of the new form before the test sets
        /// values; callers dispose the returned form.
        /// </summary>
        private static Form Show(Control control)
        {
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void SegmentDisplayShowsValueWithExponentSignAndColours()
        {
            var display = new SegmentDisplay();
            using (Show(display))
            {
                var lcd = Field<LCDValue>(display, "vd42");
                var number = Field<LCDLabel>(lcd, "number");
                var exponent = Field<LCDLabel>(lcd, "E");

                display.Digits = 5;
                display.FixedDecimal = 2;
                display.Value = -12.5f;
                // With two fixed decimals, -12.5 reads "- 12.50", the sign set apart from the
                // padded digits.
                Assert.Equal("- 12.50", number.Text);

                display.ShowExponent = SYREREX.Exponent.TwoDigitsWithSign;
                display.ShowSign = SYREREX.SignDrawing.Always;
                display.Value = 0.00123f;
                // 0.00123 is shown as 1.23 with exponent -3, and Always puts a plus sign in front
                // of the mantissa.
                Assert.Equal("+  1.23", number.Text);
                Assert.Equal("-3", exponent.Text);

                // Without the sign bit a negative exponent cannot be shown.
                display.ShowExponent = SYREREX.Exponent.OneDigit;
                Assert.Equal("------", number.Text);

                display.Unit = Units.degCelsius;
                Assert.Equal(Units.degCelsius, display.Unit);
                display.ColorScheme = SYREREX.ColorScheme.Green;
                Assert.Equal(DisplayColor.Green.Fore, number.ForeColor);
                Assert.Equal(DisplayColor.Green.Segment, exponent.SegmentColor);
            }
        }

        [Fact]
        public void SegmentDisplayShowsSmallValuesAndPowersOfTen()
        {
            var display = new SegmentDisplay();
            using (Show(display))
            {
                var lcd = Field<LCDValue>(display, "vd42");
                var number = Field<LCDLabel>(lcd, "number");
                var exponent = Field<LCDLabel>(lcd, "E");

                display.Digits = 5;
                display.FixedDecimal = 2;
                display.Value = 0.05f;
                Assert.Equal("   0.05", number.Text);

                display.ShowExponent = SYREREX.Exponent.TwoDigitsWithSign;
                display.Value = 1e15f;
                // 1e15 is shown as 0.01 times 10 to the 17, as the number and exponent labels
                // expect.
                Assert.Equal("   0.01", number.Text);
                Assert.Equal("17", exponent.Text);
            }
        }

        [Fact]
        public void WFCDeviceShowsPolledDeviceDataAndRaisesDataAvailable()
        {
            var sensor = new Sensor("TFHumidity");
            sensor.Connect("FNGEN:?Form=Constant&Amplitude=42");
            var control = new WFCDevice { Device = sensor, DataWidth = 0, TimerInterval = 20, Title = "Humidity" };
            var values = new List<float>();
            control.DataAvailable += reading => values.Add(reading.Value);
            using (Show(control))
            {
                control.TimerEnabled = true;
                // Messages are pumped for up to 200 × 10 ms = 2 s, with the timer firing every 20
                // ms, until the first DataAvailable reports the constant 42.
                for (int i = 0; i < 200 && values.Count == 0; i++) { Application.DoEvents(); Thread.Sleep(10); }
                control.TimerEnabled = false;
                var text = Field<LCDLabel>(Field<IOCVTextOnly>(control, "dvcCtl"), "text").Text;
                Assert.Equal(42f, values[0]);
                Assert.StartsWith("42", text);
            }
        }
    }
}
