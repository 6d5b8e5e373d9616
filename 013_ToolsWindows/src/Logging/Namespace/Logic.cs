namespace Tools.Windows.Logging.Namespace
{
    /// <summary>
    /// A switch in the Log4cs configuration; Undefined where the XML leaves it out.
    /// </summary>
    public enum Logic
    {
        Undefined,
        False,
        True
    }
}
