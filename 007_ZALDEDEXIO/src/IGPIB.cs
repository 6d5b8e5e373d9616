/*
 * GPIB bus adapter addressed by GpibAddr, adding clear, trigger, remote and local commands for
 * each address.
 */
namespace ZALDEDEX.IO
{
    [IsAdapterTypeInterface(typeof(IO.GPIB))]
    public interface IGPIB : IAdapterBus<IGPIB,GpibAddr>
    {
        void Clear(GpibAddr Address);
        void Trigger(GpibAddr Address);
        void Remote(GpibAddr Address);
        void Local(GpibAddr Address);      
    }
}
