/*
 * Registers the Area quantity with square meters as its only unit, so its stored Value and
 * displayed Amount are always the same number.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Area : Quantity<Area, SquareMeter>
    {
        static Area()
        {
            ConvertDict.Add(typeof(Area), new Dict
                                          {
                                              {typeof(SquareMeter), Identity}
                                          });
        }
    }
}
