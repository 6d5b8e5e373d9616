/*
 * Registers the Responsivity quantity with A_W_m2 as its only unit, and declares that unit's
 * symbol variants for parsing and display.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    [Symbol("s")]
    public sealed class Responsivity : Quantity<Responsivity, A_W_m2>
    {
        static Responsivity()
        {
            ConvertDict.Add(typeof(Responsivity), new Dict
                                                  {
                                                      {typeof(A_W_m2),Identity}
                                                  });
        }
    }

    /// <summary>
    /// Parse accepts any of these, or the name A_W_m2, as a suffix, so "0.3A/W/m^2" matches the
    /// seven-character A/W/m^2 and stores 0.3.
    /// </summary>
    [Symbol("A/(W⋅m⁻²)")]
    [Symbol("A/(W·m⁻²)", Asci = true)]
    [Symbol("A/(W/m²)")]
    [Symbol("A/W/m²")]
    [Symbol("A/W/m^2", Asci = true)]              // "^"
    [Symbol("A/W/m2", Asci = true, Preferred = true)]
    [Symbol("A/(W/m2)", Asci = true)]
    public abstract class A_W_m2 : IUnit
    {
    }
}
