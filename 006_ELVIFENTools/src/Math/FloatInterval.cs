using System;
using System.Globalization;
using System.Linq;
using ELVIFEN.Tools.Math.Ranges;

namespace ELVIFEN.Tools.Math
{
    /// <summary>
    /// Represents a float interval closed on both sides.
    /// Supports unbounded intervals via null values in the bounds.
    /// </summary>
    public struct FloatInterval
    {
        /// <summary>
        /// A null bound means that side is unbounded. default(FloatInterval) has both bounds null
        /// and therefore equals All, not Empty.
        /// </summary>
        private readonly float? _leftBound;
        private readonly float? _rightBound;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloatInterval"/> struct.
        /// </summary>
        /// <param name="leftBound">The left bound of the interval or null for unbounded.</param>
        /// <param name="rightBound">The right bound of the interval or null for unbounded.</param>
        public FloatInterval(float? leftBound, float? rightBound)
        {
            // The bounds are not checked for order. A left bound greater than the right one stores
            // an empty interval, which is how Empty is built from float.MaxValue and
            // float.MinValue.
            _leftBound = leftBound;
            _rightBound = rightBound;
        }

        /// <summary>
        /// Empty interval.
        /// </summary>
        public static readonly FloatInterval Empty = new FloatInterval(float.MaxValue, float.MinValue);

        /// <summary>
        /// Unlimited interval.
        /// </summary>
        public static readonly FloatInterval All = new FloatInterval(null, null);

        /// <summary>
        /// Creates a degenerate interval equal to that given float, i.e. [<paramref name="value"/>; <paramref name="value"/>].
        /// </summary>
        /// <param name="value">The float value to deal with.</param>
        public static FloatInterval FromValue(float value)
        {
            return new FloatInterval(value, value);
        }

        /// <summary>
        /// Creates an interval bounded only on the left side to the given value, i.e. [<paramref name="value"/>; +∞].
        /// </summary>
        /// <param name="value">The float value to deal with.</param>
        public static FloatInterval FromLeftBound(float value)
        {
            return new FloatInterval(value, null);
        }

        /// <summary>
        /// Creates an interval bounded only on the right side to the given value, i.e. [-∞; <paramref name="value"/>].
        /// </summary>
        /// <param name="value">The float value to deal with.</param>
        public static FloatInterval FromRightBound(float value)
        {
            return new FloatInterval(null, value);
        }

        /// <summary>
        /// Creates an interval with the specified bounds.
        /// </summary>
        /// <param name="leftBound">The left bound.</param>
        /// <param name="rightBound">The right bound.</param>
        /// <param name="allowEmptyInterval">if set to <c>true</c> an empty interval where left bound is larger than right (only possible with both bounds specified) is allowed, otherwise the function throws exception.</param>
        /// <returns>FloatInterval.</returns>
        /// <exception cref="System.ArgumentException">Left bound cannot be larger than right bound when the empty interval is not allowed.</exception>
        public static FloatInterval FromBounds(float leftBound, float rightBound, bool allowEmptyInterval = true)
        {
            // With the default allowEmptyInterval of true, reversed bounds such as (5f, 3f) are
            // accepted and give an empty interval.
            if (!allowEmptyInterval && leftBound > rightBound)
            {
                throw new ArgumentException("Left bound cannot be larger than right bound when the empty interval is not allowed.");
            }

            return new FloatInterval(leftBound, rightBound);
        }

        /// <summary>
        /// Creates an interval with unordered bounds set as such that smaller bound becomes the left one and larger bound becomes the right one.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <returns>FloatInterval.</returns>
        public static FloatInterval FromUnorderedBounds(params float[] bounds)
        {
            // Min and Max throw on an empty or null array, so at least one value is required. A
            // single value gives a degenerate interval. Because Min never exceeds Max, the result
            // is never empty.
            float leftBound = bounds.Min();
            float rightBound = bounds.Max();
            return FromBounds(leftBound, rightBound);
        }

