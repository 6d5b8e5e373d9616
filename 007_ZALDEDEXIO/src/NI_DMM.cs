using log4net;
using ZALDEDEX.IO.NI.NI4882;

namespace ZALDEDEX.IO
{
    /// <summary>
    /// The measurement function.
    /// </summary>
    public enum DmmFunctionEnum
    {
        /// <summary>
        /// Measures DC voltage
        /// </summary>
        [Display("DMM_VAL_DC_VOLTS")]
        DmmFunctionDCVolts = 0,

        /// <summary>
        /// Measures AC voltage
        /// </summary>
        [Display("DMM_VAL_AC_VOLTS")]
        DmmFunctionACVolts = 1,

        /// <summary>
        /// Measures DC current
        /// </summary>
        [Display("DMM_VAL_DC_CURRENT")]
        DmmFunctionDCCurrent = 2,

        /// <summary>
        /// Measures AC current
        /// </summary>
        [Display("DMM_VAL_AC_CURRENT")]
        DmmFunctionACCurrent = 3,

        /// <summary>
        /// Measures AC and DC voltage
        /// </summary>
        [Display("DMM_VAL_AC_PLUS_DC_VOLTS")]
        DmmFunctionACPlusDCVolts = 4,

        /// <summary>
        /// Measures AC and DC current
        /// </summary>
        [Display("DMM_VAL_AC_PLUS_DC_CURRENT")]
        DmmFunctionACPlusDCCurrent = 5,

        /// <summary>
        /// Measures resistance using a two-wire resistance measurement
        /// </summary>
        [Display("DMM_VAL_2_WIRE_RES")]
        DmmFunction2WireRes = 6,

        /// <summary>
        /// Measures resistance using a four-wire resistance measurement
        /// </summary>
        [Display("DMM_VAL_4_WIRE_RES")]
        DmmFunction4WireRes = 7,

        /// <summary>
        /// Measures frequency
        /// </summary>
        [Display("DMM_VAL_FREQ")]
        DmmFunctionFreq = 8,

        /// <summary>
        /// Measures period
        /// </summary>
        [Display("DMM_VAL_PERIOD")]
        DmmFunctionPeriod = 9,

        /// <summary>
        /// Measures temperature
        /// </summary>
        [Display("DMM_VAL_TEMPERATURE")]
        DmmFunctionTemperature = 10
    }

    public enum DmmMaxTimeEnum
    {
        [Display("DMM_VAL_TIME_IMMEDIATE")]
        DmmMaxTimeImmediate = 0,
        [Display("DMM_VAL_TIME_INFINITE")]
        DmmMaxTimeInfinite = -1
    }

}
