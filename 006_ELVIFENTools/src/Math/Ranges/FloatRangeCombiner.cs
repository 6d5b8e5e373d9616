using System;

namespace ELVIFEN.Tools.Math.Ranges
{
	/// <summary>
	/// Merges two scan ranges onto one grid in whole multiples of MinStep.
	/// </summary>
	public class FloatRangeCombiner
	{
		public FloatRangeCombiner(BoundsCombinationRule boundsRule, float minStep) {
			BoundsRule = boundsRule;
			MinStep = minStep;
		}

		public BoundsCombinationRule BoundsRule { get; set; }
		public float MinStep { get; set; }

		/// <summary>
		/// Combines both scan ranges into a new range,
		/// whose bounds follow the bounds rule and whose step
		/// fits the steps of both ranges; assuming the range is ascending
		/// </summary>
		public FloatRange CombineToSnappedAscendingRange(FloatRange range1, FloatRange range2) {
			var combiner = new BoundsCombiner(BoundsRule);
			FloatInterval combinedBounds = combiner.CombineRanges(range1, range2);

			return CombineSteps(range1, range2, combinedBounds);
		}

		private FloatRange CombineSteps(FloatRange range1, FloatRange range2, FloatInterval combinedBounds) {
			// A zero or negative MinStep would make the scale factor infinite or flip the
			// direction.
			if (MinStep <= 0) {
				throw new InvalidOperationException("MinStep must be > 0.");
			}

			// step sizes are often less than one (e.g. 10 µm = 0.01 mm)
			// so we multiply all numbers that should be whole
			// the inverse minstep will be used to convert into
			// millimeters later
			float invMinStep = 1.0f / MinStep;
			IntRange wholeNumberscan1 = range1.Multiply(invMinStep).ToIntRange();
			IntRange wholeNumberscan2 = range2.Multiply(invMinStep).ToIntRange();
			// Bounds are rounded to integers in the scaled space, so only multiples of MinStep
			// survive the trip back.
			IntRange wholeNumbersCombinedrange = combinedBounds.Multiply(invMinStep).ToIntRange(1);

			IntRange combined = wholeNumbersCombinedrange.FitStep(
					wholeNumberscan1,
					wholeNumberscan2
				);

			// switches from integers back to float -> mm
			FloatRange result = combined.ToFloatRange().Multiply(MinStep);

			return result;
		}
	}
}
