/*
 * Adds typed behavior to each concrete quantity Q: comparison, arithmetic that returns new Q
 * instances, construction from an amount in a chosen unit, and parsing. Comparisons and arithmetic
 * act only on Value, the base-unit number, so operands in different display units combine
 * correctly, and results keep the left or quantity operand's unit. Parse reads candidate units
 * from the type arguments of Q's direct base class, but conversion and the Unit setter read
 * ConvertDict, so a unit must appear in both. The generic classes that follow add no members and
 * let a base type list up to seven units.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;

namespace ZALDEDEX.Quantities
{
    public abstract class Quantity<Q, U> : Quantity, IEquatable<Quantity<Q, U>>, IComparable<Quantity<Q, U>>
        where Q : Quantity, new()
        where U : IUnit
    {
        public bool Equals(Quantity<Q, U> other)
        {
            // A null argument gives false; otherwise this is CompareTo's tolerance test on base
            // values, so display units never affect equality.
            return (object)other != null && CompareTo(other) == 0;
        }

        public int CompareTo(Quantity<Q, U> other)
        {
            // Uses an absolute tolerance of 1e-20 on base values; a NaN on either side fails this
            // test and the next one, so it compares as greater. A null other throws.
            if (Math.Abs(Value - other.Value) <= 1e-20)
            {
                return 0;
            }
            if (!(Value < other.Value))
            {
                return 1;
            }
            return -1;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Quantity<Q, U>;
            if ((object)other != null)
            {
                return this.Equals(other);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }


        //-------------------------- operators --------------------------
        public static Q operator +(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            // Adds base values and keeps the left unit, so 1 Meter plus 500 Millimeter gives a
            // Value of 1.5, displayed as 1.5 in Meter.
            return Create<Q>((x.Value + y.Value), x.Unit);
        }

        public static Q operator -(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return Create<Q>((x.Value - y.Value), x.Unit);
        }

        public static Q operator *(double x, Quantity<Q, U> y)
        {
            return Create<Q>((x * y.Value), y.Unit);
        }

        public static Q operator *(Quantity<Q, U> x, double y)
        {
            return Create<Q>((y * x.Value), x.Unit);
        }

        public static Q operator /(Quantity<Q, U> x, double y)
        {
            return Create<Q>((x.Value / y), x.Unit);
        }

        public static bool operator ==(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            // A null left operand equals only a null right operand; otherwise this calls Equals on x.
            return (object)x == null ? (object)y == null : x.Equals(y);
        }

        public static bool operator !=(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return !(x == y);
        }

        public static bool operator >(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return x.CompareTo(y) > 0;
        }

        public static bool operator <(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return x.CompareTo(y) < 0;
        }

        public static bool operator >=(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return x.CompareTo(y) >= 0;
        }

        public static bool operator <=(Quantity<Q, U> x, Quantity<Q, U> y)
        {
            return x.CompareTo(y) <= 0;
        }

        public static explicit operator double(Quantity<Q, U> quantity)
        {
            // Yields the base-unit Value, not Amount, so 250 Millimeter casts to 0.25.
            return quantity.Value;
        }

        public static explicit operator float(Quantity<Q, U> quantity)
        {
            return Convert.ToSingle(quantity.Value);
        }
        
//-------------------------- operators --------------------------

        public static Q New(Type unitType, double amount = 0)
        {
            // Creating at 0 first runs Q's static constructor and rejects an unsupported unit
            // before the table lookup; Item2 then converts to base, so a Length from
            // New<Centimeter>(250) stores 2.5 with Unit Centimeter.
            Q q = Create<Q>(0, unitType);
            q.Value = ConvertDict[typeof(Q)][unitType].Item2(amount);
            return q;
        }
        public static Q New<UNIT>(double amount = 0) where UNIT : IUnit
        {
            return New(typeof(UNIT), amount);
        }

        /// <summary>
        /// Static fields of a generic class exist per constructed type, so each quantity type runs
        /// the scan below once, on its first Parse.
        /// </summary>
        static bool initcomplete = false;
        private static void IsInitialized()
        {
#pragma warning disable 0168
            if(!initcomplete)
            {
                foreach (Type qty in
                    from t in typeof(Quantity).Assembly.GetTypes()
                      where typeof(Quantity).IsAssignableFrom(t)
                      where !t.IsAbstract
                      select t) {
                    // Instantiating every concrete quantity in the assembly runs each one's static
                    // constructor, so all conversion tables are registered.
                    var dummy = Activator.CreateInstance(qty);
                }
                initcomplete = true;
            }
        }

        public static Q Parse(String s)
        {
            return Parse(s, null);
        }

        public static Q Parse(String s, IFormatProvider provider)
        {
            IsInitialized();
            s = s.Trim();
            Char[] Numerics = s.ToCharArray();

            provider = provider ?? CultureInfo.InvariantCulture;

            // The direct base type's arguments list Q first and then its units; for Angle they are
            // Angle, degree and Radian, so the loop starts at 1.
            Type[] arL = typeof(Q).BaseType.GetGenericArguments();
            int UnitOK = 0;     // longest match!
            Type UnitType = null;

            for(int i=1; i<arL.Count(); i++)
            {
                var symbols = Format.GetSymbols (arL [i]);

                foreach (var symbol in symbols) {
                    Char[] Letters = symbol.ToCharArray ();

                    // The longest suffix wins: in "5Millimeter" both Meter and Millimeter end the
                    // text, and Millimeter's ten characters beat Meter's five.
                    if ((s.EndsWith (symbol)) &&
                        (symbol.Length > UnitOK)) {
                        UnitType = arL [i];
                        UnitOK = symbol.Length;
                    }
                }
            }

            if(UnitType is null) {
                // Without a unit suffix, text that ends in one of the listed characters, such as a
                // digit, takes the first unit, so "12" parses as 12 base units; otherwise a
                // warning is logged and null is returned. Empty text makes this index throw.
                if ("[.,0123456789]".IndexOf(s[s.Length-1]) < 0) //doesn't end with number related character
                {
                    Log.Warn(String.Format("{0}.Parse(\"{1}\",{2}) - invalid unit", typeof(Q).Name, s, provider));
                    return default(Q);
                }
                UnitType = arL [1];
                UnitOK = 0;
            }

            Double Num = 0; 
            // Text that is only a unit symbol skips parsing and leaves Num at 0, so "Meter" gives
            // a zero Length; NumberStyles.Any also allows whitespace and thousands separators.
            if (s.Length > UnitOK &&
              !Double.TryParse(s.Substring (0, s.Length - UnitOK), NumberStyles.Any, provider, out Num))
                return default(Q);
            // Num is in UnitType, so Item2 converts it to base before storing: "300Kelvin" stores
            // about 26.85 while Unit stays Kelvin.
            Q result = Create<Q>(ConvertDict[typeof(Q)][UnitType].Item2(Num), UnitType);
            return result;
        }

        /// <summary>
        /// An invalid unit returns null from Parse without throwing, so this then returns false with a
        /// null result.
        /// </summary>
        public static bool TryParse(String s, out Q result)
        {
            // Any exception from Parse, such as one raised by empty text, is caught and reported
            // as false with a null result.
            try
            {
                result = Parse(s);
                return (object)result != null;
            }
            catch
            {
                result = default(Q);
                return false;
            }
        }

        public static bool TryParse(String s, IFormatProvider provider, out Q result)
        {
            try
            {
                result = Parse(s, provider);
                return (object)result != null;
            }
            catch
            {
                result = default(Q);
                return false;
            }
        }

        public Q GetIn(Type unit)
        {
            // Copies Value into a new instance shown in another unit, so only Amount changes: a
            // 2.5 Meter length read through GetIn Centimeter shows 250. An unsupported unit throws
            // ArgumentException.
            return Create<Q>(Value, unit);
        }

        public Q GetIn<UNIT>() where UNIT : IUnit
        {
            return Create<Q>(Value, typeof (UNIT));
        }

        public void SetUnit<UNIT>() where UNIT : IUnit
        {
            Unit = typeof (UNIT);
        }
    }

    /// <summary>
    /// Adds no members; the extra type argument U lets a quantity name one more unit in its base
    /// type list, which Parse reads.
    /// </summary>
    public abstract class Quantity<Q, U0, U> : Quantity<Q, U0>
        where Q : Quantity, new()
        where U0 : IUnit
        where U  : IUnit
    {
    }
    public abstract class Quantity<Q, U0, U1, U> : Quantity<Q, U0, U1>
        where Q : Quantity, new()
        where U0 : IUnit
        where U1 : IUnit
        where U  : IUnit
    {
    }

    public abstract class Quantity<Q, U0, U1, U2, U> : Quantity<Q, U0, U1, U2>
        where Q : Quantity, new()
        where U0 : IUnit
        where U1 : IUnit
        where U2 : IUnit
        where U  : IUnit
    {
    }

    public abstract class Quantity<Q, U0, U1, U2, U3, U> : Quantity<Q, U0, U1, U2, U3>
        where Q : Quantity, new()
        where U0 : IUnit
        where U1 : IUnit
        where U2 : IUnit
        where U3 : IUnit
        where U  : IUnit
    {
    }

    public abstract class Quantity<Q, U0, U1, U2, U3, U4, U> : Quantity<Q, U0, U1, U2, U3, U4>
        where Q : Quantity, new()
        where U0 : IUnit
        where U1 : IUnit
        where U2 : IUnit
        where U3 : IUnit
        where U4 : IUnit
        where U  : IUnit
    {
    }

    public abstract class Quantity<Q, U0, U1, U2, U3, U4, U5, U> : Quantity<Q, U0, U1, U2, U3, U4, U5>
        where Q : Quantity, new()
        where U0 : IUnit
        where U1 : IUnit
        where U2 : IUnit
        where U3 : IUnit
        where U4 : IUnit
        where U5 : IUnit
        where U  : IUnit
    {
    }
}
