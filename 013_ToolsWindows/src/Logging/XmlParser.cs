/*
 * Builds a NamespaceRoot from the file in three passes: handlers keyed by name, then the default,
 * then namespaces with their severity settings. Later passes look handlers up by name, so a
 * handler may sit anywhere in the file. A missing file gives null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Tools.Windows.Logging.Namespace;

namespace Tools.Windows.Logging
{
    /// <summary>
    /// Reads the Log4cs configuration from "&lt;name&gt;.xml" in the application's base directory:
    /// <code>
    /// &lt;Log4cs&gt;
    ///   &lt;handler name="console" method="ConsoleOutHandler"/&gt;
    ///   &lt;handler name="file" method="FileHandler" param="$(BaseDirectory)app.log"/&gt;
    ///   &lt;default handler="console"/&gt;
    ///   &lt;namespace name="My.Namespace" enabled="true"&gt;
    ///     &lt;severity code="error" enabled="true" handler="file" stackdump="true"/&gt;
    ///   &lt;/namespace&gt;
    /// &lt;/Log4cs&gt;
    /// </code>
    /// The method names are Log4cs's static handlers; severity codes are the keys of
    /// Log4cs.m_SeverityCodes.
    /// </summary>
    public static class XmlParser
    {
        public static NamespaceRoot ReadXMLInitFiles(string name)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".xml");
            if (!File.Exists(file))
            {
                return null;
            }
            var doc = new XmlDocument();
            doc.Load(file);

            var handlers = new Dictionary<string, Handler>();
            foreach (XmlElement h in doc.DocumentElement.GetElementsByTagName("handler"))
            {
                // A repeated name replaces the earlier handler, and an unknown method makes the
                // Handler constructor throw. Only the exact text "false" disables a handler, so a
                // missing or other value leaves it enabled.
                handlers[h.GetAttribute("name")] = new Handler(h.GetAttribute("method"), h.HasAttribute("param") ? h.GetAttribute("param") : null)
                {
                    Enabled = h.GetAttribute("enabled") != "false"
                };
            }

            var root = new NamespaceRoot();
            foreach (XmlElement d in doc.DocumentElement.GetElementsByTagName("default"))
            {
                // An unknown handler name throws KeyNotFoundException; with several default
                // elements the last one wins, and with none the default stays null.
                root.m_DefaultHandler = handlers[d.GetAttribute("handler")];
            }
            foreach (XmlElement n in doc.DocumentElement.GetElementsByTagName("namespace"))
            {
                var ns = new NamespaceAttributes { name = n.GetAttribute("name"), enabled = ToLogic(n.GetAttribute("enabled")) };
                // GetElementsByTagName searches all descendants, so a namespace nested in another
                // also gives its severities to the outer one.
                foreach (XmlElement s in n.GetElementsByTagName("severity"))
                {
                    var kind = ns.severity.m_SeverityKind[(int)(SeverityCode)Log4cs.m_SeverityCodes[s.GetAttribute("code").ToLowerInvariant()]];
                    kind.enabled = s.GetAttribute("enabled") != "false";
                    kind.stackDump = s.GetAttribute("stackdump") == "true";
                    // The default is read before this loop, so a severity without a handler
                    // attribute takes it, or null if none was configured.
                    kind.handler = s.HasAttribute("handler") ? handlers[s.GetAttribute("handler")] : root.m_DefaultHandler;
                }
                root.m_Namespaces.Add(ns);
            }
            return root;
        }

        /// <summary>
        /// Anything other than lowercase "true" or "false", including the empty string of a missing
        /// attribute, counts as Undefined.
        /// </summary>
        private static Logic ToLogic(string value)
        {
            switch (value)
            {
                case "true": return Logic.True;
                case "false": return Logic.False;
                default: return Logic.Undefined;
            }
        }
    }
}
