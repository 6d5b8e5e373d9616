/*
 * Lets COM clients list, read and write an object's properties by name.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[Guid(GUIDs.COMI_AOObject)]
	public interface IAOObject {
		string[] Properties { get; }

		object GetProperty(string propertyName);

		void SetProperty(string propertyName, object propertyValue);
	}
}
