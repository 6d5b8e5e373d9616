/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("°")]
    [Symbol("deg", Asci = true)]
    public abstract class degree : IUnit
    {
        protected degree()
        { }
    }
}
