using System.Runtime.InteropServices;

namespace SYREREX
{
    /// <summary>
    /// Device on any adapter (GPIB, serial, CAN, TCP, UDP, TEXT, FNGEN, VISA) with the SCPI
    /// shortcuts of the GPIB bus.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IDevice), typeof(IGenericDevice))]
    [Guid(GUIDs.COM_GenericDevice)]
    public class GenericDevice : Device, IGenericDevice
    {
        private ZALDEDEX.IO.GenericDevice Generic42 => (ZALDEDEX.IO.GenericDevice)ELVIFEN42Device;

        public GenericDevice() : base(new ZALDEDEX.IO.GenericDevice()) { }

        public void Trigger() => Generic42.Trigger();
        public void Clear() => Generic42.Clear();
        public void Local() => Generic42.Local();
        public void Remote() => Generic42.Remote();
    }
}
