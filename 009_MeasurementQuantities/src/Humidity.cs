/*
 * Registers the Humidity quantity with relative humidity as its only unit, so its stored Value and
 * its displayed Amount are always equal.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Humidity : Quantity<Humidity, RelativeHumidity>
    {
        static Humidity()
        {
            ConvertDict.Add(typeof(Humidity), new Dict
                                              {
                                                  {typeof(RelativeHumidity), Identity}
                                              });
        }
    }
}
