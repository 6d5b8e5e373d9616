/*
 * Declares a COM data table that adds nothing to the IAOBase members. Through this interface,
 * clients reach its content only via Properties, GetProperty and SetProperty, and see failures
 * through LastError or ThrowException.
 */
using System;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace SYREREX
{
    [Guid("14DD60C8-4464-4BEB-9216-236E231EA71A")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDataTable : IAOBase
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
    }
}
