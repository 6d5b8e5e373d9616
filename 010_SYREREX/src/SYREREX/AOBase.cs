using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SYREREX
{
    /// <summary>
    /// Base of all automation objects: error reporting and property access by name on the wrapped
    /// object (or on the object itself when it wraps nothing).
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AOBase : IAOBase
    {
        /// <summary>
        /// The library object behind this automation object.
        /// </summary>
        protected internal object m_WrappedObject;

        public AOBase() { }

        public ErrCode LastError { get; private set; }

        public void ThrowException(string Message, ErrCode ErrNo)
        {
            LastError = ErrNo;
            throw new COMException(Message, (int)ErrNo);
        }

        private object PropertyTarget => m_WrappedObject ?? this;

        public string[] Properties => PropertyTarget.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name).ToArray();

        private PropertyInfo FindProperty(string propertyName)
        {
            var property = PropertyTarget.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
                ThrowException("Unknown property \"" + propertyName + "\"", ErrCode.Arg);
            return property;
        }

        public object GetProperty(string propertyName) => FindProperty(propertyName).GetValue(PropertyTarget);

        /// <summary>
        /// Script values arrive as VARIANTs (e.g. a double for a float property), so they are
        /// converted to the property type.
        /// </summary>
        public void SetProperty(string propertyName, object propertyValue)
        {
            var property = FindProperty(propertyName);
            property.SetValue(PropertyTarget, ToPropertyType(property.PropertyType, propertyValue));
        }

        internal static object ToPropertyType(Type type, object value)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The HKCR\TypeLib\{guid} keys of this library that are registered with
        /// &lt;version&gt;\0\win32.
        /// </summary>
        public static List<RegistryKey> GetRegisteredTypeLibs(string version)
        {
            var rtn = new List<RegistryKey>();
            var typeLibs = Registry.ClassesRoot.OpenSubKey("TypeLib");
            if (typeLibs == null) return rtn;
            foreach (var name in typeLibs.GetSubKeyNames())
            {
                if (!string.Equals(name.Trim('{', '}'), GUIDs.AssemblyGuid, StringComparison.OrdinalIgnoreCase)) continue;
                var key = typeLibs.OpenSubKey(name);
                if (key.OpenSubKey(version)?.OpenSubKey("0")?.OpenSubKey("win32") != null)
                    rtn.Add(key);
            }
            return rtn;
        }
    }
}
