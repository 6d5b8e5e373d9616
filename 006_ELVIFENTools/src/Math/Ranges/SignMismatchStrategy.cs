namespace ELVIFEN.Tools.Math.Ranges {
    /// <summary>
    /// Determines how to handle range boundaries and step values
    /// where the signs of the bounds differ from the sign of the step.
    /// </summary>
    public enum SignMismatchStrategy {
        /// <summary>
        /// Throw an exception when trying to construct a <see cref="Range"/>
        /// with bounds and step with differnt signs.
        /// </summary>
        ThrowException,

        /// <summary>
        /// If the sign of the step is negative but the bounds are positive
        /// the constructed range would be: [to..from] where (to > from).
        /// </summary>
        SwapBounds,

        /// <summary>
        /// If the sign of the step is negative but the bounds are positive
        /// the constructed range would be: [from..to] with a step of (- step).
        /// </summary>
        InvertStep
    }
}
