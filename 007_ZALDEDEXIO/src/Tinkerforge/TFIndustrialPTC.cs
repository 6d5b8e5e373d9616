using Tinkerforge;
using ZALDEDEX.Quantities;
using log4net;

namespace ZALDEDEX.IO.Tinkerforge
{
	// http://www.tinkerforge.com/de/doc/Hardware/Bricklets/Industrial_PTC.html#industrial-ptc-bricklet
	public sealed class TFIndustrialPTC : TFBricklet<ResponseData<Temperature>, BrickletIndustrialPTC>
	{
		protected override void GetData(ITF adapter, ResponseData<Temperature> response)
		{
			// The bricklet reports hundredths of a degree, so 2534 is 25.34.
			response.SetData(new Temperature { Value = bricklet.GetTemperature() / 1e2f });
		}
		protected override void GetData(IFNGEN adapter, ResponseData<Temperature> response)
		{
			response.SetData(new Temperature { Value = adapter.F() });
		}

		public OpenCircuitState OpenCircuit
		{
			get
			{
				return !bricklet.IsSensorConnected() ? OpenCircuitState.Yes : OpenCircuitState.No;
			}
		}
	}
}
