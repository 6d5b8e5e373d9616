/*
 * Greatest common divisor for two integers and, by folding, for a sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.Tools.Math
{
    public static class Factorization
    {
        /// <summary>
        /// Euclid's algorithm on the absolute values; gcd(0, n) is n.
        /// </summary>
        public static int GreatestCommonDivisor(int a, int b)
        {
            a = System.Math.Abs(a);
            b = System.Math.Abs(b);
            while (b != 0)
            {
                int rest = a % b;
                a = b;
                b = rest;
            }
            return a;
        }

        public static int GreatestCommonDivisor(IEnumerable<int> values)
        {
            // Starts from 0, which changes nothing since gcd(0, n) is n: {12, 18, 8} gives 12,
            // then 6, then 2; an empty sequence gives 0.
            return values.Aggregate(0, GreatestCommonDivisor);
        }
    }
}