        /// <summary>
        /// Gets the left bound of the interval or NULL in case it's unbounded.
        /// </summary>
        /// <value>The left bound.</value>
        public float? LeftBound
        {
            get { return _leftBound; }
        }

        /// <summary>
        /// Gets the right bound of the interval or NULL in case it's unbounded.
        /// </summary>
        /// <value>The right bound.</value>
        public float? RightBound
        {
            get { return _rightBound; }
        }

        /// <summary>
        /// Returns true whenever left interval is bounded, i.e. <see cref="LeftBound"/> is not NULL, otherwise returns false.
        /// </summary>
        public bool IsLeftBounded
        {
            get { return _leftBound != null; }
        }

        /// <summary>
        /// Returns true whenever right interval is bounded, i.e. <see cref="RightBound"/> is not NULL, otherwise returns false.
        /// </summary>
        public bool IsRightBounded
        {
            get { return _rightBound != null; }
        }

        /// <summary>
        /// Returns true whenever both interval ends are bounded, i.e. <see cref="LeftBound"/> and <see cref="RightBound"/> is not NULL, otherwise returns false.
        /// </summary>
        public bool IsBounded
        {
            get { return _leftBound != null && _rightBound != null; }
        }

        /// <summary>
        /// Returns true whenever one or both of the interval ends are unbounded, i.e. <see cref="LeftBound"/> or <see cref="RightBound"/> is NULL, otherwise returns false.
        /// </summary>
        public bool IsUnbounded
        {
            get { return _leftBound == null || _rightBound == null; }
        }

        /// <summary>
        /// Returns true whenever the interval is left bounded or right bounded, but not both, i.e. [a; +∞) or (-∞; b].
        /// </summary>
        public bool IsHalfBounded
        {
            get
            {
                // True when exactly one of the two bounds is null.
                return (_leftBound != null && _rightBound == null)
                       || (_leftBound == null && _rightBound != null);
            }
        }

        /// <summary>
        /// Returns true whenever the interval is an empty interval, i.e. [a; b] where a &gt; b. By definition this case
        /// returns false whenever either 
        /// one or both bounds are unspecified.
        /// </summary>
        public bool IsEmpty
        {
            // Emptiness needs both bounds, so a half-bounded interval or All is never empty. Any
            // reversed pair counts as empty, not only the Empty constant.
            get { return (_leftBound.HasValue && _rightBound.HasValue && _leftBound.Value > _rightBound.Value); }
        }

        /// <summary>
        /// Returns true whenever the interval is "all" interval, i.e. [-∞; +∞].
        /// </summary>
        public bool IsAll
        {
            get { return _leftBound == null && _rightBound == null; }
        }

        /// <summary>
        /// Returns true whenever the interval is degenerate, i.e. [a; a].
        /// </summary>
        public bool IsDegenerate
        {
            get
            {
                // Both nullables are known to hold values here, so the lifted == compares the two
                // numbers.
                return (_leftBound.HasValue && _rightBound.HasValue && _leftBound == _rightBound);
            }
        }

        /// <summary>
        /// Returns bound of the interval if it's degenerate (<see cref="IsDegenerate"/> is true, i.e. [a; a]), otherwise returns NULL.
        /// </summary>
        public float? Value
        {
            // Reads the left bound, which equals the right one whenever IsDegenerate holds.
            get { return IsDegenerate ? _leftBound.Value : null as float?; }
        }

        /// <summary>
        /// Gets a value indicating whether this interval is proper, i.e. neither empty, nor degenerate.
        /// </summary>
        /// <value>
        /// <c>true</c> if this interval is proper; otherwise, <c>false</c>.
        /// </value>
        public bool IsProper
        {
            get
            {
                return !IsEmpty && !IsDegenerate;
            }
        }

