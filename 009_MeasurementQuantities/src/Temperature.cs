/*
 * Registers temperature conversions with degrees Celsius as the stored base unit and Kelvin offset
 * from it by 273.15.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Temperature : Quantity<Temperature, DegreeCelsius, Kelvin>
    {
        static Temperature()
        {
            // Kelvin uses an offset, not a factor, so a Value of -273.15 shows as 0 in Kelvin, and
            // parsing 300 Kelvin stores about 26.85.
            ConvertDict.Add(typeof(Temperature),new Dict
                                           {
                                               {typeof(DegreeCelsius), Identity},
                                               {typeof(Kelvin), (x => x + 273.15, x => x - 273.15)  }
                                           });
        }
    }
}
