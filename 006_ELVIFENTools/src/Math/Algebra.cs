namespace ELVIFEN.Tools.Math
{
    public static class Algebra
    {
        /// <summary>
        /// Least common multiple of two positive step sizes that may have decimals, e.g. 2.5 and
        /// 1 give 5. Both are scaled to whole numbers by their decimal places first.
        /// </summary>
        public static double LCM(double a, double b)
        {
            int decimals = System.Math.Max(Rounding.GetNumberOfDecimalPlaces((decimal)a), Rounding.GetNumberOfDecimalPlaces((decimal)b));
            decimal scale = (decimal)System.Math.Pow(10, decimals);
            long x = (long)System.Math.Round((decimal)a * scale);
            long y = (long)System.Math.Round((decimal)b * scale);
            long gcd = x, rest = y;
            while (rest != 0)
            {
                long t = gcd % rest;
                gcd = rest;
                rest = t;
            }
            return (double)(x / gcd * y / scale);
        }
    }
}
