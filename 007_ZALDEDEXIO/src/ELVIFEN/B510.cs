/*
 * Bisync serial device that allows four data-read retries and, after connecting, checks its
 * identity against a fixed device string.
 */
using ZALDEDEX.IO.ELVIFEN;

namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class B510 : BisyncDevice
    {
        private const string devicestring = "ELVIFEN B510";

        public override int GetDataRetries { get { return 4; } }

        protected override void OnAfterConnect(ISERIAL adapter)
        {
            base.OnAfterConnect(adapter);
            CheckDevice(devicestring);
        }
    }
}
