/*
 * Adds a text entry to a window's system menu when the item is constructed; SystemMenuManager
 * matches its id against WM_SYSCOMMAND to raise Clicked.
 */
using System;
using Tools.Windows.Win32;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// A <see cref="SystemMenuManager"/> text item.
    /// </summary>
    public class TextItem : MenuItem
    {
        internal TextItem(IntPtr windowHandle, string text, int id, int? pos = null)
            : base(id)
        {
            // Passing false returns the menu in current use instead of resetting it to the
            // default.
            var systemMenu = WinAPI.GetSystemMenu(windowHandle, false);

            if (pos == null)
            {
                WinAPI.AppendMenu(systemMenu, WinAPI.MenuFlags.MF_STRING, id, text);
            }
            else
            {
                WinAPI.InsertMenu(systemMenu, pos.Value, WinAPI.MenuFlags.MF_BYPOSITION, id, text);
            }
        }
    }
}
