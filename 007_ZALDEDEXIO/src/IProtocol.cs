/*
 * Sends and receives byte buffers over a Link passed to each call.
 */
namespace ZALDEDEX.IO
{
    public interface IProtocol
    {
        void Send(Link link, byte[] data);
        int Receive(Link link, byte[] data);
    }
    
}
