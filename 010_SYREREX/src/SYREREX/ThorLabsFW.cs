using System;
using System.Runtime.InteropServices;

using ZALDEDEX.IO.ThorLabs;

namespace SYREREX
{
    /// <summary>
    /// COM wrapper for the filter wheel; every property forwards straight to the underlying device
    /// without caching a value.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(IThorLabsFW))]
    [Guid("F965E27D-FB35-4201-826F-A94DF789A48A")]
    public class ThorLabsFW : Device, IThorLabsFW
    {
        /// <summary>
        /// The double cast goes through the common device base type, so it throws if ELVIFEN42Device
        /// holds any other device type.
        /// </summary>
        internal ZALDEDEX.IO.ThorLabs.ThorLabsFW _ThorLabsFW => (ZALDEDEX.IO.ThorLabs.ThorLabsFW)(ZALDEDEX.IO.Device)ELVIFEN42Device;

        internal ThorLabsFW(ZALDEDEX.IO.ThorLabs.ThorLabsFW thorLabsFW)
        {
            ELVIFEN42Device = thorLabsFW; 
        }
        public ThorLabsFW() : this(new ZALDEDEX.IO.ThorLabs.ThorLabsFW()) { }

        public int BaudRate { get => _ThorLabsFW.BaudRate; set => _ThorLabsFW.BaudRate = value; }
        public int StepperCount { get => _ThorLabsFW.StepperCount; set => _ThorLabsFW.StepperCount = value; }
        /// <summary>
        /// A set here is forwarded as is; this wrapper checks no range against StepperCount.
        /// </summary>
        public int StepperPosition { get => _ThorLabsFW.StepperPosition; set => _ThorLabsFW.StepperPosition = value; }
    }
}
