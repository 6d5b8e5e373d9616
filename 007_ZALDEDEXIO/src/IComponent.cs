/*
 * Describes a connectable instrument: identity strings, connection state, connect and disconnect
 * calls, one generic data read, and events that report connection success or failure, state
 * changes and finished reads.
 */
using System;

namespace ZALDEDEX.IO
{

    public interface IComponent
    {

        string Manufacturer { get; set; }
        string Model { get; set; }
        string Version { get; set; }
        string SerialNumber { get; set; }
        string Connection { get; set; }
        ConnectionState ConnectionState { get; }


        bool DataAvailable { get; }
        Response LastDataGeneric { get; }
        bool Initialized { get; }
        
        int OnGetDataDoneDelay { get; set; }

        event EventHandler OnConnectDone;
        event EventHandler<EventArgs<Exception>> OnConnectError;
        event EventHandler<EventArgs<Response>> OnGetDataDone;
        event EventHandler<EventArgs<ConnectionState>> OnConnectionStateChanged;

        void Connect();
        void ConnectAsync();
        void Connect(string connectionUri);


        void Disconnect();

        /// <summary>
        /// The option is typed as object, so each implementer decides what it accepts.
        /// </summary>
        void Initialize(object option);


        Response GetDataGeneric();
    }
}
