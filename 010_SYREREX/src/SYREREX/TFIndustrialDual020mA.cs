using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO.Tinkerforge;

namespace SYREREX
{
    /// <summary>
    /// COM wrapper for the dual 0-20 mA current input; the backing device object is held in
    /// ELVIFEN42Device, which the cast in GetCurrent relies on.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ISensor), typeof(ITFIndustrialDual020mA))]
    [Guid("0DCAC265-BBC2-46D1-83A2-ECAB46DA767E")]

    public sealed class TFIndustrialDual020mA : Sensor , ITFIndustrialDual020mA
    {
        internal TFIndustrialDual020mA(ZALDEDEX.IO.Tinkerforge.TFIndustrialDual020mA dual020mA)
        {
            ELVIFEN42Device = dual020mA; 
        }
        public TFIndustrialDual020mA() : this(new ZALDEDEX.IO.Tinkerforge.TFIndustrialDual020mA()) { }

        /// <summary>
        /// Both channels are read in one call, and the results reach COM clients through by-ref
        /// arguments.
        /// </summary>
        public void GetCurrent(ref float Sensor0, ref float Sensor1)
        {
            ((ZALDEDEX.IO.Tinkerforge.TFIndustrialDual020mA)ELVIFEN42Device).GetCurrent(out Sensor0, out Sensor1);
        }
    }
}
