using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[Guid(GUIDs.COMI_MyCollectionInterface)]
	public interface IMyCollectionInterface {
		// Hides the wrapped ArrayList.Add
		int Add(object value);
		// Hides the wrapped ArrayList.Clear
		void Clear();
		// Hides the wrapped ArrayList.Contains
		bool Contains(object value);
		// Hides the wrapped ArrayList.IndexOf
		int IndexOf(object value);
		// Hides the wrapped ArrayList.Insert
		void Insert(int index, object value);
		// Hides the wrapped ArrayList.Remove
		void Remove(object value);
		// Hides the wrapped ArrayList.RemoveAt
		void RemoveAt(int index);

		// Overriding this method ensures that in 
		// managed .NET applications (such as Visual Basic .NET programs),
		// the default construct "For Each" will work in their proper manner
		[DispId(-4)]
		IEnumerator GetEnumerator();

		// Hides the wrapped ArrayList.Item property (default property)
		// and allows us to add the appropriate Dispatch IDs and attributes
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		[DispId(0)]
		object this[int index] { get; }
	}

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IMyCollectionInterface))]
	[Guid(GUIDs.COMC_InteropArrayList)]
	public class InteropArrayList : ArrayList, IMyCollectionInterface {
		#region IMyCollectionInterface Members

		/// <summary>
		/// DispId -4 marks this as the enumerator member, which COM "For Each" requests.
		/// </summary>
		[DispId(-4)]
		public override IEnumerator GetEnumerator() {
			return base.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Read-only to COM clients; writes go only through the ArrayList indexer.
		/// </summary>
		object IMyCollectionInterface.this[int index] {
			get {
				return this[index];
			}
		}
	}
}
