using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace ZALDEDEX
{
	/// <summary>
	/// Helpers shared by the IO library and the automation objects: type discovery over the loaded
	/// assemblies, property setting from URI queries, invariant-culture parsing and formatting,
	/// assembly info and start-up setup (search path, probing, log4net).
	/// </summary>
	public static class Util
	{
		public static bool IsUnix => Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;

		/// <summary>
		/// All types of all assemblies loaded in the current AppDomain that match the filter.
		/// </summary>
		public static Type[] GetTypes(Func<Type, bool> filter)
		{
			var rtn = new List<Type>();
			foreach(var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch(ReflectionTypeLoadException e) {
					types = e.Types.Where(t => t != null).ToArray();
				}
				rtn.AddRange(types.Where(filter));
			}
			return rtn.ToArray();
		}

		public static Type[] GetSubclassesOf(Type baseType, Func<Type, bool> filter)
		{
			return GetTypes(t => t.IsSubclassOf(baseType) && filter(t));
		}

		/// <summary>
		/// Sets the public properties named in a query string ("?A=b&amp;C=d") on obj.
		/// </summary>
		public static void SetProperties(object obj, string query)
		{
			if(string.IsNullOrEmpty(query))
				return;
			var values = HttpUtility.ParseQueryString(query);
			foreach(string name in values.AllKeys) {
				if(name == null)
					continue;
				var property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
				if(property == null || !property.CanWrite)
					throw new ArgumentException($"{obj.GetType().Name} has no settable property \"{name}\"");
				property.SetValue(obj, ChangeType(values[name], property.PropertyType));
			}
		}

		/// <summary>
		/// Converts text to the given type with the invariant culture; enum names ignore case.
		/// </summary>
		public static object ChangeType(string value, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if(type == typeof(string))
				return value;
			if(type.IsEnum)
				return Enum.Parse(type, value.Trim(), true);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Parses text in the invariant culture; throws FormatException on bad text.
		/// </summary>
		public static T Parse<T>(this string value)
		{
			return (T)ChangeType(value, typeof(T));
		}

		public static string ToStringIC(this IFormattable value, string format = null)
		{
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public static string FormatIC(this string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// The text as a quoted C# literal, control characters escaped (for logging).
		/// </summary>
		public static string ToLiteral(this string value)
		{
			if(value == null)
				return "null";
			var sb = new StringBuilder("\"");
			foreach(char c in value) {
				switch(c) {
				case '\\': sb.Append(@"\\"); break;
				case '"': sb.Append("\\\""); break;
				case '\0': sb.Append(@"\0"); break;
				case '\a': sb.Append(@"\a"); break;
				case '\b': sb.Append(@"\b"); break;
				case '\f': sb.Append(@"\f"); break;
				case '\n': sb.Append(@"\n"); break;
				case '\r': sb.Append(@"\r"); break;
				case '\t': sb.Append(@"\t"); break;
				case '\v': sb.Append(@"\v"); break;
				default:
					if(char.IsControl(c))
						sb.AppendFormat(@"\u{0:x4}", (int)c);
					else
						sb.Append(c);
					break;
				}
			}
			return sb.Append('"').ToString();
		}

		/// <summary>
		/// Removes every trailing repetition of suffix.
		/// </summary>
		public static string TrimEnd(this string value, string suffix)
		{
			if(string.IsNullOrEmpty(suffix))
				return value;
			while(value.EndsWith(suffix, StringComparison.Ordinal))
				value = value.Substring(0, value.Length - suffix.Length);
			return value;
		}

		/// <summary>
		/// Hex text ("0A1B...") to bytes.
		/// </summary>
		public static byte[] StringToByteArray(this string hex)
		{
			var rtn = new byte[hex.Length / 2];
			for(int i = 0; i < rtn.Length; ++i)
				rtn[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return rtn;
		}

		/// <summary>
		/// Only the digits of the text.
		/// </summary>
		public static string GetNumbers(this string value)
		{
			return new string(value.Where(char.IsDigit).ToArray());
		}

		/// <summary>
		/// The name given by the UniqueName attribute, else the simple type name.
		/// </summary>
		public static string GetUniqueName(this Type type)
		{
			var attr = Attribute.GetCustomAttribute(type, typeof(UniqueName), false) as UniqueName;
			return attr?.Name ?? type.Name;
		}

		public static string GetAiTitle(Assembly assembly)
		{
			return assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? string.Empty;
		}

		public static string GetAiVersion(Assembly assembly)
		{
			return assembly.GetName().Version.ToString();
		}

		public static string GetAiProduct(Assembly assembly)
		{
			return assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty;
		}

		/// <summary>
		/// Reads the assembly's config file (&lt;assembly&gt;.config): the folders of appSettings
		/// "Path" are put in front of the PATH environment variable (native libraries), and the
		/// folders of runtime/assemblyBinding/probing privatePath are searched for assemblies the
		/// runtime cannot find. Relative folders are taken from the assembly's folder.
		/// </summary>
		public static void AddPathAndProbingFromConfig(Assembly assembly = null)
		{
			assembly = assembly ?? Assembly.GetCallingAssembly();
			var configFile = assembly.Location + ".config";
			if(!File.Exists(configFile))
				return;
			var baseDir = Path.GetDirectoryName(assembly.Location);
			var config = XDocument.Load(configFile);
			Func<string, string[]> folders = list => list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => Path.Combine(baseDir, p.Trim())).ToArray();

			var path = config.Descendants("appSettings").Elements("add")
				.FirstOrDefault(e => (string)e.Attribute("key") == "Path");
			if(path != null) {
				var paths = folders((string)path.Attribute("value"));
				Environment.SetEnvironmentVariable("PATH",
					string.Join(Path.PathSeparator.ToString(), paths) + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			}

			var probing = config.Descendants().FirstOrDefault(e => e.Name.LocalName == "probing");
			if(probing != null) {
				var paths = folders((string)probing.Attribute("privatePath") ?? string.Empty);
				AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => {
					var file = new AssemblyName(args.Name).Name + ".dll";
					foreach(var dir in paths) {
						var candidate = Path.Combine(dir, file);
						if(File.Exists(candidate))
							return Assembly.LoadFrom(candidate);
					}
					return null;
				};
			}
		}

		/// <summary>
		/// Configures log4net from the given file and watches it for changes.
		/// </summary>
		public static void L4NSetup(string configFile)
		{
			log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(configFile));
		}

		public static class SpecialFolder
		{
			/// <summary>
			/// The temporary folder, without a trailing separator.
			/// </summary>
			public static string Temp => Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
		}
	}
}
