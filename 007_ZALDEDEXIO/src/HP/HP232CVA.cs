using System;
using System.IO.Ports;
using System.Text;

namespace ZALDEDEX.IO.HP
{
    /// <summary>
    /// Serial settings are fixed to 9600 8N1 with no handshake and DTR on. The setters ignore their
    /// value, so a connecting device cannot change them.
    /// </summary>
    public sealed class HP232CVA : Device<Response, IGPIB>, ISERIAL
    {
		private readonly bool dtrEnable = true;
		private readonly int baudrate = 9600;
		private readonly int dataBits = 8;
		private readonly StopBits stopBits = StopBits.One;
		private readonly Parity parity = Parity.None;
		private readonly Handshake handshake = Handshake.None;

        protected override void GetData(IGPIB adapter, Response data)
        {
            throw new NotImplementedException();
        }

		#region INamedAdapterResource members
		public string Name
		{
			get
			{
				return this.GetType().Name;
			}
		}
		#endregion
        #region ISERIAL members
        public Uri Uri
        {
            get { return this.Link.Adapter.Uri; }
        }

        public bool IsOpen
        {
            get { return this.Link.Adapter.IsOpen; }
        }
        /// <summary>
        /// Open and Close do nothing; the link state comes from the underlying GPIB adapter.
        /// </summary>
        public void Open() 
        {
        }
        public void Close()
        {
        }
        public void DiscardInBuffer()
        {
            this.Link.Adapter.DiscardInBuffer();
        }
        public void DiscardOutBuffer()
        {
            this.Link.Adapter.DiscardOutBuffer();
        }
        /// <summary>
        /// The reported timeouts are always 30 and any value written is discarded.
        /// </summary>
        public int ReadTimeout { get { return 30; } set { } }
        public int WriteTimeout { get { return 30; } set { } }
        public void Connect(IDevice<ISERIAL> device) { }
        public void Disconnect(IDevice<ISERIAL> device) { }
        public void Send(byte[] buffer) { }
        public int Receive(byte[] buffer, int size)
        {
            throw new NotImplementedException();
        }
        public int BytesToRead()
        {
            throw new NotImplementedException();
        }
        public int ReceiveByte()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The encoding argument is ignored; ReadTo on the device does the reading.
        /// </summary>
        public string ReceiveTo(Encoding encoding, string EOD)
        {
            return this.ReadTo(EOD);
        }
        
        public int BaudRate
        {
            get { return baudrate; }
            set { }
        }
        public Parity Parity
        {
            get { return parity; }
            set { }
        }
        public int DataBits
        {
            get { return dataBits; }
            set { }
        }
        public StopBits StopBits
        {
            get { return stopBits; }
            set { }
        }
        public Handshake Handshake
        {
            get { return handshake; }
            set { }
        }
        public bool DtrEnable
        {
            get { return dtrEnable; }
            set { }
        }
        #endregion

        public string ReadExisting()
        {
            throw new NotImplementedException();
        }
    }
}
