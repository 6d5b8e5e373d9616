/*
 * Resolves an adapter URI string such as "FNGEN" to one shared Adapter instance per scheme, host,
 * port and query, and declares the open/close, timeout and device members that each transport
 * implements. Parse normalizes the string with FixConnectUri and looks up the static inUse
 * registry by AdapterId. If nothing is registered, it searches the types marked [IsAdapterType]
 * for one whose static Available list contains the scheme name, then constructs it with the Uri.
 * The base constructor registers every new instance. ReadChar and ReadTo turn a byte or char
 * source into characters and terminated strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace ZALDEDEX.IO
{
	public abstract class Adapter : IAdapter
	{
		readonly static protected log4net.ILog Log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Registry of live adapters keyed by AdapterId. Parse returns an entry found here instead
		/// of creating a new adapter, and the constructor refuses a key that is already present.
		/// Being static, it is shared by every adapter type.
		/// </summary>
		protected static Dictionary<string, (Adapter A, int count)> inUse = new Dictionary<string, (Adapter A, int count)>();

		readonly Uri uri;

		public const int InfiniteTimeout = -1;

		public abstract bool IsOpen { get; }
		public abstract void Open();
		public abstract void Close();

		public abstract int ReadTimeout { get; set; }
		public abstract int WriteTimeout { get; set; }
		public abstract bool DataAvailable { get; }
		internal abstract void ConnectDevice(Device dev, string addr);
		internal abstract void DisconnectDevice(Device dev);

		/* ========================================================================================= */
		public Uri Uri => uri;

		static bool IsAdapterType(Type t)
		{
			// Only an attribute placed directly on t counts, because inherit is false, so
			// subclasses of a marked type are not listed unless they carry the mark themselves.
			return Attribute.GetCustomAttribute(t, typeof(IsAdapterType), false) as IsAdapterType != null;
		}

		public static Type[] Types {
			get {
				// Recomputed by reflection on every access. Parse walks this name-sorted order, so
				// when two types claim the same name, the one whose class name sorts first wins.
				var list = new List<Type>(Util.GetSubclassesOf(typeof(Adapter), t => { return IsAdapterType(t); }));
				list.Sort((Type t1, Type t2) => { return t1.Name.CompareTo(t2.Name); });
				return list.ToArray();
			}
		}

		static Type[] TypesInstantiable(Type AdapterType)
		{
			// A type that cannot be constructed directly, such as the abstract VISA, is replaced
			// by its public, concrete, non-generic subclasses; otherwise the type itself is the
			// only candidate.
			if(AdapterType.IsAbstract || AdapterType.IsGenericType || !AdapterType.IsPublic) {
				return Util.GetSubclassesOf(AdapterType, (A) => { return !A.IsAbstract && A.IsPublic && !A.IsGenericType; });
			} else {
				return new Type[] { AdapterType };
			}
		}

		public static string[] GetAvailable(Type AdapterType)
		{
			// IsSubclassOf is false for Adapter itself, so typeof(Adapter) also throws here.
			if(!AdapterType.IsSubclassOf(typeof(Adapter))) {
				throw new ArgumentException("Given type isn't adapter");
			}
			List<string> rtn = new List<string>();
			foreach(var T in TypesInstantiable(AdapterType)) {
				try {
					// Reads each candidate's public static Available property, e.g. {"FNGEN"} for
					// FNGEN. A type lacking it, or whose getter throws, is logged and skipped so
					// the other names are still returned.
					rtn.AddRange((string[])T.InvokeMember("Available",
								  BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty, null, null, new object[] { }));
				} catch(Exception e) {
					Log.Warn(string.Format("GetAvailable {0}: {1})", T.Name, e));
				}
			}
			return rtn.ToArray();
		}

		public static string[] GetAvailable(string AdapterTypeName)
		{
			// Matches the simple class name exactly, and the first match wins; unlike Parse, no
			// [IsAdapterType] mark is required.
			var Types = Util.GetSubclassesOf(typeof(Adapter), t => { return t.IsPublic && !t.IsGenericType; });
			foreach(var T in Types) {
				if(T.Name == AdapterTypeName) {
					return GetAvailable(T);
				}
			}
			throw new ArgumentException("Unknown adapter type name \"" + AdapterTypeName + "\"");
		}

		/* ========================================================================================= */
		internal static string FixConnectUri(string connectUri)
		{
			if(!connectUri.Contains(":"))
				connectUri += ":";
			int colonIndex = connectUri.IndexOf(':') + 1;
			if(colonIndex == connectUri.Length || connectUri[colonIndex] != '/') {
				connectUri = connectUri.Insert(colonIndex, "///");
			}

			return connectUri;
		}

		static string AdapterId(Uri uri)
		{
			return uri.OriginalString.Substring(0, uri.OriginalString.IndexOf(':') + 1)
			 + "//" + uri.Host + (uri.Port >= 0 ? string.Format(":{0}", uri.Port) : string.Empty) + uri.Query;
		}

		public static Adapter Parse(string AdapterUriString)
		{
			AdapterUriString = FixConnectUri(AdapterUriString);
			Uri uri = new Uri(AdapterUriString);
			string Name = AdapterUriString.Substring(0, AdapterUriString.IndexOf(':'));

			string indexString = AdapterId(uri);
			Adapter rtn = null;

			Log.Debug("Parse(\"" + AdapterUriString + "\") -> [" + Name + "]");

			// A registered adapter with the same key is returned as it is, without searching types
			// or constructing anything.
			if(inUse.ContainsKey(indexString)) {
				rtn = inUse[indexString].Item1;
			} else {
				foreach(var T in Types) {
					foreach(var A in TypesInstantiable(T)) {
						// Contains compares case-sensitively, so "fngen" does not match "FNGEN".
						if(Adapter.GetAvailable(A).Contains(Name)) {
							try {
								// Needs a public constructor taking a Uri; that constructor runs
								// Adapter(Uri), which adds the instance to inUse.
								rtn = (Adapter)Activator.CreateInstance(A, uri);
							} catch(Exception e) {
								// Reflection wraps constructor exceptions in
								// TargetInvocationException, so the inner exception is unwrapped
								// to report the real cause.
								if(e is TargetInvocationException)
									e = e.InnerException;
								Log.Error("Parse CreateInstance \"" + Name + "\" - " + e.GetType().Name + ": " + e.Message);
								throw new ArgumentException("Cannot create adapter " + Name + ": " + e.Message, e);
							}
							// This break leaves the subtype loop, and the check below leaves the
							// type loop, so the first match in sorted order is used.
							break;
						}
					}
					if(rtn != null) { break; }
				}
				if(rtn == null) {
					Log.Error("Unknown adapter " + Name);
					throw new ArgumentException("Unknown adapter " + Name);
				}
			}

			// The query goes to Util.SetProperties on every Parse, including when an existing
			// adapter is reused.
			Util.SetProperties(rtn, uri.Query);

			return rtn;
		}

		public Adapter(Uri uri)
		{
			string Name = uri.OriginalString.Substring(0, uri.OriginalString.IndexOf(':'));
			string indexString = AdapterId(uri);
			Log.Debug("Create " + GetType().Name + "-Adapter (" + indexString + ")");
			// A second adapter with an equal AdapterId throws here; Parse avoids this by checking
			// inUse first.
			if(inUse.ContainsKey(indexString)) {
				throw new Exception("Adapter " + Name + " already exists");
			}
			this.uri = uri;
			inUse.Add(indexString, (this, 0));
		}

		~Adapter()
		{
			Log.Debug("Finalizer " + GetType().Name + "(" + Name + ")");
			// Entries whose scheme equals the class name, such as an adapter parsed from "FNGEN",
			// are not removed here.
			if(Name != GetType().Name) {
				inUse.Remove(AdapterId(Uri));
			}
		}

		public string Name {
			get {
				int index = Uri.OriginalString.IndexOf(':');
				return Uri.OriginalString.Substring(0, index);
			}
		}

		public virtual void DiscardInBuffer() { }
		public virtual void DiscardOutBuffer() { }

		/// <summary>
		/// Decodes one char from one byte, or from two bytes when the encoding rejects the first
		/// byte alone. A readByte result outside 0..255, such as -1, fails the checked cast and
		/// becomes an IOException.
		/// </summary>
		public static char ReadChar(Encoding encoding, Func<int> readByte)
		{
			char[] c;
			byte[] b1Buffer = new byte[1];
			byte[] b2Buffer = new byte[2];
			try {
				// The checked cast overflows on negative values (-1 = no data).
				b1Buffer[0] = checked((byte)readByte());
			} catch(OverflowException) {
				throw new IOException("No data.");
			}
			try {
				// DecoderFallbackException arises only when the encoding's decoder fallback
				// throws. With a replacement fallback, a lone byte decodes to a replacement
				// character and no second byte is read.
				c = encoding.GetChars(b1Buffer);
			} catch(DecoderFallbackException) {
				try {
					b2Buffer[1] = checked((byte)readByte());
				} catch(OverflowException) {
					throw new IOException("No data.");
				}
				b2Buffer[0] = b1Buffer[0];
				c = encoding.GetChars(b2Buffer);
			}
			// Only the first decoded char is returned, even if the bytes decode to two.
			return c[0];
		}
		/// <summary>
		/// Returns the text that comes before the first complete run of EOD, e.g. EOD "\r\n" over
		/// "12\r\n" gives "12". It loops until that match, so it otherwise ends only when readChar
		/// throws, such as ReadChar's IOException at end of data.
		/// </summary>
		public static string ReadTo(string EOD, Func<char> readChar)
		{
			StringBuilder rtn = new StringBuilder();
			int EOD_Counter = 0;
			while(true) {
				char c;
				c = readChar();
				rtn.Append(c);
				if(c == EOD[EOD_Counter]) {
					++EOD_Counter;
					if(EOD_Counter == EOD.Length) {
						// Cuts the matched terminator off the end of the collected text.
						return rtn.Remove(rtn.Length - EOD_Counter, EOD_Counter).ToString();
					}
				} else {
					EOD_Counter = 0;
				}
			}
		}

	}

}
