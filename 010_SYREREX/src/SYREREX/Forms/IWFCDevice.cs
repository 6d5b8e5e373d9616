using System;
using System.Runtime.InteropServices;


namespace SYREREX.Forms {

    /// <summary>
    /// Exposed through IDispatch only, so COM clients bind members by name at run time; renaming a
    /// member breaks late-bound callers.
    /// </summary>
    [ GuidAttribute ( "80D427AA-DA19-4C26-9604-0410C00EBBBC" ),
    InterfaceType   ( ComInterfaceType.InterfaceIsIDispatch ),
    ComVisible      ( true ) ]
    public interface IWFCDevice : IAOBase {

        #region Properties

        /// <summary>
        /// Last error message.
        /// </summary>
        ErrCode LastError { get; }

        /// <summary>
        /// Last error message and number. is thrown.
        /// </summary>
        /// <param name="Message">
        /// The error message.
        /// </param>
        /// <param name="ErrNo">
        /// The error number.
        /// </param>
        void ThrowException ( string Message, ErrCode ErrNo );


        /// <summary> 
        /// Array of all avaliable entries in the property list.
        /// </summary>
        string [] Properties { get; }


        /// <summary>
        /// Returns the resulting value of the specified property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        object GetProperty ( string propertyName );


        /// <summary>
        /// Changes the value of a property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        void SetProperty ( string propertyName, object propertyValue );


        /// <summary>
        /// Your used device.
        /// </summary>
        Device Device { get; set; }


        /// <summary>
        /// Enable update timer.
        /// </summary>
        bool TimerEnabled { get; set; }


        /// <summary>
        /// Update intervall in sec.
        /// </summary>
        int TimerInterval { get; set; }


        /// <summary>
        /// Title of data.
        /// </summary>
        string Title { get; set; }


        /// <summary>
        /// Which kind of data would you like to show.
        /// </summary>
        int DataInterval { get; set; }


        /// <summary>
        /// Contents of the field.
        /// </summary>
        string DataString { get; set; }


        /// <summary>
        /// Number of digits to display.
        /// </summary>
        int DataWidth { get; set; }


        #endregion
    }


    /// <summary>
    /// The GUID identifies the event interface to COM clients and must stay stable once they are
    /// registered.
    /// </summary>
    [ GuidAttribute ( "814E37A2-E955-4C34-A597-0AB8C801F198" ),
    InterfaceType   ( ComInterfaceType.InterfaceIsIDispatch ),
    ComVisible      ( true ) ]
    public interface IWFCDevice_Events : IWFCDevice {
        /// <summary>
        /// Script and COM sinks bind this event by DispId 1, so the id must not change even if the
        /// method is renamed.
        /// </summary>
        [DispId(1)]
        void DataAvailable(Reading reading);
    }
}
