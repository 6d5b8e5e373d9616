/*
 * Abstract IUnit unit type with no members and one Symbol attribute, which is not Asci-flagged.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("%rH")]
    public abstract class RelativeHumidity : IUnit
    {
        protected RelativeHumidity()
        { }
    }
}
