/*
 * Holds a bricklet UID string as an address, and ToString returns it unchanged.
 */
namespace ZALDEDEX.IO.Tinkerforge
{
    public sealed class TFUid : IAddress
    {
        public readonly string Uid;

        public TFUid(string Uid)
        {
            this.Uid = Uid;
        }

        public override string ToString()
        {
            return Uid;
        }
    }
}
