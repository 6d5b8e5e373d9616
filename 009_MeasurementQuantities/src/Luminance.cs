/*
 * Registers the Luminance quantity with cd_m2 as its only unit; dividing a LuminousIntensity by an
 * Area produces values of this type through New.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Luminance : Quantity<Luminance, cd_m2>
    {
        static Luminance()
        {
            ConvertDict.Add(typeof(Luminance), new Dict
                                               {
                                                   {typeof(cd_m2), Identity}
                                               });
        }
    }
}
