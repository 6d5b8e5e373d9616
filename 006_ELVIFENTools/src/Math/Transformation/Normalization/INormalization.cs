namespace ELVIFEN.Tools.Math.Transformation.Normalization {
    /// <summary>
    /// Describes a normalization function.
    /// </summary>
    public interface INormalization : ITransformation {
    }
}
