using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    /// <summary>
    /// Wraps a Device that the caller can set or replace before calling Connect.
    /// </summary>
    [Guid("B593CEB8-CE82-4165-944A-402ABF414D23")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDeviceControl : IAOBase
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

        /// <summary>
        /// Settable, so a Device created elsewhere can be handed in instead of connecting through a
        /// URI.
        /// </summary>
        [DispId(100)]
        Device Device { get; set; }

        [DispId(110)]
        void Connect(string uriString);

        [DispId(120)]
        void Disconnect();
    }
}
