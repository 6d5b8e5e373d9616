/*
 * Automation object for a PWM switch: the Device members plus frequency and duty-cycle setters,
 * each forwarded unchanged to the wrapped ZALDEDEX PwmSwitch.
 */
using System.Runtime.InteropServices;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IDevice), typeof(IPwmSwitch))]
    [Guid(GUIDs.COM_PwmSwitch)]
    public class PwmSwitch : Device, IPwmSwitch
    {
        /// <summary>
        /// The cast holds because both constructors hand the base a ZALDEDEX.IO.ELVIFEN.PwmSwitch.
        /// </summary>
        private ZALDEDEX.IO.ELVIFEN.PwmSwitch Switch42 => (ZALDEDEX.IO.ELVIFEN.PwmSwitch)ELVIFEN42Device;

        /// <summary>
        /// The version text is passed straight to the wrapped device's constructor.
        /// </summary>
        public PwmSwitch(string version) : base(new ZALDEDEX.IO.ELVIFEN.PwmSwitch(version)) { }

        public PwmSwitch() : base(new ZALDEDEX.IO.ELVIFEN.PwmSwitch()) { }

        public void SetFrequency(float frequency) => Switch42.SetFrequency(frequency);

        public void SetDutyCycle(float dutyCycle) => Switch42.SetDutyCycle(dutyCycle);
    }
}
