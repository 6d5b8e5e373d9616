using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using log4net;

namespace ZALDEDEX.IO
{
    /// <summary>
    /// Common surface of bus and direct adapters alike.
    /// </summary>
    public interface IAdapter
    {
        string Name { get; }
        Uri Uri { get; }
        void Open();
        void Close();
        void DiscardInBuffer();
        void DiscardOutBuffer();
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        bool IsOpen { get; }
        bool DataAvailable { get; }
    }

    /// <summary>
    /// Bus adapters serve several devices, each at its own address. The self-referencing
    /// ADAPTERTYPE lets IDevice&lt;ADAPTERTYPE&gt; name the concrete interface, such as ICAN.
    /// </summary>
    public interface IAdapterBus<ADAPTERTYPE, ADRTYPE>
        : IAdapter
        where ADAPTERTYPE : IAdapterBus<ADAPTERTYPE, ADRTYPE>
        where ADRTYPE : IAddress
    {
        ADRTYPE GetAddressFromString(string addressString);
        void Connect(IDevice<ADAPTERTYPE> device, ADRTYPE address);
        void Disconnect(IDevice<ADAPTERTYPE> device);
        void Send(ADRTYPE address, byte[] buffer);
        int Receive(ADRTYPE address, byte[] buffer, int size);
        int ReceiveByte(ADRTYPE address);
        string ReceiveTo(Encoding encoding, ADRTYPE address, string EOD);
        /// <summary>
        /// Timeouts are kept per address, not per adapter.
        /// </summary>
        int GetReadTimeout(ADRTYPE address);
        void SetReadTimeout(ADRTYPE address, int milliseconds);
        int GetWriteTimeout(ADRTYPE address);
        void SetWriteTimeout(ADRTYPE address, int milliseconds);
    }
}
