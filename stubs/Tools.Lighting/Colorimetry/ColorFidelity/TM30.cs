// Stand-in for Tools.Lighting.Colorimetry.ColorFidelity.TM30 of the maker's Tools.Lighting library
// (not in the repo). PLAIN STAND-IN: ANSI/IES TM-30 needs the 99 colour evaluation samples, which
// are not available here, so the result holds NaN only (see CFIResult.cs).
using System;

namespace Tools.Lighting.Colorimetry.ColorFidelity
{
    public static class TM30
    {
        /// <summary>version: the caller's TM-30 version enum (TM30_15 = 0, TM30_20 = 1).</summary>
        public static CFIResult Calculate(SpectralHistogram spectralHistogram, Enum version)
        {
            return CFIResult.NotAvailable();
        }
    }
}
