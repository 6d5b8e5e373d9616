/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("mcd⋅lx⁻¹")]
    [Symbol("mcd/lx", Asci = true)]
    public abstract class MillicandelaPerLux : IUnit
    {
        protected MillicandelaPerLux()
        { }
    }
}
