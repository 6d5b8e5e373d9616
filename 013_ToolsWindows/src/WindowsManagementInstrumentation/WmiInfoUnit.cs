namespace Tools.Windows.WindowsManagementInstrumentation
{
    /// <summary>
    /// Units of WMI values, for <see cref="WmiInfo{T}"/>'s display.
    /// </summary>
    public enum WmiInfoUnit
    {
        Byte,
        Kibibyte,
        Mebibyte,
        Gibibyte,
        Hertz,
        Kilohertz,
        Megahertz,
        Gigahertz,
    }
}
