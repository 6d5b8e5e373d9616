using System;

namespace ZALDEDEX.IO.Peak.Can.BasicAPI
{
	/// <summary>
	/// Represents the type of a PCAN message
	/// </summary>
	[Flags]
	public enum TPCANMessageType : byte
	{
		PCAN_MESSAGE_STANDARD = 0x00,
		PCAN_MESSAGE_RTR = 0x01,
		PCAN_MESSAGE_EXTENDED = 0x02,
		PCAN_MESSAGE_FD = 0x04,
		PCAN_MESSAGE_BRS = 0x08,
		PCAN_MESSAGE_ESI = 0x10,
		PCAN_MESSAGE_STATUS = 0x80
	}
}
