using ELVIFEN.GeneralPhotometry.Spatial;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>Faults seen in the spatial (luminance image) code.</summary>
    public class SpatialSeenFaultsTests
    {
        [Fact]
        public void CieRgbChannelsAreReadAsRGB()
        {
            // colour images come as channels R, G, B (camera header Value0 = R); pure CIE R
            var rgb = new double[1, 1, 3];
            rgb[0, 0, 0] = 1;
            var lxy = new LuminanceImage(rgb).GetDoubleLxyValues();
            Assert.Equal(1.0, lxy[0, 0, 0], 4);        // Y of the R primary
            Assert.Equal(0.7347, lxy[0, 0, 1], 4);     // chromaticity of CIE R (700 nm)
            Assert.Equal(0.2653, lxy[0, 0, 2], 4);
        }
    }
}
