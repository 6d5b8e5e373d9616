using System;
using System.Collections;
using System.Collections.Generic;

namespace ELVIFEN.Tools.Math.Ranges
{
	/// <summary>
	/// Float counterpart of DoubleRangeEnumerator; the epsilon is used as given, with no positive
	/// fallback.
	/// </summary>
	public struct FloatRangeEnumerator : IEnumerable<float>
	{
		private readonly FloatRange _range;
		private readonly bool _alwaysIncludeTo;
		private readonly float _epsilon;

		public FloatRangeEnumerator(
			FloatRange range,
			bool alwaysIncludeTo,
			float epsilon
		) {
			_range = range;
			_alwaysIncludeTo = alwaysIncludeTo;
			_epsilon = epsilon;

			CheckRange();
		}

		public FloatRange Range => _range;

		public bool AlwaysIncludeTo => _alwaysIncludeTo;

		public float Epsilon => _epsilon;

		/// <summary>
		/// Whole steps from From must land on To within Epsilon, e.g. 0..1 step 0.25 lands after 4
		/// steps.
		/// </summary>
		public bool StepDividesLength() {
			double stepsInWholeNumbers = StepsRounded();
			double assumedTo = Range.From + stepsInWholeNumbers * Range.Step;

			bool isTrue = FloatComparer.AreSimilar(
				Range.To,
				assumedTo,
				Epsilon
			);
			return isTrue;
		}

		public IEnumerable<float> EnumerateValues() {
			for (int i = 0, count = Count(); i < count; i++) {
				yield return At(i);
			}
		}

		/// <summary>
		/// For 0..1 step 0.3: 5 values with AlwaysIncludeTo (the last is 1), otherwise 4.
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

		public float At(int index) {
			if (index < 0) {
				throw new IndexOutOfRangeException();
			}
			if (index > IndexOfLast()) {
				throw new IndexOutOfRangeException();
			}

			float raw = Range.From + index * Range.Step;

			// Values past To in the step direction are clamped to To.
			bool hasOvershot = Range.Step > 0
				? raw > Range.To
				: raw < Range.To;

			if (hasOvershot) {
				return Range.To;
			}
			return raw;
		}

		public float First() {
			return Range.From;
		}

		public float Last() {
			return At(IndexOfLast());
		}

		public int IndexOfLast() {
			return Count() - 1;
		}

		public bool Encloses(float x) {
			return FloatComparer.IsSmallerOrSimilar(x, Last(), Epsilon)
				&& FloatComparer.IsGreaterOrSimilar(x, First(), Epsilon);
		}

		public bool Contains(float x) {
			return FloatComparer.AreSimilar(x, ClosestValue(x), Epsilon);
		}

		/// <summary>
		/// Returns a fractional index clamped to 0..IndexOfLast; inside a cut-off last step the
		/// fraction is measured against that shorter step.
		/// </summary>
		public float IndexOfValue(float x) {
			// assume all values are at the lower bound of their interval
			float distance = x - Range.From;
			float value = distance / Range.Step;
			float index = value;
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
			float valueAtLastStep = At(allButLast);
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
			float leftover = x - valueAtLastStep;
			float lastRangeLength = Last() - valueAtLastStep;
			float lastRangeFilledPercent = leftover / lastRangeLength;

			// we added another value index when this range is cut off
			index = (float)System.Math.Floor(value) + lastRangeFilledPercent;
			index = Limits.Clamp(0, iLast, index);

			return index;
		}

		public float ValueOfIndex(int index) {
			float indexInRange = Limits.Clamp(0, Count() - 1, index);
			float value = Range.From + indexInRange * Range.Step;
			return value;
		}

		public int IndexOfClosestValue(float x) {
			// Midpoints round away from zero, so a value halfway between two entries picks the
			// higher index.
			double index = System.Math.Round(IndexOfValue(x), MidpointRounding.AwayFromZero);
			return (int)index;
		}

		public float ClosestValue(float x) {
			return At(IndexOfClosestValue(x));
		}

		/// <summary>
		/// Assumes ascending order, since From is the lower limit.
		/// </summary>
		public float Clamp(float x) {
			return Limits.Clamp(Range.From, Last(), x);
		}

		private void CheckRange() {
			int distanceSign = System.Math.Sign(Range.To - Range.From);
			int stepSignAsInt = System.Math.Sign(Range.Step);

			// it's ok when distanceSign == 0; if bounds are identical
			// direction does not matter
			if (distanceSign != 0 && distanceSign != stepSignAsInt) {
				throw new InvalidRangeException("The range does not converge to 'To'");
			}
			if (FloatComparer.AreSimilar(Range.Step, 0, Epsilon)) {
				throw new InvalidRangeException("The step size must not be ≈ 0.");
			}
		}

		/// <summary>
		/// The division is done in double and the fraction is kept; callers round or floor it.
		/// </summary>
		private float Steps() {
			// keeping the
			// fractional part (callers round or floor)
			var steps = (float)(Range.Length / System.Math.Abs((double)Range.Step));
			return steps;
		}

		private int StepsRounded() {
			double steps = Steps();
			var stepsInWholeNumbers = (int)System.Math.Round(steps, MidpointRounding.AwayFromZero);
			return stepsInWholeNumbers;
		}

		private int StepsRoundedDown() {
			// dropping the
			// fractional part (not rounding!)
			double steps = Steps();
			var stepsInWholeNumbers = (int)System.Math.Floor(steps);
			return stepsInWholeNumbers;
		}

		public IEnumerator<float> GetEnumerator() {
			return EnumerateValues().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
