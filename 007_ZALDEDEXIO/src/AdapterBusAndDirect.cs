/*
 * Two adapter bases: AdapterBus serves several devices, each reached through an address passed on
 * every call, while AdapterDirect serves one device with no address. Connecting opens the adapter
 * if needed and sets the device's Link to a LinkBus or LinkDirect, which forwards Send, Receive,
 * ReceiveTo and the timeouts to the adapter, the bus link adding its stored address. Byte,
 * character and terminated-string reads are layered on Receive: ReceiveByte feeds the inherited
 * ReadChar, which feeds the inherited ReadTo. The internal ConnectDevice and DisconnectDevice
 * casts a plain Device to the typed interface before delegating.
 */
using log4net;
using System;
using System.Diagnostics;

namespace ZALDEDEX.IO
{
	/// <summary>
	/// ZALDEDEX IO Adapters: CAN, GPIB, SERIAL, TCP, UDP
	/// </summary>
	public abstract class AdapterBus<ADAPTERTYPE, ADDRESSTYPE> : Adapter, IAdapterBus<ADAPTERTYPE, ADDRESSTYPE>
		where ADAPTERTYPE : IAdapterBus<ADAPTERTYPE, ADDRESSTYPE>
		where ADDRESSTYPE : IAddress
	{
		//**********************************
		// IAdapterBus Members

		public abstract ADDRESSTYPE GetAddressFromString(string addressString);
		public abstract void Send(ADDRESSTYPE address, byte[] buffer);
		public abstract int Receive(ADDRESSTYPE address, byte[] buffer, int size);
		public abstract int BytesToRead(ADDRESSTYPE address);
		public abstract int GetReadTimeout(ADDRESSTYPE address);
		public abstract void SetReadTimeout(ADDRESSTYPE address, int milliseconds);
		public abstract int GetWriteTimeout(ADDRESSTYPE address);
		public abstract void SetWriteTimeout(ADDRESSTYPE address, int milliseconds);

		//**********************************
		//
		public AdapterBus(Uri uri): base(uri)
		{
		}

		/// <summary>
		/// Read next byte from the device/address
		/// Inefficient, regarding timeout calculation, ...
		/// </summary>
		/// <param name="address">A valid address</param>
		/// <returns>The byte read or -1 in case of problems</returns>
		public int ReceiveByte(ADDRESSTYPE address)
		{
			var buffer = new Byte[1];
			var count = Receive(address, buffer, 1);

			// A zero count maps to -1, which no byte value 0..255 can equal. What a failing
			// Receive does beyond that depends on the subclass.
			if (count == 0) 
				return -1;
			else 
				return buffer[0];
		}
		/// <summary>
		/// Read character from the device/address/encoding
		/// Inefficient, regarding timeout calculation, ...
		/// </summary>
		/// <param name="address"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public char ReadChar(ADDRESSTYPE address, System.Text.Encoding encoding)
		{
			// The inherited ReadChar gets the encoding and a byte source bound to this one
			// address.
			return ReadChar(encoding, () => ReceiveByte(address));
		}
		/// <summary>
		/// The encoding arrives in the parameter named address and the bus address in device;
		/// LinkBus passes them in this order. ReadTo gets EOD and a reader pulling one character at
		/// a time.
		/// </summary>
		public string ReceiveTo(System.Text.Encoding address, ADDRESSTYPE device, string EOD)
		{
			return ReadTo(EOD, () => ReadChar(device, address));
		}

		// for using in Adapter.GetAdapter<T>
		internal override void ConnectDevice(Device device, string addr)
		{
			// The subclass parses the address string. The cast throws InvalidCastException when
			// the device lacks IDevice for this adapter type.
			Connect((IDevice<ADAPTERTYPE>)device, GetAddressFromString(addr));
		}

		public void Connect(IDevice<ADAPTERTYPE> device, ADDRESSTYPE address)
		{
			// Opens lazily, so devices connected later share the already open adapter. Attach runs
			// before the link is set, so a hook that throws leaves the device unlinked.
			if (!IsOpen) Open();
			Attach(device, address);
			// The link keeps the address, so device calls need none; Disconnect reads it back from
			// this link.
			device.Link = new LinkBus<ADAPTERTYPE, ADDRESSTYPE>(this, address);
		}
		public void Disconnect(IDevice<ADAPTERTYPE> device)
		{
			// Assumes the device was linked by Connect: a null or direct link fails here. The
			// adapter stays open for other devices on the bus.
			Detach(device, ((LinkBus<ADAPTERTYPE, ADDRESSTYPE>)device.Link).Address);
		}
		internal override void DisconnectDevice(Device device)
		{
			Disconnect((IDevice<ADAPTERTYPE>)device);
		}
		/// <summary>
		/// Per-address setup and teardown hooks for subclasses; empty by default.
		/// </summary>
		protected virtual void Attach(IDevice<ADAPTERTYPE> device, ADDRESSTYPE address)
		{
		}
		protected virtual void Detach(IDevice<ADAPTERTYPE> device, ADDRESSTYPE address)
		{
		}
	}

