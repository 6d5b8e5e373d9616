/*
 * L100X device that passes the L1009 device string to CheckDevice after the base connect steps.
 */
namespace ZALDEDEX.IO.ELVIFEN
{

    public sealed class L1009 : L100X
    {
        /// <summary>Checks L1009DeviceString in Connect.</summary>
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            base.OnAfterConnect(adapter);
            CheckDevice(@"ELVIFEN L1009");
        }
    }
}
