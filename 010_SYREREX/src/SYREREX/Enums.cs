using System.Runtime.InteropServices;

namespace SYREREX {
    /// <summary>
    /// The GUID fixes the COM identity of this enum, so changing it breaks clients already
    /// registered against it.
    /// </summary>
    [GuidAttribute("B1C94680-3AD5-4AF9-9959-90A6AF651296"), ComVisible(true)]
    public enum TM30Version {
        /// <summary>
        /// The numeric values cross the COM boundary, so TM30_15 must stay 0 and TM30_20 must stay
        /// 1.
        /// </summary>
        TM30_15 = 0,
        TM30_20 = 1
    }

    /// <summary>
    /// The basic units the ELVIFEN application uses
    /// </summary>
    [GuidAttribute("9F367D65-E088-46B9-B1A7-214927D7C51C"), ComVisible(true)]
    public enum Units {

        /// <summary>
        /// show no units
        /// </summary>
        none = 0,

        /// <summary>
        /// luminous intensity in Cd
        /// </summary>
        cd = 0xE030,

        /// <summary>
        /// luminous intensity in MCd or illuminance in Lux
        /// </summary>
        mcd_lx,

        /// <summary>
        /// luminous flux in Lumen
        /// </summary>
        lm,

        /// <summary>
        /// generic degree unit [°]
        /// </summary>
        degree,

        /// <summary>
        /// degree Celsius [°C]
        /// </summary>
        degCelsius,

        /// <summary>
        /// not visically unit only for data reply
        /// </summary>
        percent,

        /// <summary>
        /// an electrical current in A [mA, µA]
        /// </summary>
        current = 0xE038,
    }

    /// <summary>
    /// defines the update behavior of the control
    /// </summary>
    [GuidAttribute("1C6E1472-1956-4A2A-9ACF-E25FB9C6B1D5"), ComVisible(true)]
    public enum UpdateMode : short
    {
        /// <summary>
        /// The control is only updated manually.
        /// </summary>
        Manual = 0,

        /// <summary>
        /// Updates will be performed automatically in a definable interval.
        /// </summary>
        Intervall = 1,

        /// <summary>
        /// Is updated after each measurement and ready for data transfer.
        /// </summary>
        AfterReading = 2,

        /// <summary>
        /// Will be updated after each measurement
        /// </summary>
        AfterMeasurement = 3
    }

}
