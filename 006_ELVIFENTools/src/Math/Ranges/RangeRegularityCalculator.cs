/*
 * Classifies a list of integer step sizes by whether all steps are equal, or whether only the
 * first, the last, or both differ from the equal steps between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.Tools.Math.Ranges
{
    public static class RangeRegularityCalculator
    {
        public static RangeRegularity GetRegularityFromDiscreteSteps(IList<int> steps)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }
            if (steps.Count == 0)
            {
                return RangeRegularity.Invalid;
            }
            // A null list throws; an empty list or any step of zero or less gives Invalid.
            if (steps.Any(x => x <= 0))
            {
                return RangeRegularity.Invalid;
            }
            if (steps.Count == 1)
            {
                return RangeRegularity.Regular;
            }
            int firstValue = steps[0];
            int lastValue = steps.Last();
            if (steps.Count == 2)
            {
                // With two steps, the smaller one is treated as the odd one: {3, 2} gives
                // IrregularLastStep and {2, 3} gives IrregularFirstStep.
                if (firstValue == lastValue)
                {
                    return RangeRegularity.Regular;
                }
                else if (firstValue >= lastValue)
                {
                    return RangeRegularity.IrregularLastStep;
                }
                else
                {
                    return RangeRegularity.IrregularFirstStep;
                }
            }
            // At least 3 values
            int lo = 1;
            // The interior steps, from index 1 to Count − 2, must all equal steps[1] for the
            // result to be anything other than Irregular.
            int hi = steps.Count - 2;
            int n = hi - lo + 1;
            int middleValue = steps[lo];
            bool middleStepsAreEqual = true;
            for (int i = lo; i <= hi; ++i)
            {
                if (steps[i] != middleValue)
                {
                    middleStepsAreEqual = false;
                    break;
                }
            }
            bool firstStepIsEqual = firstValue == middleValue;
            bool lastStepIsEqual = lastValue == middleValue;
            // For example, {5, 2, 2, 1} gives IrregularFirstAndLastStep and {5, 2, 2, 2} gives
            // IrregularFirstStep.
            if (middleStepsAreEqual)
            {
                if (!firstStepIsEqual && !lastStepIsEqual)
                {
                    return RangeRegularity.IrregularFirstAndLastStep;
                }
                if (!firstStepIsEqual)
                {
                    return RangeRegularity.IrregularFirstStep;
                }
                if (!lastStepIsEqual)
                {
                    return RangeRegularity.IrregularLastStep;
                }
                return RangeRegularity.Regular;
            }

            // For example, {2, 2, 3, 2} ends here, because one interior step differs.
            return RangeRegularity.Irregular;
        }
    }
}
