using System.Runtime.InteropServices;

namespace SYREREX
{
    /// <summary>
    /// Reading of the S1000 multiplexer: the value with status, group and input of the response.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IReading), typeof(IS1000MuxReading))]
    [Guid(GUIDs.COM_S1000MuxReading)]
    public class S1000MuxReading : Reading, IS1000MuxReading
    {
        private ZALDEDEX.IO.ELVIFEN.S1000Mux.Data MuxData => (ZALDEDEX.IO.ELVIFEN.S1000Mux.Data)m_WrappedObject;

        internal S1000MuxReading(ZALDEDEX.IO.ELVIFEN.S1000Mux.Data data) : base(data) { }

        /// <summary>
        /// The response is text; its value is parsed from the first characters.
        /// </summary>
        public new float Value => MuxData.Value;
        public int Status => MuxData.Status;
        public int Group => MuxData.Group;
        public int Input => MuxData.Input;
    }
}
