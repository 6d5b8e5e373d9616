/*
 * Registers electric current conversions with amperes as the stored base unit; Photocurrent reuses
 * this same table.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class ElectricCurrent : Quantity<ElectricCurrent, Ampere, Milliampere, Microampere>
    {
        static ElectricCurrent()
        {
            // Item1 scales stored amperes up for display and Item2 scales parsed amounts down, so
            // a Value of 0.0025 shows as 2.5 in Milliampere or 2500 in Microampere.
            ConvertDict.Add(typeof(ElectricCurrent),new Dict
                                        {
                                            {typeof(Ampere), Identity},
                                            {typeof(Milliampere),(x=>x*1000,x=>x*0.001)},
                                            {typeof(Microampere),(x=>x*1000000,x=>x*0.000001)}
                                        });
        }
    }
}
