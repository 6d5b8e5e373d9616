/*
 * Registers time conversions with seconds as the stored base unit, with milli- and microseconds
 * derived from it by powers of ten.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Time : Quantity<Time, Second, Millisecond, Microsecond>
    {
        static Time()
        {
            // A stored 0.25 second shows as 250 in Millisecond, and parsing 250 Millisecond
            // multiplies by 0.001 to store 0.25.
            ConvertDict.Add(typeof(Time), new Dict
                                          {
                                              {typeof(Second), Identity},
                                              {typeof(Millisecond), (x => x * 1000, x => x * 0.001)},
                                              {typeof(Microsecond), (x => x * 1000000, x => x * 0.000001)}
                                          });
        }
    }
}
