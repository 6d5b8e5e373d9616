// Stand-in for Tools.Lighting.Colorimetry.SpectralEvaluation of the maker's Tools.Lighting library
// (not in the repo): evaluation of one spectrum, read as spectral irradiance (W/(m²·nm)) over
// wavelength (nm); mmDistanceMillimeter is the distance for the intensity values (I = E·d²).
// Computed here: CIE 1931 colorimetry on the 5 nm grid of the colour-matching functions,
// CCT and Duv (Colorimetric.cs), CIE 13.3 Ra and R1..R14 with the test-colour samples of
// colord-data, dominant wavelength and excitation purity against the equal-energy point E
// (complementary wavelengths are negative), peak and centroid wavelength, irradiance, radiant
// intensity, PAR/PPF/PPID band values and the UNECE k1, k2 (R37: UV 250-315 / 315-400 nm per
// lumen, W/lm) and kRed (R128: share of the luminous flux in 610-780 nm).
// PLAIN STAND-INS (NaN; the standard data are not available here): CIE1951ScotopicV and the
// BS 5489 S/P ratio (no scotopic V'(λ) table), UNECE kUV (no actinic weighting S(λ) table),
// Qi (CQS samples), CIE224 (CIE 224 samples, see CFIResult.cs), TLCI2012 (see TLCIResult.cs).
using System;
using System.Linq;
using Tools.Lighting.Colorimetry.ColorFidelity;

namespace Tools.Lighting.Colorimetry
{
    public class SpectralEvaluation
    {
        const double Planck_h = 6.62607015e-34, LightSpeed = 299792458, Avogadro = 6.02214076e23;
        readonly double distanceM;

        public SpectralEvaluation(double[] wavelength, double[] energy, int mmDistanceMillimeter)
        {
            SpectralHistogram = new SpectralHistogram(wavelength, energy, string.Empty);
            distanceM = mmDistanceMillimeter / 1000.0;
            var wl = SpectralHistogram.Wavelength;
            var e = SpectralHistogram.Values;

            int iPeak = 0;
            for (int i = 1; i < e.Length; i++) if (e[i] > e[iPeak]) iPeak = i;
            Peak = wl[iPeak];
            double sum = 0, moment = 0;
            for (int i = 0; i < wl.Length - 1; i++)
            {
                double dl = wl[i + 1] - wl[i];
                sum += (e[i] + e[i + 1]) / 2 * dl;
                moment += (wl[i] * e[i] + wl[i + 1] * e[i + 1]) / 2 * dl;
            }
            Irradiance = sum;
            LCenter = moment / sum;
            RadiantIntensity = distanceM > 0 ? Irradiance * distanceM * distanceM : double.NaN;

            var cmf = StandardData.Cmf1931;
            ColormetricStep = (float)(cmf.Wavelength[1] - cmf.Wavelength[0]);
            ColormetricStart = (float)Math.Max(cmf.Wavelength[0], Math.Ceiling(wl[0] / ColormetricStep) * ColormetricStep);
            ColormetricStop = (float)Math.Min(cmf.Wavelength[cmf.Wavelength.Length - 1], Math.Floor(wl[wl.Length - 1] / ColormetricStep) * ColormetricStep);
            var xyz = Colorimetric.XYZ(Spd);
            ColorTemperature = Colorimetric.CCT(xyz[0], xyz[1], xyz[2], 1000, 25000, out double duv);
            DeltaUV = duv;
            double s3 = xyz[0] + xyz[1] + xyz[2];
            double x = xyz[0] / s3, y = xyz[1] / s3;
            Colorimetric.Boundary(x, y, out double dom, out double bx, out double by);
            Purity = Colorimetric.DistanceFromE(x, y) / Colorimetric.DistanceFromE(bx, by);
            if (double.IsNaN(dom))
            {
                Colorimetric.Boundary(2.0 / 3 - x, 2.0 / 3 - y, out double complementary, out _, out _);
                dom = -complementary;
            }
            DomWavelength = dom;

            Ri = ColourRenderingIndices(ColorTemperature);
            Ra = Ri.Take(8).Average();

            HCLE_PAR = ((float)Band(400, 700, l => 1), (float)Band(400, 500, l => 1), (float)Band(500, 600, l => 1), (float)Band(600, 700, l => 1));
            Func<double, double> photons = l => l * 1e-9 / (Planck_h * LightSpeed) / Avogadro * 1e6; // µmol/s per W
            HCLE_PPF = ((float)Band(400, 700, photons), (float)Band(400, 500, photons), (float)Band(500, 600, photons), (float)Band(600, 700, photons));
            HCLE_PPID = distanceM > 0 ? HCLE_PPF.Item1 * distanceM * distanceM : double.NaN;

            Func<double, double> V = l => SpectralHistogram.Interpolate(cmf.Wavelength, cmf.Rows[1], l, InterpolationMethod.Linear);
            double lumen = SpectralHistogram.Km * Band(380, 780, V);
            UNECE = ((float)(Band(250, 315, l => 1) / lumen), (float)(Band(315, 400, l => 1) / lumen),
                (float)(SpectralHistogram.Km * Band(610, 780, V) / lumen), float.NaN);
        }

