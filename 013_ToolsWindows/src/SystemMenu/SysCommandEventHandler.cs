namespace Tools.Windows.SystemMenu
{
    /// <summary>
    /// Handles a received WM_SYSCOMMAND message.
    /// </summary>
    public delegate void SysCommandEventHandler(object sender, SysCommandEventArgs e);
}
