namespace Tools.Windows.Logging
{
    /// <summary>
    /// Severity of a Log4cs message; the value indexes Severity.m_SeverityKind.
    /// </summary>
    public enum SeverityCode
    {
        Error,
        Success,
        Warning,
        Info,
        Fatal,
        Debug
    }
}
