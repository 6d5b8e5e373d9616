/*
 * TCP adapter interface: a direct, addressless adapter marked with IO.TCP.
 */
namespace ZALDEDEX.IO
{
	[IsAdapterTypeInterface(typeof(IO.TCP))]
	public interface ITCP : IAdapterDirect<ITCP>
	{
	}
}
