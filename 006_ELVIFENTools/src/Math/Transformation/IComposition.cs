namespace ELVIFEN.Tools.Math.Transformation {
    /// <summary>
    /// Describes a composition of more than one <see cref="ITransformation" />.
    /// </summary>
    /// <typeparam name="T">Type of the composed <see cref="ITransformation" />.</typeparam>
    public interface IComposition<out T> : ITransformation where T : ITransformation {
        /// <summary>
        /// Because T is covariant, an IComposition of a derived transformation can be used as one
        /// of its base type.
        /// </summary>
        T BaseTransformation { get; }
    }
}
