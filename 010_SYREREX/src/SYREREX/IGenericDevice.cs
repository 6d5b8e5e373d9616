/*
 * Redeclares every IDevice member with the same DispIds and adds four SCPI shortcut methods at
 * DispIds 500 to 530. In C#, these redeclarations hide the inherited IDevice members of the same
 * name. Because the ids match, a late-bound client reaches the same member whether it binds
 * through IDevice or IGenericDevice. Any id change must therefore be made in both interfaces.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
    [Guid("01CF879E-8AF7-486C-A444-24C98CD2D3F6")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    // ReSharper disable once InconsistentNaming
    public interface IGenericDevice : IDevice, IAOBase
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
        void SendByte(Byte Byte);

        [DispId(160)]
        void SendBytes(ref byte[] Bytes);

        [DispId(180)]
        Byte ReceiveByte();

        /// <summary>
        /// Keep the default count of 0 and DispId 190 in step with IDevice.ReceiveBytes.
        /// </summary>
        [DispId(190)]
        int ReceiveBytes(ref byte[] buffer, int count = 0);

        [DispId(195)]
        bool DataAvailable { get; }

        #region --| SCPI command shortcuts |---

        /// <summary>
        /// Generate a SCPI trigger command, the same as *TRG for legacy organisations.
        /// </summary>
        [DispId(500)]
        void Trigger();

        /// <summary>
        /// Generate a SCPI clear *CLS command, the same as system:clear.
        /// </summary>
        [DispId(510)]
        void Clear();

        /// <summary>
        /// Generate a SCPI local command.
        /// </summary>
        [DispId(520)]
        void Local();

        /// <summary>
        /// Generate a SCPI remote command.
        /// </summary>
        [DispId(530)]
        void Remote();

        #endregion
    }
}
