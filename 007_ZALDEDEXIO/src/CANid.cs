/*
 * Immutable integer CAN identifier; the string constructor uses int.Parse, so non-numeric text
 * throws, and ToString gives the number back.
 */
using System;

namespace ZALDEDEX.IO
{
	public sealed class CANid : IAddress
	{
		public readonly int id;

		public CANid(int id)
		{
			this.id = id;
		}

		public CANid(String id)
			: this(int.Parse(id))
		{
		}

		public override String ToString()
		{
			return id.ToString();
		}
	}
}
