namespace ELVIFEN.Tools.Math.Transformation.Interpolation {
    /// <summary>
    /// Describes an interpolation of a float value between [0..1] to an character range
    /// between [0..255].
    /// </summary>
    public interface IByteInterpolation : ITransformation {
        /// <summary>Converts the value for instance from [0..1] to a byte representation in [0...255].</summary>
        /// <param name="x">The value.</param>
        /// <returns>
        /// The converted byte representation.
        /// </returns>
        byte TransformToByte(float x);
    }
}
