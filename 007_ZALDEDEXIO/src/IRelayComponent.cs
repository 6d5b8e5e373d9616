/*
 * Relay bank with a count, a uint status word, and per-relay switching.
 */
namespace ZALDEDEX.IO
{
    public interface IRelayComponent : IComponent
    {
        int RelayCount { get; }
        uint RelayStatus { get; set; }
        void RelaySet(int relay, bool status);
    }
    
}
