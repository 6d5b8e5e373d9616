/*
 * Registers the Angle quantity's conversion table, with degrees as the stored base unit and
 * radians derived from them.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Angle : Quantity<Angle, degree, Radian>
    {
        private const double pi_180 = Math.PI/180;

        static Angle()
        {
            // Item1 maps stored degrees to radians and Item2 maps them back, so a Value of 180
            // gives an Amount of π in Radian.
            ConvertDict.Add(typeof(Angle), new Dict
                                           {
                                               {typeof(degree), Identity},
                                               {typeof(Radian), (x => x*pi_180, x => x/pi_180)}
                                           });
        }
    }
}
