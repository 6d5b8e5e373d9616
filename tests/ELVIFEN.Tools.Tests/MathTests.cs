/*
 * Checks the numeric helpers: decimal-place and rounding functions, range combiners and
 * enumerators, interval arithmetic with empty operands, and two filters. The filters are fed
 * sampled sines or a constant, and only the last third of each run is read, so the start-up of the
 * filter does not count in the amplitude.
 */
using System;
using System.Linq;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Filter;
using ELVIFEN.Tools.Math.Ranges;
using Xunit;

namespace ELVIFEN.Tools.Tests
{
    public class MathTests
    {
        [Fact]
        public void RoundingAsAngleListsAndScreenRangesUseIt()
        {
            // (decimal)7.5f is 7.5, one decimal place; 345f converts with no fraction.
            Assert.Equal(1, Rounding.GetNumberOfDecimalPlaces((decimal)7.5f));
            Assert.Equal(0, Rounding.GetNumberOfDecimalPlaces((decimal)345f));
            // A value just below 30, as floating sums leave it; RoundToDoublePrecision changes it
            // in place through ref to exactly 30.
            double angle = 29.999999999999996;
            Rounding.RoundToDoublePrecision(ref angle);
            Assert.Equal(30.0, angle);
            Assert.Equal(0.29, Rounding.Floor(0.29, 2));
            // Floor goes toward minus infinity at the given decimals: -1.15 becomes -1.2, not
            // -1.1.
            Assert.Equal(-1.2, Rounding.Floor(-1.15, 1));
            Assert.Equal(1.3, Rounding.Ceiling(1.21, 1));
            Assert.Equal(7.5, Rounding.CeilingToResolution(7.2, 2.5));
            // 0.125 rounds up to 0.13, so a half goes away from zero; Math.Round(0.125, 2) with
            // its default to-even rule would give 0.12.
            Assert.Equal(0.13, Rounding.Round(0.125, 2));
            // A decimal count beyond what a double holds returns the value unchanged.
            Assert.Equal(1.0 / 3, Rounding.Round(1.0 / 3, 99));
            // 0.25 has two significant digits, so 2.5678 is cut to 2.56, not rounded to 2.57.
            Assert.Equal(2.56, Rounding.TruncateToSignificantDigits(2.5678, Rounding.GetSignificantDigitCount(0.25)));
            // 5 is the smallest value that both 2.5 and 1 divide evenly.
            Assert.Equal(5.0, Algebra.LCM(2.5, 1));
        }

        [Fact]
        public void RangesCombineSnapAndEnumerate()
        {
            // Union of 0..10 step 2 and 3..12 step 3 on a 1-grid: gcd of the steps and offsets is 1.
            var combined = new FloatRangeCombiner(BoundsCombinationRule.Union, 1f)
                .CombineToSnappedAscendingRange(new FloatRange(0, 10, 2), new FloatRange(3, 12, 3));
            Assert.Equal(new FloatRange(0, 12, 1).ToString(), combined.ToString());
            // The overlap 4..10 keeps step 2, the gcd of steps 2 and 4, and both starts lie on
            // that grid.
            var intersection = new FloatRangeCombiner(BoundsCombinationRule.Intersection, 0.5f)
                .CombineToSnappedAscendingRange(new FloatRange(0, 10, 2), new FloatRange(4, 12, 4));
            Assert.Equal(new FloatRange(4, 10, 2).ToString(), intersection.ToString());

            // The union of 0..2 and 5..7 fills the gap with the 1-grid values 3 and 4.
            var merged = new IrregularAscendingFloatRange(new[] { 0f, 1f, 2f })
                .Merge(new IrregularAscendingFloatRange(new[] { 5f, 6f, 7f }), BoundsCombinationRule.Union, 1f);
            Assert.Equal(new[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f }, merged.Values());
            Assert.Equal(new[] { 1f, 1f }, new IrregularAscendingFloatRange(new[] { 0f, 1f, 2f }).Steps());

            // With AlwaysIncludeTo true the end 1 is listed after 0.9, though it is only 0.1 past
            // it.
            var values = new DoubleRangeEnumerator(new DoubleRange(0, 1, 0.3), true, 1e-9);
            Assert.Equal(new[] { 0, 0.3, 0.6, 0.9, 1 }, values.Select(v => System.Math.Round(v, 12)));
            // 0.55 lies nearer 0.6 (index 2) than 0.3.
            Assert.Equal(2, values.IndexOfClosestValue(0.55));
            // A negative step throws as soon as the enumerator is built.
            Assert.Throws<InvalidRangeException>(() => new DoubleRangeEnumerator(new DoubleRange(0, 1, -0.3), true, 1e-9));

            Assert.True(FloatRange.CanFit(new[] { 0f, 2f, 4f, 5f }, 1e-6f));
            Assert.False(FloatRange.CanFit(new[] { 0f, 2f, 4f, 7f }, 1e-6f));
        }

