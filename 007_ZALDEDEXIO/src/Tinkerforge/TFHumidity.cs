/*
 * Reads humidity from a Humidity bricklet and scales its integer reading by a tenth, so 452
 * becomes 45.2. The IFNGEN overload takes the value from adapter.F() instead.
 */
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF Humidity-Bricklet.
    /// </summary>
    public sealed class TFHumidity : TFBricklet<ResponseData<Humidity>, global::Tinkerforge.BrickletHumidity>
    {
        protected override void GetData(ITF adapter, ResponseData<Humidity> response)
        {
            response.SetData(new Humidity { Value = bricklet.GetHumidity() / 10f });
        }

        protected override void GetData(IFNGEN adapter, ResponseData<Humidity> response)
        {
            response.SetData(new Humidity { Value = adapter.F() });
        }
    }
}
