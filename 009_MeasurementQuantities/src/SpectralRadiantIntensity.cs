/*
 * Registers spectral radiant intensity with W_sr_nm as its only unit; that unit's many symbol
 * spellings let Parse accept text such as "2W/(sr·nm)" and store 2 unchanged.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    [Symbol("I<sub>λ</sub>", Html = true)]
    public sealed class SpectralRadiantIntensity : Quantity<SpectralRadiantIntensity, W_sr_nm>
    {
        static SpectralRadiantIntensity()
        {
            ConvertDict.Add(typeof(SpectralRadiantIntensity), new Dict
                                                              {
                                                                  {typeof(W_sr_nm), Identity}
                                                              });
        }
    }
}
