using System;

#region

#endregion

namespace ELVIFEN.Tools.Math.Ranges
{
    /// <summary>
    ///     Exception thrown when a range is empty.
    /// </summary>
    public class EmptyRangeException : InvalidRangeException
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="message"> Exception message. </param>
        /// <param name="innerException"> Inner exception, if any. </param>
        public EmptyRangeException(string message = null, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
