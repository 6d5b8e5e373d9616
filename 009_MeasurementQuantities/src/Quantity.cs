/*
 * Forms the non-generic root of all quantities: Value holds the number in the quantity's base
 * unit, and Amount converts it to the selected Unit on each read through ConvertDict, a shared
 * registry of per-type unit tables that each subclass's static constructor fills. Changing Unit
 * alters Amount and ToString output but never Value. ParseString hands the same text to every
 * concrete quantity type's Parse and keeps an accepted result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;

namespace ZALDEDEX.Quantities
{
    public abstract class Quantity : IFormattable
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Type _Unit;
        public double Value { get; set; }
        
        public Type DefaultUnit
        {
            // Takes the first key the inner table enumerates; each shown table lists its Identity
            // entry first, so this is the base unit.
            get { return Units[0]; }
        }
        
        public List<Type> Units
        {
            get { return new List<Type>(ConvertDict[GetType()].Keys); }
        }

        public double Amount
        {
            // Item1 turns the stored base value into the selected unit, so a Temperature with
            // Value 20 and Unit Kelvin has an Amount of 293.15.
            get { return ConvertDict[GetType()][Unit].Item1(Value); }
        }

        public Type Unit
        {
            get { return _Unit ?? DefaultUnit; }
            set
            {
                if (!Units.Contains(value))
                {
                    throw new ArgumentException(String.Format("Unit {0} is not supported by quantity {1}", value, GetType()));
                }
                _Unit = value;
            }
        }

        public override string ToString()
        {
            return ToString("");
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (string.IsNullOrEmpty(format)) format = string.Empty;
            provider = provider ?? CultureInfo.CurrentCulture;

            string symbol = Format.GetSymbol(Unit);
            // Short symbols are padded with trailing spaces to SymbolWidth, so with a width of 4
            // and brackets on, lx becomes [lx  ].
            if (symbol.Length < Format.SymbolWidth)
            {
                symbol += new String(' ', Format.SymbolWidth - symbol.Length);
            }
            if (Format.UseBrackets)
            {
                symbol = "[" + symbol + "]";
            }

            return Amount.ToString(format, provider) + Format.Separator + symbol;
        }

        internal static readonly ValueTuple<Func<double, double>, Func<double, double>> Identity = (x => x, x => x);

        /// <summary>
        /// Maps each quantity type to its unit table, where Item1 converts a base value to a unit
        /// amount and Item2 converts back; each type's static constructor adds its entry once.
        /// </summary>
        internal static readonly Dictionary<Type, Dictionary<Type, ValueTuple<Func<double, double>, Func<double, double>>>> ConvertDict = new Dictionary<Type, Dictionary<Type, ValueTuple<Func<double, double>, Func<double, double>>>>();

        protected static Q Create<Q>(double value, Type unit) where Q : Quantity
        {
            try
            {
                // Creating the instance also runs Q's static constructor, so Q's table exists
                // before the Unit setter looks it up.
                Q q = (Q)Activator.CreateInstance(typeof (Q));
                q.Value = value;
                q.Unit = unit;
                return q;
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Can't create quantity " + typeof(Q).Name + " with unit " + unit.Name + " - " + ex.GetType().Name + ":" + ex.Message);
            }
        }

        public static Quantity ParseString(String s)
        {
            return ParseString(s, null);
        }

        public static Quantity ParseString(String s, IFormatProvider provider)
        {
            provider = provider ?? CultureInfo.InvariantCulture;
            s = s.Replace(" ", ""); // remove space
            Quantity result = null;
            // let's find the QTy itself
            foreach (Type qty in
                from t in typeof(Quantity).Assembly.GetTypes()
                where typeof(Quantity).IsAssignableFrom(t)
                where !t.IsAbstract
                select t) {

              // let's find its Parse method and create it!
              object x = qty.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(m=>m.Name == "Parse")
                .Where(m => (m.GetParameters().Length == 2))
                .First()
                .Invoke(s, new object[] { s, provider });

              // A later non-null result replaces an earlier one, so when several types accept the
              // text, such as a bare number that every Parse takes in its first unit, the type
              // enumerated last wins.
              if (x != null) {
                Quantity qx = x as Quantity;
                if (qx != null) {
                  result = qx;
                }
              }
            } //foreach

            return result;
        }

    }

}
