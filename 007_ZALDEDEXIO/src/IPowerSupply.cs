/*
 * Describes a power-supply component: set voltage and current, read voltage, current, power and
 * power factor, switch the output and relay, run an on/off blinker, and set limits and a unit
 * number.
 */
namespace ZALDEDEX.IO
{
    public interface IPowerSupply : IComponent
    {
        bool PulseVoltageSupport { get; }
        float ReadI();
        float ReadP(float defaultpower);
        float ReadPF(float defaultpowerfactor);
        float ReadU();
        void RelayON(bool OffOn);
        void SwitchON(bool OnOff);
        void WriteI(double current);
        void WriteU(double voltage);

        bool StartBlinker(int mSecsOFF, int mSecsON);
        bool StopBlinker();
        void SetMaxValues(float maxCurrent, float maxVoltage, float maxPower);
        void SetUnitNr(int unitnumber);

    }
}
