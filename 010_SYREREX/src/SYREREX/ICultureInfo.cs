/*
 * Declares a COM wrapper that adds a single Name property at DispId 100. Its IAOBase members keep
 * DispIds 1 to 5, the same numbering IDevice and IDataTable use.
 */
using System;
using System.Runtime.InteropServices;

namespace SYREREX
{
    [Guid("9E258B04-D47F-4FDC-B05D-3338B1F8D0B9")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICultureInfo : IAOBase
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

        // ---| public ---

        [DispId(100)]
        string Name { get; }
    }
}
