using System;
using System.Runtime.InteropServices;

namespace ELVIFEN.Tools.Math {
    /// <summary>
    /// Provides functionality to calculate the next representable number
    /// in 32-bit floating point format.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct SingleIntUnion {
        /// <summary>
        /// Single precision 32-bit floating point number.
        /// </summary>
        [FieldOffset(0)]
        public Single Single;

        /// <summary>
        /// Signed 32-bit integer.
        /// </summary>
        [FieldOffset(0)]
        public Int32 Int32;
    }
}
