using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace SYREREX
{
    public static class WinRegistry
    {
        /// <summary>
        /// Returns every subkey of parentKey whose DisplayName value matches the regular expression
        /// nameRegExp. The match is unanchored, so a pattern matches anywhere within the name. The
        /// returned keys stay open; a missing parentKey gives none.
        /// </summary>
        public static RegistryKey[] FindByDisplayName(RegistryKey parentKey, string nameRegExp)
        {
            List<RegistryKey> list = new List<RegistryKey>();
            Regex regex = new Regex(nameRegExp);

            foreach (string subKeyName in parentKey?.GetSubKeyNames() ?? new string[0])
            {
                RegistryKey subKey = parentKey.OpenSubKey(subKeyName);
                try
                {
                    // A subkey with no DisplayName value yields null here, and the exception is
                    // caught below, so that subkey is skipped rather than ending the search.
                    string subkeyDisplayName = subKey.GetValue("DisplayName").ToString();

                    if (regex.IsMatch(subkeyDisplayName))
            { list.Add(subKey); }
                }
                catch { }
            }
            
            return list.ToArray();
        }
    }
}
