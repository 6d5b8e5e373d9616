using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Reads keyword lines from an IES header and builds the lines an IES file is written from.
    /// </summary>
    public static class IESHandler
    {
        const string dateformat = "yyyyMMdd";

        /// <summary>
        /// The value of the "[KEYWORD] value" line for the keyword that the property of that name
        /// carries on IES2002 or IES1995; null when the property or the line is missing.
        /// </summary>
        public static string GetIESKeywordData(string header, string propertyName)
        {
            PropertyInfo property = typeof(IES2002).GetProperty(propertyName) ?? typeof(IES1995).GetProperty(propertyName);
            IESKeywordAttribute attribute = property == null ? null : (IESKeywordAttribute)property.GetCustomAttributes(typeof(IESKeywordAttribute), true).FirstOrDefault();
            if (attribute == null)
                return null;
            string key = "[" + attribute.Keyword + "]";
            using (StringReader reader = new StringReader(header))
            {
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    line = line.Trim();
                    if (line.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(key.Length).Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// The keyword value converted to T; default(T) when the line is missing. A value that
        /// cannot be converted throws.
        /// </summary>
        public static T GetIESKeywordData<T>(string header, string propertyName)
        {
            string value = GetIESKeywordData(header, propertyName);
            if (string.IsNullOrEmpty(value))
                return default(T);
            if (typeof(T) == typeof(DateTime))
            {
                DateTime date;
                if (!DateTime.TryParseExact(value, dateformat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                return (T)(object)date;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The keyword line "[KEYWORD] value"; dates are written as yyyyMMdd.
        /// </summary>
        public static string GetIESString(IESKeyword keyword, object value)
        {
            string text = value is DateTime ? ((DateTime)value).ToString(dateformat, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            return "[" + keyword + "] " + text;
        }

        public static string GetTiltString(IES2002 ies)
        {
            return IES.tiltnone;
        }

        /// <summary>
        /// The line after TILT: lamps, lumens per lamp (-1: absolute photometry), candela multiplier
        /// 1 (candelas are written as they are), vertical and horizontal angle counts, photometric
        /// type, units type 2 (metres) and the luminous opening in metres.
        /// </summary>
        public static string GetPhotometryString(IES2002 ies)
        {
            bool lamp = ies.Lampdata != null && ies.Lampdata.Length > 0;
            return GetPhotometryString(ies.IntensityDistribution, lamp ? ies.Lampdata[0].LampCount : 1, lamp ? ies.Lampdata[0].TotalLampFlux : -1, ies.Width, ies.LengthDiameter, ies.Height);
        }

        public static string GetPhotometryString(IES1995 ies)
        {
            return GetPhotometryString(ies.IntensityDistribution, 1, -1, ies.Width, ies.Length, ies.Height);
        }

        private static string GetPhotometryString(IntensityDistribution id, int lamps, double lumens, double width, double length, double height)
        {
            bool b = id.CoordinateSystem is BBetaSystem;
            int type = id.CoordinateSystem is AAlphaSystem ? 3 : (b ? 2 : 1);
            int azimuthcount = id.AzimuthAngles.Angles.Length;
            return Join(" ", lamps, lumens, 1, b ? azimuthcount : id.PolarAngles.Count, b ? id.PolarAngles.Count : azimuthcount, type, 2, width / 1000, length / 1000, height / 1000);
        }

        /// <summary>
        /// Ballast factor, future use 1, input watts.
        /// </summary>
        public static string GetElectricalString(IES2002 ies)
        {
            return Join(" ", ies.BallastFactor, ies.FutureUse, ies.RealPower);
        }

        public static string GetElectricalString(IES1995 ies)
        {
            return Join(" ", ies.BallastFactor, 1, ies.RealPower);
        }

        public static string GetAnglesString(AngleList angles, string separator)
        {
            return Join(separator, angles.Angles.Cast<object>().ToArray());
        }

        /// <summary>
        /// The candela lines, times multiplier: one line per horizontal angle holding the values of
        /// all vertical angles (type B: per polar angle over the planes, otherwise per plane over the
        /// polar angles). Only the stored planes of a symmetric distribution are written.
        /// </summary>
        public static string GetDistributionStrings(IntensityDistribution id, double multiplier, string separator)
        {
            bool b = id.CoordinateSystem is BBetaSystem;
            double[] outer = b ? id.PolarAngles.Angles : id.AzimuthAngles.Angles;
            double[] inner = b ? id.AzimuthAngles.Angles : id.PolarAngles.Angles;
            StringBuilder sb = new StringBuilder();
            foreach (double o in outer)
            {
                sb.AppendLine(Join(separator, inner.Select(i => (object)((b ? id[i, o] : id[o, i]) * multiplier)).ToArray()));
            }
            return sb.ToString().TrimEnd();
        }

        private static string Join(string separator, params object[] values)
        {
            return string.Join(separator, values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }
    }
}
