/*
 * VISA adapter interface: a bus adapter addressed by VISAResource, marked IO.VISA.
 */
namespace ZALDEDEX.IO
{
	[IsAdapterTypeInterface(typeof(IO.VISA))]
	public interface IVISA : IAdapterBus<IVISA, VISAResource>
	{
	}
}
