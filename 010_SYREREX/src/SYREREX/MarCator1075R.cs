using System.Runtime.InteropServices;

namespace SYREREX
{
    /// <summary>
    /// Dial gauge; each reading is one length.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ISensor), typeof(IMarCator1075R))]
    [Guid(GUIDs.COM_MarCator1075R)]
    public class MarCator1075R : Sensor, IMarCator1075R
    {
        public MarCator1075R() : base(new ZALDEDEX.IO.Mahr.MarCator1075R()) { }
    }
}
