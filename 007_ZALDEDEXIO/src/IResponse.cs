/*
 * Declares the read-only shape of a timed measurement response and two short-backed state enums.
 */
using System;

namespace ZALDEDEX.IO
{
    public interface IRespone
    {
        DateTime TimeStart { get; }
        DateTime TimeLast { get; }
        int Count { get; }
        float Duration { get; }
        bool IsValid { get; }
        object DataObj { get; }      
    }

    public enum OpenState : short
    {
        Undefined = -1,
        Closed = 0,
        Closing = 1,
        Opening = 2,
        Open = 3,
    }

    /// <summary>
    /// Here the default value 0 means Unknown, while the default 0 of OpenState means Closed.
    /// </summary>
    public enum OpenCircuitState : short
    {
        No = -1,
        Unknown = 0,
        Yes = 1,
    }
}
