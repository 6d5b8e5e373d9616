/*
 * Abstract base for address types that implement IAddress; it only has a protected constructor.
 */
namespace ZALDEDEX.IO
{
	public abstract class Address : IAddress
	{
		protected Address() { }
	}
}
