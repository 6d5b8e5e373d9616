using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Tools.Windows.Win32;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// Manages the system menu of a window.
    /// </summary>
    public class SystemMenuManager
    {
        /// <summary>
        /// The window handle.
        /// </summary>
        private readonly IntPtr _windowHandle;

        /// <summary>
        /// IDs start at 1 and only increase. They are never reused, even across item types.
        /// </summary>
        private int _nextItemID = 1;
        private readonly Dictionary<int, MenuItem> _customItems = new Dictionary<int, MenuItem>();

        /// <summary>
        /// The maximum item ID.
        /// </summary>
        private const int MaxItemID = 0xF000 - 1; // SC_SIZE - 1 = 61439

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemMenuManager"/> class.
        /// </summary>
        /// <param name="window">The window whose system menu should be managed.</param>
        public SystemMenuManager(Window window)
        {
            var helper = new WindowInteropHelper(window);
            // The window's native window must already exist here. Before that, the handle is zero
            // and no presentation source is available.
            _windowHandle = helper.Handle;

            AddWin32MessageHook(window);
        }

        /// <summary>
        /// Adds a message hook on the given window to catch Windows messages circumventing the managed
        /// interface (e.g. SYSCOMMAND).
        /// </summary>
        /// <param name="window">The window.</param>
        private void AddWin32MessageHook(Window window)
        {
            var source = PresentationSource.FromVisual(window) as HwndSource;
            source.AddHook(HandleMessages);
        }

        /// <summary>
        /// Handles Windows messages circumventing the managed interface (e.g. SYSCOMMAND).
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        /// <param name="message">The message.</param>
        /// <param name="wParam">The value of the wParam parameter.</param>
        /// <param name="lParam">The value of the lParam parameter.</param>
        /// <param name="handled">Whether the message was handled or not.</param>
        /// <returns></returns>
        private IntPtr HandleMessages(IntPtr windowHandle, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_SYSCOMMAND = 0x0112;

            // The hook sees every message, but only WM_SYSCOMMAND is inspected. Setting handled to
            // true stops WPF from passing the message on.
            if (message == WM_SYSCOMMAND)
            {
                handled = HandleSysCommand(wParam);
            }
            // Zero is the conventional result for a processed WM_SYSCOMMAND.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemMenuManager"/> class.
        /// </summary>
        /// <param name="windowHandleProvider">The form whose system menu should be managed.</param>
        /// <param name="sysCommandProvider">The source of the SYSCOMMAND messages.</param>
        public SystemMenuManager(Form windowHandleProvider, ISysCommandReceived sysCommandProvider)
        {
            _windowHandle = windowHandleProvider.Handle;
            // This subscription is never removed, so the provider keeps this manager alive for as
            // long as the provider lives.
            sysCommandProvider.SysCommandReceived += (sender, e) => e.Handled = HandleSysCommand(e.Message.WParam);
        }

        /// <summary>
        /// Adds a text menu item.
        /// </summary>
        public TextItem AddTextItem(string text, int? position = null)
        {
            return AddItem<TextItem>(id => new TextItem(_windowHandle, text, id, position));
        }

        /// <summary>
        /// Adds a separator menu item.
        /// </summary>
        public void AddSeparatorItem(int? position = null)
        {
            AddItem<SeparatorItem>(id => new SeparatorItem(_windowHandle, id, position));
        }

        /// <summary>
        /// Adds an item to the system menu using the given creator.
        /// </summary>
        /// <typeparam name="T">The type of menu item.</typeparam>
        /// <param name="createItem">The creator delegate.</param>
        /// <returns></returns>
        private T AddItem<T>(ItemCreator<T> createItem)
            where T : MenuItem
        {
            // System commands use values from 0xF000 upward, so custom IDs stay in the range 1 to
            // 61439 to avoid clashing. This allows at most 61439 items per manager.
            if (_nextItemID > MaxItemID)
            {
                string msg = string.Format("Invalid item ID {0}. IDs must not exceed {1}. Too many items?",
                    _nextItemID, MaxItemID);
                throw new InvalidOperationException(msg);
            }

            // If createItem throws, the ID is neither registered nor advanced.
            T item = createItem(_nextItemID);

            // Dictionary.Add throws on a duplicate key, but IDs strictly increase, so no collision
            // can occur.
            _customItems.Add(_nextItemID, item);
            _nextItemID++;

            return item;
        }

        /// <summary>
        /// Handles a SYSCOMMAND message received.
        /// </summary>
        private bool HandleSysCommand(IntPtr wParam)
        {
            // The chosen command ID arrives in wParam. Built-in system commands find no entry here
            // and fall through.
            int id = (int)wParam;

            if (_customItems.ContainsKey(id))
            {
                var item = _customItems[id];
                item.InvokeClicked();
                // Returning true suppresses default processing of the command.
                return true;
            }

            return false;
        }

        /// <summary>
        /// A delegate that creates a non-abstract class extending <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of item.</typeparam>
        /// <param name="id">The item ID.</param>
        private delegate T ItemCreator<out T>(int id)
            where T : MenuItem;
    }
}