        /// <summary>
        /// Returns length of the interval. The length of unbounded interval is considered to be infinite, the length
        /// of empty and degenerate intervals is 0.
        /// </summary>
        public float Length
        {
            get
            {
                // Empty and degenerate cases are handled first so a reversed pair does not yield a
                // negative length. For [2; 5] the result is 3.
                if (IsEmpty || IsDegenerate)
                {
                    return 0;
                }
                
                // A single null bound makes the length infinite, even when the other side is
                // bounded.
                if (IsUnbounded)
                {
                    return float.PositiveInfinity;
                }

                return _rightBound.Value - _leftBound.Value;
            }
        }

        /// <summary>
        /// Determines whether this interval contains the given value.
        /// </summary>
        public bool Contains(float value)
        {
            // A null bound never excludes a value. For an empty interval such as [5; 3] every
            // value is below 5 or above 3, so nothing is contained.
            bool beyondLeftBound = (_leftBound != null && value < _leftBound.Value);
            bool beyondRightBound = (_rightBound != null && value > _rightBound.Value);

            return !(beyondLeftBound || beyondRightBound);
        }

        /// <summary>
        /// Determines whether this interval completely contains other interval.
        /// </summary>
        public bool IsSupersetOf(FloatInterval other)
        {
            // The empty set is a subset of every interval, including another empty one.
            if (other.IsEmpty)
            {
                return true;
            }

            // An unbounded side of other can only be covered by an unbounded side here. A bounded
            // side is covered when its end point lies in this interval. For [-∞; 5] and [0; 3],
            // both 0 and 3 are contained, so the result is true.
            bool leftBoundsValid = other.LeftBound == null ? LeftBound == null : Contains(other.LeftBound.Value);
            bool rightBoundsValid = other.RightBound == null ? RightBound == null : Contains(other.RightBound.Value);

            return leftBoundsValid && rightBoundsValid;
        }

        /// <summary>
        /// Determines whether this interval and other interval do not contain any common values.
        /// </summary>
        /// <param name="other">The interval to test.</param>
        /// <returns>True whenever this and other interval are disjoint, false otherwise.</returns>
        public bool AreDisjoint(FloatInterval other)
        {
            // Bounds are closed, so [0; 1] and [1; 2] meet in [1; 1] and are not disjoint. An
            // intersection can only be empty when both of its bounds are set, as with [-∞; 3] and
            // [5; +∞] giving [5; 3].
            return Intersection(other).IsEmpty;
        }

        /// <summary>
        /// Multiplies both bounds of the interval by the given value.
        /// </summary>
        public FloatInterval Multiply(float factor)
        {
            // A null bound stays null and moves with the swap below, so [2; +∞] times -1 becomes
            // [-∞; -2].
            var lb = MultiplyBound(_leftBound, factor);
            var rb = MultiplyBound(_rightBound, factor);

            // A negative factor reverses the order of the bounds, so they are swapped to keep the
            // left one smaller. For example, [1; 4] times -2 gives [-8; -2] rather than [-2; -8].
            return factor < 0 ? new FloatInterval(rb, lb) : new FloatInterval(lb, rb);
        }

        /// <summary>
        /// Multiplies both bounds of the interval by the given value.
        /// </summary>
        public static FloatInterval operator *(FloatInterval left, float right)
        {
            return left.Multiply(right);
        }

        /// <summary>
        /// Multiplies both bounds of the interval by the given value.
        /// </summary>
        public static FloatInterval operator *(float left, FloatInterval right)
        {
            return right.Multiply(left);
        }

        /// <summary>
        /// Negates both bounds of the interval, i.e. [a; b] becomes [-b; -a].
        /// </summary>
        public FloatInterval Negate()
        {
            return Multiply(-1);
        }

        private static float? AddBounds(float? bound1, float? bound2)
        {
            // An unbounded end absorbs any finite one, so a sum involving a null bound stays null.
            if (bound1 == null || bound2 == null)
            {
                return null;
            }

            return bound1.Value + bound2.Value;
        }

        private static float? MultiplyBound(float? bound, float factor)
        {
            if (bound == null)
            {
                return null;
            }

            return bound.Value * factor;
        }

