// Stand-in for Tools.Lighting.Colorimetry.InterpolationMethod of the maker's Tools.Lighting library
// (not in the repo): how a spectrum is read between its sample wavelengths.
namespace Tools.Lighting.Colorimetry
{
    public enum InterpolationMethod
    {
        Linear,
        Lagrange2ndOrder,
        Lagrange3rdOrder,
        /// <summary>Each value holds over its bin (edges half-way between sample wavelengths).</summary>
        Histogram,
    }
}
