/*
 * Reads temperature from a Thermocouple V2 bricklet and divides its integer reading by 100. It
 * also exposes the configured couple type and the open-circuit error flag, and each property
 * queries the bricklet when used.
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF Thermocouple V2-Bricklet.
    /// </summary>
    public sealed class TFThermocoupleV2 : TFBricklet<ResponseData<Temperature>, global::Tinkerforge.BrickletThermocoupleV2>
    {
        /// <summary>
        ///     Gets or sets the type of connected thermo couple
        /// </summary>
        public ThermoCoupleTypes CoupleType
        {
            get
            {
                bricklet.GetConfiguration(out var avg, out var type, out var filter);

                // The type byte is cast straight to ThermoCoupleTypes, with no range check.
                return (ThermoCoupleTypes)type;
            }
            set
            {
                // Reads the current configuration first, so averaging and filter are written back
                // unchanged and only the type changes.
                bricklet.GetConfiguration(out var avg, out var type, out var filter);
                bricklet.SetConfiguration(avg, (byte)value, filter);
            }
        }

        protected override void GetData(ITF adapter, ResponseData<Temperature> response)
        {
            // An integer reading of 2537 becomes 25.37.
            response.SetData(new Temperature { Value = bricklet.GetTemperature() / 100f });
        }

        protected override void GetData(IFNGEN adapter, ResponseData<Temperature> response)
        {
            response.SetData(new Temperature { Value = adapter.F() });
        }

        /// <summary>
        ///     returns the probe's current status.
        /// </summary>
        public OpenCircuitState OpenCircuit
        {
            get
            {
                bricklet.GetErrorState(out var overUnder, out var openCircuit);
                // Reports Yes only when the bricklet's open-circuit flag is set.
                if (!openCircuit) return OpenCircuitState.No;

                return OpenCircuitState.Yes;
            }
        }
    }
}
