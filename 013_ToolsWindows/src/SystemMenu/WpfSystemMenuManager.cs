using System;
using System.Windows;
using System.Windows.Interop;

namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// Manages the system menu of a WPF window. It is a class of its own so that the WinForms
    /// <see cref="SystemMenuManager"/> loads where WPF is absent (Mono).
    /// </summary>
    public class WpfSystemMenuManager : SystemMenuManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WpfSystemMenuManager"/> class.
        /// </summary>
        /// <param name="window">The window whose system menu should be managed.</param>
        public WpfSystemMenuManager(Window window)
            : base(new WindowInteropHelper(window).Handle)
        {
            // The window's native window must already exist here. Before that, the handle is zero
            // and no presentation source is available.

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
    }
}
