/*
 * Abstract CAN adapter bus whose device addresses are CANid values parsed from strings; concrete
 * boards pass their board URI up to AdapterBus.
 */
using System;


namespace ZALDEDEX.IO
{
	[IsAdapterType]
	public abstract class CAN : AdapterBus<ICAN, CANid>, ICAN
	{
		/// <summary>
		/// Flag values combine by bitwise OR, e.g. REMOTE | EXTENDED = 0b11.
		/// </summary>
		[Flags]
		public enum FrameType
		{
			STANDARD = 0b0,
			REMOTE = 0b1,
			EXTENDED = 0b10,
			STATUS = 0b10000000,
		}

		protected CAN(Uri BoardUri)
			: base(BoardUri)
		{
		}

		public override CANid GetAddressFromString(string addressString)
		{
			return new CANid(addressString);
		}

	}
}
