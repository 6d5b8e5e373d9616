/*
 * Abstract IUnit unit type with no members and no Symbol attributes.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    public abstract class Ampere : IUnit
    {
        protected Ampere()
        { }
    }
}
