namespace ELVIFEN.Tools.Math.Transformation {

    /// <summary>
    /// Describes any transformation function.
    /// </summary>
    public interface ITransformation {
        /// <summary>Applies the given transformation function.</summary>
        /// <param name="x">The raw value.</param>
        /// <returns>The transformed value.</returns>
        float Apply(float x);
    }
}