        /// <summary>Spectral value used for colorimetry: linear, inside ColormetricStart..Stop.</summary>
        double Spd(double wl) => wl < ColormetricStart || wl > ColormetricStop ? 0 : SpectralHistogram.ValueAt(wl, InterpolationMethod.Linear);

        /// <summary>∫ E(λ)·w(λ) dλ over [from, to] on a 1 nm grid (trapezoid, linear interpolation).</summary>
        double Band(double from, double to, Func<double, double> weight)
        {
            double s = 0;
            for (double l = from; l < to - 1e-9; l += 1)
            {
                double a = SpectralHistogram.ValueAt(l, InterpolationMethod.Linear) * weight(l);
                double b = SpectralHistogram.ValueAt(l + 1, InterpolationMethod.Linear) * weight(l + 1);
                s += (a + b) / 2;
            }
            return s;
        }

        /// <summary>CIE 13.3-1995 special colour rendering indices R1..R14.</summary>
        double[] ColourRenderingIndices(double cct)
        {
            var r = new double[14];
            if (double.IsNaN(cct))
            {
                for (int i = 0; i < r.Length; i++) r[i] = double.NaN;
                return r;
            }
            Func<double, double> reference = cct < 5000 ? (Func<double, double>)(l => Colorimetric.Planck(l, cct)) : l => Colorimetric.Daylight(l, cct);
            var tcs = StandardData.TestColourSamples;
            Func<double, double> rho(int i) => l => SpectralHistogram.Interpolate(tcs.Wavelength, tcs.Rows[i], l, InterpolationMethod.Linear);

            void Source(Func<double, double> spd, out double u, out double v, out double[] ui, out double[] vi, out double[] Yi)
            {
                var w = Colorimetric.XYZ(spd);
                double k = 100 / w[1];
                Colorimetric.UV1960(w[0], w[1], w[2], out u, out v);
                ui = new double[14]; vi = new double[14]; Yi = new double[14];
                for (int i = 0; i < 14; i++)
                {
                    var f = rho(i);
                    var s = Colorimetric.XYZ(l => spd(l) * f(l));
                    Colorimetric.UV1960(s[0], s[1], s[2], out ui[i], out vi[i]);
                    Yi[i] = k * s[1];
                }
            }
            Source(reference, out double ur, out double vr, out var uri, out var vri, out var Yri);
            Source(Spd, out double uk, out double vk, out var uki, out var vki, out var Yki);
            double C(double u, double v) => (4 - u - 10 * v) / v;
            double D(double u, double v) => (1.708 * v + 0.404 - 1.481 * u) / v;
            double cr = C(ur, vr), dr = D(ur, vr), ck = C(uk, vk), dk = D(uk, vk);
            for (int i = 0; i < 14; i++)
            {
                double cki = C(uki[i], vki[i]), dki = D(uki[i], vki[i]);
                double den = 16.518 + 1.481 * cr / ck * cki - dr / dk * dki;
                double uai = (10.872 + 0.404 * cr / ck * cki - 4 * dr / dk * dki) / den;
                double vai = 5.520 / den;
                double Wr = 25 * Math.Pow(Yri[i], 1.0 / 3) - 17, Wk = 25 * Math.Pow(Yki[i], 1.0 / 3) - 17;
                double dU = 13 * Wr * (uri[i] - ur) - 13 * Wk * (uai - ur);
                double dV = 13 * Wr * (vri[i] - vr) - 13 * Wk * (vai - vr);
                r[i] = 100 - 4.6 * Math.Sqrt(dU * dU + dV * dV + (Wr - Wk) * (Wr - Wk));
            }
            return r;
        }

        public SpectralHistogram SpectralHistogram { get; }
        public double Peak { get; }
        public double LCenter { get; }
        public double DomWavelength { get; }
        public double Purity { get; }
        public double ColorTemperature { get; }
        public double DeltaUV { get; }
        public double Ra { get; }
        public double[] Ri { get; }
        public double Irradiance { get; }
        public double RadiantIntensity { get; }
        public float ColormetricStart { get; }
        public float ColormetricStop { get; }
        public float ColormetricStep { get; }
        public (float, float, float, float) HCLE_PAR { get; }
        public (float, float, float, float) HCLE_PPF { get; }
        public double HCLE_PPID { get; }
        public (float, float, float, float) UNECE { get; }

        public double CIE1951ScotopicV => double.NaN;
        public double BS5489_1_2013_SPRatio => double.NaN;
        public double[] Qi => CQS.CalculateCQS901(SpectralHistogram);
        public string CQSVersion => CQS.Version;
        public CFIResult CIE224 => CFIResult.NotAvailable();
        public TLCIResult TLCI2012 => new TLCIResult();
    }
}
