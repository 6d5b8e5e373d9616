/*
 * Declares a COM sensor device that inherits ISensor and IDevice. It redeclares the IDevice
 * members with the same DispIds, except ReceiveByte and ReceiveBytes. It adds a short OpenCircuit
 * state and its obsolete inverse, SensorConnected. Here DispIds 180 and 190 belong to those two
 * sensor members and not to the IDevice byte readers. The interface matches II1000SD without LastA
 * and LastB.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
    [Guid("07216D27-0D1B-40E2-BF46-6143640F048C")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IL1009 : ISensor, IDevice, IAOBase
    {
        [DispId(1)]
        ErrCode LastError { get; }

        [DispId(2)]
        void ThrowException(string Message, ErrCode ErrNo);

        [DispId(3)]
        string[] Properties { get; }

        [DispId(4)]
        object GetProperty(string propertyName);

        [DispId(5)]
        void SetProperty(string propertyName, object propertyValue);

        [DispId(90)]
        string Model { get; }

        [DispId(92)]
        string SerialNo { get; }

        [DispId(94)]
        string Version { get; }

        [DispId(96)]
        string ProductInfo { get; }

        [DispId(100)]
        void Connect(string uriString);

        [DispId(101)]
        void Disconnect();

        [DispId(102)]
        string DeviceType { get; }

        [DispId(110)]
        Reading GetReading();

        [DispId(112)]
        Reading GetMeasurement();

        [DispId(115)]
        Reading LastReading { get; }

        [DispId(117)]
        void SendCommand(string Command);

        [DispId(120)]
        void Send(string text);

        [DispId(121)]
        string Receive();

        [DispId(130)]
        ConnectionState ConnectState { get; }

        [DispId(150)]
        void SendByte(byte Byte);

        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        [DispId(195)]
        bool DataAvailable { get; }

        /// <summary>
        /// Kept for older callers; new code reads OpenCircuit and inverts the result.
        /// </summary>
        [Obsolete("Use (inverse!) OpenCircuit property")]
        [DispId(180)]
        short SensorConnected { get; }

        [DispId(190)]
        short OpenCircuit { get; }
    }
}
