/*
 * Reads temperature from a Temperature bricklet and divides its integer reading by 100, so 2537
 * becomes 25.37. The IFNGEN overload takes the value from adapter.F().
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF Temperature-Bricklet.
    /// </summary>
    public sealed class TFTemperature : TFBricklet<ResponseData<Temperature>, global::Tinkerforge.BrickletTemperature>
    {
        protected override void GetData(ITF adapter, ResponseData<Temperature> response)
        {
            response.SetData(new Temperature { Value = bricklet.GetTemperature() / 100f });
        }

        protected override void GetData(IFNGEN adapter, ResponseData<Temperature> response)
        {
            response.SetData(new Temperature { Value = adapter.F() });
        }
    }
}
