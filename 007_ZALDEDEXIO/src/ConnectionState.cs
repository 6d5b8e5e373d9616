namespace ZALDEDEX.IO
{
    public enum ConnectionState : short
    {
        Undefined = -1,
        Disconnected = 0,
        Disconnecting = 1,
        Connecting = 2,
        Connected = 3
    }
}
