/*
 * Adds a third adapter interface A to a device: the base constructors register A1 and A2, this one
 * adds A's delegates to VDict, so A must differ from both. The Link setter then dispatches hooks
 * and GetData to these A overloads.
 */
namespace ZALDEDEX.IO
{
	public abstract class Device<DATATYPE, A1, A2, A> : Device<DATATYPE, A1, A2>, IDevice<A>
			where DATATYPE : Response, new()
			where A1 : IAdapter
			where A2 : IAdapter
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
