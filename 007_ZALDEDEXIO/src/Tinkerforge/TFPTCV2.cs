/*
 * Reads temperature from a PTC V2 bricklet and divides its integer reading by 100, so 2150 becomes
 * 21.5. OpenCircuit reports whether a probe is attached.
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF PTC V2-Bricklet.
    /// </summary>
    public sealed class TFPTCV2 : TFBricklet<ResponseData<Temperature>, global::Tinkerforge.BrickletPTCV2>
    {
        protected override void GetData(ITF adapter, ResponseData<Temperature> response)
        {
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
                // Queries the bricklet on every read. A connected sensor maps to No, and anything
                // else maps to Yes.
                if (bricklet.IsSensorConnected()) return OpenCircuitState.No;

                return OpenCircuitState.Yes;
            }
        }
    }
}
