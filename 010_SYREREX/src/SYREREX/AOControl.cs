/*
 * Gives UserControl-based automation controls the same error reporting and by-name property access
 * as AOBase. Access is limited to the properties the concrete control class declares itself, so
 * the inherited UserControl and Control properties can be neither listed, read nor set by name.
 * Values set by a script are converted with AOBase.ToPropertyType, the same path
 * AOBase.SetProperty uses.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SYREREX
{
    /// <summary>
    /// Base of the automation controls: error reporting like AOBase, and property access by name
    /// on the properties the derived control declares.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid(GUIDs.COM_AOControl)]
    public class AOControl : UserControl, IAOBase
    {
        /// <summary>
        /// OLEMISC_RECOMPOSEONRESIZE | OLEMISC_INSIDEOUT | OLEMISC_ACTIVATEWHENVISIBLE |
        /// OLEMISC_SETCLIENTSITEFIRST
        /// </summary>
        protected const int OLEMISC_normal = 0x1 | 0x80 | 0x100 | 0x20000;

        public ErrCode LastError { get; private set; }

        public void ThrowException(string Message, ErrCode ErrNo)
        {
            LastError = ErrNo;
            // LastError is set before throwing, so the code stays readable after the caller
            // handles the COMException; ErrNo becomes its HRESULT.
            throw new COMException(Message, (int)ErrNo);
        }

        /// <summary>
        /// DeclaredOnly limits this to the most derived class's own public instance properties, and
        /// indexers are skipped.
        /// </summary>
        public string[] Properties => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name).ToArray();

        private PropertyInfo FindProperty(string propertyName)
        {
            // The name check is an exact, case-sensitive match against the list built above,
            // rebuilt on every call.
            var property = Properties.Contains(propertyName) ? GetType().GetProperty(propertyName) : null;
            // ThrowException always throws, so null is never returned below.
            if (property == null)
                ThrowException("Unknown property \"" + propertyName + "\"", ErrCode.Arg);
            return property;
        }

        public object GetProperty(string propertyName) => FindProperty(propertyName).GetValue(this);

        public void SetProperty(string propertyName, object propertyValue)
        {
            var property = FindProperty(propertyName);
            property.SetValue(this, AOBase.ToPropertyType(property.PropertyType, propertyValue));
        }
    }
}
