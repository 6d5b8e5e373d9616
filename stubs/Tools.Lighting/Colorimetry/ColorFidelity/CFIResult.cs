// Stand-in for Tools.Lighting.Colorimetry.ColorFidelity.CFIResult of the maker's Tools.Lighting
// library (not in the repo): a CIE 224 / ANSI/IES TM-30 colour fidelity result.
// PLAIN STAND-IN: the 99 colour evaluation samples (CES) of CIE 224 / TM-30 are not available on
// this machine (colord-data does not ship them), so every value is NaN: Rf, Rg, the 99 Rfi and
// per-sample a'/b' shifts, and the 16 hue-bin values.
namespace Tools.Lighting.Colorimetry.ColorFidelity
{
    public class CFIResult
    {
        const int Samples = 99, HueBins = 16;

        internal static CFIResult NotAvailable()
        {
            return new CFIResult
            {
                Rf = float.NaN,
                Rg = float.NaN,
                Rfi = NaNs(Samples),
                DeltaA = NaNs(Samples),
                DeltaB = NaNs(Samples),
                BinRfi = NaNs(HueBins),
                BinDeltaA = NaNs(HueBins),
                BinDeltaB = NaNs(HueBins),
            };
        }

        static float[] NaNs(int n)
        {
            var a = new float[n];
            for (int i = 0; i < n; i++) a[i] = float.NaN;
            return a;
        }

        public float[] BinDeltaA { get; private set; }
        public float[] BinDeltaB { get; private set; }
        public float[] BinRfi { get; private set; }
        public float[] DeltaA { get; private set; }
        public float[] DeltaB { get; private set; }
        public float Rf { get; private set; }
        public float[] Rfi { get; private set; }
        public float Rg { get; private set; }
    }
}
