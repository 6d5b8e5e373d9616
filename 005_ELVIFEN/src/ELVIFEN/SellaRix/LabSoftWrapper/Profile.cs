/*
 * Parses the whole ini file once, in the constructor, into a map from section names to key/value
 * maps. ReadValue then answers from that map, or returns the given default. The file is not read
 * again, so later changes on disk are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    /// <summary>
    /// Reads an ini file: "[section]" lines, "key=value" lines, ';' comments. Section and key names are
    /// matched regardless of case and the first of repeated keys counts, as with the Windows profile functions.
    /// </summary>
    public class Profile
    {
        private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public string IniFile { get; private set; }

        public Profile(string inifile)
        {
            IniFile = inifile;
            // Stays null until the first section header, so key lines before any header are
            // skipped.
            Dictionary<string, string> section = null;
            foreach (var rawline in File.ReadAllLines(inifile))
            {
                var line = rawline.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    // A repeated header reopens the existing section, so its keys merge with the
                    // earlier ones.
                    if (!sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        sections.Add(name, section);
                    }
                }
                else if (section != null && !line.StartsWith(";") && line.IndexOf('=') > 0)
                {
                    // The check above needs '=' past position 0, so a line starting with '=' is
                    // dropped; "a=b=c" gives key "a" and value "b=c".
                    var key = line.Substring(0, line.IndexOf('=')).Trim();
                    if (!section.ContainsKey(key))
                    {
                        section.Add(key, line.Substring(line.IndexOf('=') + 1).Trim());
                    }
                }
            }
        }

        public string ReadValue(string section, string key, string defaultvalue)
        {
            if (sections.TryGetValue(section, out var entries) && entries.TryGetValue(key, out var value))
            {
                return value;
            }
            return defaultvalue;
        }
    }
}
