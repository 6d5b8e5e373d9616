using System;
using static System.FormattableString;

namespace ZALDEDEX.IO.ELVIFEN
{
    /// <summary>
    /// Class representing Measurement device types L1007 and L1009
    /// </summary>
    public abstract class L100X : BisyncDevice
    {
        /// <summary>Checks range character in Connect.</summary>
        protected override void OnAfterConnect(ISERIAL adapter)
        {
            base.OnAfterConnect(adapter);
            try
            {
                // The lowest range is probed: if "R1" is rejected with an IOException, "R2" is
                // sent and becomes the minimum. An IOException from R2 ends the connect.
                WriteCommand("R1");
                m_minRange = 1;
            }
            catch (IOException)
            {
                WriteCommand("R2");
                m_minRange = 2;
            }
        }
    }
}
