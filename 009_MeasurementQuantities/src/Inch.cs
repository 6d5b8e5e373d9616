/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("″")]
    [Symbol("in", Asci = true)]
    public abstract class Inch : IUnit
    {
        protected Inch()
        { }
    }
}
