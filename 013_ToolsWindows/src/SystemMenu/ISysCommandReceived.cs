namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// A source of WM_SYSCOMMAND messages, such as <see cref="SysCommandForm"/>.
    /// </summary>
    public interface ISysCommandReceived
    {
        event SysCommandEventHandler SysCommandReceived;
    }
}
