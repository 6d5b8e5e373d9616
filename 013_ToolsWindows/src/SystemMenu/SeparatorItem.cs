/*
 * Adds a separator to a window's system menu as soon as the item is constructed, either appended
 * at the end or inserted at a given position.
 */
using System;
using Tools.Windows.Win32;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// A <see cref="SystemMenuManager"/> separator item.
    /// </summary>
    public class SeparatorItem : MenuItem
    {
        internal SeparatorItem(IntPtr windowHandle, int id, int? pos = null)
            : base(id)
        {
            var systemMenu = WinAPI.GetSystemMenu(windowHandle, false);

            if (pos == null)
            {
                WinAPI.AppendMenu(systemMenu, WinAPI.MenuFlags.MF_SEPARATOR, id, null);
            }
            else
            {
                // With MF_BYPOSITION the position is a zero-based index among the menu's existing
                // entries.
                WinAPI.InsertMenu(systemMenu, pos.Value, WinAPI.MenuFlags.MF_BYPOSITION | WinAPI.MenuFlags.MF_SEPARATOR, id, null);
            }
        }
    }
}
