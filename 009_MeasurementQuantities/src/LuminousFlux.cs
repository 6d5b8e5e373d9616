/*
 * Registers the LuminousFlux quantity with the lm marker type as its only unit, so its stored
 * Value and displayed Amount always coincide.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class LuminousFlux : Quantity<LuminousFlux, lm>
    {
        static LuminousFlux()
        {
            ConvertDict.Add(typeof(LuminousFlux), new Dict
                                                  {
                                                      {typeof(lm), Identity}
                                                  });
        }
    }
}
