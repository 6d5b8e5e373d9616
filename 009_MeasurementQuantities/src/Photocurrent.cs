/*
 * Defines photocurrent with electric current's ampere units; its static constructor first creates
 * an ElectricCurrent so that type registers its table, then reuses that same table object.
 */
namespace ZALDEDEX.Quantities
{
    [Symbol("<i>I</i><sub>ph</sub>", Html = true)]
    [Symbol("Iph")]
    public sealed class Photocurrent : Quantity<Photocurrent, Ampere, Milliampere, Microampere>
    {
        static Photocurrent()
        {
            Quantity<ElectricCurrent, Ampere>.New<Ampere>(0);
            ConvertDict.Add(typeof(Photocurrent), ConvertDict[typeof(ElectricCurrent)]);
        }
    }

}
