/*
 * Declares a late-bound (IDispatch) COM contract for one blink cycle's read-only results, next to
 * the shared IAOBase members for errors and named properties. It exposes scalar timing and
 * luminance figures, a colour array and X, Y, Z and T arrays. IBlinkSignal.GetBlinkCycle hands out
 * BlinkCycle objects by index.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    /// <summary>
    /// No member here carries a DispId, so COM interop assigns the dispatch ids and late-bound
    /// clients should bind by name.
    /// </summary>
    [Guid("80E71F4F-1037-487E-8ED0-FBC863091FE7")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBlinkCycle : IAOBase
    {
        ErrCode LastError { get; }

        void ThrowException(string Message, ErrCode ErrNo);

        string[] Properties { get; }

        object GetProperty(string propertyName);

        void SetProperty(string propertyName, object propertyValue);

        double SamplingRate { get; }

        double RampUpTime_ms { get; }

        double MaxLuminance { get; }

        double[] Color { get; }

        double AverageLuminance { get; }

        double OnTime { get; }

        double[] Time { get; }

        double Time5Percent_ms { get; }

        double Time95Percent_ms { get; }

        double[] X { get; }

        double[] Y { get; }

        double[] Z { get; }

        double[] T { get; }
    }
}
