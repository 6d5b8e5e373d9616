// Stand-in for the Stitcher of the maker's Tools.Lighting.Stitching library (not in the repo):
// collects the luminance images of a camera grid measurement with the goniometer position
// (h, v, degrees) each was taken at.
using System.Collections.Generic;
using ELVIFEN.GeneralPhotometry.Spatial;

namespace Tools.Lighting.Stitching
{
    public class Stitcher
    {
        internal readonly List<(float H, float V, LuminanceImage Image)> Measurements = new List<(float, float, LuminanceImage)>();

        public void SetCameraMeasurement(float h, float v, LuminanceImage luminanceImage)
        {
            Measurements.Add((h, v, luminanceImage));
        }
    }
}
