/*
 * Checks parsing, unit conversion, formatting, culture-aware number reading, null equality and
 * TryParse for Length; Value is held in meters while Unit keeps the unit that was parsed.
 */
using System.Globalization;
using ZALDEDEX.Quantities;
using Xunit;

namespace ZALDEDEX.Quantities.Tests
{
    public class QuantityTests
    {
        [Fact]
        public void ParseConvertFormat()
        {
            Length l = Length.Parse("50 Millimeter");
            // 50 mm is stored as 0.05 m.
            Assert.Equal(0.05, l.Value, 12);
            Assert.Equal(typeof(Millimeter), l.Unit);
            Assert.Equal("5 Centimeter", l.GetIn<Centimeter>().ToString("0", CultureInfo.InvariantCulture));
            // The sum keeps the unit of the left operand: 0.05 + 1 = 1.05 m in Millimeter.
            Length sum = l + Length.New<Meter>(1);
            Assert.Equal(1.05, sum.Value, 12);
            Assert.Equal(typeof(Millimeter), sum.Unit);
            // The µm symbol is accepted: 2 µm is 0.002 mm.
            Assert.Equal(0.002, Length.Parse("2 µm").GetIn<Millimeter>().Amount, 12);
        }

        [Fact]
        public void ParseStringReadsNumbersInTheGivenCulture()
        {
            // In de-DE the comma is the decimal separator, so this is 2.5 mm, or 0.0025 m.
            Quantity q = Quantity.ParseString("2,5 Millimeter", new CultureInfo("de-DE"));
            Assert.IsType<Length>(q);
            Assert.Equal(0.0025, ((Length)q).Value, 12);
        }

        [Fact]
        public void BareNumberTakesDefaultUnitAndUnknownUnitGivesNull()
        {
            Assert.Equal(typeof(Meter), Length.Parse("2").Unit);
            // An unknown unit yields null instead of throwing.
            Assert.Null(Length.Parse("2 parsec"));
        }

        [Fact]
        public void NullComparesUnequalAndFailedParsesReturnFalse()
        {
            Length l = Length.Parse("2");
            Length none = null;
            Assert.False(l == null);
            Assert.True(l != null);
            Assert.False(none == l);
            Assert.True(none == null);

            Length result;
            Assert.False(Length.TryParse("2 parsec", out result));
            Assert.Null(result);
            // A malformed number fails in the same way as an unknown unit.
            Assert.False(Length.TryParse("1.2.3 Meter", CultureInfo.InvariantCulture, out result));
            Assert.Null(result);
            Assert.True(Length.TryParse("50 Millimeter", out result));
            Assert.Equal(0.05, result.Value, 12);
        }
    }
}
