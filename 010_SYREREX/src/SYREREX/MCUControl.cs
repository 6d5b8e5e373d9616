using System.Runtime.InteropServices;
using System.Threading;

namespace SYREREX
{
    /// <summary>
    /// Control of a teleunit (MCU) over its TeleControl device: while connected, every line the
    /// unit sends is raised as CommandReceived.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IMCUControlEvents))]
    [Guid(GUIDs.COM_MCUControl)]
    public class MCUControl : DeviceControl, IMCUControl
    {
        [ComVisible(false)]
        public delegate void CommandReceivedHandler(string Command, string KeyChar);

        /// <summary>
        /// A line "command key" gives Command "command" and KeyChar "key"; a line without a
        /// space gives an empty KeyChar.
        /// </summary>
        public event CommandReceivedHandler CommandReceived;

        private volatile bool polling;

        public MCUControl()
        {
            Device = new TeleControl();
        }

        public override void Connect(string uriString)
        {
            base.Connect(uriString);
            polling = true;
            new Thread(Poll) { IsBackground = true }.Start();
        }

        public override void Disconnect()
        {
            lock (this)
                polling = false;
            base.Disconnect();
        }

        private void Poll()
        {
            while (polling)
            {
                lock (this)
                    while (polling && Device.DataAvailable)
                    {
                        var line = Device.GetReading().Text;
                        int space = line.IndexOf(' ');
                        CommandReceived?.Invoke(space < 0 ? line : line.Substring(0, space), space < 0 ? "" : line.Substring(space + 1));
                    }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The text goes out as one command line of the unit.
        /// </summary>
        public void SendTeleControlStr(string Data) => Device.SendCommand(Data);
    }
}
