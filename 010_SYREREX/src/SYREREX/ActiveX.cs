using System;
using System.Globalization;
using Microsoft.Win32;

namespace SYREREX
{
    /// <summary>
    /// Registry entries that make a .NET control usable as an ActiveX control.
    /// </summary>
    internal static class ActiveX
    {
        /// <summary>
        /// Writes the control's HKCR\CLSID\{guid} keys: Control, MiscStatus, ToolboxBitmap32,
        /// TypeLib and Version.
        /// </summary>
        internal static void RegisterControl(Type t, int bitmapResId, int miscStatus)
        {
            using (var clsid = Registry.ClassesRoot.CreateSubKey("CLSID").CreateSubKey(t.GUID.ToString("B")))
            {
                clsid.CreateSubKey("Control").Close();
                using (var key = clsid.CreateSubKey("MiscStatus"))
                    key.SetValue("", miscStatus.ToString(CultureInfo.InvariantCulture));
                using (var key = clsid.CreateSubKey("ToolboxBitmap32"))
                    key.SetValue("", t.Assembly.Location + ", " + bitmapResId.ToString(CultureInfo.InvariantCulture));
                using (var key = clsid.CreateSubKey("TypeLib"))
                    key.SetValue("", new Guid(GUIDs.AssemblyGuid).ToString("B"));
                using (var key = clsid.CreateSubKey("Version"))
                    key.SetValue("", t.Assembly.GetName().Version.ToString(2));
            }
        }
    }
}
