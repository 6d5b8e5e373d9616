/*
 * Non-generic base for all devices: it finds concrete device types by reflection, creates one from
 * a "Type?properties" string and connects it to an adapter. Parse resolves the type through
 * GetType and stores the property part in DefaultProperties, which the generic Link setter applies
 * during connection. Connect resolves and opens the adapter from the connection string and hands
 * the device and its address to the adapter's ConnectDevice. Disconnect calls the before/after
 * hooks around the adapter's DisconnectDevice. ConnectionState raises OnConnectionStateChanged
 * only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Text;
using System.IO;



namespace ZALDEDEX.IO
{
	public abstract class Device
	{
		readonly static protected log4net.ILog Log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		public string DefaultProperties { get; private set; }

		ConnectionState connectionState;
		string connectionString;
		public event EventHandler<EventArgs<ConnectionState>> OnConnectionStateChanged;
		System.Threading.Tasks.Task connectAsyncTask;
		public event EventHandler OnConnectDone;
		public event EventHandler<EventArgs<Exception>> OnConnectError;

		/// <summary>
		/// Returns the closed Device&lt;...&gt; generic base of t, or null when t is abstract or no
		/// such base is reached. The walk goes up only while the current type is public, so a
		/// non-public class, or a non-public base on the way, yields null.
		/// </summary>
		public static Type IsDeviceType(Type t)
		{
			if(t.IsAbstract)
				return null;
			while(t.IsPublic && t.BaseType != null) {
				t = t.BaseType;
				if(t.IsGenericType) {
					Type g = t.GetGenericTypeDefinition();
					if(g == typeof(Device<,>)
					 || g == typeof(Device<,,>)
					 || g == typeof(Device<,,,>)
					 || g == typeof(Device<,,,,>)
					 || g == typeof(Device<,,,,,>)
					 || g == typeof(Device<,,,,,,>)
					 || g == typeof(Device<,,,,,,>)
					 || g == typeof(Device<,,,,,,,>)
					 || g == typeof(Device<,,,,,,,>)
					 || g == typeof(Device<,,,,,,,,>)
					 || g == typeof(Device<,,,,,,,,,>)
					 )
						return t;
				}
			}
			return null;
		}

		public static Type[] Types {
			get {
				// Collects every concrete device type that Util.GetTypes yields and orders it by
				// its unique name.
				var list = new List<Type>(Util.GetTypes(t => { return IsDeviceType(t) != null; }));
				list.Sort((Type t1, Type t2) => { return t1.GetUniqueName().CompareTo(t2.GetUniqueName()); });
				return list.ToArray();
			}
		}

		public static string[] TypeNames {
			get {
				var T = Types;
				var list = new List<string>();
				for(int i = 0; i < T.Length; ++i) {
					list.Add(T[i].GetUniqueName());
				}
				list.Sort();
				return list.ToArray();
			}
		}



		/// <summary>
		/// Resolution order: exactly one type with this plain Name wins; with none, the UniqueName
		/// attribute is matched and the first hit returned (an error is logged if several match);
		/// with several plain-name hits, the rules below apply; otherwise ArgumentException.
		/// </summary>
		public static Type GetType(string devTypeName)
		{
			// pseudo-unique Typename
			var found = Util.GetTypes(t => IsDeviceType(t) != null).
							Where(t => { return t.Name == devTypeName; }).ToArray();

			if(found.Length == 1) {
				return found[0];
			}
			if(found.Length == 0) {
				found = Util.GetTypes(t => IsDeviceType(t) != null).
								Where(t => {
									var attr = Attribute.GetCustomAttribute(t, typeof(UniqueName), false) as UniqueName;
									return (attr == null ? (string)null : attr.Name) == devTypeName;
								}).ToArray();
				if(found.Length >= 1) {
					if(found.Length > 1) {
						Log.Error("ZALDEDEX error: ambiguous device type name \"" + devTypeName + "\"");
					}
					return found[0];
				}
			}

			// Reached only when several types share the plain name: those carrying a UniqueName
			// attribute are dropped, since they can be chosen by that attribute name, and the
			// first remaining one is returned.
			if(found.Length > 1) {
				found = found.Where(t => { return (Attribute.GetCustomAttribute(t, typeof(UniqueName), false) == null); }).ToArray();
				if(found.Length >= 1) {
					if(found.Length > 1) {
						Log.Error("ZALDEDEX error: ambiguous device type unique name \"" + devTypeName + "\"");
					}
					return found[0];
				}
			}

			throw new ArgumentException("Unkown device type name \"" + devTypeName + "\"");
		}

		/// <summary>
		/// For each generic argument of the device's Device&lt;...&gt; base that carries
		/// IsAdapterTypeInterface, the adapter type named by that attribute is returned; the data
		/// type argument is skipped unless it has the attribute. Throws for non-device types.
		/// </summary>
		public static Type[] GetSupportedAdaptertypes(Type devType)
		{
			var T = IsDeviceType(devType);
			
			if(T == null) {
				throw new ArgumentException(devType.FullName + " is not a device type");
			}

			var rtn = new List<Type>();

			foreach(var generic in T.GetGenericArguments()) {
				var A = Attribute.GetCustomAttribute(generic, typeof(IsAdapterTypeInterface), false) as IsAdapterTypeInterface;
				if(A != null) {
					rtn.Add(A.AdapterType);
				}
			}
			return rtn.ToArray();
		}

		public static string[] GetSupportedAdaptertypeNames(Type deviceType)
		{
			var list = new List<string>();
			var A = GetSupportedAdaptertypes(deviceType);
			foreach(var adapterType in A) {
				list.Add(adapterType.Name);
			}
			list.Sort();
			return list.ToArray();
		}


		/// <summary>
		/// Splits at the first '?', which stays in the property part: "Meter?range=10" gives type
		/// "Meter" and DefaultProperties "?range=10"; without '?' the properties are empty.
		/// </summary>
		public static IDevice Parse(string nameAndProps)
		{
			string props = string.Empty;
			string devTypeName = nameAndProps;
			int index = devTypeName.IndexOf('?');
			if(index >= 0) {
				props = devTypeName.Substring(index);
				devTypeName = devTypeName.Substring(0, index);
			}

			Log.Debug("Create device [" + devTypeName + "] prop=[" + props + "]");
			try {
				// Any failure, from an unknown name or from the constructor, is replaced by an
				// ArgumentException naming the device.
				Device rtn = (Device)Activator.CreateInstance(GetType(devTypeName));
				rtn.DefaultProperties = props;
				return (IDevice)rtn;
			} catch {
				throw new ArgumentException("Invalid Devicename " + devTypeName);
			}

		}


		/// <summary>
		/// Tests the first generic argument, the data type, with Response.IsQuantity; for a
		/// non-device type null is passed.
		/// </summary>
		public static bool IsSensor(Type device)
		{
			var genericType = IsDeviceType(device);
			return Response.IsQuantity(genericType?.GetGenericArguments()[0]);
		}

		protected IProtocol Protocol { get; set; }
		public string Manufacturer { get; set; }
		public string Model { get; set; }
		public string Version { get; set; }
		public string SerialNumber { get; set; }

		public Response LastDataGeneric { get; protected set; }
		public int OnGetDataDoneDelay { get; set; }

		protected virtual void OnBeforeDisconnect(Link link) { }
		protected virtual void OnAfterDisconnect() { }

		public virtual Link Link { get; set; }

		public ConnectionState ConnectionState {
			get => connectionState;
			protected set {
				if(value == connectionState)
					return;
				connectionState = value;
				OnConnectionStateChanged?.Invoke(this, new EventArgs<ConnectionState>(connectionState));
			}
		}

		/// <summary>
		/// Only null may be assigned while a Link exists, so the connection string changes only
		/// between Disconnect and the next Connect.
		/// </summary>
		public string Connection {
			get => connectionString;
			set {
				if(Link != null && value != null)
					throw new InvalidOperationException("ConectionString can't be set until device is disconnected");
				connectionString = value;
			}
		}

		public void Connect(string connection)
		{
			Connection = connection;
			Connect();
		}

		/// <summary>
		/// Only the part after the last '|' is used as the adapter URI.
		/// </summary>
		public void Connect()
		{
			Log.Debug(GetType().Name + ".Connect() with " + Connection.ToLiteral());
			var S = Connection.Split('|');
			string connectionUri = Adapter.FixConnectUri(S[S.Length - 1]);
			Adapter A = Adapter.Parse(connectionUri);
			string adr = new Uri(connectionUri).AbsolutePath.Substring(1);
			// Opening happens outside the try, so a failing Open is not wrapped and does not raise
			// OnConnectError.
			if(!A.IsOpen) {
				A.Open();
			}
			try {
				A.ConnectDevice(this, adr);
				OnConnectDone?.Invoke(this, EventArgs.Empty);
			} catch(Exception e) {
				IOException rtn = new IOException("Cannot connect " + GetType().Name + " to \"" + adr + "\"", e);
				OnConnectError?.Invoke(this, new EventArgs<Exception>(rtn));
				throw rtn;
			}
		}

		/// <summary>
		/// Runs Connect on the thread pool and returns at once; failures stay in the task and are
		/// reported only through OnConnectError. The field is cleared after a successful Connect,
		/// and a faulted task counts as completed, so a new call is allowed after either outcome.
		/// </summary>
		public async void ConnectAsync()
		{
			if(connectAsyncTask != null && !connectAsyncTask.IsCompleted) {
				throw new System.InvalidOperationException("Another ConnectAsync not completet yet.");
			}
			connectAsyncTask = Task.Run(() => { Connect(); connectAsyncTask = null; });
		}

		public void Disconnect()
		{
			Log.Debug(GetType().Name + ".Disconnect()");
			// Disconnecting an unlinked device only logs a warning.
			if(Link == null) {
				Log.Warn("Link is null");
				return;
			}
			// The hooks run around clearing Link, so subclasses still see the old link in
			// OnBeforeDisconnect; the adapter detaches (bus) or closes (direct) before the link
			// is cleared.
			OnBeforeDisconnect(Link);
			(Link.Adapter as Adapter)?.DisconnectDevice(this);
			Link = null;
			OnAfterDisconnect();
		}

		public bool Initialized { get; protected set; }
		/// <summary>
		/// Base implementation just marks the device initialized; the option is ignored here.
		/// </summary>
		public virtual void Initialize(object option)
		{
			Initialized = true;
		}

		/// <summary>
		/// Used for all string/byte conversions of the text I/O in the generic device class.
		/// </summary>
		internal Encoding Encoding { get; set; } = Encoding.ASCII;

		protected Device() { }

	}
}
