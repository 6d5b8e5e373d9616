namespace ELVIFEN.Tools.Math.Filter
{
    /// <summary>
    /// Polynomial helpers on System.Numerics.Complex roots for the filter design.
    /// </summary>
    public static class Complex
    {
        /// <summary>
        /// Coefficients of the monic polynomial with the given roots, lowest power first:
        /// result[k] belongs to z^k. Roots 1 and 2 give 2, -3, 1 for z^2 - 3z + 2.
        /// </summary>
        public static System.Numerics.Complex[] Poly(System.Numerics.Complex[] roots)
        {
            var c = new System.Numerics.Complex[roots.Length + 1];
            c[0] = System.Numerics.Complex.One;
            for (int j = 0; j < roots.Length; j++)
            {
                // Multiply the polynomial so far (degree j) by (z - root j).
                for (int k = j + 1; k >= 1; k--)
                {
                    c[k] = c[k - 1] - roots[j] * c[k];
                }
                c[0] = -roots[j] * c[0];
            }
            return c;
        }

        public static System.Numerics.Complex Product(System.Numerics.Complex[] values)
        {
            var product = System.Numerics.Complex.One;
            foreach (var value in values)
            {
                product *= value;
            }
            return product;
        }
    }
}
