using Tinkerforge;
using ZALDEDEX.Quantities;

namespace ZALDEDEX.IO.Tinkerforge
{
	// http://www.tinkerforge.com/en/doc/Hardware/Bricklets/Humidity.html#humidity-bricklet
	public sealed class TFHumidityV2 : TFBricklet<ResponseData<Humidity>, BrickletHumidityV2>
	{
		#region TFBricklet<T,BrickletHumidityV2> Members

		protected override void GetData(ITF adapter, ResponseData<Humidity> response)
		{
			// The bricklet reports hundredths of a percent, so 4512 is 45.12 %RH.
			response.SetData(new Humidity { Value = bricklet.GetHumidity() / 1e2f });
		}
		protected override void GetData(IFNGEN adapter, ResponseData<Humidity> response)
		{
			response.SetData(new Humidity { Value = adapter.F() });
		}

		#endregion
	}
}