        /// <summary>
        /// Adds the two intervals together, i.e. [a1; b1] + [a2; b2] = [a1 + a2, b1 + b2]. Unbounded "ends" "survives"
        /// the addition, so i.e. [-7; +inf] + [-8, 25] = [-15, +inf].
        /// </summary>
        public FloatInterval Add(FloatInterval other)
        {
            // Without this check the bounds of an empty operand would be added as ordinary
            // numbers: [5; 3] + [0; 10] would give the non-empty [5; 13].
            if (IsEmpty || other.IsEmpty)
            {
                return Empty;
            }

            var leftBound = AddBounds(_leftBound, other._leftBound);
            var rightBound = AddBounds(_rightBound, other._rightBound);

            return new FloatInterval(leftBound, rightBound);
        }

        /// <summary>
        /// Adds the two intervals together, i.e. [a1; b1] + [a2; b2] = [a1 + a2, b1 + b2]. Unbounded "ends" "survives"
        /// the addition, so i.e. [-7; +inf] + [-8, 25] = [-15, +inf].
        /// </summary>
        public static FloatInterval operator +(FloatInterval left, FloatInterval right)
        {
            return left.Add(right);
        }

        /// <summary>
        /// Subtracts one interval from another by adding the negated subtrahend, i.e. [a1; b1] - [a2; b2] = [a1 - b2, b1 - a2].
        /// Unbounded "ends" "survive" the subtraction.
        /// </summary>
        public FloatInterval Subtract(FloatInterval subtrahend)
        {
            // Negation swaps the subtrahend's bounds, which gives the a1 - b2 and b1 - a2 pairing.
            // For example, [1; 4] - [2; 3] = [1; 4] + [-3; -2] = [-2; 2].
            return Add(subtrahend.Negate());
        }

        /// <summary>
        /// Subtracts one interval from another by adding the negated subtrahend, i.e. [a1; b1] - [a2; b2] = [a1 - b2, b1 - a2].
        /// Unbounded "ends" "survive" the subtraction.
        /// </summary>
        public static FloatInterval operator -(FloatInterval left, FloatInterval right)
        {
            return left.Subtract(right);
        }

        /// <summary>
        /// Multiplies (not arithmetically). Both intervals must be defined bounded, which means that their bounds must not be null.
        /// </summary>
        /// <param name="multiplier">The multiplier.</param>
        /// <exception cref="System.InvalidOperationException">Interval multiplication is only defined for bounded intervals.</exception>
        public FloatInterval Multiply(FloatInterval multiplier)
        {
            if (!IsBounded || !multiplier.IsBounded)
            {
                throw new InvalidOperationException("Interval multiplication is only defined for bounded intervals.");
            }

            if (IsEmpty || multiplier.IsEmpty)
            {
                return Empty;
            }

            // All four products are needed because signs change which pair gives the smallest and
            // largest value. For [-2; 3] times [4; 5] the products are -8, -10, 12 and 15, so the
            // result is [-10; 15].
            var bounds = new System.Collections.Generic.List<float>();
            bounds.Add(LeftBound.Value*multiplier.LeftBound.Value);
            bounds.Add(LeftBound.Value*multiplier.RightBound.Value);
            bounds.Add(RightBound.Value*multiplier.LeftBound.Value);
            bounds.Add(RightBound.Value*multiplier.RightBound.Value);

            var leftBound = bounds.Min();
            var rightBound = bounds.Max();
            return new FloatInterval(leftBound, rightBound);
        }

