/*
 * Registers conversions for the coefficient of luminous intensity, storing candela per lux and
 * deriving millicandela per lux from it.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class CoefficientOfLuminousIntensity : Quantity<CoefficientOfLuminousIntensity, CandelaPerLux, MillicandelaPerLux>
    {
        static CoefficientOfLuminousIntensity()
        {
            // Millicandela per lux multiplies the stored value by 1000 for display and by 0.001
            // when parsing, so a Value of 0.02 reads as 20.
            ConvertDict.Add(typeof(CoefficientOfLuminousIntensity), new Dict
                                             {
                                                 {typeof(CandelaPerLux), Identity},
                                                 {typeof(MillicandelaPerLux), (x => x*1000, x => x*0.001)}
                                             });
        }
    }
}
