/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("cd⋅lx⁻¹")]
    [Symbol("cd/lx", Asci = true)]
    public abstract class CandelaPerLux : IUnit
    {
        protected CandelaPerLux()
        { }
    }
}
