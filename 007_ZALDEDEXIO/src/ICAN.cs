/*
 * CAN bus adapter interface addressed by CANid, marked with IO.CAN.
 */
namespace ZALDEDEX.IO
{
	[IsAdapterTypeInterface(typeof(IO.CAN))]
	public interface ICAN : IAdapterBus<ICAN, CANid>
	{
	}
}
