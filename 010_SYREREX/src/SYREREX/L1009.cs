/*
 * Automation object whose whole behaviour is inherited from Sensor over a new
 * ZALDEDEX.IO.ELVIFEN.L1009 device.
 */
using System.Runtime.InteropServices;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ISensor), typeof(IL1009))]
    [Guid(GUIDs.COM_L1009)]
    public class L1009 : Sensor, IL1009
    {
        public L1009() : base(new ZALDEDEX.IO.ELVIFEN.L1009()) { }
    }
}
