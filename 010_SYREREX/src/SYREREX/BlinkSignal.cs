/*
 * Wraps a library blink signal for COM and runs blink analysis on it. A client calls Analyze
 * first, which splits the signal into cycles and stores them as BlinkCycle wrappers; GetBlinkCycle
 * then reads from that stored array by index. SamplingRateConversion returns a new wrapper around
 * the converted signal and leaves this one and its stored cycles as they are.
 */
using System;
using System.Runtime.InteropServices;

using Tools.Lighting.SignalProcessing;


namespace SYREREX
{
    [Guid("74467A9C-D1E9-4CDE-950E-D4A45764F185")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IBlinkSignal))]
    public sealed class BlinkSignal : AOBase , IBlinkSignal
    {
        /// <summary>
        /// Null until Analyze succeeds; each successful Analyze call replaces the whole array.
        /// </summary>
        private BlinkCycle[] BlinkCycles;
        internal Tools.Lighting.SignalProcessing.BlinkSignal _BlinkSignal
        { 
            get => (Tools.Lighting.SignalProcessing.BlinkSignal)m_WrappedObject;
            set=>m_WrappedObject = value;
        }

        internal BlinkSignal(Tools.Lighting.SignalProcessing.BlinkSignal blinkSignal)
        {
            _BlinkSignal = blinkSignal;
        }

        public double OnTrigger => _BlinkSignal.OnTrigger;

        public double SamplingRateHz => _BlinkSignal.SamplingRateHz;

        public double[] X => _BlinkSignal.X;

        public double[] Y => _BlinkSignal.Y;

        public double[] Z => _BlinkSignal.Z;

        public double[] T => _BlinkSignal.T;

        public BlinkSignal SamplingRateConversion(double newSamplingRateHz)
        {
            return new BlinkSignal(_BlinkSignal.SamplingRateConversion(newSamplingRateHz));
        }

        /// <summary>
        /// Returns the cycle count so a COM client can call GetBlinkCycle for 0 to count-1. Errors
        /// are logged and rethrown; if the library call throws, BlinkCycles keeps its previous
        /// value.
        /// </summary>
        public int Analyze(double upperBlinkFrequencyLimit_Hz)
        {
            try
            {
                SingleBlinkCycle[] singleBlinkCycles = BlinkAnalysis.Analyze(_BlinkSignal, upperBlinkFrequencyLimit_Hz);
                Logger.Log.Info($"BlinkSignal.Analyze({upperBlinkFrequencyLimit_Hz}) -> {singleBlinkCycles.Length} cycles");
                BlinkCycles = new BlinkCycle[singleBlinkCycles.Length];

                for (int i = 0; i < singleBlinkCycles.Length; i++)
                {
                    BlinkCycles[i] = new BlinkCycle(singleBlinkCycles[i]);
                }
                return BlinkCycles.Length;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("BlinkSignal.Analyze " + ex.GetType().Name + " - " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Throws NullReferenceException before Analyze has run, and IndexOutOfRangeException for
        /// an index outside 0 to count-1.
        /// </summary>
        public BlinkCycle GetBlinkCycle(int index)
        {
            return BlinkCycles[index];
        }
    }
}
