using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TELRALIO {
	public static class WinRegistry {
		/// <summary>
		/// Keys without a DisplayName are skipped by the empty catch; a missing parentKey has none. The pattern is unanchored
		/// unless it anchors itself. The returned keys stay open, and the caller owns them.
		/// </summary>
		public static Microsoft.Win32.RegistryKey[] FindByDisplayName(Microsoft.Win32.RegistryKey parentKey, string nameRegExp) {
			List<Microsoft.Win32.RegistryKey> subKeys = new List<Microsoft.Win32.RegistryKey>();
			Regex regEx = new Regex(nameRegExp);

			foreach (string subKeyName in parentKey?.GetSubKeyNames() ?? new string[0]) {
				Microsoft.Win32.RegistryKey subKey = parentKey.OpenSubKey(subKeyName);
				try {
					string displayName = subKey.GetValue("DisplayName").ToString();
					if (regEx.IsMatch(displayName))
						subKeys.Add(subKey);
				} catch {
				}
			}

			return subKeys.ToArray();
		}
	}
}
