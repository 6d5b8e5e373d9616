/*
 * Registers spectral radiant flux with W_nm as its only unit; text such as "1.5W/nm" parses to a
 * stored 1.5 because the unit conversion is the identity.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    [Symbol("&Phi;<sub>λ</sub>", Html = true)]
    public sealed class SpectralRadiantFlux : Quantity<SpectralRadiantFlux, W_nm>
    {
        static SpectralRadiantFlux()
        {
            ConvertDict.Add(typeof(SpectralRadiantFlux), new Dict
                                                         {
                                                             {typeof(W_nm), Identity}
                                                         });
        }
    }
}
