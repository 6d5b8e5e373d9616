using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ELVIFEN.Tools.Data
{
    public static class Parsing
    {
        private const string NumberPattern = @"[-+]?\d*[,.]?\d+(?:[eE][-+]?\d+)?";

        /// <summary>
        /// Parses the first non-empty match of the pattern (a number by default) as T. A decimal
        /// comma or point is read as the culture's decimal separator, so "12,5" and "12.5" both
        /// give 12.5. No match gives default(T).
        /// </summary>
        public static T FindParse<T>(string text, string regex = null, CultureInfo culture = null)
        {
            var match = Matches(text, regex).FirstOrDefault();
            return match == null ? default(T) : Parse<T>(match, culture);
        }

        /// <summary>
        /// Reads count lines from start. With allMatchesPerLine every match of a line is parsed,
        /// otherwise only its first (an empty line then gives default(T)).
        /// </summary>
        public static T[] FindParse<T>(List<string> lines, int start, int count, string regex, CultureInfo culture, bool allMatchesPerLine)
        {
            var result = new List<T>();
            for (int i = start; i < start + count; i++)
            {
                if (allMatchesPerLine)
                {
                    result.AddRange(Matches(lines[i], regex).Select(m => Parse<T>(m, culture)));
                }
                else
                {
                    result.Add(FindParse<T>(lines[i], regex, culture));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Finds a date with optional time in the text, e.g. "13.12.2026 10:15 Miller" or
        /// "2026-12-13". rest receives the date text as found, or "" when there is none.
        /// </summary>
        public static DateTime? FindDateTime(string text, out string rest)
        {
            rest = "";
            var match = Regex.Match(text ?? "", @"\d{1,4}[./-]\d{1,2}[./-]\d{1,4}(?:[ T]+\d{1,2}:\d{2}(?::\d{2})?)?");
            DateTime date;
            if (match.Success &&
                (DateTime.TryParse(match.Value, CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out date) ||
                 DateTime.TryParse(match.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)))
            {
                rest = match.Value;
                return date;
            }
            return null;
        }

        private static IEnumerable<string> Matches(string text, string regex)
        {
            return Regex.Matches(text ?? "", regex ?? NumberPattern).Cast<Match>()
                .Select(m => m.Value.Trim())
                .Where(v => v.Any(char.IsDigit));
        }

        private static T Parse<T>(string value, CultureInfo culture)
        {
            culture = culture ?? CultureInfo.InvariantCulture;
            string separator = culture.NumberFormat.NumberDecimalSeparator;
            value = value.Replace(",", separator).Replace(".", separator);
            return (T)Convert.ChangeType(value, typeof(T), culture);
        }
    }
}
