/*
 * Base for the TCP and UDP adapters over a System.Net.Sockets socket, working either as a client
 * or, with Listen set to 1, as a listener taking one client. Open calls Check with Success, which
 * resolves the URI host and either connects within ConnectTimeout or binds, listens and starts an
 * asynchronous accept that later fills Socket. A failed Send or Receive goes back through Check,
 * which throws TimeoutException on a timeout, otherwise drops the socket and opens a new one
 * before the caller still gets a SocketException. Read and write timeouts live in fields and are
 * applied to every socket the Socket setter receives.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace ZALDEDEX.IO
{
	public abstract class SocketAdapter<ADAPTERTYPE> : AdapterDirect<ADAPTERTYPE>, ISocketAdapter
		where ADAPTERTYPE : IAdapterDirect<ADAPTERTYPE>
	{
		/// <summary>
		/// Milliseconds allowed for a client connect and for CheckClient's wait for an accepted
		/// client.
		/// </summary>
		public int ConnectTimeout { get; set; } = 3000;

		private readonly SocketType SocketType;
		private readonly ProtocolType ProtocolType;

		private Socket socket;
		private int readTimeout;
		private int writeTimeout;
		private int listen;

		protected SocketAdapter(Uri SocketUri, SocketType socketType, ProtocolType protocolType)
			: base(SocketUri)
		{
			// Uri reports -1 when no port is given and the scheme has no default.
			if (SocketUri.Port < 0)
				throw new ArgumentException("Port must not be negative");

			SocketType = socketType;
			ProtocolType = protocolType;
		}

		/// <summary>
		/// Pending accept in listener mode; set to null once its client socket has been taken over.
		/// </summary>
		SocketAsyncEventArgs AcceptAsyncEventArgs;

		/// <exception cref="System.Exception">Any Socket Stream exception</exception>
		/// <exception cref="System.TimeoutException">If socket is timed out. Consider retry</exception>
		private void Check(SocketError socketError)
		{
			if (SocketError.Success != socketError)
			{
				// A timeout is thrown without touching the socket, leaving the connection for a
				// retry.
				if (SocketError.TimedOut == socketError)
					throw new TimeoutException("");
				else
				{
					try
					{
						Log.Warn(string.Format("SocketError={0}", socketError));
						// Any other error drops the current socket and falls through to open a
						// fresh one below.
						Socket.Close();
						Socket = null;
					}
					catch (Exception e)
					{
						Log.Error(string.Format("Cannot close socket - got {0}", e));
						throw;
					}
				}
			}

			// IPv4 only: addresses of other families from the lookup are skipped by the loop.
			var socket = new Socket(AddressFamily.InterNetwork, SocketType, ProtocolType);

			/* Multiple adreses possible */
			var IPAddresses = (UriHostNameType.Dns == Uri.HostNameType) ?
					Dns.GetHostAddresses(Uri.Host) : new[] { IPAddress.Parse(Uri.Host) };

			Exception exception = null;

			try
			{
				// The first IPv4 address is connected to or bound, then the loop ends. An
				// exception also ends it and is kept for the message below, so later addresses are
				// not tried.
				foreach (var ip in IPAddresses)
				{
					if (ip.AddressFamily == socket.AddressFamily)

						if (Listen == 0)
						{
							var AsyncResult = socket.BeginConnect(ip, Uri.Port, null, socket);
							// Waits at most ConnectTimeout ms; on expiry the socket is closed and
							// the TimeoutException is caught below.
							if (!AsyncResult.AsyncWaitHandle.WaitOne(ConnectTimeout /* milliseconds */, true))
							{
								socket.Close();
								throw new TimeoutException(string.Format("Connect to {0}:{1} timed out", ip, Uri.Port));
							}
							socket.EndConnect(AsyncResult);
							// Assigning through the property also applies the stored timeouts.
							Socket = socket; // needed to be shown as connected
							break;
						}
						else
						{
							// A previous listener is disposed before the new socket replaces it.
							Listener?.Dispose();
							Listener = socket;

							Listener.Bind(new IPEndPoint(ip, Uri.Port));

							Listener.Listen(Listen);
							Log.Info(string.Format("(Re)start listening [{0}] on {1}:{2}", ProtocolType, ip, Uri.Port));

							AcceptAsyncEventArgs = new SocketAsyncEventArgs();
							// Raised later, possibly on another thread, when a client arrives;
							// CheckClient polls Socket for this assignment.
							AcceptAsyncEventArgs.Completed += (sender, e) =>
							{
								Socket = e.AcceptSocket;
								Log.Info(string.Format("Conected with {0}", Socket.RemoteEndPoint));
								AcceptAsyncEventArgs = null;
							};
							// The AcceptAsync method sets the AcceptSocket property
							if (!socket.AcceptAsync(AcceptAsyncEventArgs))
							{
								// AcceptAsync returned false, so it finished at once and Completed
								// will not be raised; the client is taken over here instead.
								Log.Info(string.Format("Conected (synchron!) with {0}", AcceptAsyncEventArgs.AcceptSocket.RemoteEndPoint));
								Socket = AcceptAsyncEventArgs.AcceptSocket;
								AcceptAsyncEventArgs = null;
							}
							break;
						}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}

			// Only ending with neither a socket nor a listener counts as failure. The message adds
			// the caught exception's type and text, if there was one.
			if (Socket == null)
				if (Listener == null)
				{
					var message = exception == null ? "" : "; " + exception.GetType().Name + " - " + exception.Message;
					throw new IOException(string.Format("Cannot open {0}: {1}{2}", GetType().Name, Uri, message));
				}
		}
		/// <summary>
		/// Helper function for accepting (responding) clients
		/// </summary>
		void CheckClient()
		{
			// In listener mode, Send and Receive wait up to ConnectTimeout, polling every 50 ms,
			// for the accept to supply Socket. Client mode returns at once.
			if (this.Listen > 0)
			{
				// Wait for at least one client requesting response channel in respect to ConnectTimeout
				var T0 = DateTime.Now;
				while ((DateTime.Now - T0).TotalMilliseconds < ConnectTimeout)
				{
					if (Socket != null)
						break;
					System.Threading.Thread.Sleep(50);
				}
				// Check if listening channel does provide responses
				if (Socket == null)
					throw new TimeoutException("No client connected.");
			}
		}

		protected  Socket Socket
		{
			get { return socket; }

			private set
			{
				// The same socket again skips the update; a new socket gets the stored read and
				// write timeouts.
				if (socket == value) return;
				socket = value;
				if (socket != null)
				{
					socket.ReceiveTimeout = ReadTimeout;
					socket.SendTimeout = WriteTimeout;
				}
			}
		}

		/// <summary>
		/// TCP server Listeners are stil not usefull
		/// </summary>
		private Socket Listener { get; set; }

		//**********************************
		// Members

		public override bool IsOpen => Socket != null || Listener != null;
		/// <summary>
		/// A listener alone counts as open but never reports data.
		/// </summary>
		public override bool DataAvailable => Socket != null && Socket.Available > 0;

		public override int ReadTimeout
		{
			get => readTimeout;
			// Stored even without a socket, so a timeout set before Open reaches the socket when
			// it is assigned.
			set { readTimeout = value; if (Socket != null) Socket.ReceiveTimeout = readTimeout; }
		}
		public override int WriteTimeout
		{
			get => writeTimeout;
			set { writeTimeout = value; if (Socket != null) Socket.SendTimeout = writeTimeout; }
		}

		protected override int BytesToRead()
		{
			if (Socket != null)
				return Socket.Available;

			// A closed adapter reports 0 bytes and logs a warning.
			Log.Warn("Socket is null");
			return 0;
		}

		public int Listen
		{
			get => listen;
			set
			{
				// The value is the backlog passed to Socket.Listen and is read by Check at open,
				// so it may change only while closed, and only to 0 or 1.
				if (value == listen) return;
				if (IsOpen)
					throw new IOException("Can't change Listen property while open");
				if (value < 0 || value > 1)
					throw new ArgumentException("Value must be ≥ 0 and (currently unfortunately still) ≤ 1");
				listen = value;
			}
		}

		public override void Open()
		{
			// Opening twice throws; Close must run first.
			if (this.Socket != null || this.Listener != null)
				throw new IOException(this.GetType().Name + " already open");
			// Success skips Check's error branch and goes straight to resolving and opening.
			Check(SocketError.Success);
		}
		public override void Close()
		{
			Log.Debug("Close()");
			// Returns early with only a listener open. With Listen 1 nothing below runs either, so
			// neither socket is closed here.
			if (Socket == null)
				return;
			try
			{
				// Clients are closing in client mode
				// Server mode is still unusable

				if (Listen == 0)
				{
					// Shutdown is attempted only on a connected socket; the socket is then closed
					// and dropped in either case.
					if (Socket.Connected)
					{
						Log.Debug("Socket.Shutdown(SocketShutdown.Both)");
						Socket.Shutdown(SocketShutdown.Both);
					}
					Socket.Close();
					Socket = null;
				}
			}
			catch (PlatformNotSupportedException e)
			{
				Log.Error(e.Message, e);
				throw;
			}
			catch (SocketException e)
			{
				Log.Error(e.Message, e);
				throw;
			}
		}

		public override void Send(byte[] buffer)
		{
			// In listener mode this may throw TimeoutException before anything is sent.
			CheckClient();

			try
			{
				SocketError err;

				// use Blocking Send with flags (SocketFlags... =0x00) instead of nonblocking BeginSend
				Socket.Send(buffer, 0, buffer.Length, SocketFlags.None, out err);

				// On failure, Check reopens the socket or throws TimeoutException; either way this
				// send fails, and the caller must resend.
				if (err != SocketError.Success)
				{
					Check(err);
					throw new SocketException((int)err);
				}
			}
			catch (Exception e)
			{
				// Every exception is logged twice and rethrown unchanged.
				Log.Error($"Caught exception \"{e.Message}\" in Send(byte[] buffer): {e.StackTrace}");
				Log.Error(e.Message, e);
				throw;
			}
		}
		public override int Receive(byte[] buffer, int size)
		{
			CheckClient();

			try
			{
				// Blocking Receive with SocketFlags.None (0x00)
				SocketError err;
				// Reads up to size bytes into the start of buffer and may return fewer. A read
				// exceeding ReadTimeout comes back as TimedOut, and Check turns it into
				// TimeoutException.
				var count = Socket.Receive(buffer, 0, size, SocketFlags.None, out err);
				if (err != SocketError.Success)
				{
					Check(err);
					throw new SocketException((int)err);
				}
				return count;
			}
			catch (Exception e)
			{
				Log.Error($"Caught {e.GetType().Name} in Receive(byte[] buffer, int size", e);
				throw;
			}
		}
	}

	/// <summary>
	/// Concrete TCP adapter: a stream socket to the URI's host and port.
	/// </summary>
	[IsAdapterType]
	public class TCP : SocketAdapter<ITCP>, ITCP
	{
		public static string[] Available => new[] { "TCP" };

		public TCP(Uri TcpUri) : base(TcpUri, SocketType.Stream, ProtocolType.Tcp) { }
	}

	/// <summary>
	/// Concrete UDP adapter: a datagram socket. In client mode, the connect only fixes the default
	/// remote endpoint.
	/// </summary>
	[IsAdapterType]
	public class UDP : SocketAdapter<IUDP>, IUDP
	{
		public static string[] Available => new[] { "UDP" };

		public UDP(Uri UdpUri) : base(UdpUri, SocketType.Dgram, ProtocolType.Udp) { }
	}
}
