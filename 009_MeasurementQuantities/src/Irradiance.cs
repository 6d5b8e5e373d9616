/*
 * Registers conversions for the Irradiance quantity, whose units are the cd, mcd and kcd marker
 * types, with cd as the stored base.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Irradiance : Quantity<Irradiance, cd, mcd, kcd>
    {
        static Irradiance()
        {
            // The mcd unit multiplies the stored cd value by 1000 and kcd multiplies it by 0.001;
            // parsing applies the inverse factor.
            ConvertDict.Add(typeof(Irradiance), new Dict
                                                {
                                                    {typeof(cd), Identity},
                                                    {typeof(mcd), (x => x*1000, x => x*0.001)},
                                                    {typeof(kcd), (x => x*0.001, x => x*1000)}
                                                });
        }
    }
}
