namespace ELVIFEN.Tools.Math.Ranges
{
	/// <summary>
	/// Combines the bounds of two ranges by the rule: [1..4] and [3..6] give [3..4] as
	/// Intersection and [1..6] as Union.
	/// </summary>
	public class BoundsCombiner
	{
		public BoundsCombiner(BoundsCombinationRule rule) {
			Rule = rule;
		}

		public BoundsCombinationRule Rule { get; }

		public FloatInterval CombineRanges(FloatRange range1, FloatRange range2) {
			return Combine(range1.ToInterval(), range2.ToInterval());
		}

		public FloatInterval CombineRanges(IrregularAscendingFloatRange range1, IrregularAscendingFloatRange range2) {
			return Combine(range1.ToInterval(), range2.ToInterval());
		}

		private FloatInterval Combine(FloatInterval interval1, FloatInterval interval2) {
			return Rule == BoundsCombinationRule.Union
				? interval1.Union(interval2)
				: interval1.Intersection(interval2);
		}
	}
}
