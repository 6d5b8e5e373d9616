using System.Runtime.InteropServices;
using ZALDEDEX.IO.Conrad;

namespace SYREREX
{
    /// <summary>
    /// Chain of relay cards (8 relays per board) over the ZALDEDEX RelayCard1977x0 driver.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(IRelayCard197730))]
    [Guid(GUIDs.COM_RelayCard197730)]
    public class RelayCard197730 : Device, IRelayCard197730
    {
        private RelayCard1977x0 Card42 => (RelayCard1977x0)ELVIFEN42Device;

        public RelayCard197730() : base(new RelayCard1977x0()) { }

        public int NumberOfBoards => Card42.NumberOfBoards;

        public void SetRelay(int relayNo, bool on) => Card42.RelaySet(relayNo, on);
    }
}
