using System;
using System.Runtime.InteropServices;

namespace Tools.Windows.Win32
{
    /// <summary>
    /// The kernel32 function that ThreadHibernation calls. Where kernel32 is absent (Mono on Linux)
    /// the call fails the way the API reports failure: it returns zero.
    /// </summary>
    internal static class NativeMethods
    {
        internal static uint SetThreadExecutionState(uint esFlags)
        {
            try { return NativeSetThreadExecutionState(esFlags); }
            catch (DllNotFoundException) { return 0; }
            catch (EntryPointNotFoundException) { return 0; }
        }

        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState", SetLastError = true)]
        private static extern uint NativeSetThreadExecutionState(uint esFlags);
    }
}
