using System.Runtime.InteropServices;

namespace SYREREX
{
    /// <summary>
    /// Two-channel photocurrent meter; readings carry channel A, LastA and LastB both channels
    /// of the last reading.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(ISensor), typeof(II1000SD))]
    [Guid(GUIDs.COM_I1000SD)]
    public class I1000SD : Sensor, II1000SD
    {
        private ZALDEDEX.IO.ELVIFEN.I1000SD.Data LastData => (ZALDEDEX.IO.ELVIFEN.I1000SD.Data)ELVIFEN42Device.LastDataGeneric;

        public I1000SD() : base(new ZALDEDEX.IO.ELVIFEN.I1000SD()) { }

        public double LastA => LastData.ChannelA.Value;
        public double LastB => LastData.ChannelB.Value;
    }
}
