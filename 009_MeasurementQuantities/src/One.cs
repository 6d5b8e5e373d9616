/*
 * Registers the One quantity with Dimensionless as its only unit, giving a unitless number that
 * still formats and parses like other quantities.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class One : Quantity<One, Dimensionless>
    {
        static One()
        {
            ConvertDict.Add(typeof(One), new Dict
                                         {
                                             {typeof(Dimensionless), Identity},
                                         });
        }
    }
}
