/*
 * Abstract IUnit unit type tagged with a plain and an Asci-flagged symbol.
 */
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("µm")]
    [Symbol("1E-6m", Asci = true)]
    public abstract class Micrometer : IUnit
    {
        protected Micrometer()
        { }
    }
}
