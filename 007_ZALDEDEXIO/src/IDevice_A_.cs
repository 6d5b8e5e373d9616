namespace ZALDEDEX.IO
{
	/// <summary>
	/// Device that can be linked through adapter interface A.
	/// </summary>
	public interface IDevice<A> : IDevice where A : IAdapter
	{
	}
}
