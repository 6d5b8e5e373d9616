/*
 * Registers length conversions with meters as the stored base unit, and defines length times
 * length as an area built from those stored meter values.
 */
using System;
using Dict = System.Collections.Generic.Dictionary<System.Type, System.ValueTuple<System.Func<double, double>, System.Func<double, double>>>;

namespace ZALDEDEX.Quantities
{
    public sealed class Length : Quantity<Length, Meter, Decimeter, Centimeter, Millimeter, Micrometer, Nanometer, Inch>
    {

        static Length()
        {
            // Inch divides meters by 0.0254, so a stored 0.0254 shows as 1 in Inch, and parsing 1
            // Inch stores 0.0254.
            ConvertDict.Add(typeof(Length), new Dict
                                            {
                                                {typeof(Meter), Identity},
                                                {typeof(Decimeter), (x => x*10, x => x*0.1) },
                                                {typeof(Centimeter), (x => x*100, x => x*0.01) },
                                                {typeof(Millimeter), (x => x*1000, x => x*0.001) },
                                                {typeof(Micrometer), (x => x*1000000, x => x*0.000001) },
                                                {typeof(Nanometer), (x => x*1000000000, x => x*0.000000001) },
                                                {typeof(Inch), (x => x*100/2.54 , x => x*2.54/100)}
                                            });
        }

        /// <summary>
        /// Multiplies the stored meter values whatever the display units are, so 2 Meter times 300
        /// Centimeter gives 2 × 3 = 6 SquareMeter.
        /// </summary>
        public static Area operator *(Length a, Length b)
        {
            return Quantity<Area, SquareMeter>.New<SquareMeter>(a.Value*b.Value);
        }
    }
}