        [Fact]
        public void EmptyIntervalsStayEmptyInProductsAndAddNothingToUnions()
        {
            Assert.True(DoubleInterval.Empty.Multiply(new DoubleInterval(1, 2)).IsEmpty);
            // The divisor runs from 5 down to 3, and the test expects the quotient by such an
            // interval to be empty.
            Assert.True(new DoubleInterval(1, 2).Divide(new DoubleInterval(5, 3)).IsEmpty);
            Assert.True(FloatInterval.Empty.Multiply(new FloatInterval(1, 2)).IsEmpty);

            // the intersection of disjoint intervals is empty, so the union gives the other operand
            var noneD = new DoubleInterval(0, 1).Intersection(new DoubleInterval(3, 4));
            Assert.Equal(new DoubleInterval(5, 6), noneD.Union(new DoubleInterval(5, 6)));
            var noneF = new FloatInterval(0, 1).Intersection(new FloatInterval(3, 4));
            Assert.Equal(new FloatInterval(5, 6), noneF.Union(new FloatInterval(5, 6)));
        }

        [Fact]
        public void RangesWhoseStepDividesTheLengthEndAtTo()
        {
            // 0.3 / 0.1 and 1 / 0.1f fall just below 3 and 10; without AlwaysIncludeTo To is still listed
            var doubles = new DoubleRangeEnumerator(new DoubleRange(0, 0.3, 0.1), false, 1e-9);
            Assert.Equal(new[] { 0, 0.1, 0.2, 0.3 }, doubles.Select(v => System.Math.Round(v, 12)));
            var floats = new FloatRangeEnumerator(new FloatRange(0, 1, 0.1f), false, 1e-6f);
            Assert.Equal(11, floats.Count());
            Assert.Equal(1f, floats.Last(), 5);
        }

        [Fact]
        public void ButterworthLowpassMatchesTheBilinearDesign()
        {
            // Second order at fs/4: b = (1, 2, 1) / (2 + sqrt 2), a = (1, 0, 3 - 2 sqrt 2) / ... = (1, 0, 0.1716).
            Butterworth.CalculateTransferFunctionCoefficients(1000, 250, 2, false, out double[] a, out double[] b);
            // Rounding to 6 places keeps last-bit differences out of the comparison.
            Assert.Equal(new[] { 1, 0, 0.171573 }, a.Select(v => System.Math.Round(v, 6)));
            Assert.Equal(new[] { 0.292893, 0.585786, 0.292893 }, b.Select(v => System.Math.Round(v, 6)));

            // A 10 Hz tone passes a 50 Hz lowpass, a 200 Hz tone is damped (order 4: (200/50)^-4).
            Assert.InRange(Amplitude(SineThroughLowpass(10)), 0.99, 1.01);
            // Order 4 at four times the cutoff: 4^-4 = 1/256, about 0.0039, inside 0.001..0.01.
            Assert.InRange(Amplitude(SineThroughLowpass(200)), 0.001, 0.01);
        }

        [Fact]
        public void Iec61547WeightingFollowsItsAnalogDesignAndBlocksDc()
        {
            // |H(j 2 pi 8.8 Hz)| of the filter's s-plane roots and gain is 0.4214.
            double fs = 2000;
            // Feeds 6 s of a unit sine sampled at 2000 Hz through the weighting filter and returns
            // its settled peak.
            Func<double, double> gain = f =>
            {
                var signal = Enumerable.Range(0, (int)(fs * 6)).Select(i => System.Math.Sin(2 * System.Math.PI * f * i / fs)).ToArray();
                Filter.IEC61547WeightingFilterInPlace(signal, fs);
                return Amplitude(signal);
            };
            Assert.InRange(gain(8.8), 0.41, 0.43);
            // The gains at 2 Hz and 40 Hz both stay below the gain at 8.8 Hz.
            Assert.True(gain(2) < gain(8.8) && gain(40) < gain(8.8));

            var dc = Enumerable.Repeat(1.0, (int)(fs * 6)).ToArray();
            Filter.IEC61547WeightingFilterInPlace(dc, fs);
            // A constant input decays to near zero after 6 s, so the filter passes no DC.
            Assert.InRange(dc.Last(), -0.01, 0.01);
        }

        private static double[] SineThroughLowpass(double f)
        {
            // 2 s at 1000 Hz: Amplitude skips 1333 samples and reads the last 667.
            var signal = Enumerable.Range(0, 2000).Select(i => System.Math.Sin(2 * System.Math.PI * f * i / 1000)).ToArray();
            Butterworth.TimeDomainFilteringInPlace(signal, 1000, 50, 4, false);
            return signal;
        }

        // Peak of the last third, after the filter has settled.
        private static double Amplitude(double[] signal)
        {
            // Integer division sets the start: for 2000 samples, 2000 * 2 / 3 = 1333 are skipped.
            return signal.Skip(signal.Length * 2 / 3).Max(System.Math.Abs);
        }
    }
}
