using System;
using ZALDEDEX.Quantities;
using ZALDEDEX.IO;
using log4net;

namespace ZALDEDEX.IO.Test
{
	/// <summary>
	/// Test power supply FUG for testing the DeviceFactory.
	/// </summary>
	[UniqueName("FUGTEST")]
	public class PowerSupply_FUG2 : Device<ResponseData<string>, ITCP>
	{
		#region IDevice<string> Members

		/// <summary>
		/// Only used to test device creation by the factory; reading data throws.
		/// </summary>
		protected override void GetData(ITCP adapter, ResponseData<string> data)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
