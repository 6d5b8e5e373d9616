/*
 * Exposes a PWM multiplexer device over COM by forwarding each call to the ZALDEDEX PwmMux held in
 * the base Device's ELVIFEN42Device. Setters work per channel or take one array for all channels.
 * Reads go through one GetDataGeneric request that returns frequencies, duty cycles and
 * temperature together.
 */
using System;
using System.Runtime.InteropServices;
using ZALDEDEX.IO;
using ZALDEDEX.IO.ELVIFEN;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IAOBase), typeof(IDevice),typeof(IPwmMux))]
    [Guid("2E5D6751-DF8F-47B3-B136-08111AF515B5")]
    // ReSharper disable once InconsistentNaming
    public class PwmMux : Device, IPwmMux
    {
        /// <summary>
        /// Casts on every access; ELVIFEN42Device must hold an ZALDEDEX PwmMux.
        /// </summary>
        private ZALDEDEX.IO.ELVIFEN.PwmMux Pwmmx42 => (ZALDEDEX.IO.ELVIFEN.PwmMux)ELVIFEN42Device; 

        internal PwmMux(ZALDEDEX.IO.ELVIFEN.PwmMux pwmMux)
        {
            ELVIFEN42Device = pwmMux;
        }

        /// <summary>
        /// COM clients create instances through this constructor, which builds a new device;
        /// internal code wraps an existing device with the other one.
        /// </summary>
        public PwmMux() : this(new ZALDEDEX.IO.ELVIFEN.PwmMux())
        {
        }

        public void GetParameters(ref float[] frequencies, ref float[] dutyCycles, ref float temperature)
        {
            // Casts to the generic Device base to reach GetDataGeneric, then to the typed
            // response; the ref arrays are replaced by the response's arrays, not filled in place.
            var response = (ResponseData<ZALDEDEX.IO.ELVIFEN.PwmMux.Data>)((ZALDEDEX.IO.Device<ResponseData<ZALDEDEX.IO.ELVIFEN.PwmMux.Data>, ISERIAL>)Pwmmx42).GetDataGeneric();
            frequencies = response.Data.Frequencies;
            dutyCycles = response.Data.Dutycycles;
            temperature = response.Data.Temperature;
        }

        public void SetFrequency(int channel, float freq)
        {
            Pwmmx42.SetFrequency(channel, freq);
        }

        public void SetFrequencies(ref float[] Frequencies)
        {
            Pwmmx42.SetFrequency(Frequencies);
        }

        public void SetDutyCycle(int channel, float dutyCycle)
        {
            Pwmmx42.SetDutyCycle(channel, dutyCycle);
        }

        public void SetDutyCycles(ref float[] DutyCycles)
        {
            Pwmmx42.SetDutyCycle(DutyCycles);
        }

        public float GetTemperature()
        {
            // Issues the same full data request as GetParameters and keeps only the temperature.
            return ((ResponseData<ZALDEDEX.IO.ELVIFEN.PwmMux.Data>)((ZALDEDEX.IO.Device<ResponseData<ZALDEDEX.IO.ELVIFEN.PwmMux.Data>, ISERIAL>)Pwmmx42).GetDataGeneric()).Data.Temperature;
        }
    }
}
