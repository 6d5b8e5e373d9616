/*
 * Generic device base that ties a data type to one adapter interface A and adds the connection,
 * raw and text I/O, and measurement loop. VDict maps each supported adapter interface to delegates
 * for GetData and the connect hooks; each more derived generic class adds one entry, so a device
 * can be driven over several adapter kinds. When a link is set, the adapter's interface marked
 * IsAdapterTypeInterface is chosen as adapterIfc, and later GetData calls are dispatched through
 * VDict with it. Text commands flow WriteCommand → Write → Protocol or Link, and answers come back
 * through ReadTo/ReadLine.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;
using System.Threading;
using System.Text;



namespace ZALDEDEX.IO
{
	public abstract class Device<DATATYPE, A> : Device, IDevice<A>
			where DATATYPE : Response, new()
			where A : IAdapter
	{
		/// <summary>
		/// Adapter interface chosen by the Link setter; it selects the VDict entry used for hooks
		/// and GetData.
		/// </summary>
		protected Type adapterIfc;

		public int GetDataDelay { get; protected set; }
		public int GetDataTimeouts { get; protected set; }
		public virtual int GetDataRetries { get; protected set; }

		/// <summary>
		/// Bundles the delegates that cast the untyped adapter and response back to one adapter
		/// interface's typed overloads.
		/// </summary>
		protected struct VMethods
		{
			public Action<IAdapter, Response> GetData;
			public Action<IAdapter, Link> BeforeConnect;
			public Action<IAdapter> AfterConnect;
			public Action<Link> BeforeDisconnect;
			public Action AfterDisconnect;

			public VMethods(Action<IAdapter, Response> getData, Action<IAdapter, Link> b, Action<IAdapter> a, Action<Link> d, Action c)
			{
				GetData = getData;
				BeforeConnect = b;
				AfterConnect = a;
				BeforeDisconnect = d;
				AfterDisconnect = c;
			}
		}

		protected Dictionary<Type, VMethods> VDict = new Dictionary<Type, VMethods>();
		protected abstract void GetData(A adapter, DATATYPE data);

		/// <summary>
		/// Registers A's delegates. Derived classes add theirs with Dictionary.Add, so the adapter
		/// type parameters must be distinct or construction throws.
		/// </summary>
		public Device()
		{
			VDict.Add(typeof(A), new VMethods((a, r) => { GetData((A)a, (DATATYPE)r); },
										  (a, c) => { OnBeforeConnect((A)a, c); },
										  (a) => { OnAfterConnect((A)a); },
										  (c) => { OnBeforeDisconnect(c); },
										  () => { OnAfterDisconnect(); }
										  ));
		}

		Link link;
		public override Link Link {
			get => link;
			set {
				// Connecting: link is assigned first so hooks can use it, then state goes
				// Connecting → Connected.
				if(value != null) {
					if(link != null) {
						Log.Warn("Try to connect an already connected device !");
					}
					link = value;
					ConnectionState = ConnectionState.Connecting;
					// Takes the first adapter interface carrying IsAdapterTypeInterface; if none
					// is found, adapterIfc keeps its previous value.
					foreach(var ifc in link.Adapter.GetType().GetInterfaces()) {
						if(ifc.GetCustomAttributes(typeof(IsAdapterTypeInterface), false).FirstOrDefault() != null) {
							adapterIfc = ifc;
							break;
						}
					}

					// Order: BeforeConnect, then DefaultProperties are applied (failures only
					// logged), then AfterConnect. A missing VDict key or a hook exception sets
					// Disconnected and is rethrown.
					try {
						VDict[adapterIfc].BeforeConnect(link.Adapter, link);
						try {
							Util.SetProperties(this, DefaultProperties);
						} catch(Exception e) {
							Log.Error("Can't set properties - " + e.Message);
						}
						VDict[adapterIfc].AfterConnect(link.Adapter);
					} catch(Exception e) {
						Log.Error(e.GetType().Name + ": \"" + e.Message + "\" during setting Connection of " + GetType());
						ConnectionState = ConnectionState.Disconnected;
						throw;
					}
					ConnectionState = ConnectionState.Connected;
				} else {
					if(link == null) {
						Log.Warn("Try to Disconnect an unconnected device !");
					} else {
						// Clearing passes through Disconnecting to Disconnected; no hooks run
						// here, Device.Disconnect calls them.
						ConnectionState = ConnectionState.Disconnecting;

						link = null;
						ConnectionState = ConnectionState.Disconnected;
					}
				}
			}
		}

		protected void Send(byte[] buffer)
		{
			if(Link == null) {
				string s = "Cannot send data to a disconnected " + GetType().Name;
				Log.Error(s);
				throw new IOException(s);
			}

			if(Log.IsDebugEnabled) { // Sonst wird ToLiteral ausgeführt, auch wenn nicht geloggt wird.
				Log.Debug(GetType().Name + ".Send(" + Encoding.GetString(buffer).ToLiteral() + ")");
			}

			Link.Send(buffer);
		}

		protected int Receive(byte[] buffer)
		{
			// Unlike Send, an unlinked Receive only warns and reports 0 bytes.
			if(Link == null) {
				Log.Warn("Connection is null");
				return 0;
			}
			return Link.Receive(buffer, buffer.Length);
		}

		/// <summary>
		/// A Protocol, when set, takes over framing for every write and read; otherwise bytes go
		/// straight to the link.
		/// </summary>
		public void Write(byte[] buffer)
		{
			if(Protocol == null) {
				Send(buffer);
			} else {
				Protocol.Send(Link, buffer);
			}
		}

		public void Write(byte @byte)
		{
			Write(new byte[] { @byte });
		}

		public void Write(string @string)
		{
			Write(Encoding.GetBytes(@string));
		}

		public int Read(byte[] buffer)
		{
			if(Protocol == null) {
				return Receive(buffer);
			} else {
				return Protocol.Receive(Link, buffer);
			}
		}

		/// <summary>
		/// Decodes only the bytes actually received, at most maxLength.
		/// </summary>
		public string Read(int maxLength = 2048)
		{
			byte[] buffer = new byte[maxLength];
			int length = Read(buffer);
			return Encoding.GetString(buffer, 0, length);
		}

		/// <summary>
		/// Reads up to the end marker through the link using Encoding; an empty marker or a missing
		/// link throws.
		/// </summary>
		public string ReadTo(string EOD)
		{
			if(string.IsNullOrEmpty(EOD)) {
				throw new ArgumentException("EndOfData (often EOL) must not be zero or empty.");
			}
			if(Link == null) {
				throw new IOException(GetType().Name + " not linked to an adapter");
			}
			return Link.ReceiveTo(Encoding, EOD);
		}

		public virtual bool DataAvailable => (Link != null) && Link.Adapter.DataAvailable;

		public string EOL { get; set; } = "\n";

		public string ReadLine()
		{
			return ReadTo(EOL);
		}

		public void WriteLine(string text)
		{
			Write(text + EOL);
		}

		/// <summary>
		/// E.g. ("VOLT", 1.5) with 3 decimals sends "VOLT 1.500" plus EOL, then checks GetStatus.
		/// </summary>
		public virtual void WriteCommandLine<T>(string commandstring, T value, string separator = " ")
		{
			string s = commandstring + separator + GetStringValue(value);
			WriteCommand(s);
			GetStatus();
		}

		/// <summary>
		/// Sends the command with one '?', reads one line as the answer and then checks status; a
		/// command that is empty after trimming returns "" with no I/O.
		/// </summary>
		public virtual string Query(string command)
		{
			command = command.TrimEnd("?");
			if(string.IsNullOrEmpty(command)) {
				Log.Warn("command is empty");
				return "";
			}
			WriteCommand(command + "?");
			string rtn = ReadLine();
			Log.Debug("Queryanswer=" + rtn);
			GetStatus();
			return rtn;
		}

		public T Query<T>(string command)
		{
			var systemType = typeof(T);
			var rtnString = Query(command);
			// An empty answer yields default(T) instead of a conversion error.
			if(string.IsNullOrEmpty(rtnString))
				return default(T);

			T rtn;
			// Enums: Util.ChangeType first; if that gives null, Enum.Parse is used and undefined
			// values become default(T); if it throws, ChangeType is retried.
			if(systemType.IsEnum) {
				try {
					rtn = (T)Util.ChangeType(rtnString, typeof(T));
					if(rtn == null) {
						T temp = (T)Enum.Parse(typeof(T), rtnString);
						rtn = Enum.IsDefined(typeof(T), temp) ? temp : default(T); ;
					}
				} catch {
					rtn = (T)Util.ChangeType(rtnString, typeof(T));
				}
			} else {
				switch(Type.GetTypeCode(typeof(T))) {
				// Only "1" or "+1" count as true; "0", "ON" or "true" give false.
				case TypeCode.Boolean:
					rtn = ((rtnString == "1") || (rtnString == "+1"))
						? (T)Convert.ChangeType(true, typeof(T))
						: (T)Convert.ChangeType(false, typeof(T));
					break;
				default:
					rtn = (T)Util.ChangeType(rtnString, typeof(T));
					break;
				}
			}
			return rtn;
		}

		public virtual int NumberToStringDecimalCount => 3;

		/// <summary>
		/// Formats values for command strings: null → "", enums by name, bool as "1"/"0", strings
		/// in single quotes ('abc'), others by ToString.
		/// </summary>
		protected virtual string GetStringValue<T>(T value)
		{
			if(value == null) {
				return "";
			}
			var typeCode = Type.GetTypeCode(typeof(T));
			if(typeof(T).IsEnum) {
				typeCode = TypeCode.Object;
			}
			string s;
			switch(typeCode) {
			case TypeCode.Object: {
					s = value.ToString();
					break;
				}
			// Doubles use fixed decimals with invariant culture: 2.34567 with 3 decimals gives
			// "2.346". Only TypeCode.Double takes this path; float uses ToString.
			case TypeCode.Double: {
					var temp = (double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture);
					s = temp
							.ToString(string.Format("f{0}", NumberToStringDecimalCount), CultureInfo.InvariantCulture);
					Log.Debug(string.Format("Rounding {0} to {1} decimals = {2}", temp, NumberToStringDecimalCount, s));
					break;
				}
			case TypeCode.Boolean: {
					s = (bool)Convert.ChangeType(value, typeof(bool)) ? "1" : "0";
					break;
				}
			case TypeCode.String: {
					s = String.Format("'{0}'", value);
					break;
				}
			default: {
					s = value.ToString();
					break;
				}
			}
			return s;
		}

		/// <summary>
		/// Default reports success; device classes can override to query an error state after
		/// commands.
		/// </summary>
		public virtual bool GetStatus()
		{
			return true;
		}

		public bool DiscardBuffersBeforeCommand { get; set; }
		/// <summary>
		/// String commands pass through both hooks: the string one here, then the byte one after
		/// EOL is appended and encoded.
		/// </summary>
		public void WriteCommand(string command)
		{
			OnBeforeWriteCommand(ref command);
			WriteCommand(Encoding.GetBytes(command + EOL));
		}

		public void WriteCommand(byte[] command)
		{
			// Discarding dereferences Link.Adapter, so this needs a link.
			if(DiscardBuffersBeforeCommand) {
				Link.Adapter.DiscardOutBuffer();
				Link.Adapter.DiscardInBuffer();
			}
			OnBeforeWriteCommand(ref command);
			Write(command);
			OnAfterWriteCommand(command);
		}

		protected virtual void OnBeforeWriteCommand(ref byte[] command) { }
		protected virtual void OnBeforeWriteCommand(ref string command) { }
		protected virtual void OnAfterWriteCommand(byte[] command) { }

		public DATATYPE GetData()
		{
			return GetData(null);
		}

		public Response GetDataGeneric()
		{
			return GetData(null);

		}

		DateTime lastDataChangedEventFired = DateTime.MinValue;

		DATATYPE GetData(DATATYPE data)
		{
			// Throttles readings: with GetDataDelay 100 and the last reading's TimeLast 30 ms ago,
			// it sleeps 70 ms.
			if((LastDataGeneric != null) && (GetDataDelay != 0)) {
				double DelayDone = (DateTime.Now - LastDataGeneric.TimeLast).TotalMilliseconds;
				double DelayLeft = GetDataDelay - DelayDone;
				if(DelayLeft > 0)
					Thread.Sleep((int)DelayLeft);
			}
			if(data == null)
				data = new DATATYPE();
			// Needs a link; the call goes to the typed GetData of the adapter interface chosen at
			// connect time.
			VDict[adapterIfc].GetData(Link.Adapter, data);
			LastDataGeneric = data;
			// OnGetDataDone is raised at most once per OnGetDataDoneDelay ms (every time when 0)
			// and passes null as arguments.
			if((DateTime.Now - lastDataChangedEventFired).TotalMilliseconds >= OnGetDataDoneDelay) {
				lastDataChangedEventFired = DateTime.Now;
				OnGetDataDone?.Invoke(this, null);
			}
			return data;
		}

		/// <summary>
		/// Repeats GetData, reusing the same data object, until a reading is valid. With
		/// GetDataTimeouts 2 and GetDataRetries 1, three timeouts or two invalid readings end the
		/// loop with IOException; with both 0 there is a single attempt. Exceptions other than
		/// TimeoutException propagate.
		/// </summary>
		public Response GetValidReading()
		{
			DATATYPE value = null;
			int TimeoutCount = 0;
			int RetryCount = 0;
			while(TimeoutCount <= GetDataTimeouts && RetryCount <= GetDataRetries) {
				try {
					value = GetData(value);
				} catch(TimeoutException) {
					TimeoutCount++;
					continue;
				}

				if(value.IsValid) {
					return value;
				} else {
					RetryCount++;
				}
			}
			throw new IOException("Could not get valid data.");
		}

		public event EventHandler<EventArgs<Response>> OnGetDataDone;

		protected virtual void OnBeforeConnect(A adapter, Link link) { }
		protected virtual void OnAfterConnect(A adapter) { }

	}
}
