// Stand-in for Tools.Lighting.Colorimetry.SpectralHistogram of the maker's Tools.Lighting library
// (not in the repo): a sampled spectrum and its CIE tristimulus values.
// CalculateCIEXYZ: X, Y, Z = Km · Σ S(λ) · x̄/ȳ/z̄(λ) · Δλ with Km = 683 lm/W, so Y is the photometric
// quantity belonging to the radiometric one of the spectrum. Only 5 nm colour-matching functions are
// in colord-data; the "1 nm" variants use them interpolated (3rd-order Lagrange) to 1 nm.
using System;
using Tools.Lighting.Colorimetry.ColorSpaces;

namespace Tools.Lighting.Colorimetry
{
    public class SpectralHistogram
    {
        internal const double Km = 683.0;

        public SpectralHistogram(double[] wavelength, double[] values, string name)
        {
            if (wavelength == null || values == null || wavelength.Length != values.Length || wavelength.Length < 2)
                throw new ArgumentException("wavelength and values must be two arrays of the same length (at least 2)");
            Wavelength = (double[])wavelength.Clone();
            Values = (double[])values.Clone();
            Name = name;
        }

        public double[] Wavelength { get; }
        public double[] Values { get; }
        public string Name { get; }

        /// <summary>
        /// Tristimulus values of the spectrum. cmfStepNm 1 or 5 selects the CMF grid; with
        /// interpolateCmf the CMF is read at the spectrum's own wavelengths (weights = bin widths),
        /// otherwise the spectrum is read at the CMF wavelengths with the given interpolation.
        /// </summary>
        public CIEXYZ CalculateCIEXYZ(InterpolationMethod interpolation, int cmfStepNm, bool interpolateCmf, bool cie1964Observer)
        {
            var table = cie1964Observer ? StandardData.Cmf1964 : StandardData.Cmf1931;
            var cmfWl = table.Wavelength;
            var cmf = new[] { table.Rows[0], table.Rows[1], table.Rows[2] };
            if (cmfStepNm == 1)
            {
                int n = (int)Math.Round(cmfWl[cmfWl.Length - 1] - cmfWl[0]) + 1;
                var wl1 = new double[n];
                var cmf1 = new[] { new double[n], new double[n], new double[n] };
                for (int i = 0; i < n; i++)
                {
                    wl1[i] = cmfWl[0] + i;
                    for (int c = 0; c < 3; c++)
                        cmf1[c][i] = Interpolate(cmfWl, cmf[c], wl1[i], InterpolationMethod.Lagrange3rdOrder);
                }
                cmfWl = wl1;
                cmf = cmf1;
            }
            var xyz = new double[3];
            if (interpolateCmf)
            {
                for (int i = 0; i < Wavelength.Length; i++)
                {
                    double lo = i == 0 ? Wavelength[0] : (Wavelength[i - 1] + Wavelength[i]) / 2;
                    double hi = i == Wavelength.Length - 1 ? Wavelength[i] : (Wavelength[i] + Wavelength[i + 1]) / 2;
                    for (int c = 0; c < 3; c++)
                        xyz[c] += Values[i] * Interpolate(cmfWl, cmf[c], Wavelength[i], interpolation) * (hi - lo);
                }
            }
            else
            {
                double step = cmfWl[1] - cmfWl[0];
                for (int i = 0; i < cmfWl.Length; i++)
                {
                    double s = ValueAt(cmfWl[i], interpolation);
                    for (int c = 0; c < 3; c++)
                        xyz[c] += s * cmf[c][i] * step;
                }
            }
            return new CIEXYZ(Km * xyz[0], Km * xyz[1], Km * xyz[2]);
        }

        /// <summary>Spectral value at wl; 0 outside the sampled range.</summary>
        internal double ValueAt(double wl, InterpolationMethod method) => Interpolate(Wavelength, Values, wl, method);

        internal static double Interpolate(double[] x, double[] y, double at, InterpolationMethod method)
        {
            int n = x.Length;
            if (method == InterpolationMethod.Histogram)
            {
                double first = x[0] - (x[1] - x[0]) / 2, last = x[n - 1] + (x[n - 1] - x[n - 2]) / 2;
                if (at < first || at > last) return 0;
                for (int i = 0; i < n - 1; i++)
                    if (at < (x[i] + x[i + 1]) / 2) return y[i];
                return y[n - 1];
            }
            if (at < x[0] || at > x[n - 1]) return 0;
            int k = Array.BinarySearch(x, at);
            if (k >= 0) return y[k];
            k = ~k - 1; // x[k] < at < x[k + 1]
            int order = method == InterpolationMethod.Lagrange2ndOrder ? 2 : method == InterpolationMethod.Lagrange3rdOrder ? 3 : 1;
            if (order > n - 1) order = n - 1;
            // points used: order + 1 neighbours around the interval
            int startIndex = order == 2 ? (at - x[k] < x[k + 1] - at ? k - 1 : k) : k - (order - 1) / 2;
            startIndex = Math.Max(0, Math.Min(n - order - 1, startIndex));
            double sum = 0;
            for (int i = startIndex; i <= startIndex + order; i++)
            {
                double l = 1;
                for (int j = startIndex; j <= startIndex + order; j++)
                    if (j != i) l *= (at - x[j]) / (x[i] - x[j]);
                sum += l * y[i];
            }
            return sum;
        }
    }
}
