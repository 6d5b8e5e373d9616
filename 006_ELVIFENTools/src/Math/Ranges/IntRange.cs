/*
 * Models an integer arithmetic sequence whose values are From + i * Step for i below
 * NumberOfValues, so the last value, ActualTo, may stop short of To. Every constructor funnels
 * into the first one, which rejects a zero step and handles a step pointing away from To by
 * throwing, swapping the bounds or negating the step. Float and double bounds are rounded away
 * from zero first, and interval bounds always use swapping. Descending ranges are made ascending
 * with Reverse before closest-value searches, and FitStep moves a range onto a common divisor grid
 * of other ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using log4net;

namespace ELVIFEN.Tools.Math.Ranges
{
	public struct IntRange : IEnumerable<int>, IRange<int>
	{
		private readonly int _from;
		private readonly int _step;
		private readonly int _to;

		public IntRange(int from, int to, int step, SignMismatchStrategy signMismatchStrategy = SignMismatchStrategy.ThrowException) {
			if (step == 0) {
				throw new InvalidRangeException("The step size must not be 0");
			}

			if (!HasSignMismatch(from, to, step)) {
				_from = from;
				_to = to;
				_step = step;
				return;
			}

			switch (signMismatchStrategy) {
				case SignMismatchStrategy.ThrowException:
					throw new InvalidRangeException("Sign mismatch: To is not reachable by adding positive multiples of Step to From.");
				case SignMismatchStrategy.SwapBounds:
					// A mismatch implies from and to differ, so swapping them turns their
					// direction to match the step: (10, 0, 2) becomes 0...10 Step 2, whereas
					// InvertStep would give 10...0 Step -2.
					this = new IntRange(to, from, step, SignMismatchStrategy.ThrowException);
					return;
				case SignMismatchStrategy.InvertStep:
					this = new IntRange(from, to, -step, SignMismatchStrategy.ThrowException);
					return;
				default:
					throw new ArgumentOutOfRangeException("signMismatchStrategy");
			}
		}

		public IntRange(float from, float to, float step) : this(ToInt(from), ToInt(to), ToInt(step), SignMismatchStrategy.ThrowException) {
		}

		public IntRange(double from, double to, double step) : this(ToInt(from), ToInt(to), ToInt(step), SignMismatchStrategy.ThrowException) {
		}

		public IntRange(FloatInterval interval, int step = 1): this(GetMin(interval), GetMax(interval), step, SignMismatchStrategy.SwapBounds) {
		}

		public IntRange(DoubleInterval interval, int step = 1) : this(GetMin(interval), GetMax(interval), step, SignMismatchStrategy.SwapBounds) {
		}

		private static bool HasSignMismatch(int from, int to, int step) {
			// if they are equal there is no problem
			// if from > to and step > 0, the range cannot be completed
			// versa

			if (from == to) {
				// Equal bounds never mismatch, so a single-value range accepts a step of either
				// sign.
				return false;
			}

			int sign1 = System.Math.Sign(to - from);
			int sign2 = System.Math.Sign(step);
			return sign1 != sign2;
		}

		private static int ToInt(float f) {
			return (int) System.Math.Round(f, MidpointRounding.AwayFromZero);
		}

		private static int ToInt(double d) {
			return (int) System.Math.Round(d, MidpointRounding.AwayFromZero);
		}

		private static int GetMin(FloatInterval interval) {
			if (interval.IsEmpty) {
				throw new ArgumentException("The interval must not be empty");
			}
			if (!interval.LeftBound.HasValue) {
				throw new ArgumentException("The interval must have a left bound");
			}
			return ToInt(interval.LeftBound.Value);
		}

		private static int GetMin(DoubleInterval interval) {
			if (interval.IsEmpty) {
				throw new ArgumentException("The interval must not be empty");
			}
			if (!interval.LeftBound.HasValue) {
				throw new ArgumentException("The interval must have a left bound");
			}
			return ToInt(interval.LeftBound.Value);
		}

		private static int GetMax(FloatInterval interval) {
			if (interval.IsEmpty) {
				throw new ArgumentException("The interval must not be empty");
			}
			if (!interval.RightBound.HasValue) {
				throw new ArgumentException("The interval must have a right bound");
			}
			return ToInt(interval.RightBound.Value);
		}

		private static int GetMax(DoubleInterval interval) {
			if (interval.IsEmpty) {
				throw new ArgumentException("The interval must not be empty");
			}
			if (!interval.RightBound.HasValue) {
				throw new ArgumentException("The interval must have a right bound");
			}
			return ToInt(interval.RightBound.Value);
		}

		public int From {
			get { return _from; }
		}

		public int Step {
			// A default IntRange has every field zero, which no constructor produces; reporting 1
			// keeps NumberOfValues from dividing by zero.
			get { return _step == 0 ? 1 : _step; }
		}

		public int To {
			get { return _to; }
		}

		public int Length {
			get { return System.Math.Abs(To - From); }
		}

		public class EqualityComparer : IEqualityComparer<IntRange>
		{
			public bool Equals(IntRange x, IntRange y) {
				return x.Equals(y);
			}

			public int GetHashCode(IntRange obj) {
				return obj.GetHashCode();
			}
		}

		public int Count {
			get { return AllValues().Count(); }
		}

		public int ActualTo {
			get { return At(NumberOfValues-1); }
		}

		public int Min {
			// For 10 to 0 with Step -3 the values are 10, 7, 4, 1, so Min is ActualTo 1 and Max is
			// From 10.
			get { return Step > 0 ? From : ActualTo; }
		}

		public int Max {
			get { return Step < 0 ? From : ActualTo; }
		}

		public int NumberOfValues {
			get {
				int rest = System.Math.Abs(To - From);
				int deltaPerStep = System.Math.Abs(Step);
				// Integer division drops the remainder: 0 to 10 with Step 3 gives 10 / 3 = 3, so
				// four values 0, 3, 6, 9, and ActualTo is 9.
				int divisor = rest / deltaPerStep;
				return divisor + 1;
			}
		}

		/// <summary>
		/// Starts the new range at the last actual value rather than at To, so the set of values is
		/// kept: 0...10 Step 3 reverses to 9...0 Step -3 with values 9, 6, 3, 0.
		/// </summary>
		public IntRange Reverse() {
			if (Step > 0) {
				return new IntRange(Max, Min, -Step, SignMismatchStrategy.ThrowException);
			}
			return new IntRange(Min, Max, -Step, SignMismatchStrategy.ThrowException);
		}

		/// <summary>
		/// Does no bounds check; an index outside 0..NumberOfValues - 1 extrapolates along the
		/// step.
		/// </summary>
		public int At(int index) {
			return From + index * Step;
		}

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public IEnumerable<int> AllValues() {
			for (int i = 0; i < NumberOfValues; i++) {
				int value = At(i);
				yield return value;
			}
		}

		public IEnumerable<int> GetEnumerable() {
			return AllValues();
		}

		public int FindClosestValue(int n) {
			if (NumberOfValues == 1) {
				return From;
			}
			if (Step < 0) {
				// when the step is negative
				// the logic works too
				// but some of the conditions don't work
				// it could be remedied with Abs() or similar
				// but it's more readable to instead create
				// a reversed IntRange and call the normal 
				// version of this code
				return Reverse().FindClosestValueInAscendingRange(n);
			}
			return FindClosestValueInAscendingRange(n);
		}

		/// <summary>
		/// Values below From snap to From, and values at or past the last actual value snap to that
		/// value. In between, the two neighbouring grid values are compared and a tie goes to the
		/// lower one: From 0, Step 4 and n = 6 give 4.
		/// </summary>
		private int FindClosestValueInAscendingRange(int n) {
			if (n <= From) {
				return From;
			}

			int distance = To - From;
			// int floor
			int steps = distance / Step;
			// most right At value

			int indexLast = From + steps * Step;
			if (n >= indexLast) {
				return indexLast;
			}

			int leftDistance = n - From;

			if (leftDistance % Step == 0) {
				return n;
			}

			int stepsLeft = leftDistance / Step;

			int indexLeft = From + stepsLeft * Step;
			int indexRight = indexLeft + Step;

			int valueDistanceLeft = n - indexLeft;
			int valueDistanceRight = indexRight - n;

			if (valueDistanceLeft <= valueDistanceRight) {
				return indexLeft;
			}

			return indexRight;
		}

		public bool Contains(int n) {
			return FindClosestValue(n) == n;
		}

		/// <summary>
		/// Compares with To, not ActualTo, so a value between the last enumerated value and To
		/// still counts as inside.
		/// </summary>
		public bool IsBetweenBounds(int n) {
			return n >= From && n <= To;
		}

		public IntRange WithStep(int newStep) {
			return new IntRange(From, To, newStep, SignMismatchStrategy.ThrowException);
		}

		public IntRange WithFrom(int newFrom) {
			return new IntRange(newFrom, To, Step, SignMismatchStrategy.ThrowException);
		}

		/// <summary>
		/// Adds up, for each own value, the distance to the nearest value of other; with exclusion
		/// on, only own values within other's From..To are counted. BigInteger keeps the sum from
		/// overflowing int.
		/// </summary>
		public BigInteger SumOfDistancesTo(IntRange other, bool excludeValuesOutsideOfIntersection = true) {
			var sum = new BigInteger(0);

			foreach (int value in AllValues()) {
				if (excludeValuesOutsideOfIntersection && !other.IsBetweenBounds(value)) {
					continue;
				}
				int closestValueInOther = other.FindClosestValue(value);
				int distance = System.Math.Abs(value - closestValueInOther);
				sum += distance;
			}
			return sum;
		}

		/// <summary>
		/// The new step divides every target step and every gap between this range's Min and a
		/// target's Min, so for an ascending range every target value lies on the new grid starting
		/// at From. Example: this 0...100 Step 1 with targets 10...50 Step 4 and 20...60 Step 6
		/// gives gcd(4, 6) = 2, gcd(10, 20) = 10 and a final step of 2.
		/// </summary>
		public IntRange FitStep(params IntRange[] targets) {
			IEnumerable<int> steps =
				from range in targets
				select System.Math.Abs(range.Step);

			int gcdOfSteps = Factorization.GreatestCommonDivisor(steps);

			int min = Min;

			IEnumerable<int> distancesToMin =
				from range in targets
				select System.Math.Abs(min - range.Min);

			int gcdOfMin = Factorization.GreatestCommonDivisor(distancesToMin);

			int finalStepSize = Factorization.GreatestCommonDivisor(gcdOfSteps, gcdOfMin);

			return WithStep(finalStepSize);
		}

		public FloatRange ToFloatRange() {
			return new FloatRange(From, To, Step);
		}

		/// <summary>
		/// Reads Step through its getter, so a default range compares equal to 0...0 Step 1, and
		/// GetHashCode agrees.
		/// </summary>
		public bool Equals(IntRange other) {
			return From == other.From && Step == other.Step && To == other.To;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			return obj is IntRange && Equals((IntRange) obj);
		}

		public override int GetHashCode() {
			unchecked {
				var hashCode = From;
				hashCode = (hashCode * 397) ^ Step;
				hashCode = (hashCode * 397) ^ To;
				return hashCode;
			}
		}

		public override string ToString() {
			return string.Format("{0}...{1} Step {2} Count {3}", From, To, Step, Count);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public IEnumerator<int> GetEnumerator() {
			return AllValues().GetEnumerator();
		}
	}

	/// <summary>
	/// Derives from ArgumentException, so handlers for ArgumentException also catch range errors.
	/// </summary>
	public class InvalidRangeException : ArgumentException
	{
		public InvalidRangeException(string message = null, Exception innerException = null) : base(message, innerException) {
		}
	}
}
