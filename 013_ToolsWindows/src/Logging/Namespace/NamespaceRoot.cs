using System.Collections.Generic;

namespace Tools.Windows.Logging.Namespace
{
    /// <summary>
    /// The Log4cs configuration: the default handler and the configured namespaces.
    /// </summary>
    public class NamespaceRoot
    {
        public Handler m_DefaultHandler;
        public List<NamespaceAttributes> m_Namespaces = new List<NamespaceAttributes>();

        /// <summary>
        /// The settings of the longest configured namespace that contains the type, or null.
        /// </summary>
        public NamespaceAttributes findSeverity(string typeFullName)
        {
            NamespaceAttributes found = null;
            foreach (NamespaceAttributes ns in m_Namespaces)
            {
                if ((typeFullName == ns.name || typeFullName.StartsWith(ns.name + "."))
                    && (found == null || ns.name.Length > found.name.Length))
                {
                    found = ns;
                }
            }
            return found;
        }
    }
}
