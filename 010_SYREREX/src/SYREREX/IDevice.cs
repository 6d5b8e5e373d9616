/*
 * Defines the COM contract shared by instrument devices. It covers the IAOBase error and property
 * members, identity strings, connecting by URI, reading retrieval and three communication layers:
 * whole SCPI commands, text send and receive, and raw bytes. DispIds are grouped by region: 1 to
 * 5, the 90s, the 100s, 110 to 117, 120s and 130 to 195. IGenericDevice, II1000SD and IL1009
 * redeclare these members with the same ids, so a late-bound call resolves alike on each
 * interface.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("606665A4-C254-4E3D-9C56-B669022D7B0B")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDevice : IAOBase
    {
        #region --| IAOBase |---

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

        #endregion

        #region --| device information |---

        [DispId(90)]
        string Model { get; }

        [DispId(92)]
        string SerialNo { get; }

        [DispId(94)]
        string Version { get; }

        [DispId(96)]
        string ProductInfo { get; }

        #endregion

        #region --| Underlying connection |---

        /// <summary>
        /// The endpoint is given as a URI string; this contract does not fix the accepted schemes.
        /// </summary>
        [DispId(100)]
        void Connect(string uriString);

        [DispId(101)]
        void Disconnect();

        [DispId(102)]
        string DeviceType { get; }

        #endregion

        #region --| Measurement signaling |---

        /// <summary>
        /// GetReading, GetMeasurement and LastReading all yield a Reading object; the interface
        /// does not say how the two methods differ.
        /// </summary>
        [DispId(110)]
        Reading GetReading();

        [DispId(112)]
        Reading GetMeasurement();

        [DispId(115)]
        Reading LastReading { get; }

        #endregion

        #region --| SCPI protocol commands |---

        /// <summary>
        /// Sends a (SCPI) command, a complete command string is expected.
        /// </summary>
        [DispId(117)]
        void SendCommand(string Command);

        #endregion

        #region --| Textprotocol Communication |---

        [DispId(120)]
        void Send(string text);

        [DispId(121)]
        string Receive();

        #endregion

        #region --| only detailed byte protocol |---

        /// <summary>
        /// ConnectState sits in the byte-protocol region, but it is a read-only state value and not
        /// a transfer call.
        /// </summary>
        [DispId(130)]
        ConnectionState ConnectState { get; }

        [DispId(150)]
        void SendByte(Byte Byte);

        /// <summary>
        /// The array is passed by reference, as COM automation clients pass arrays.
        /// </summary>
        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        [DispId(180)]
        Byte ReceiveByte();

        /// <summary>
        /// The buffer is passed by reference so the caller's array can be filled. count defaults to
        /// 0 when a late-bound caller omits it.
        /// </summary>
        [DispId(190)]
        int ReceiveBytes(ref byte[] buffer, int count = 0);
        #endregion

        /// <remarks>
        /// No connection will return FALSE as well but not get an exception.
        /// </remarks>
        [DispId(195)]
        bool DataAvailable { get; }
    }
}
