using System.Runtime.InteropServices;
using ZALDEDEX.IO;

namespace SYREREX
{
    /// <summary>
    /// Device that delivers a quantity; created by the ZALDEDEX device type name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ISensor))]
    [Guid(GUIDs.COM_Sensor)]
    public class Sensor : Device, ISensor
    {
        public Sensor() { }

        public Sensor(string typeName) : base(ZALDEDEX.IO.Device.Parse(typeName)) { }

        internal Sensor(ZALDEDEX.IO.IDevice device) : base(device) { }

        /// <summary>
        /// The driver's OpenCircuit state (No = -1, Unknown = 0, Yes = 1); 0 for drivers without one.
        /// </summary>
        public short OpenCircuit =>
            ELVIFEN42Device.GetType().GetProperty("OpenCircuit")?.GetValue(ELVIFEN42Device) is OpenCircuitState state ? (short)state : (short)0;

        public short SensorConnected => (short)-OpenCircuit;
    }
}
