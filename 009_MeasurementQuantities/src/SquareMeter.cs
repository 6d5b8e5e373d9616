/*
 * Abstract IUnit unit type with three symbols, and only m2 sets Preferred.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("m²")]
    [Symbol("m2", Asci = true, Preferred = true)]
    [Symbol("m^2", Asci = true)]
    public abstract class SquareMeter : IUnit
    {
        protected SquareMeter()
        { }
    }
}
