using System;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// Represents the base for all menu item implementations.
    /// </summary>
    public class MenuItem
    {
        /// <summary>
        /// The unique menu item ID.
        /// </summary>
        public int ID
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        public object Tag
        {
            get; set;
        }

        /// <summary>
        /// Occurs when the menu item was clicked.
        /// </summary>
        public event EventHandler Clicked;

        /// <summary>
        /// The ID is both the command ID given to the native menu and the key the manager uses to
        /// find this item.
        /// </summary>
        internal MenuItem(int id)
        {
            ID = id;
        }

        internal void InvokeClicked()
        {
            // With no subscribers nothing runs, but the manager still reports the command as
            // handled.
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