	//**********************************
	//
	public abstract class AdapterDirect<ADAPTERTYPE> : Adapter, IAdapterDirect<ADAPTERTYPE>
		where ADAPTERTYPE : IAdapterDirect<ADAPTERTYPE>
	{
		//**********************************
		// IAdapterDirect Members

		public abstract void Send(byte[] buffer);
		public abstract int Receive(byte[] buffer, int size);
		protected abstract int BytesToRead();

		//**********************************
		//
		public AdapterDirect(Uri uri): base(uri)
		{
		}

		/// <summary>
		/// Read next byte from the device/address
		/// Inefficient, regarding timeout calculation, ...
		/// </summary>
		/// <returns>The byte read or -1 in case of problems</returns>
		public int ReceiveByte()
		{
			var buffer = new Byte[1];
			var count = Receive(buffer, 1);

			if (count == 0)
				return -1;
			else
				return buffer[0];
		}
		/// <summary>
		/// Read character from the device/address/encoding
		/// Inefficient, regarding timeout calculation, ...
		/// </summary>
		/// <param name="encoding">encoding scheme</param>
		/// <returns>next letter according to encoding, -1 in case of problems</returns>
		public char ReadChar(System.Text.Encoding encoding)
		{
			// ReceiveByte is the byte source, so its -1 for a zero count reaches ReadChar
			// unchanged.
			return ReadChar(encoding, ReceiveByte);
		}
		public string ReceiveTo(System.Text.Encoding encoding, string EOD)
		{
			return ReadTo(EOD, () => ReadChar(encoding));
		}

		public void Connect(IDevice<ADAPTERTYPE> device)
		{
			try
			{
				// Open errors are logged and swallowed here, so a failed open leaves the link
				// unset. ConnectDevice checks the device's ConnectionState afterwards.
				if (!IsOpen) Open();

				// The link is set only if the adapter reports open after Open returned.
				if (IsOpen)device.Link = new LinkDirect<ADAPTERTYPE>(this);
			}
			catch (System.Net.Sockets.SocketException e)
			{
				Log.Error(e.Message, e);
			}
			catch (TimeoutException e)
			{
				Log.Error(e.Message, e);
			}
			catch (Exception e)
			{
				Log.Error(e.Message, e);
			}
		}
		public void Disconnect(IDevice<ADAPTERTYPE> device)
		{
			Log.Debug("AdapterDirect<>.Disconnect(" + device.GetType().Name);
			Close();
			// Link is cleared after Close, so if Close throws the device keeps its link.
			device.Link = null;
		}

		// The adapter serves this device alone, so it is closed.
		internal override void DisconnectDevice(Device dev)
		{
			// Unlike Disconnect, this leaves the device's Link as it was.
			Close();
		}

		// for using in Adapter.GetAdapter<T>
		internal override void ConnectDevice(Device dev, string addr)
		{
			// A direct adapter has no addresses, so a given one only produces a warning.
			if (!string.IsNullOrEmpty(addr))
				Log.Warn($"Useless address \"{addr}\" on {GetType().Name} adapter)");
			try
			{
				Connect((IDevice<ADAPTERTYPE>)dev);
				// Connect swallows open failures, so success is read from the device state and
				// only logged.
				if (((IDevice<ADAPTERTYPE>)dev).ConnectionState != ConnectionState.Connected)
				{
					Log.Info($"Establishing a connection did not work");
				}
			}
			catch (InvalidCastException e)
			{
				// Only a device lacking this adapter's interface becomes an IOException; any other
				// failure is logged and not rethrown.
				Log.Error(e.Message, e);
				throw new IOException(dev.GetType().Name + " does not have adapter/interface " + GetType().Name);
			}
			catch (Exception e)
			{
				Log.Error(e.Message, e);
			}
		}
	}

