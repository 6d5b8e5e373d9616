/*
 * Adds a second adapter interface A to a device: the base constructor registers A1, then this one
 * adds A's delegates to VDict, so A must differ from A1. A link to an adapter of kind A then uses
 * these overloads.
 */
namespace ZALDEDEX.IO
{
	public abstract class Device<DATATYPE, A1, A> : Device<DATATYPE, A1>, IDevice<A>
			where DATATYPE : Response, new()
			where A1 : IAdapter
			where A : IAdapter
	{
		public Device()
		{
			VDict.Add(typeof(A), new VMethods((a, r) => { GetData((A)a, (DATATYPE)r); },
											  (a, c) => { OnBeforeConnect((A)a, c); },
											  (a) => { OnAfterConnect((A)a); },
											  (c) => { OnBeforeDisconnect(c); },
											  () => { OnAfterDisconnect(); }
											  ));
		}

		protected virtual void OnBeforeConnect(A adapter, Link connection) { }
		protected virtual void OnAfterConnect(A adapter) { }
		protected abstract void GetData(A adapter, DATATYPE data);
	}
}
