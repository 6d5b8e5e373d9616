/*
 * Declares the IDispatch COM contract for a sampled blink signal, with the IAOBase error and
 * property members. It exposes the samples and their rate, resampling into a new BlinkSignal, an
 * Analyze step bounded by an upper frequency in Hz, and indexed access to BlinkCycle results.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("63B51C7A-DC21-4B6B-9987-34C0323F64C3")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBlinkSignal : IAOBase
    {
        ErrCode LastError { get; }

        void ThrowException(string Message, ErrCode ErrNo);

        string[] Properties { get; }

        object GetProperty(string propertyName);

        void SetProperty(string propertyName, object propertyValue);

        double OnTrigger { get; }

        double SamplingRateHz { get; }

        double[] X { get; }

        double[] Y { get; }

        double[] Z { get; }

        double[] T { get; }

        /// <summary>
        /// Returns the BlinkSignal class, not the interface, so COM clients receive the class
        /// object.
        /// </summary>
        BlinkSignal SamplingRateConversion(double newSamplingRateHz);

        int Analyze(double upperBlinkFrequencyLimit_Hz);

        BlinkCycle GetBlinkCycle(int index);
    }
}
