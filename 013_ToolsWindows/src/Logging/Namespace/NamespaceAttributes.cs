namespace Tools.Windows.Logging.Namespace
{
    /// <summary>
    /// The settings of one configured namespace.
    /// </summary>
    public class NamespaceAttributes
    {
        public string name;
        public Logic enabled;
        public Severity severity = new Severity();
    }
}
