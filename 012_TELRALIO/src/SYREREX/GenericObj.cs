/*
 * Defines a dual COM interface and a matching event interface, plus a class exposing them with
 * fixed method names, a doubling test method and one event.
 */
using System;
using System.Runtime.InteropServices;
using TELRALIO;

namespace SYREREX {
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid(TELRALIO.GUIDs.COMI_SYREREX)]
	public interface IGenericObj {
		/// <summary>
		/// Late-bound clients call by these DispIds, so changing one breaks those clients.
		/// </summary>
		[DispId(1)]
		string[] Properties { get; }

		[DispId(2)]
		object GetProperty(string propertyName);

		[DispId(3)]
		void SetProperty(string propertyName, object propertyValue);

		[DispId(4)]
		string[] Methods { get; }

		[DispId(5)]
		double KleinerTest(double zahl);
	}

	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid(TELRALIO.GUIDs.COMI_SYREREXEvents)]
	public interface IGenericObjEvents {
		[DispId(1)]
		void GenericEvent(short id, string txt, object info);
	}

	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IGenericObjEvents), typeof(IGenericObj))]
	[ComVisible(true)]
	[Guid(TELRALIO.GUIDs.COMC_SYREREX)]
	public partial class GenericObj : IGenericObj {
		#region events
		[ComVisible(false)]
		public delegate void GenericEventHandler(short id, string txt, object info);

		/// <summary>
		/// COM interop ties this event to the GenericEvent method of IGenericObjEvents by name, so
		/// the two names must match.
		/// </summary>
		public event GenericEventHandler GenericEvent;
		#endregion events

		public GenericObj() { }

		#region IGenericObj
		public string[] Methods { get { return new string[] { "uhu", "aha", "zack" }; } }


		/// <summary>
		/// Returns twice the input, e.g. 2.5 gives 5.
		/// </summary>
		public double KleinerTest(double zahl) {
			return 2 * zahl;
		}

		/// <summary>
		/// The null check skips raising when no handler is attached; the event passes id 23 and
		/// this object as info.
		/// </summary>
		private void GenericObj_GenericEvent(object sender, EventArgs e) {
			if (GenericEvent != null)
				GenericEvent(23, "ÜÖ pp прима", this);
		}
		#endregion IGenericObj
	}
}
