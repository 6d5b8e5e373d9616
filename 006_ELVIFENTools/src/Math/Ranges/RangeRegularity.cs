namespace ELVIFEN.Tools.Math.Ranges {
    /// <summary>
    /// Enumerates the regularity of a <see cref="Range{T}"/> object.
    /// </summary>
    public enum RangeRegularity {
        /// <summary>
        /// Equally spaced data points, no gap in between.
        /// </summary>
        Regular,

        /// <summary>
        /// Equally spaced data points with gap between the start of the range
        /// and the first data point, but no gap between the end of the range and
        /// the last data point.
        /// </summary>
        IrregularFirstStep,

        /// <summary>
        /// Equally spaced data points with gap between the end of the range
        /// and the last data point, but no gap between the start of the range
        /// and the first data point.
        /// </summary>
        IrregularLastStep,

        /// <summary>
        /// Equally spaced data points with gap between the start and end of the range
        /// and the first and last data point.
        /// </summary>
        IrregularFirstAndLastStep,

        /// <summary>
        /// Unequally spaced data points including the regular behvariour described.
        /// </summary>
        Irregular,

        /// <summary>
        /// Unequally spaced data points not even including the regular behaviours described.
        /// </summary>
        Invalid
    }
}
