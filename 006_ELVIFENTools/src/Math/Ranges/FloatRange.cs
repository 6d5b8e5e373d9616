/*
 * Holds a float arithmetic sequence running from From towards To in Step increments. Enumeration
 * is handed to FloatRangeEnumerator, created with alwaysIncludeTo set and an epsilon of 1e-6, so a
 * To that the steps miss is still appended as the last value. The four-argument constructor
 * derives one NaN parameter from the number of values. The three-argument constructor stores its
 * values as given, so direction and zero-step errors only appear once the range is enumerated.
 * TryFit works the other way, recognising a list of floats as such a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using MathNet.Numerics;

namespace ELVIFEN.Tools.Math.Ranges
{
	public struct FloatRange : IRange<float>
	{
		private readonly float _from;
		private readonly float _step;
		private readonly float _to;

		public FloatRange(float from, float to, float step, int numberOfValues) {
			if (numberOfValues < 1) {
				throw new ArgumentException("Number of values must be > 0");
			}

			_from = from;
			_to = to;
			_step = step;

			if (float.IsNaN(_from)) {
				if (float.IsNaN(_to) || float.IsNaN(_step)) {
					throw new ArgumentException("Only one parameter can be float.NaN");
				}
				// Worked example: to 10, step 2 and four values give from = 10 - 3 * 2 = 4.
				_from = _to - (numberOfValues - 1) * _step;
				return;
			}
			if (float.IsNaN(_to)) {
				if (float.IsNaN(_step)) {
					throw new ArgumentException("Only one parameter can be float.NaN");
				}
				_to = _from + (numberOfValues - 1) * _step;
				return;
			}
			if (float.IsNaN(_step)) {
				// With one value there is no interval to divide, so step becomes 0; otherwise from
				// 0 to 10 with five values gives step 10 / 4 = 2.5.
				_step = numberOfValues == 1
					? 0
					: (_to - _from) / (numberOfValues - 1);
			}
		}

		public FloatRange(float from, float to, float step) {
			_from = from;
			_to = to;
			_step = step;
		}

		public float From {
			get { return _from; }
		}

		public float To {
			get { return _to; }
		}

		public float Step {
			get { return _step; }
		}

		public float Length {
			get { return System.Math.Abs(To - From); }
		}

		/// <summary>
		/// Enumerates the whole range on every call, and like GetEnumerable throws
		/// InvalidRangeException when Step does not lead towards To or is about 0.
		/// </summary>
		public int Count {
			get { return GetEnumerable().Count(); }
		}

		public IEnumerable<float> GetEnumerable() {
			return new FloatRangeEnumerator(this, true, (float)System.Math.Pow(10, -6));
		}

		public FloatRange Multiply(float factor) {
			return new FloatRange(From * factor, To * factor, Step * factor);
		}

		public FloatInterval ToInterval() {
			return FloatInterval.FromUnorderedBounds(From, To);
		}

		public IntRange ToIntRange() {
			return new IntRange(From, To, Step);
		}

		/// <summary>
		/// Takes the step from the first two values and requires every later value to lie within
		/// epsilon of From + i * Step; only the last value may fall short, and it then becomes To.
		/// Example: 0, 1, 2, 2.5 has step 1 and an expected last value of 3, and 2.5 &lt;= 3, so
		/// the result is 0...2.5 Step 1, which enumerates back to the same list.
		/// </summary>
		public static bool TryFit(IList<float> sequence, float epsilon, out FloatRange result) {
			if (sequence == null) {
				throw new ArgumentNullException("sequence");
			}
			if (sequence.Count < 2) {
				result = default(FloatRange);
				return false;
			}
			if (!Monotonicity.IsStrictlyMonotonic(sequence)) {
				result = default(FloatRange);
				return false;
			}

			float from = sequence[0];
			float second = sequence[1];
			float to = sequence.Last();
			int indexOfTo = sequence.Count - 1;
			float step = second - from;
			for (int i = 1; i <= indexOfTo; i++) {
				if (!CanFitValue(sequence, i, step, epsilon)) {
					result = default(FloatRange);
					return false;
				}
			}
			result = new FloatRange(from, to, step);
			return true;
		}

		private static bool CanFitValue(IList<float> sequence, int index, float step, float epsilon) {
			float from = sequence[0];
			float inputValue = sequence[index];
			float expectedValue = from + index * step;
			bool isMatch = FloatComparer.AreSimilar(inputValue, expectedValue, epsilon);
			if (isMatch) {
				return true;
			}

			// maybe the range has fixed at least 1 differing value:
			//
			// is the value we are checking [sequence[index]],
			// supposed to be the last value in the new range?
			int indexOfTo = sequence.Count - 1;
			bool isIndexOfTo = index == indexOfTo;
			int increment = System.Math.Sign(step);

			// the last value may fall short of the expected value,
			// but must not go beyond it,
			// to be accepted as new Range.To
			if (isIndexOfTo) {
				if (increment > 0) {
					return inputValue <= expectedValue;
				}

				if (increment < 0) {
					return inputValue >= expectedValue;
				}
			}

			// it's not the last value, it's a different value in the middle
			// no range can fit
			return false;
		}

		public static bool CanFit(IList<float> sequence, float epsilon) {
			FloatRange knownResult;
			return TryFit(sequence, epsilon, out knownResult);
		}

		public override string ToString() {
			return string.Format("{0}...{1} Step {2} Count {3}", From, To, Step, Count);
		}

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
