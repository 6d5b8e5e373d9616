/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("°C")]
    [Symbol("degC", Asci = true)]
    public abstract class DegreeCelsius : IUnit
    {
        protected DegreeCelsius()
        { }
    }
}
