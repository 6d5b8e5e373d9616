/*
 * Exposes the S1000 multiplexer driver to COM. The constructor hands a new driver to Device, and
 * Mux42 casts it back. The write-only setters and the front-panel call forward to that driver, and
 * NewReading wraps its responses as S1000MuxReading objects.
 */
using System.Runtime.InteropServices;
using ZALDEDEX.IO;

namespace SYREREX
{
    /// <summary>
    /// Multiplexer with 6 groups of 8 inputs; its readings are S1000MuxReadings.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IDevice), typeof(IS1000Mux))]
    [Guid(GUIDs.COM_S1000Mux)]
    public class S1000Mux : Device, IS1000Mux
    {
        private ZALDEDEX.IO.ELVIFEN.S1000Mux Mux42 => (ZALDEDEX.IO.ELVIFEN.S1000Mux)ELVIFEN42Device;

        public S1000Mux() : base(new ZALDEDEX.IO.ELVIFEN.S1000Mux()) { }

        /// <summary>
        /// Casts the generic Response to the multiplexer's Data type, so a response of any other
        /// type throws InvalidCastException.
        /// </summary>
        internal override Reading NewReading(Response response) => new S1000MuxReading((ZALDEDEX.IO.ELVIFEN.S1000Mux.Data)response);

        public int Channel { set => Mux42.Channel = value; }
        public int Group { set => Mux42.Group = value; }
        public int Input { set => Mux42.Input = value; }
        public int Range { set => Mux42.Range = value; }
        public void EnableFrontpanelControls() => Mux42.EnableFrontpanelControls();
    }
}
