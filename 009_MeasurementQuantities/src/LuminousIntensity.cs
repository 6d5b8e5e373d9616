/*
 * Registers luminous intensity conversions, storing cd and deriving mcd, and defines dividing an
 * intensity by an area to give a luminance.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class LuminousIntensity : Quantity<LuminousIntensity, cd, mcd>
    {
        static LuminousIntensity()
        {
            ConvertDict.Add(typeof(LuminousIntensity), new Dict
                                                       {
                                                           {typeof(cd), Identity},
                                                           {typeof(mcd), (x => x*1000, x => x*0.001)}
                                                       });
        }

        /// <summary>
        /// Divides the stored cd value by the stored square meters, so 10 cd over 0.5 SquareMeter
        /// gives 20 cd_m2; a zero area gives infinity or NaN.
        /// </summary>
        public static Luminance operator /(LuminousIntensity I, Area A)
        {
            return Quantity<Luminance, cd_m2>.New<cd_m2>(I.Value/A.Value);
        }
    }
}
