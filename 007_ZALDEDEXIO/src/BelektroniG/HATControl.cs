using System;
using System.Reflection;
using System.Threading;
using ZALDEDEX.Quantities;
using log4net;

namespace ZALDEDEX.IO.BelektroniG
{
	/// <summary>
	/// The HATControl device displays the temperature of a given sensor. There are two implemented adapters: 
	/// Either the HAT-Control responds to a command like "T1" and answers an [int32], or a text adapter 
	/// delivers the temperature as a decimal line.
	/// </summary>
	public sealed class HATControl : Device<ResponseData<Temperature>, ISERIAL, ITEXT>
	{
		#region Fields
		static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

		/// <summary>
		/// Reads four bytes as a big-endian signed integer.
		/// </summary>
		private int ReceiveInt32()
		{
			byte[] data = new byte[4];
			Read(data);
			return (((data[0] << 8) | data[1]) << 8 | data[2]) << 8 | data[3];
		}

		/// <summary>
		/// The controller works in thousandths of a degree: 25.5 becomes 25500, and that value is
		/// sent big-endian after "s1" and followed by CR. An answer byte of 1 means accepted; any
		/// other single byte is only logged, and no answer at all throws.
		/// </summary>
		public float SetPointTemperature
		{
			get
			{
				WriteCommand("S1");
				return ((float)ReceiveInt32()) / 1000;
			}
			set
			{
				int valueMt = (int) (value * 1000);
				byte[] command = { (byte)'s', (byte)'1', (byte)(valueMt >> 24), (byte)((valueMt >> 16) & 0xFF), (byte)((valueMt >> 8) & 0xFF), (byte)(valueMt & 0xFF), (byte)'\r' };
				WriteCommand(command);
				byte[] response = new byte[1];
				Thread.Sleep(50);
				int len = Read(response);
				if (len == 1)
				{
					if (response[0] != 1) // There appeared sometimes an NACK
					{
						Log.Error("Oh je - HAT Control Answer=" + response[0]);
					}
				}
				else throw new IOException("HAT Control - nix answer");
			}
		}
		protected override void OnBeforeConnect(ISERIAL adapter, Link link)
		{
			// Communication settings
			adapter.BaudRate = 9600;
			adapter.DataBits = 8;
			adapter.Handshake = System.IO.Ports.Handshake.None;
			adapter.StopBits = System.IO.Ports.StopBits.One;
			adapter.ReadTimeout = 2000;
			adapter.WriteTimeout = 2000;
		}
		/// <summary>
		/// The identification must be read in this order, since each answer follows its own
		/// command. The version integer holds major, minor and patch in groups of three decimal
		/// digits, e.g. 1002003 becomes "01.002.003".
		/// </summary>
		protected override void OnAfterConnect(ISERIAL adapter)
		{
			WriteCommand("N1"); // Firmware Model
			Model = Read(4).TrimEnd();
			WriteCommand("N2"); // Serial number
			SerialNumber = ReceiveInt32().ToString();
			WriteCommand("N3"); // Major Version Number
			var version = ReceiveInt32();
			Version = string.Format("{0:00}.{1:000}.{2:000}", version / 1000000, version / 1000 % 1000, version % 1000);
		}
		protected override void GetData(ISERIAL adapter, ResponseData<Temperature> data)
		{
			WriteCommand("T1"); // Get actual temperature
			data.SetData(new Temperature { Value = ReceiveInt32() / 1000f });
		}
		protected override void OnAfterWriteCommand(byte[] command)
		{
			Thread.Sleep(20); // minimal commandtime for HATControl device
		}
		protected override void GetData(ITEXT adapter, ResponseData<Temperature> data)
		{
			data.SetData(Temperature.Parse(adapter.ReadLine()));
		}
		

    }
}
