/*
 * Describes a function-generator adapter with waveform form, amplitude, minimum, offset, noise,
 * period and shift settings, an optional custom float function, and F() yielding a float value.
 */
using System;

namespace ZALDEDEX.IO
{
    [IsAdapterTypeInterface(typeof(IO.FNGEN))]
    public interface IFNGEN:IAdapterDirect<IFNGEN>
    {
        
        float Amplitude { get; set; }
        System.Func<float, float> CustomF { get; set; }
        IO.FNGEN.FnForm Form { get; set; }
        float Minimum { get; set; }
        float Noise { get; set; }
        float Offset { get; set; }
        float Period { get; set; }
        float PeriodShift { get; set; }
        float F();
    }
}
