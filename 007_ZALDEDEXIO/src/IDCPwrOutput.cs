/*
 * Describes the settings of one DC power output: enable state, trigger source, immediate and
 * triggered voltage and current values, current-limit behavior, and over-voltage protection.
 */
namespace ZALDEDEX.IO
{
    public interface IDCPwrOutput
    {
        bool Enabled { get; set; }
        DCPwrTriggerSourceEnum TriggerSource { get; set; }

        double TriggeredCurrentLimit { get; set; }
        double TriggeredVoltageLevel { get; set; }

        double VoltageLevel { get; set; }

        double CurrentLimit { get; set; }
        DCPwrCurrentLimitBehavior CurrentLimimtBehavior { get; set; }

        double OVPLimit { get; set; }
        bool OVPEnabled { get; set; }
    }
}
