using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ELVIFEN.GeneralPhotometry.IO;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// Conversions the way examples/PhotometricFileConvert does them: read through
    /// IIntensityFileHelper, hand the distribution to the first format class of the output
    /// extension that takes it (newest first), write, read back.
    /// </summary>
    public class IOExampleRoundTripTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "IOExampleRoundTripTests_" + Guid.NewGuid().ToString("N"));

        public IOExampleRoundTripTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        static readonly double[] Candela = { 318, 307, 276, 225, 159, 82, 0 };

        /// <summary>LM-63-2002, type C, one horizontal angle (rotational), γ 0..90 in 15° steps.</summary>
        string OnePlaneIes()
        {
            string path = Path.Combine(dir, "t.ies");
            File.WriteAllText(path, string.Join("\n", "IESNA:LM-63-2002", "[TEST] demo", "[MANUFAC] lab", "TILT=NONE",
                "1 1000 1 7 1 1 2 0.1 0.1 0.05", "1 1 50", "0 15 30 45 60 75 90", "0", string.Join(" ", Candela)) + "\n", Encoding.ASCII);
            return path;
        }

        /// <summary>DIN EN 13032 cells by hand: I·2π·(cos γ− − cos γ+), borders half way between the angles.</summary>
        static double HandFlux()
        {
            double flux = 0, d = Math.PI / 180;
            for (int i = 0; i < Candela.Length; i++)
                flux += Candela[i] * 2 * Math.PI * (Math.Cos(Math.Max(0, 15 * i - 7.5) * d) - Math.Cos((15 * i + 7.5) * d));
            return flux;   // 990.51 lm
        }

        static IIntensityFile Convert(string input, string output)
        {
            IIntensityFile source = IIntensityFileHelper.FromFile(input);
            foreach (Type type in Enumerable.Reverse(IIntensityFileHelper.GetMatchingTypes(Path.GetExtension(output)) ?? new List<Type>()))
            {
                IIntensityFile target = (IIntensityFile)Activator.CreateInstance(type);
                if (!target.SetIntensityDistribution(source.IntensityDistribution))
                    continue;
                bool written;
                using (FileStream stream = new FileStream(output, FileMode.Create))
                    written = target.WriteFile(output, stream);
                if (written)
                    return IIntensityFileHelper.FromFile(output);
            }
            return null;
        }

        [Fact]
        public void OnePlaneIes_IsAFullCircle_FluxAndLdtPlaneDistance()
        {
            var ies = IIntensityFileHelper.FromFile(OnePlaneIes());
            Assert.Equal(HandFlux(), ies.IntensityDistribution.TotalFlux, 6);   // was 969.9: C345..C360 left out

            string ldt = Path.Combine(dir, "t.ldt");
            Assert.NotNull(Convert(ies.Filename, ldt));
            string[] lines = File.ReadAllLines(ldt);
            Assert.Equal("24", lines[3].Trim());                                  // Mc
            Assert.Equal("15", lines[4].Trim());                                  // Dc, was -1
        }

        [Fact]
        public void IesToLdt_KeepsIntensitiesAndFlux()
        {
            var back = Convert(OnePlaneIes(), Path.Combine(dir, "t.ldt"));
            Assert.Equal(HandFlux(), back.IntensityDistribution.TotalFlux, 1);  // was 1000 (default lamp, LOR 100 %)
            Assert.Equal(318, back.IntensityDistribution[0.0, 0.0], 1);
        }

        /// <summary>An LDT file of symmetry isym: mc C planes dc apart, ng γ angles dg apart, one lamp set, cd/klm.</summary>
        string Ldt(string name, int isym, int mc, int dc, int ng, int dg, double lampflux, IEnumerable<object> candela)
        {
            string ldt = Path.Combine(dir, name);
            var dr = Enumerable.Repeat((object)"0.5", 10);
            var header = new object[] { "Lab", 1, isym, mc, dc, ng, dg, "R-1", "Downlight", "D-1", name, "01.02.2024 12:00:00 tester",
                600, 600, 100, 500, 500, 0, 0, 0, 0, 100, 100, 1, 0, 1, 1, "LED", lampflux, 3000, 80, 20 };
            var angles = Enumerable.Range(0, mc).Select(i => (object)(dc * i)).Concat(Enumerable.Range(0, ng).Select(i => (object)(dg * i)));
            File.WriteAllText(ldt, string.Join("\r\n", header.Concat(dr).Concat(angles).Concat(candela)) + "\r\n", Encoding.ASCII);
            return ldt;
        }

        [Fact]
        public void RotationalLdtToIes_IsWritten()
        {
            string ldt = Ldt("r.ldt", 1, 24, 15, 7, 15, 1000, Candela.Cast<object>());
            double flux = IIntensityFileHelper.FromFile(ldt).IntensityDistribution.TotalFlux;

            var back = Convert(ldt, Path.Combine(dir, "r.ies"));                // was null: "cannot write"
            Assert.NotNull(back);
            Assert.Equal(flux, back.IntensityDistribution.TotalFlux, 1);
        }

        [Fact]
        public void LdtToLdt_KeepsIntensitiesAndFlux()
        {
            // 2000 lm lamp, 12 C planes (symmetry 0), γ 0..180 in 10°: 200 cd/klm · cos γ below the horizon
            var cd = Enumerable.Range(0, 12 * 19).Select(i => (object)Math.Round(Math.Max(0, 200 * Math.Cos(i % 19 * 10 * Math.PI / 180)), 3));
            string ldt = Ldt("l.ldt", 0, 12, 30, 19, 10, 2000, cd);
            var source = (Eulumdat)IIntensityFileHelper.FromFile(ldt);
            double flux = source.IntensityDistribution.TotalFlux;

            // written back by the object that read it, and by a new one as the example does
            string same = Path.Combine(dir, "same.ldt");
            using (var stream = new FileStream(same, FileMode.Create))
                Assert.True(source.WriteFile(same, stream));
            foreach (var back in new[] { IIntensityFileHelper.FromFile(same), Convert(ldt, Path.Combine(dir, "new.ldt")) })
            {
                Assert.Equal(flux, back.IntensityDistribution.TotalFlux, 1);
                Assert.Equal(400, back.IntensityDistribution[0.0, 0.0], 2);
            }
        }
    }
}
