using System;
using log4net;
using ZALDEDEX.IO.NI.NI4882;

namespace ZALDEDEX.IO
{
    /// <summary>
    /// State underlying the output of the device.
    /// </summary>
    public enum DCPwrOutputState
    {
        /// <summary>
        /// Measuring or sourcing constant voltage
        /// </summary>
        [Display("DCPWR_VAL_CONSTANT_VOLTAGE")]
        DCPwrOutputConstantVoltage = 0,

        /// <summary>
        /// Measuring or sourcing constant current
        /// </summary>
        [Display("DCPWR_VAL_CONSTANT_CURRENT")]
        DCPwrOutputConstantCurrent = 1,

        /// <summary>
        /// Over voltage protection (OVP) was tripped
        /// </summary>
        [Display("DCPWR_VAL_OVER_VOLTAGE")]
        DCPwrOutputOverVoltage = 2,

        /// <summary>
        /// Overcurrent protection (OCP) was tripped
        /// </summary>
        [Display("DCPWR_VAL_OVER_CURRENT")]
        DCPwrOutputOverCurrent = 3,

        /// <summary>
        /// Device is measuring or sourcing a voltage that is outside regulatory
        /// limits
        /// </summary>
        [Display("DCPWR_VAL_UNREGULATED")]
        DCPwrOutputUnregulated = 4
    }
    /// <summary>
    /// Specify the source of the first trigger (Initiate trigger) that the
    /// digital multimeter expects.
    /// </summary>
    public enum DCPwrTriggerSourceEnum
    {
        /// <summary>
        /// Triggers the device immediately
        /// </summary>
        [Display("DCPWR_VAL_IMMEDIATE")]
        DCPwrTriggerSourceImmediate = 0,

        /// <summary>
        /// Triggers the device with the signal of the digital trigger (external)
        /// line
        /// </summary>
        [Display("DCPWR_VAL_EXTERNAL")]
        DCPwrTriggerSourceExternal = 1,

        /// <summary>
        /// Triggers the device with the last software trigger event
        /// </summary>
        [Display("DCPWR_VAL_SW_TRIG_FUNC")]
        DCPwrTriggerSourceSwTrigFunc = 2,

        /// <summary>
        /// Triggers the device with the trigger 0 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL0")]
        DCPwrTriggerSourceTTL0 = 3,

        /// <summary>
        /// Triggers the device with the trigger 1 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL1")]
        DCPwrTriggerSourceTTL1 = 4,

        /// <summary>
        /// Triggers the device with the trigger 2 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL2")]
        DCPwrTriggerSourceTTL2 = 5,

        /// <summary>
        /// Triggers the device with the trigger 3 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL3")]
        DCPwrTriggerSourceTTL3 = 6,

        /// <summary>
        /// Triggers the device with the trigger 4 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL4")]
        DCPwrTriggerSourceTTL4 = 7,

        /// <summary>
        /// Triggers the device with the trigger 5 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL5")]
        DCPwrTriggerSourceTTL5 = 8,

        /// <summary>
        /// Triggers the device with the trigger 6 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL6")]
        DCPwrTriggerSourceTTL6 = 9,

        /// <summary>
        /// Triggers the device with the trigger 7 (TTL) line
        /// </summary>
        [Display("DCPWR_VAL_TTL7")]
        DCPwrTriggerSourceTTL7 = 10,

        /// <summary>
        /// Triggers the device with the trigger 0 (ECL) line
        /// </summary>
        [Display("DCPWR_VAL_ECL0")]
        DCPwrTriggerSourceECL0 = 11,

        /// <summary>
        /// Triggers the device with the trigger 1 (ECL) line
        /// </summary>
        [Display("DCPWR_VAL_ECL1")]
        DCPwrTriggerSourceECL1 = 12,

        /// <summary>
        /// Triggers the device with the PXI star trigger line
        /// </summary>
        [Display("DCPWR_VAL_PXI_STAR")]
        DCPwrTriggerSourcePXIStar = 13,

        /// <summary>
        /// Triggers the device with the RTSI 0 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI0")]
        DCPwrTriggerSourceRTSI0 = 14,

        /// <summary>
        /// Triggers the device with the RTSI 1 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI1")]
        DCPwrTriggerSourceRTSI1 = 15,

        /// <summary>
        /// Triggers the device with the RTSI 2 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI2")]
        DCPwrTriggerSourceRTSI2 = 16,

        /// <summary>
        /// Triggers the device with the RTSI 3 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI3")]
        DCPwrTriggerSourceRTSI3 = 17,

        /// <summary>
        /// Triggers the device with the RTSI 4 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI4")]
        DCPwrTriggerSourceRTSI4 = 18,

        /// <summary>
        /// Triggers the device with the RTSI 5 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI5")]
        DCPwrTriggerSourceRTSI5 = 19,

        /// <summary>
        /// Triggers the device with the RTSI 6 line
        /// </summary>
        [Display("DCPWR_VAL_RTSI6")]
        DCPwrTriggerSourceRTSI6 = 20
    }

    /// <summary>
    /// The behavior the device uses if it is sourcing current and reaches its
    /// compliance limit.
    /// </summary>
    public enum DCPwrCurrentLimitBehavior
    {
        /// <summary>
        /// Sources current at exactly current limit specified
        /// </summary>
        [Display("DCPWR_VAL_CURRENT_REGULATE")]
        DCPwrCurrentLimitRegulate = 0,

        /// <summary>
        /// If the sourced current reaches the compliance limit specified, the
        /// output trips off and the voltage sourced drops to 0.
        /// </summary>
        [Display("DCPWR_VAL_CURRENT_TRIP")]
        DCPwrCurrentLimitTrip = 1
    }

    /// <summary>
    /// The type of measurement to request from the device.
    /// </summary>
    public enum DCPwrMeasurementType
    {
        /// <summary>
        /// Makes current measurements
        /// </summary>
        [Display("DCPWR_VAL_MEASURE_CURRENT")]
        DCPwrMeasurementCurrent = 0,

        /// <summary>
        /// Makes voltage measurements
        /// </summary>
        [Display("DCPWR_VAL_MEASURE_VOLTAGE")]
        DCPwrMeasurementVoltage = 1
    }

    /// <summary>
    /// The type of range to modify.
    /// </summary>
    public enum DCPwrRangeType
    {
        /// <summary>
        /// Range current ranges
        /// </summary>
        [Display("DCPWR_VAL_CURRENT")]
        DCPwrRangeCurrent = 0,

        /// <summary>
        /// Range voltage ranges
        /// </summary>
        [Display("DCPWR_VAL_VOLTAGE")]
        DCPwrRangeVoltage = 1
    }

    public enum DCPwrErrorCodes
    {
        [Display("0xBFFA4405")] E_DCPWR_TRIGGER_NOT_SOFTWARE = 0
    }
}
