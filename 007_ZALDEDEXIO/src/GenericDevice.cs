namespace ZALDEDEX.IO
{
	/// <summary>
	/// A Device with adapters for GPIB, RS232, CAN, TCP, UDP, TEXT, FNGEN, VISA
	/// </summary>
	public class GenericDevice : Device<ResponseData<string>, IGPIB, ISERIAL, ICAN, ITCP, IUDP, ITEXT, IFNGEN, IVISA>
	{
		/// <summary>
		/// If true, a Trigger (via GPIB) is done before every reading
		/// </summary>
		public bool TriggerBeforeGetData { get; set; } = true;

		/// <summary>
		/// Get 2048 Bytes from GPIB => measurement value like as string
		/// </summary>
		/// <param name="adapter"></param>
		/// <param name="data"></param>
		protected override void GetData(IGPIB adapter, ResponseData<string> data)
		{
			// TriggerBeforeGetData defaults to true, so each GPIB reading is preceded by a trigger
			// unless it is turned off.
			if (TriggerBeforeGetData)
				GPIB.Trigger(this);
			data.SetData(Read(2048));
		}

		/// <summary>
		/// Send a trigger command to a device (no data read)
		/// </summary>
		public void Trigger()
		{
			GPIB.Trigger(this);
		}

		/// <summary>
		/// Send a clear command to a device (no data read)
		/// </summary>
		public void Clear()
		{
			GPIB.Clear(this);
		}
		/// <summary>
		/// Send a local command to a device (no data read)
		/// </summary>
		public void Local()
		{
			GPIB.Local(this);
		}
		/// <summary>
		/// Send a remote command to a device (no data read)
		/// </summary>
		/// 
		public void Remote()
		{
			GPIB.Remote(this);
		}
		///Get 2048 Bytes from RS232 => measurement value like as string
		protected override void GetData(ISERIAL adapter, ResponseData<string> data)
		{
			data.SetData(Read(2048));
		}

		/// <summary>
		/// Get 2048 Bytes from CAN bus device => measurement value as string
		/// </summary>
		/// <param name="adapter">CanAdapter</param>
		/// <param name="data">Response data</param>
		protected override void GetData(ICAN adapter, ResponseData<string> data)
		{
			data.SetData(Read(2048));
		}

		protected override void GetData(ITCP adapter, ResponseData<string> data)
		{
			data.SetData(Read(2048));
		}
		protected override void GetData(IUDP adapter, ResponseData<string> data)
		{
			data.SetData(Read(2048));
		}
		protected override void GetData(IFNGEN adapter, ResponseData<string> data)
		{
			// The generator value is formatted with the current culture, so the decimal separator
			// in the stored string depends on it.
			data.SetData(adapter.F().ToString());
		}
		protected override void GetData(ITEXT adapter, ResponseData<string> data)
		{
			data.SetData(Read(2048));
		}
		protected override void GetData(IVISA adapter, ResponseData<string> data)
		{
			throw new System.NotImplementedException();
		}
	}
}
