using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SYREREX {
	/// <summary>
	/// The property bag of IGenericObj, over this object's public properties. SetProperty writes a
	/// writable property and raises GenericEvent.
	/// </summary>
	public partial class GenericObj {
		public string[] Properties {
			get { return GetType().GetProperties().Select(p => p.Name).ToArray(); }
		}

		public object GetProperty(string propertyName) {
			return GetType().GetProperty(propertyName).GetValue(this, null);
		}

		public void SetProperty(string propertyName, object propertyValue) {
			PropertyInfo p = GetType().GetProperty(propertyName);
			if (p != null && p.CanWrite)
				p.SetValue(this, Convert.ChangeType(propertyValue, p.PropertyType, CultureInfo.InvariantCulture), null);
			GenericObj_GenericEvent(this, EventArgs.Empty);
		}
	}
}
