/*
 * Exposes a color fidelity result to COM as read-only properties that forward to the library
 * object held in the base m_WrappedObject. SpectralEvaluation creates these for its CIE224 and
 * TM-30 results.
 */
using System.Runtime.InteropServices;

using Tools.Lighting.Colorimetry.ColorFidelity;

namespace SYREREX
{
    [Guid("61CEF783-142D-4EEC-B32B-6E16541E0192")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ICFIResult))]

    public sealed class CFIResult : AOBase, ICFIResult
    {
        /// <summary>
        /// The getter casts m_WrappedObject on each read, so every property fails if the base field
        /// holds another type.
        /// </summary>
        internal Tools.Lighting.Colorimetry.ColorFidelity.CFIResult _CFIResult 
        { 
            get => (Tools.Lighting.Colorimetry.ColorFidelity.CFIResult)m_WrappedObject;
            set => m_WrappedObject = value;
        }

        private CFIResult()
        {
        }

        /// <summary>
        /// Wraps an already computed library result; nothing is calculated here.
        /// </summary>
        internal CFIResult(Tools.Lighting.Colorimetry.ColorFidelity.CFIResult CFIResult)
        {
            _CFIResult = CFIResult;
        }

        public float[] BinDeltaA => _CFIResult.BinDeltaA;

        public float[] BinDeltaB => _CFIResult.BinDeltaB;

        public float[] BinRfi => _CFIResult.BinRfi;

        public float[] DeltaA => _CFIResult.DeltaA;

        public float[] DeltaB => _CFIResult.DeltaB;

        public float Rf => _CFIResult.Rf;

        public float[] Rfi => _CFIResult.Rfi;

        public float Rg => _CFIResult.Rg;

    }
}
