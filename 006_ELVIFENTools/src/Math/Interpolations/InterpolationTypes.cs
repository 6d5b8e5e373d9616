using System;

namespace ELVIFEN.Tools.Math.Interpolations {
    /// <summary>
    /// Describes the various types of intepolation that could be done using the
    /// <see cref="IInterpolate1DFunction"/>.
    /// </summary>
    public enum InterpolationTypes {
        /// <summary>
        /// NearestNeighbour is value zero, so it is what default(InterpolationTypes) yields.
        /// </summary>
        NearestNeighbour,
        Linear,
        Lagrange,
        CubicSpline,
        AkimaSpline,
        Logarithmic,
        flat,
        linear,
        quadratic,
        Direct
    }
}
