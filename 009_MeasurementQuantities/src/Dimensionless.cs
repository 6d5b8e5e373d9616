/*
 * Abstract IUnit unit type with no members and a single Symbol attribute.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("")]
    public abstract class Dimensionless : IUnit
    {
        protected Dimensionless()
        { }
    }
}
