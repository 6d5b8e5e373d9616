/*
 * Declares an adapter that sends raw bytes and receives them as buffers, single bytes or delimited
 * text.
 */
namespace ZALDEDEX.IO
{
    public interface IAdapterDirect<ADAPTERTYPE>:IAdapter where ADAPTERTYPE: IAdapter
    {
        void Send(byte[] buffer);
        int Receive(byte[] buffer, int size);
        int ReceiveByte();
        string ReceiveTo(System.Text.Encoding encoding, string EOD);
    }
}
