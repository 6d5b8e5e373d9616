/*
 * Registers illuminance conversions with lux as the stored base unit, with milli- and kilolux
 * derived from it by powers of ten.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Illuminance : Quantity<Illuminance, lx, mlx, klx>
    {
        static Illuminance()
        {
            // Each pair is (base to unit, unit to base), so a stored 2500 lux shown in klx gives
            // an Amount of 2.5.
            ConvertDict.Add(typeof(Illuminance),new Dict
                                                {
                                                    {typeof(lx), Identity},
                                                    {typeof(mlx), (x=>x*1000,x=>x*0.001)},
                                                    {typeof(klx), (x=>x*0.001,x=>x*1000)}
                                                });
        }
    }
}
