using System;
using System.Globalization;
using System.Linq;

namespace Tools.Windows.WindowsManagementInstrumentation
{
    /// <summary>
    /// A WMI value of type T. The query runs when the value is first read; a failed query throws
    /// its <see cref="WmiQueryException"/> there. With a unit pair, ToString shows the value in the
    /// target unit, or in the source unit while it is less than one target unit.
    /// </summary>
    public class WmiInfo<T>
    {
        private readonly WmiQuery _query;
        private readonly WmiInfoUnit? _from;
        private readonly WmiInfoUnit? _to;
        private T[] _values;

        public WmiInfo(WmiQuery query)
        {
            _query = query;
        }

        public WmiInfo(WmiQuery query, WmiInfoUnit from, WmiInfoUnit to)
            : this(query)
        {
            _from = from;
            _to = to;
        }

        /// <summary>
        /// One value per row of the query (null rows give default(T)).
        /// </summary>
        public T[] Values
        {
            get
            {
                if (_values == null)
                {
                    _query.Run();
                    _values = _query.Results
                        .Select(r => r == null ? default(T) : (T)Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture))
                        .ToArray();
                }
                return _values;
            }
        }

        /// <summary>
        /// The value of the first row.
        /// </summary>
        public T Value
        {
            get { return Values[0]; }
        }

        public override string ToString()
        {
            if (_from == null)
            {
                return Convert.ToString(Value, CultureInfo.CurrentCulture);
            }
            double value = Convert.ToDouble(Value, CultureInfo.InvariantCulture) * Factor(_from.Value);
            WmiInfoUnit unit = value / Factor(_to.Value) < 1 ? _from.Value : _to.Value;
            return (value / Factor(unit)).ToString("0.##", CultureInfo.CurrentCulture) + " " + Symbol(unit);
        }

        private static double Factor(WmiInfoUnit unit)
        {
            switch (unit)
            {
                case WmiInfoUnit.Kibibyte: return 1024.0;
                case WmiInfoUnit.Mebibyte: return 1024.0 * 1024;
                case WmiInfoUnit.Gibibyte: return 1024.0 * 1024 * 1024;
                case WmiInfoUnit.Kilohertz: return 1e3;
                case WmiInfoUnit.Megahertz: return 1e6;
                case WmiInfoUnit.Gigahertz: return 1e9;
                default: return 1;
            }
        }

        private static string Symbol(WmiInfoUnit unit)
        {
            switch (unit)
            {
                case WmiInfoUnit.Byte: return "B";
                case WmiInfoUnit.Kibibyte: return "KiB";
                case WmiInfoUnit.Mebibyte: return "MiB";
                case WmiInfoUnit.Gibibyte: return "GiB";
                case WmiInfoUnit.Hertz: return "Hz";
                case WmiInfoUnit.Kilohertz: return "kHz";
                case WmiInfoUnit.Megahertz: return "MHz";
                default: return "GHz";
            }
        }
    }
}
