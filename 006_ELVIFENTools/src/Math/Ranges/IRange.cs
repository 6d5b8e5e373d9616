using System.Collections.Generic;

namespace ELVIFEN.Tools.Math.Ranges {
    /// <summary>
    /// Describes a range of values with a start, an end and a step.
    /// </summary>
    /// <typeparam name="T">Type of the range values.</typeparam>
    public interface IRange<T> where T : struct {
        /// <summary>Gets the start of the range.</summary>
        T From { get; }

        /// <summary>Gets the end of the range.</summary>
        T To { get; }

        /// <summary>Gets the step between two values.</summary>
        T Step { get; }

        /// <summary>Gets the length of the range.</summary>
        T Length { get; }

        /// <summary>Gets the number of values in the range.</summary>
        int Count { get; }

        /// <summary>Gets the values of the range.</summary>
        IEnumerable<T> GetEnumerable();
    }
}
