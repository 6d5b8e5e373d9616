/*
 * Registers spectral radiance with SpectralRadiance2 as its only unit, using Identity so stored
 * and displayed numbers match; ToString and Parse take symbols from that unit type, not from this
 * class.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    [Symbol("L<sub>λ</sub>", Html = true)]
    public sealed class SpectralRadiance : Quantity<SpectralRadiance, SpectralRadiance2>
    {
        static SpectralRadiance()
        {
            ConvertDict.Add(typeof(SpectralRadiance), new Dict
                                                      {
                                                          {typeof(SpectralRadiance2), Identity}
                                                      });
        }
    }
}
