using System;
using System.Runtime.InteropServices;
using ZALDEDEX.WinForms;

namespace SYREREX
{
    #region IAOBase
    /// <summary>
    /// This is the base interface of all COM interfaces provided by the AOLib.  
    /// It provides three functions to query exceptions. This interface is especially usefull within 
    /// script file support.
    /// </summary>
    [Guid(GUIDs.COM_IAOBase), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAOBase
    {
        /// <summary>
        /// The index of the last error which been occured
        /// </summary>
        [DispId(1)] ErrCode LastError{get;}
        /// <summary>
        /// Throws an excepetion onto the stack so that it will be listened in the client program.
        /// </summary>
        /// <param name="Message">The message of the exception.</param>
        /// <param name="ErrNo">
        ///  The error number of the exception.
        /// </param>
        [DispId(2)] void ThrowException(String Message, ErrCode ErrNo);
        /// <summary>
        /// Listing their properties
        /// </summary>
        [DispId(3)]String[] Properties{get;}
        /// <summary>
        /// Getting a property value of the propertyName.
        /// </summary>
        /// <param name="propertyName">The propertyname whose value should be get.</param>
        /// <returns></returns>
        [DispId(4)]object GetProperty(String propertyName);
        /// <summary>
        /// Setting a property value of the propertyName.
        /// </summary>
        /// <param name="propertyName">The propertyname whose value should be set.</param>
        /// <param name="propertyValue">The new value that will be assigned to the property.</param>
        [DispId(5)]void SetProperty(String propertyName, object propertyValue);

    }
    #endregion

    #region IAdapter

    /// <summary>
    /// An adapter to access serial measurement devices and interpret their returns.
    /// </summary>
    [Guid(GUIDs.COM_IAdapter), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAdapter : IAOBase
    {
        /// <summary>
        /// The index of the last error which been occured
        /// </summary>
        [DispId(1)] new ErrCode LastError{get;}
        /// <summary>
        /// Throws an excepetion onto the stack so that it will be listened in the client program.
        /// </summary>
        [DispId(2)] new void ThrowException(String Message, ErrCode ErrNo);
        /// <summary>
        /// Listing their properties
        /// </summary>
        [DispId(3)]new String[] Properties{get;}
        /// <summary>
        /// Getting a property value of the propertyName.
        /// </summary>
        [DispId(4)]new object GetProperty(String propertyName);
        /// <summary>
        /// Setting a property value of the propertyName.
        /// </summary>
        [DispId(5)]new void SetProperty(String propertyName, object propertyValue);
        /// <summary>
        /// Returns an information about the open/close state of a serial adapter.
        /// </summary>
        [DispId(100)]bool IsOpen{get;}
        /// <summary>
        /// Connects the adapter if it isn't already connected.
        /// </summary>
        [DispId(101)]void Open();
        /// <summary>
        /// Disconnects the adapter if it isn't already disconnected.
        /// </summary>
        [DispId(102)]void Close();

    }
    #endregion
}