        /// <summary>
        /// Divides (not arithmetically). Both intervals must be defined bounded, which means that their bounds must not be
        /// null. Divisor cannot contain 0.
        /// <para>It's computed by multiplying dividend by multiplicative inverse of the divisor.</para>
        /// </summary>
        /// <param name="divisor">The divisor.</param>
        /// <exception cref="System.DivideByZeroException">Divisor interval contains 0.</exception>
        /// <exception cref="System.InvalidOperationException">Interval division is only defined for bounded intervals.</exception>
        public FloatInterval Divide(FloatInterval divisor)
        {
            // This check runs before the boundedness check. An unbounded divisor that spans 0,
            // such as All, therefore raises DivideByZeroException rather than
            // InvalidOperationException.
            if (divisor.Contains(0))
            {
                throw new DivideByZeroException("Divisor interval contains 0.");
            }

            if (!IsBounded || !divisor.IsBounded)
            {
                throw new InvalidOperationException("Interval division is only defined for bounded intervals.");
            }

            // With 0 excluded, both divisor bounds share a sign and 1/x reverses their order, so
            // the reciprocals are swapped. [2; 4] becomes [0.25; 0.5] and [-4; -2] becomes [-0.5;
            // -0.25].
            var multiplicativeInverse = new FloatInterval(1/divisor.RightBound.Value, 1/divisor.LeftBound.Value);

            return Multiply(multiplicativeInverse);
        }

        /// <summary>
        /// Gets the bounded intersection of this one with another interval, i.e. (-inf, 7) ∩ &lt;0, 3&gt; = &lt;0, 3&gt;.
        /// </summary>
        /// <param name="other">The second interval.</param>
        /// <returns>The intersection interval, which is empty in case both intervals are disjoint.</returns>
        public FloatInterval Intersection(FloatInterval other)
        {
            // An empty operand returns the shared Empty value. The bound helpers alone would yield
            // some other reversed pair, which compares equal to Empty but carries different
            // bounds.
            if (IsEmpty || other.IsEmpty)
            {
                return Empty;
            }

            // A null left bound stands for minus infinity and a null right bound for plus
            // infinity, so the tighter, non-null bound is kept. For example, [-∞; 7] ∩ [0; 3] =
            // [0; 3].
            var leftBound = MaxLeftBound(_leftBound, other._leftBound);
            var rightBound = MinRightBound(_rightBound, other._rightBound);

            return new FloatInterval(leftBound, rightBound);
        }
        /// <summary>
        /// Gets the bounded union with another interval, i.e. (-inf, 7) ∪ &lt;0, 3&gt; = (-inf, 7).
        /// </summary>
        /// <param name="other">The second interval.</param>
        /// <returns>The union interval.</returns>
        public FloatInterval Union(FloatInterval other)
        {
            // The result is the smallest interval holding both, so [0; 1] ∪ [3; 4] gives [0; 4].
            // An empty operand adds nothing, so the other operand is returned as it is, and
            // Empty ∪ [0; 1] gives [0; 1].
            if (IsEmpty)
            {
                return other;
            }

            if (other.IsEmpty)
            {
                return this;
            }

            var leftBound = MinLeftBound(_leftBound, other._leftBound);
            var rightBound = MaxRightBound(_rightBound, other._rightBound);
            return new FloatInterval(leftBound, rightBound);
        }

        /// <summary>
        /// For left bounds null means minus infinity, so when only one is set the larger is the
        /// non-null one.
        /// </summary>
        private static float? MaxLeftBound(float? bound1, float? bound2)
        {
            if (bound1 == null && bound2 == null)
            {
                return null;
            }

            if (bound1 == null)
            {
                return bound2;
            }

            if (bound2 == null)
            {
                return bound1;
            }

            return System.Math.Max(bound1.Value, bound2.Value);
        }

        /// <summary>
        /// For right bounds null means plus infinity, which exceeds any number, so a single null
        /// decides the result.
        /// </summary>
        private static float? MaxRightBound(float? bound1, float? bound2)
        {
            if (bound1 == null || bound2 == null)
            {
                return null;
            }

            return System.Math.Max(bound1.Value, bound2.Value);
        }

        /// <summary>
        /// Null means plus infinity here, so when only one is set the smaller is the non-null one.
        /// </summary>
        private static float? MinRightBound(float? bound1, float? bound2)
        {
            if (bound1 == null && bound2 == null)
            {
                return null;
            }

            if (bound1 == null)
            {
                return bound2;
            }

            if (bound2 == null)
            {
                return bound1;
            }

            return System.Math.Min(bound1.Value, bound2.Value);
        }

