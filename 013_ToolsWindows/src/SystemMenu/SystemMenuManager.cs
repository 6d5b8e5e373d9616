using System;
using System.Collections.Generic;
using System.Windows.Forms;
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
        /// For a subclass that supplies the window handle and the SYSCOMMAND messages itself (see
        /// <see cref="WpfSystemMenuManager"/>).
        /// </summary>
        protected SystemMenuManager(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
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
        protected bool HandleSysCommand(IntPtr wParam)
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
