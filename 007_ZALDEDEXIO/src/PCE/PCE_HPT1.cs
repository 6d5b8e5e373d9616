using System;
using ZALDEDEX.IO;
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.PCE {
    /// <summary>
    /// PCE-HPT 1 temperature meter on a serial port
    /// </summary>
    public sealed class PCE_HPT1 : Device<ResponseData<Temperature>, ISERIAL> {
        
        private byte[] PCE_Command (byte cmd, int responseLength) {
            // start of frame is fixed 2 , end of frame is fixed 0x03
            byte[] PCE_commandarray = { 0x02, cmd, 0x00, 0x00, 0x00, 0x00, 0x00, 0x03};
            byte[] PCE_response = new byte[responseLength];
            Write(PCE_commandarray);
            Read(PCE_response);
            return PCE_response;
        }

        public PCE_HPT1 () {
            // Sets a 100 ms gap between data reads.
            GetDataDelay = 100;
        }

        protected override void OnBeforeConnect (ISERIAL adapter, Link connection) {
            adapter.BaudRate = 9600;
            adapter.DataBits = 8;
            adapter.Handshake = System.IO.Ports.Handshake.None;
            adapter.StopBits = System.IO.Ports.StopBits.One;
            adapter.ReadTimeout = 1000;
            adapter.WriteTimeout = 1000;
        }
        
        protected override void GetData (ISERIAL adapter, ResponseData<Temperature> response) {
            try {
                // cmd 0x41 is read values
                byte[] pce_response = PCE_Command(0x41,16);
                // the response is 16 bytes long, all 8bit binary,
                // we need to read bytes 3 4 and 5 and combine them into one binary value
                // it has an overflow bit in byte 3
                // then divide by floating point 100.0 to produce correct decimal temperature..
                response.SetData(new Temperature() { Value = (((((((pce_response[3] & 0x1) * 0x100) + pce_response[4]) * 0x100) + pce_response[5])) / 100f) });
            } catch (Exception) {
                throw;
            }
        }
    }        
}
