/*
 * Registers spectral irradiance with W_m2_nm as its only unit, so Value equals Amount; the HTML
 * symbol attribute sits on the quantity class, while ToString reads symbols from the unit type.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    [Symbol("E<sub>λ</sub>", Html = true)]
    public sealed class SpectralIrradiance : Quantity<SpectralIrradiance, W_m2_nm>
    {
        static SpectralIrradiance()
        {
            ConvertDict.Add(typeof(SpectralIrradiance), new Dict
                                                        {
                                                            {typeof(W_m2_nm), Identity}
                                                        });
        }
    }
}
