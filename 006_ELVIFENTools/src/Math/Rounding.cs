using System;

namespace ELVIFEN.Tools.Math
{
    /// <summary>
    /// Rounds half away from zero. Digits beyond 15, past double precision, leave the value as
    /// it is.
    /// </summary>
    public static class Rounding
    {
        public static double Round(double value, int digits)
        {
            if (digits > 15)
            {
                return value;
            }
            return System.Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static void Round(ref double value, int digits)
        {
            value = Round(value, digits);
        }

        public static void Round(ref float value, int digits)
        {
            value = (float)Round((double)value, digits);
        }

        /// <summary>
        /// Rounds to 15 significant digits, so residue such as 29.999999999999996 becomes 30.
        /// </summary>
        public static double RoundToDoublePrecision(double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }
            int decimals = 15 - (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(value))) - 1;
            if (decimals >= 0 && decimals <= 15)
            {
                return System.Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            }
            double scale = System.Math.Pow(10, System.Math.Abs(decimals));
            return decimals < 0
                ? System.Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale
                : System.Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale;
        }

        public static void RoundToDoublePrecision(ref double value)
        {
            value = RoundToDoublePrecision(value);
        }

        public static Tuple<double, double> RoundToDoublePrecision(Tuple<double, double> values)
        {
            return Tuple.Create(RoundToDoublePrecision(values.Item1), RoundToDoublePrecision(values.Item2));
        }

        /// <summary>
        /// Decimal places without trailing zeros: 7.50 gives 1, 345 gives 0.
        /// </summary>
        public static int GetNumberOfDecimalPlaces(decimal value)
        {
            int places = 0;
            while (value != decimal.Truncate(value))
            {
                value *= 10;
                places++;
            }
            return places;
        }

        /// <summary>
        /// The number of decimals the value needs at 15 significant digits, e.g. 0.25 gives 2 and
        /// 2.4999999999999996 gives 1; used as the digits for rounding to the value's grid.
        /// </summary>
        public static int GetSignificantDigitCount(double value)
        {
            return GetNumberOfDecimalPlaces((decimal)value);
        }

        /// <summary>
        /// Cuts (does not round) to the given decimals: 2.5678 with 2 gives 2.56.
        /// </summary>
        public static double TruncateToSignificantDigits(double value, int digits)
        {
            return Scaled(value, digits, decimal.Truncate);
        }

        /// <summary>
        /// Rounds down to the decimals, in decimal arithmetic so that 0.29 stays 0.29.
        /// </summary>
        public static double Floor(double value, int decimals)
        {
            return Scaled(value, decimals, System.Math.Floor);
        }

        public static double Ceiling(double value, int decimals)
        {
            return Scaled(value, decimals, System.Math.Ceiling);
        }

        private static double Scaled(double value, int decimals, System.Func<decimal, decimal> whole)
        {
            decimal scale = (decimal)System.Math.Pow(10, decimals);
            return (double)(whole((decimal)value * scale) / scale);
        }

        /// <summary>
        /// Next multiple of the resolution at or above the value: 7.2 with 2.5 gives 7.5.
        /// </summary>
        public static double CeilingToResolution(double value, double resolution)
        {
            decimal r = (decimal)resolution;
            return (double)(System.Math.Ceiling((decimal)value / r) * r);
        }

        public static bool IsCloseTo(double value, double other, double tolerance)
        {
            return DoubleComparer.AreSimilar(value, other, tolerance);
        }
    }
}
