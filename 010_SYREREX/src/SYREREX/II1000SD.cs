/*
 * Declares a COM sensor device that inherits ISensor and IDevice. It redeclares the IDevice
 * members with matching DispIds, except ReceiveByte and ReceiveBytes. It adds a short open-circuit
 * state, its obsolete inverse, and two doubles, LastA and LastB. On this interface DispIds 180 and
 * 190 name SensorConnected and OpenCircuit, where IDevice uses them for the byte readers. The
 * interface matches IL1009 apart from LastA and LastB.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("44418569-0B64-43CC-865E-B830C2DB8B44")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface II1000SD : ISensor, IDevice, IAOBase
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
        /// New callers should read OpenCircuit and invert the result instead of using this
        /// property.
        /// </summary>
        [Obsolete("Use (inverse!) OpenCircuit property")]
        [DispId(180)]
        short SensorConnected { get; }

        /// <summary>
        /// A short rather than a bool, like SensorConnected.
        /// </summary>
        [DispId(190)]
        short OpenCircuit { get; }

        /// <summary>
        /// LastA and LastB sit at DispIds 400 and 401, clear of the device ranges.
        /// </summary>
        [DispId(400)]
        double LastA { get; }

        [DispId(401)]
        double LastB { get; }
    }
}
