/*
 * UDP adapter interface: a direct, addressless adapter marked with IO.UDP.
 */
namespace ZALDEDEX.IO
{
	[IsAdapterTypeInterface(typeof(IO.UDP))]
	public interface IUDP : IAdapterDirect<IUDP>
	{
	}
}