	//**********************************
	// 
	public sealed class LinkBus<ADAPTER, ADRTYP>
		: Link where ADAPTER : IAdapterBus<ADAPTER, ADRTYP>
		where ADRTYP : IAddress
	{
		private readonly IAdapterBus<ADAPTER, ADRTYP> adapter;
		private readonly ADRTYP address;
		public ADRTYP Address { get { return address; } }

		/// <summary>
		/// Binds one bus adapter to one address, so a device can use the plain Link members; each
		/// forwards with the stored address.
		/// </summary>
		public LinkBus(IAdapterBus<ADAPTER, ADRTYP> Adapter, ADRTYP Address)
		{
			adapter = Adapter;
			address = Address;
		}

		public override IAdapter Adapter { get { return adapter; } }
		public override void    Send(byte[] buffer)                              { adapter.Send          (address, buffer); }
		public override int Receive(byte[] buffer, int size)                     { return adapter.Receive(address, buffer, size); }
		public override int ReceiveByte()                                        { return adapter.ReceiveByte(address); }
		public override string ReceiveTo(System.Text.Encoding encoding, string EOD) { return adapter.ReceiveTo(encoding, address, EOD); }
		/// <summary>
		/// Timeouts are kept per address by the bus adapter.
		/// </summary>
		public override int ReadTimeout
		{
			get { return adapter.GetReadTimeout(address); }
			set { adapter.SetReadTimeout(address, value); }
		}
		public override int WriteTimeout
		{
			get { return adapter.GetWriteTimeout(address); }
			set { adapter.SetWriteTimeout(address, value); }
		}
	}

	//**********************************
	//
	internal sealed class LinkDirect<ADAPTER> : Link where ADAPTER : IAdapterDirect<ADAPTER>
	{
		private readonly ADAPTER adapter;

		/// <summary>
		/// The cast throws if the given object implements IAdapterDirect&lt;ADAPTER&gt; but is not
		/// itself an ADAPTER.
		/// </summary>
		public LinkDirect(IAdapterDirect<ADAPTER> Adapter) { adapter = (ADAPTER)Adapter; }

		public override IAdapter Adapter { get { return adapter; } }
		public override void    Send(byte[] buffer)                                { adapter.Send(buffer); }
		public override int Receive(byte[] buffer, int size)                       { return adapter.Receive(buffer, size); }
		public override int ReceiveByte()                                          { return adapter.ReceiveByte(); }
		public override string ReceiveTo(System.Text.Encoding encoding, string EOD) { return adapter.ReceiveTo(encoding, EOD); }
		public override int  ReadTimeout
		{
			// A direct adapter has one timeout pair for the whole connection.
			get { return adapter.ReadTimeout; }
			set { adapter.ReadTimeout = value; }
		}
		public override int  WriteTimeout
		{
			get { return adapter.WriteTimeout; }
			set { adapter.WriteTimeout = value; }
		}
	}
}
