using System;
using Tinkerforge;
using ZALDEDEX.Quantities;
using log4net;

namespace ZALDEDEX.IO.Tinkerforge
{
    // http://www.tinkerforge.com/de/doc/Hardware/Bricklets/Industrial_Dual_0-20mA.html#industrial-dual-0-20ma
    public sealed class TFIndustrialDual020mA : TFBricklet<ResponseData<ElectricCurrent>, BrickletIndustrialDual020mA>
	{
		#region Fields
		byte currentSensor = 0; 
		#endregion

		protected override void GetData(ITF adapter, ResponseData<ElectricCurrent> response)
		{
            // The bricklet reports nanoamperes; dividing by 1e9 gives amperes, so 12000000 is
            // 0.012 A.
            response.SetData(new ElectricCurrent { Value = bricklet.GetCurrent(currentSensor) / (1e9f) });
        }

		protected override void GetData(IFNGEN adapter, ResponseData<ElectricCurrent> response)
		{
			response.SetData(new ElectricCurrent { Value = adapter.F() });
		}
		public byte CurrentSensor
		{
			get { return currentSensor; }
			set 
			{
				// Only channels 0 and 1 exist.
				if (value > 1) throw new ArgumentOutOfRangeException("Sensor can only be 0 or 1"); 
				currentSensor = value;
			}
		}
		/// <summary>
		/// Reads both channels directly, whatever CurrentSensor is set to.
		/// </summary>
		public void GetCurrent(out float CurrentSensor0, out float CurrentSensor1)
		{
			CurrentSensor0 = bricklet.GetCurrent(0) / (1e9f);
			CurrentSensor1 = bricklet.GetCurrent(1) / (1e9f);
		}
	}
}
