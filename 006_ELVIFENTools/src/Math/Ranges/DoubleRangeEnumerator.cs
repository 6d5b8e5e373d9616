using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace ELVIFEN.Tools.Math.Ranges
{
	/// <summary>
	/// Lists the values of a DoubleRange from From toward To; Step may be negative, and a cut-off
	/// last step is closed with To when AlwaysIncludeTo is set.
	/// </summary>
	public struct DoubleRangeEnumerator : IEnumerable<double>
	{
		private readonly DoubleRange _range;
		private readonly bool _alwaysIncludeTo;
		private readonly double _epsilon;

		public DoubleRangeEnumerator(
			DoubleRange range,
			bool alwaysIncludeTo,
			double epsilon
		) {
			_range = range;
			_alwaysIncludeTo = alwaysIncludeTo;
			_epsilon = epsilon;

			// Defensive: epsilon must be a positive value;
			// if someone erroneously calls this with epsilon = 0
			// we fall back to the default epsilon
			if (_epsilon <= 0) {
				Log.Info($"_epsilon={_epsilon} and will be corrected to {System.Math.Pow(10,-13)}");
				_epsilon = System.Math.Pow(10, -13);
			}

			// Runs after the epsilon fallback because the zero-step test depends on Epsilon.
			CheckRange();
		}

		public DoubleRange Range => _range;

		public bool AlwaysIncludeTo => _alwaysIncludeTo;

		public double Epsilon => _epsilon;

		/// <summary>
		/// True when a whole number of steps from From lands on To within Epsilon, e.g. 0..1 step
		/// 0.25 gives 4 steps and lands on 1.
		/// </summary>
		public bool StepDividesLength() {
			double stepsInWholeNumbers = StepsRounded();
			double assumedTo = Range.From + stepsInWholeNumbers * Range.Step;

			bool isTrue = FloatComparer.AreSimilar(Range.To, assumedTo, Epsilon);
			return isTrue;
		}

		public IEnumerable<double> EnumerateValues() {
			for (int i = 0, count = Count(); i < count; i++) {
				yield return At(i);
			}
		}

		/// <summary>
		/// For 0..1 step 0.3: 3 whole steps do not reach 1, so the count is 5 (0, 0.3, 0.6, 0.9, 1)
		/// with AlwaysIncludeTo and 4 without it.
		/// </summary>
		public int Count() {
			if (StepDividesLength()) {
				return StepsRounded() + 1;
			}
			if (AlwaysIncludeTo) {
				return StepsRoundedDown() + 2;
			}
			return StepsRoundedDown() + 1;
		}

		public double At(int index) {
			if (index < 0) {
				throw new IndexOutOfRangeException();
			}
			if (index > IndexOfLast()) {
				throw new IndexOutOfRangeException();
			}

			double raw = Range.From + index * Range.Step;

			// Overshoot is judged by step direction, so descending ranges are clamped to To as
			// well.
			bool hasOvershot = Range.Step > 0
				? raw > Range.To
				: raw < Range.To;

			if (hasOvershot) {
				return Range.To;
			}
			return raw;
		}

		public double First() {
			return Range.From;
		}

		public double Last() {
			return At(IndexOfLast());
		}

		public int IndexOfLast() {
			return Count() - 1;
		}

		public bool Encloses(double x) {
			return DoubleComparer.IsSmallerOrSimilar(x, Last(), Epsilon)
				&& DoubleComparer.IsGreaterOrSimilar(x, First(), Epsilon);
		}

		public bool Contains(double x) {
			return FloatComparer.AreSimilar(x, ClosestValue(x), Epsilon);
		}

		/// <summary>
		/// Returns a fractional index clamped to 0..IndexOfLast; values in a cut-off last step are
		/// mapped onto its shorter length.
		/// </summary>
		public double IndexOfValue(double x) {
			// assume all values are at the lower bound of their interval
			double distance = x - Range.From;
			double value = distance / Range.Step;
			double index = value;
			int iLast = IndexOfLast();
			index = Limits.Clamp(0, iLast, index);

			// if the last range is smaller than Step it was cut off
			// therefore, the last At(x) value must be interpolated between
			// At(last - 1) and To
			bool stepDividesLength = StepDividesLength();
			bool alwaysIncludeTo = AlwaysIncludeTo;
			bool isLastRangeCutOff = !stepDividesLength && alwaysIncludeTo;
			if (!isLastRangeCutOff) {
				return index;
			}

			// valid range here implies that the range has at least 2 items
			int allButLast = iLast - 1;
			double valueAtLastStep = At(allButLast);
			bool isInCutOffRange = Range.Step > 0
				? x > valueAtLastStep
				: x < valueAtLastStep;
			if (!isInCutOffRange) {
				return index;
			}

			// if the value is in the last range, interpolate linearly
			// not between At(last) [invalid!] and To but between 
			// At(last - 1) and At(last)
			// therefore it's over 100% filled
			double leftover = x - valueAtLastStep;
			double lastRangeLength = Last() - valueAtLastStep;
			double lastRangeFilledPercent = leftover / lastRangeLength;

			// we added another value index when this range is cut off
			index = System.Math.Floor(value) + lastRangeFilledPercent;
			index = Limits.Clamp(0, iLast, index);

			return index;
		}

		public double ValueOfIndex(int index) {
			double indexInRange = Limits.Clamp(0, Count() - 1, index);
			double value = Range.From + indexInRange * Range.Step;
			return value;
		}

		public int IndexOfClosestValue(double x) {
			// Midpoints round away from zero, so a value exactly halfway between two entries picks
			// the higher index.
			double index = System.Math.Round(IndexOfValue(x), MidpointRounding.AwayFromZero);
			return (int)index;
		}

		public double ClosestValue(double x) {
			return At(IndexOfClosestValue(x));
		}

		/// <summary>
		/// Assumes an ascending range, since From is passed as the lower limit.
		/// </summary>
		public double Clamp(double x) {
			return Limits.Clamp(Range.From, Last(), x);
		}

		private void CheckRange() {
			int distanceSign = System.Math.Sign(Range.To - Range.From);
			int stepSignAsInt = System.Math.Sign(Range.Step);

			// it's ok when distanceSign == 0; if bounds are identical
			// direction does not matter
			if (distanceSign != 0 && distanceSign != stepSignAsInt) {
				throw new InvalidRangeException(
					"The range does not converge to 'To'"
				);
			}
			if (FloatComparer.AreSimilar(Range.Step, 0, Epsilon)) {
				throw new InvalidRangeException("The step size must not be ≈ 0.");
			}
		}

		/// <summary>
		/// Keeps the fraction, so StepsRounded and StepsRoundedDown can each round the value
		/// their own way.
		/// </summary>
		private double Steps() {
			// keeping the
			// fractional part (no rounding here)
			var steps = Range.Length / System.Math.Abs(Range.Step);
			return steps;
		}

		private int StepsRounded() {
			double steps = Steps();
			int stepsInWholeNumbers = (int)System.Math.Round(steps, MidpointRounding.AwayFromZero);
			return stepsInWholeNumbers;
		}

		private int StepsRoundedDown() {
			// dropping the
			// fractional part (not rounding!)
			double steps = Steps();
			int stepsInWholeNumbers = (int)System.Math.Floor(steps);
			return stepsInWholeNumbers;
		}

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public IEnumerator<double> GetEnumerator() {
			return EnumerateValues().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
