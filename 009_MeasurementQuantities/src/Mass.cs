/*
 * Registers the Mass quantity with kilograms as its only unit, so its Value and displayed Amount
 * are always the same number.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Mass : Quantity<Mass, Kilogram>
    {
        static Mass()
        {
            ConvertDict.Add(typeof(Mass), new Dict
                                          {
                                              {typeof(Kilogram), Identity}
                                          });
        }
    }
}
