using System.Runtime.InteropServices;

namespace SYREREX
{
    /// <summary>
    /// Holds a Device that is handed in (or replaced) before Connect.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IDeviceControl))]
    [Guid(GUIDs.COM_DeviceControl)]
    public class DeviceControl : AOBase, IDeviceControl
    {
        public Device Device { get; set; }

        public virtual void Connect(string uriString) => Device.Connect(uriString);

        public virtual void Disconnect() => Device.Disconnect();
    }
}
