using System.Windows.Forms;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// A <see cref="System.Windows.Forms.Form"/> that allows advanced system message handling.
    /// Instead of overriding <see cref="System.Windows.Forms.Control.WndProc(ref Message)"/>
    /// you need to subscribe to the SysCommandReceived event.
    /// </summary>
    public class SysCommandForm : Form, ISysCommandReceived
    {
        /// <summary>
        /// Occurs when a SYSCOMD message was received.
        /// </summary>
        public event SysCommandEventHandler SysCommandReceived;

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="msg">The Windows message.</param>
        protected sealed override void WndProc(ref Message msg)
        {
            bool handled = false;

            if (msg.Msg == 0x0112) // 0x0112 = WM_SYSCOMMAND
            {
                // The handler is copied to a local so that an unsubscribe between the check and
                // the call cannot null it.
                var callback = SysCommandReceived;
                if (callback != null)
                {
                    SysCommandEventArgs args = new SysCommandEventArgs(msg);
                    callback(this, args);
                    // All handlers share one args object, so the last value written to Handled
                    // decides.
                    handled = args.Handled;
                }
            }

            if (!handled)
            {
                // Every other message, and any unhandled WM_SYSCOMMAND, reaches the base
                // procedure, so built-in commands such as move and close keep working.
                base.WndProc(ref msg);
            }
        }
    }
}
