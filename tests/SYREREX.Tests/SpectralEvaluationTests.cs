/*
 * Feeds illuminant spectra read from files, and synthetic Gaussian spectra, to SYREREXSystem's
 * evaluation methods. It checks chromaticity, colour temperature, rendering indices, peak,
 * centroid, dominant wavelength and purity. It then checks CCT search and gamut correction on
 * single XYZ vectors. Colord rebuilds each file's wavelength axis from the start and end values in
 * its header.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    /// <summary>
    /// Spectral evaluation and CIE XYZ vectors through SYREREX's wrappers over the
    /// Tools.Lighting stand-in (CIE data from Debian's colord-data).
    /// </summary>
    public class SpectralEvaluationTests
    {
        readonly SYREREXSystem AOSystem = new SYREREXSystem();

        /// <summary>A spectrum of colord-data's illuminant folder (one set, evenly spaced).</summary>
        static (double[] wl, double[] e) Colord(string name)
        {
            // Header values follow their keys after a tab, and the data are the
            // whitespace-separated numbers on the line after BEGIN_DATA. Wavelengths are spread
            // evenly: from 300 to 780 with 97 values gives 300, 305, … 780.
            var lines = File.ReadAllLines("/usr/share/colord/illuminant/" + name + ".sp");
            double Field(string key) => double.Parse(lines.First(l => l.StartsWith(key)).Split('\t')[1], CultureInfo.InvariantCulture);
            var e = lines[Array.FindIndex(lines, l => l.Trim() == "BEGIN_DATA") + 1]
                .Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            double from = Field("SPECTRAL_START_NM"), to = Field("SPECTRAL_END_NM");
            return (e.Select((_, i) => from + i * (to - from) / (e.Length - 1)).ToArray(), e);
        }

        /// <summary>
        /// Unit-height Gaussian. Dividing the full width at half maximum by 2.3548, which is 2√(2
        /// ln 2), gives the standard deviation.
        /// </summary>
        static double[] Gauss(double[] wl, double peak, double fwhm) => wl.Select(l => Math.Exp(-0.5 * Math.Pow((l - peak) / (fwhm / 2.3548), 2))).ToArray();

        [Fact]
        public void IlluminantA_Chromaticity_CCT_ColourRendering()
        {
            var (wl, e) = Colord("CIE-A");
            var xyz = AOSystem.CalculateSpectralCIEXYZ(ref wl, ref e, InterpolationMethods.Linear, CalculationMethods.Use5nmValues, ColorimetricObserver.CIE1931);
            double sum = xyz.CIEX + xyz.CIEY + xyz.CIEZ;
            Assert.Equal(0.44757, xyz.CIEX / sum, 1e-4);
            Assert.Equal(0.40745, xyz.CIEY / sum, 1e-4);

            var a = AOSystem.CreateSpectralEvaluationWithDistance(ref wl, ref e, 2000);
            Assert.Equal(2856, a.ColorTemperature, 1.0);
            Assert.Equal(0, a.DeltaUV, 1e-4);
            Assert.Equal(100, a.Ra, 0.1);
            Assert.Equal(14, a.Ri.Length);
            Assert.All(a.Ri, r => Assert.Equal(100, r, 0.1));
            // Radiant intensity is irradiance times distance squared. With 2000 read as
            // millimetres that is 2 m, and 2 squared gives the factor 4.
            Assert.Equal(4 * a.Irradiance, a.RadiantIntensity, 6);
            Assert.True(double.IsNaN(a.CIE1951ScotopicV) && double.IsNaN(a.TLCI2012) && float.IsNaN(a.CIE224.Rf) && float.IsNaN(a.TM30.Rg));
        }

        [Fact]
        public void FluorescentF7_UsesDaylightReference()
        {
            // CIE 15 lists F7 (a broad-band daylight lamp) with CCT 6500 K and Ra 90.
            var (wl, e) = Colord("CIE-F7");
            var f7 = AOSystem.CreateSpectralEvaluation(ref wl, ref e);
            Assert.InRange(f7.ColorTemperature, 6480, 6520);
            Assert.InRange(f7.Ra, 89.5, 90.5);
        }

        [Fact]
        public void NarrowBandLed_Peak_Centroid_DominantWavelength_Purity()
        {
            var wl = Enumerable.Range(380, 401).Select(i => (double)i).ToArray();
            var main = Gauss(wl, 590, 10);
            var e = main.Zip(Gauss(wl, 620, 10), (p, q) => p + 0.5 * q).ToArray();
            var led = AOSystem.CreateSpectralEvaluation(ref wl, ref e);
            Assert.Equal(590, led.Peak);
            // The centroid weights 590 by 1 and 620 by 0.5: (590 + 310) / 1.5 = 600.
            Assert.Equal(600, led.LCenter, 0.01);
            // Each Gaussian integrates to height × σ√(2π). With σ = 10 / 2.3548 ≈ 4.25, the total
            // is 1.5 × 4.25 × 2.507 ≈ 15.97.
            Assert.Equal(1.5 * 10 / 2.3548 * Math.Sqrt(2 * Math.PI), led.Irradiance, 1e-3);

            var amber = AOSystem.CreateSpectralEvaluation(ref wl, ref main);
            Assert.InRange(amber.DomWavelength, 589, 591);
            Assert.InRange(amber.Purity, 0.98, 1.0);

            // blue + red lies beyond the purple line: complementary wavelength, negative
            var purple = Gauss(wl, 450, 20).Zip(Gauss(wl, 640, 20), (p, q) => p + q).ToArray();
            var mix = AOSystem.CreateSpectralEvaluation(ref wl, ref purple);
            Assert.InRange(mix.DomWavelength, -575, -540);
            Assert.InRange(mix.Purity, 0.5, 1.0);
        }

        [Fact]
        public void CIEXYZVector_CCT_And_GamutCorrection()
        {
            var a = AOSystem.CreateCIEXYZVector(109.850, 100.0, 35.585); // illuminant A white point
            Assert.Equal(2856, a.CalculateCCT(1000, 20000), 1.0);
            // The white point lies near 2856 K, below the 3000 K lower bound, so the search there
            // returns NaN.
            Assert.True(double.IsNaN(a.CalculateCCT(3000, 20000)));

            // A chromaticity inside the gamut comes back unchanged.
            Assert.Equal(a.CIEX, AOSystem.TristimulusGamutCorrectionOfVector(a, 0.5f).CIEX, 9);
            // x = 0.1, y = 0.9 lies beyond the green spectrum locus
            var outside = AOSystem.TristimulusGamutCorrection(10, 90, 0, 0.5f);
            Assert.Equal(90, outside.CIEY, 9);
            double s = outside.CIEX + outside.CIEY + outside.CIEZ;
            Assert.True(outside.CIEY / s < 0.9 && outside.CIEZ >= 0);
            // Correcting an already corrected vector changes nothing.
            Assert.Equal(outside.CIEX, AOSystem.TristimulusGamutCorrectionOfVector(outside, 0.5f).CIEX, 6);
            var limited = AOSystem.TristimulusGamutCorrection(10, 90, 0, 0.01f);
            // With factor 0.01 the y chromaticity moves 1 % of the way from 0.9 towards 1/3: 1/3 +
            // (0.9 − 1/3) × 0.99 ≈ 0.8943.
            Assert.Equal(1.0 / 3 + (0.9 - 1.0 / 3) * 0.99, limited.CIEY / (limited.CIEX + limited.CIEY + limited.CIEZ), 9);
        }
    }
}
