/*
 * Tinkerforge bus adapter addressed by TFUid, exposing its IP connection as object.
 */
using Tinkerforge;

namespace ZALDEDEX.IO.Tinkerforge
{
    [IsAdapterTypeInterface(typeof(IO.Tinkerforge.TF))]
    public interface ITF : IAdapterBus<ITF,TFUid>
    {
        object IPConnection { get; }
    }
}
