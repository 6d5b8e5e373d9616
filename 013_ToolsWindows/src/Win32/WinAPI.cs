using System;
using System.Runtime.InteropServices;

namespace Tools.Windows.Win32
{
    /// <summary>
    /// The user32 menu functions that the system menu items call. Where user32 is absent (Mono on
    /// Linux) there is no native system menu: GetSystemMenu gives IntPtr.Zero and the menu calls
    /// return false, so the items are still registered with their manager.
    /// </summary>
    public static class WinAPI
    {
        [Flags]
        public enum MenuFlags : uint
        {
            MF_STRING = 0x00000000,
            MF_BYCOMMAND = 0x00000000,
            MF_GRAYED = 0x00000001,
            MF_DISABLED = 0x00000002,
            MF_CHECKED = 0x00000008,
            MF_POPUP = 0x00000010,
            MF_BYPOSITION = 0x00000400,
            MF_SEPARATOR = 0x00000800,
        }

        public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
        {
            try { return NativeGetSystemMenu(hWnd, bRevert); }
            catch (DllNotFoundException) { return IntPtr.Zero; }
            catch (EntryPointNotFoundException) { return IntPtr.Zero; }
        }

        public static bool AppendMenu(IntPtr hMenu, MenuFlags uFlags, int uIDNewItem, string lpNewItem)
        {
            try { return NativeAppendMenu(hMenu, uFlags, uIDNewItem, lpNewItem); }
            catch (DllNotFoundException) { return false; }
            catch (EntryPointNotFoundException) { return false; }
        }

        public static bool InsertMenu(IntPtr hMenu, int uPosition, MenuFlags uFlags, int uIDNewItem, string lpNewItem)
        {
            try { return NativeInsertMenu(hMenu, uPosition, uFlags, uIDNewItem, lpNewItem); }
            catch (DllNotFoundException) { return false; }
            catch (EntryPointNotFoundException) { return false; }
        }

        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr NativeGetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", EntryPoint = "AppendMenu", CharSet = CharSet.Auto)]
        private static extern bool NativeAppendMenu(IntPtr hMenu, MenuFlags uFlags, int uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", EntryPoint = "InsertMenu", CharSet = CharSet.Auto)]
        private static extern bool NativeInsertMenu(IntPtr hMenu, int uPosition, MenuFlags uFlags, int uIDNewItem, string lpNewItem);
    }
}
