/*
 * Serial bisync device that passes the B520 device string to CheckDevice once the base connect
 * steps are done.
 */
namespace ZALDEDEX.IO.ELVIFEN
{
    public sealed class B520 : BisyncDevice
    {

        /// <value>"ELVIFEN B520" for B520Device.</value>
        public const string devicestring = "ELVIFEN B520";

        public override int GetDataRetries => 4;

        /// <summary>Checks deviceString in Connect().</summary>
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            base.OnAfterConnect(adapter);
            // An IOException from CheckDevice is swallowed, so the connect still completes when
            // that check fails.
            try
            {
                CheckDevice(devicestring);
            }
            catch (IOException) { }
        }
    }
}
