/*
 * Reports the Rotary Poti bricklet's position as a float without scaling. The IFNGEN overload
 * takes the value from adapter.F() instead.
 */
namespace ZALDEDEX.IO.Tinkerforge
{
    /// <summary>
    ///     Wrapper for the TF Rotary Poti-Bricklet.
    /// </summary>
    public sealed class TFRotaryPoti : TFBricklet<ResponseData<float>, global::Tinkerforge.BrickletRotaryPoti>
    {
        protected override void GetData(ITF adapter, ResponseData<float> response)
        {
            response.SetData(bricklet.GetPosition());
        }

        protected override void GetData(IFNGEN adapter, ResponseData<float> response)
        {
            response.SetData(adapter.F());
        }
    }
}
