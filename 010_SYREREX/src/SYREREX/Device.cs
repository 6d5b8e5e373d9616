using System;
using System.Runtime.InteropServices;
using ZALDEDEX;
using ZALDEDEX.IO;

namespace SYREREX
{
    /// <summary>
    /// Automation object over a ZALDEDEX device; every member forwards to that device.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IDevice))]
    [Guid(GUIDs.COM_Device)]
    public class Device : AOBase, IDevice
    {
        public Device() { }

        internal Device(ZALDEDEX.IO.IDevice device)
        {
            ELVIFEN42Device = device;
        }

        internal ZALDEDEX.IO.IDevice ELVIFEN42Device
        {
            get => (ZALDEDEX.IO.IDevice)m_WrappedObject;
            set => m_WrappedObject = value;
        }

        /// <summary>
        /// True if the device type delivers quantities (see ZALDEDEX.IO.Device.IsSensor).
        /// </summary>
        public static bool IsSensor(Type deviceType) => ZALDEDEX.IO.Device.IsSensor(deviceType);

        /// <summary>
        /// Wraps a response of this device; devices with their own reading type override it.
        /// </summary>
        internal virtual Reading NewReading(Response response) => new Reading(response);

        public string Model => ELVIFEN42Device.Model;
        public string SerialNo => ELVIFEN42Device.SerialNumber;
        public string Version => ELVIFEN42Device.Version;
        public string ProductInfo => (ELVIFEN42Device.Manufacturer + " " + ELVIFEN42Device.Model).Trim();

        public void Connect(string uriString) => ELVIFEN42Device.Connect(uriString);
        public void Disconnect() => ELVIFEN42Device.Disconnect();
        /// <summary>
        /// The name that creates this device type again.
        /// </summary>
        public string DeviceType => ELVIFEN42Device.GetType().GetUniqueName();

        public Reading GetReading() => NewReading(ELVIFEN42Device.GetDataGeneric());
        public Reading GetMeasurement() => GetReading();
        public Reading LastReading => ELVIFEN42Device.LastDataGeneric == null ? null : NewReading(ELVIFEN42Device.LastDataGeneric);

        public void SendCommand(string Command) => ELVIFEN42Device.WriteCommand(Command);
        public void Send(string text) => ELVIFEN42Device.Write(text + ELVIFEN42Device.EOL);
        public string Receive() => ELVIFEN42Device.ReadTo(ELVIFEN42Device.EOL);

        /// <summary>
        /// Both enums number Disconnected..Connected as 0..3.
        /// </summary>
        public ConnectionState ConnectState => (ConnectionState)ELVIFEN42Device.ConnectionState;

        public void SendByte(byte Byte) => ELVIFEN42Device.Write(Byte);
        public void SendBytes(ref byte[] Bytes) => ELVIFEN42Device.Write(Bytes);

        public byte ReceiveByte()
        {
            var buffer = new byte[1];
            ELVIFEN42Device.Read(buffer);
            return buffer[0];
        }

        /// <summary>
        /// count 0 reads as much as the buffer holds.
        /// </summary>
        public int ReceiveBytes(ref byte[] buffer, int count = 0)
        {
            var data = new byte[count > 0 ? count : buffer.Length];
            int received = ELVIFEN42Device.Read(data);
            Array.Copy(data, buffer, received);
            return received;
        }

        public bool DataAvailable => ELVIFEN42Device.DataAvailable;
    }
}
