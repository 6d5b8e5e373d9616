/*
 * Exposes one analyzed blink cycle from the signal-processing library to COM clients as read-only
 * properties. The library cycle sits in the base class's m_WrappedObject through
 * _SingleBlinkCycle, and every property reads from it on each access, so nothing is cached here.
 * X, Y, Z and T come from the cycle's Signal rather than from the cycle itself.
 */
using System;
using System.Runtime.InteropServices;

using Tools.Lighting.SignalProcessing;

namespace SYREREX
{
    [Guid("883E74AA-A6A3-4939-974A-20EE5FF36275")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IBlinkCycle))]
    public sealed class BlinkCycle : AOBase , IBlinkCycle
    {
        /// <summary>
        /// The getter casts m_WrappedObject on every read, so it throws InvalidCastException if the
        /// base field holds any other type.
        /// </summary>
        internal Tools.Lighting.SignalProcessing.SingleBlinkCycle _SingleBlinkCycle
        {
            get => (Tools.Lighting.SignalProcessing.SingleBlinkCycle)m_WrappedObject;
            set => m_WrappedObject = value;
        }

        /// <summary>
        /// Only code in this assembly can create instances; BlinkSignal.Analyze builds one for each
        /// cycle it finds.
        /// </summary>
        internal BlinkCycle(Tools.Lighting.SignalProcessing.SingleBlinkCycle singleBlinkCycle)
        {
            _SingleBlinkCycle = singleBlinkCycle;
        }

        public double SamplingRate => _SingleBlinkCycle.SamplingRate;

        public double RampUpTime_ms => _SingleBlinkCycle.RampUpTime_ms;

        public double MaxLuminance => _SingleBlinkCycle.MaxLuminance;

        public double[] Color => _SingleBlinkCycle.Color;

        public double AverageLuminance => _SingleBlinkCycle.AverageLuminance;

        public double OnTime => _SingleBlinkCycle.OnTime;
        public double[] Time => _SingleBlinkCycle.Time;
        public double Time5Percent_ms => _SingleBlinkCycle.Time5Percent_ms;
        public double Time95Percent_ms => _SingleBlinkCycle.Time95Percent_ms;

        public double[] X => _SingleBlinkCycle.Signal.X;

        public double[] Y => _SingleBlinkCycle.Signal.Y;

        public double[] Z => _SingleBlinkCycle.Signal.Z;

        public double[] T => _SingleBlinkCycle.Signal.T; 
    }
}
