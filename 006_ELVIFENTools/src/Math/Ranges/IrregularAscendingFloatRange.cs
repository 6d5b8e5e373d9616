/*
 * Models a non-empty list of floats that are read as ascending, with helpers for its bounds, step
 * sizes and approximate membership. Merge combines two ranges under a bounds rule, drops values
 * that lie within epsilon of values already kept, and for a union of disjoint ranges inserts
 * bridging values one step beyond each range's edge. The result is re-sorted into a new range.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ELVIFEN.Tools.Common.Enumerables;
using ELVIFEN.Tools.Math.Searching;

namespace ELVIFEN.Tools.Math.Ranges
{
    public class IrregularAscendingFloatRange
    {
        private readonly IList<float> _values = null;

        public IrregularAscendingFloatRange(IList<float> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (values.Count == 0)
            {
                throw new ArgumentException("List must contain at least one value");
            }
            // The caller's list is stored without copying, so later changes to it show through.
            // Its order is not checked, yet From and To read the first and last items as the
            // bounds.
            _values = values;
        }

        public ReadOnlyCollection<float> Values()
        {
            return new ReadOnlyCollection<float>(_values);
        }

        public float From
        {
            get { return _values.First(); }
        }

        public float To
        {
            get { return _values.Last(); }
        }

        public float Length
        {
            get { return To - From; }
        }

        public FloatInterval ToInterval()
        {
            return new FloatInterval(From, To);
        }

        public IEnumerable<float> Steps()
        {
            // Yields the differences between consecutive values; for {0, 1, 3}, that is 1 and 2.
            return _values.Pairwise().Select(tuple => tuple.Item2 - tuple.Item1);
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public int StepCount
        {
            get { return Count - 1; }
        }

        public float AverageStep
        {
            // A single value gives 0. For {0, 1, 3}, the average is 3/2 = 1.5.
            get { return StepCount == 0 ? 0 : Length / StepCount; }
        }

        // Contains with epsilon
        public bool ContainsSimilarValue(float x, float epsilon)
        {
            return BinarySearch.ContainsSimilar(_values, x, epsilon);
        }

        public IrregularAscendingFloatRange Merge(IrregularAscendingFloatRange other, BoundsCombinationRule boundsCombinationRule, float smallestStep)
        {
            // Just under half a step, so two neighbours one step apart are never treated as the
            // same value. A step of 1 gives about 0.4975.
            float epsilon = smallestStep * 0.49751243f;
            var combiner = new BoundsCombiner(boundsCombinationRule);
            var newBounds = combiner.CombineRanges(this, other);
            float[] additionalValues = null;
            bool disjoint = ToInterval().AreDisjoint(other.ToInterval());
            bool unionOfDisjointRanges = disjoint && boundsCombinationRule == BoundsCombinationRule.Union;
            if (unionOfDisjointRanges)
            {
                // When the ranges are disjoint, these pick the end of the lower range and the
                // start of the upper range.
                float to = System.Math.Min(To, other.To);
                float from = System.Math.Max(From, other.From);
                float firstAdditionalValue = to + smallestStep;
                float lastAdditionalValue = from - smallestStep;
                // For {0, 1, 2} and {5, 6} with step 1, the values 3 and 4 are added. For {0, 1,
                // 2} and {4, 5}, both candidates are 3, so only one is added.
                if (FloatComparer.AreSimilar(firstAdditionalValue, lastAdditionalValue, epsilon))
                {
                    additionalValues = new[] {firstAdditionalValue};
                }
                else
                {
                    additionalValues = new[] {firstAdditionalValue, lastAdditionalValue};
                }
            }

            return Merge(other, newBounds.Contains, epsilon, additionalValues);
        }

        public IrregularAscendingFloatRange Merge(IrregularAscendingFloatRange other, Func<float, bool> isInResult, float epsilon, IEnumerable<float> additionalValues = null)
        {
            // All of this range's values inside the bounds are kept. The other range contributes
            // only values that are not within epsilon of one of them.
            var in1 = _values.Where(isInResult);

            Func<float, bool> isNotContained = x => !ContainsSimilarValue(x, epsilon);
            IEnumerable<float> in2 = other._values.Where(isInResult).Where(isNotContained);

            IEnumerable<float> in3 = in1.Concat(in2);
            if (additionalValues != null)
            {
                // Extra values must lie within the bounds and not be within epsilon of a value in
                // either range.
                additionalValues = additionalValues.Where(isInResult).Where(isNotContained).Where(x => !other.ContainsSimilarValue(x, epsilon));
                in3 = in3.Concat(additionalValues);
            }

            // The deferred queries run here. If no value passes, the constructor below throws
            // ArgumentException for an empty list.
            var result = in3.ToList();

            result.Sort();

            return new IrregularAscendingFloatRange(result);
        }
    }
}
