using Tools.Windows.Win32;

namespace Tools.Windows.Win32
{
    /// <summary>
    /// Can be used to keep the system from sleeping and to allow it again.
    /// </summary>
    /// <remarks>
    /// https://msdn.microsoft.com/en-us/library/aa373208
    /// </remarks>
    public abstract class ThreadHibernation
    {
        /// <summary>
        /// Keeps the system from sleeping and returns the previous execution state.
        /// </summary>
        public static uint Inhibit()
        {
            // ES_CONTINUOUS keeps this state in effect until it is changed again. Pass the
            // returned previous state to Allow. A return of zero means the call failed.
            return NativeMethods.SetThreadExecutionState(0x80000000u | 0x00000001u); // ES_CONTINUOUS | ES_SYSTEM_REQUIRED
        }

        /// <summary>
        /// Restores the passed execution state.
        /// </summary>
        public static uint Allow(uint prevState)
        {
            return NativeMethods.SetThreadExecutionState(prevState);
        }
    }
}
