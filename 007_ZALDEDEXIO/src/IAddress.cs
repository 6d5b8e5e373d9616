namespace ZALDEDEX.IO
{
	/// <summary>
	/// Marker for adapter addresses (Address, CANid, GpibAddr, VISAResource, TFUid).
	/// </summary>
	public interface IAddress
	{
	}
}
