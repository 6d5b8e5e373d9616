using System;
using System.Windows.Forms;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// Contains event data for <see cref="ISysCommandReceived.SysCommandReceived"/>.
    /// </summary>
    public class SysCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tools.Windows.SystemMenu.SysCommandEventArgs"/> class.
        /// </summary>
        /// <param name="message">The Windows message.</param>
        public SysCommandEventArgs(Message message)
        {
            // Message is a struct, so this stores a copy. Changing it does not affect the message
            // passed to WndProc.
            Message = message;
            // Handled starts as false, so the base window procedure runs unless a handler sets it.
            Handled = false;
        }

        /// <summary>
        /// Gets the Windows message.
        /// </summary>
        public Message Message
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the SYSCOMD message is already handled.
        /// </summary>
        public bool Handled
        {
            get; set;
        }
    }
}
