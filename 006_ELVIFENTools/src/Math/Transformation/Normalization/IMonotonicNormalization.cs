namespace ELVIFEN.Tools.Math.Transformation.Normalization {
    /// <summary>
    /// Describes a monotonic normalization function that can be inverted and has a known minimum
    /// and maximum value.
    /// </summary>
    public interface IMonotonicNormalization : INormalization {
        /// <summary>The (known) minimum value of the normalization function.</summary>
        float Min { get; }

        /// <summary>The (known) maximum value of the normalization function.</summary>
        float Max { get; }
    }
}
