/*
 * Checks that the BELVEDEX export reports itself unavailable and returns false until the plugins
 * folder under AOFolder is added as a plug-in directory. After that it writes one file into the
 * folder named by LUCIDSHAPE_OUT, with a horizontal angle header, sizes 37 by 24 and the
 * distribution's values.
 */
using System;
using System.IO;
using System.Linq;
using SYREREX;
using Xunit;

namespace SYREREX.Tests
{
    public class BelvedexTests
    {
        /// <summary>
        /// The 001 plug-in is copied by the build into bin/.../plugins (not beside SYREREX.dll), so
        /// it is only found once that folder is added as plug-in directory.
        /// </summary>
        [Fact]
        public void Belvedex_ExportsThroughPluginIntoStandIn_NotAvailableWithoutPlugin()
        {
            var AOSystem = new SYREREXSystem();
            var lid = SYREREXSystemTests.Lambert(AOSystem);
            Assert.False(File.Exists(Path.Combine(AOSystem.AOFolder, "SYREREX.BELVEDEX.dll")));
            Assert.False(AOSystem.BELVEDEX_Available);
            Assert.False(AOSystem.BELVEDEX(lid, "Lambert"));

            var outDir = Path.Combine(Path.GetTempPath(), "SYREREX.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outDir);
            // Set before the export so the file goes to this new, empty folder, where Single finds
            // exactly one file.
            Environment.SetEnvironmentVariable("LUCIDSHAPE_OUT", outDir);
            AOSystem.AddPluginDirectory(Path.Combine(AOSystem.AOFolder, "plugins"));
            Assert.True(AOSystem.BELVEDEX_Available);
            Assert.True(AOSystem.BELVEDEX(lid, "Lambert"));

            var lines = File.ReadAllLines(Directory.GetFiles(outDir).Single());
            Assert.Equal("AngleType Horizontal", lines[0]);
            Assert.Equal("ParameterRange 0 180 0 345", lines[1]);
            Assert.Equal("Sizes 37 24", lines[2]);
            // The first data line holds 1000 in every entry; twelve lines on, the sixth entry is
            // 500, half of that.
            Assert.All(lines[3].Split(' '), v => Assert.Equal(1000, double.Parse(v, System.Globalization.CultureInfo.InvariantCulture), 3));
            Assert.Equal(500, double.Parse(lines[3 + 12].Split(' ')[5], System.Globalization.CultureInfo.InvariantCulture), 2);
        }
    }
}
