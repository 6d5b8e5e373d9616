using System;

namespace ELVIFEN.Tools.Math.Interpolations {
    /// <summary>
    /// Desribes the various types of interpolation methods.
    /// </summary>
    public enum InterpolationMethods {
        /// <summary>
        /// Member order fixes the numeric values. Bilinear is the default value.
        /// </summary>
        Bilinear,
        BicubicHermite,
        BicubicLagrange
    }
}