        /// <summary>
        /// Null means minus infinity here, so a single null decides the result.
        /// </summary>
        private static float? MinLeftBound(float? bound1, float? bound2)
        {
            if (bound1 == null || bound2 == null)
            {
                return null;
            }

            return System.Math.Min(bound1.Value, bound2.Value);
        }

        private static bool AreEqualOrSimilar(float? left, float? right, float epsilon)
        {
            // A null bound matches only another null bound and is never similar to a number.
            if (left == null || right == null)
            {
                return left == right;
            }

            return FloatComparer.AreSimilar(left.Value, right.Value, epsilon);
        }

        /// <summary>
        /// Returns a human readable representation of the interval.
        /// </summary>
        public override string ToString()
        {
            // Every reversed pair prints as ∅, whatever its bounds.
            if (IsEmpty)
            {
                return "∅";
            }

            if (IsDegenerate)
            {
                // A degenerate interval prints as a bare number, so [2.5; 2.5] reads "2.5".
                return Value.Value.ToString(CultureInfo.InvariantCulture);
            }

            // Invariant culture keeps the decimal separator a period under any current culture,
            // giving for example "[-∞; 2.5]".
            var lb = _leftBound == null ? "-∞" : _leftBound.Value.ToString(CultureInfo.InvariantCulture);
            var rb = _rightBound == null ? "+∞" : _rightBound.Value.ToString(CultureInfo.InvariantCulture);

            return string.Format("[{0}; {1}]", lb, rb);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return obj is FloatInterval && Equals((FloatInterval)obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="FloatInterval" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="FloatInterval" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="FloatInterval" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(FloatInterval other)
        {
            // All empty intervals equal each other, whatever their actual bounds.
            if (IsEmpty)
            {
                return other.IsEmpty;
            }

            // Nullable Equals delegates to float.Equals, under which NaN equals NaN, unlike the ==
            // operator.
            if (_leftBound.Equals(other._leftBound))
            {
                return _rightBound.Equals(other._rightBound);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="FloatInterval" />, is equal or similar to this instance. Two
        /// intervals are similar if each of their bounds are either equal or similar at the given accuracy (epsilon):
        /// bounds are similar iff <see cref="FloatComparer.AreSimilar(float,float,float)" /> for each of them.
        /// </summary>
        /// <param name="other">The <see cref="FloatInterval" /> to compare with this instance.</param>
        /// <param name="epsilon">The accuracy.</param>
        /// <returns><c>true</c> if the specified <see cref="FloatInterval" /> is equal or similar to this instance; otherwise, <c>false</c>.</returns>
        public bool IsEqualOrSimilarTo(FloatInterval other, float epsilon)
        {
            // An empty interval is similar only to another empty one, whatever the epsilon.
            if (IsEmpty)
            {
                return other.IsEmpty;
            }

            return AreEqualOrSimilar(LeftBound, other.LeftBound, epsilon)
                && AreEqualOrSimilar(RightBound, other.RightBound, epsilon);
        }
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // This matches Equals: all empty intervals are equal, so they must share one hash
            // code.
            if (IsEmpty)
            {
                return 0;
            }

            // A reversed pair never reaches this line, so the symmetric XOR cannot confuse [a; b]
            // with a distinct [b; a].
            return _leftBound.GetHashCode() ^ _rightBound.GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        public static bool operator ==(FloatInterval left, FloatInterval right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        public static bool operator !=(FloatInterval left, FloatInterval right)
        {
            return !left.Equals(right);
        }

        #region Conversions

        /// <summary>
        /// Converts to IntRange with the specified step.
        /// </summary>
        /// <param name="step">The step.</param>
        public IntRange ToIntRange(int step = 1)
        {
            return new IntRange(this, step);
        }

        #endregion
    }
}
