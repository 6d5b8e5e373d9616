namespace ZALDEDEX.IO.Peak.Can.BasicAPI
{
	/// <summary>
	/// Represents a PCAN device
	/// </summary>
	public enum TPCANDevice : byte
	{
		PCAN_NONE = 0,
		PCAN_PEAKCAN = 1,
		PCAN_ISA = 2,
		PCAN_DNG = 3,
		PCAN_PCI = 4,
		PCAN_USB = 5,
		PCAN_PCC = 6,
		PCAN_VIRTUAL = 7,
		PCAN_LAN = 8
	}
}
