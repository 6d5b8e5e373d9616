/*
 * Holds a GPIB primary address 0..31 and a secondary address that is either 0 (none) or 0x60..0x7E
 * (96..126). It builds the address from a "PA" or "PA,SA" string or from ints, throwing
 * OverflowException for values outside these ranges. ToString writes the same text form back, and
 * every construction resets Ud to -1.
 */
using System;

namespace ZALDEDEX.IO
{
	public sealed class GpibAddr : IAddress
	{
		public short Ud { get; set; }
		public byte PA { get; private set; }
		public byte SA { get; private set; }

		void SetAddr(int pa, int sa)
		{
			if (pa < 0 || pa > 31 || (sa != 0 && (sa < 0x60 || sa > 0x7e)))
				throw new System.OverflowException("Illegal GPIB address");

			PA = (byte)pa;
			SA = (byte)sa;
			Ud = -1;
		}

		public GpibAddr(string s)
		{
			System.Diagnostics.Debug.Assert(s != null);

			// Only a comma after the first character splits the string. "5" gives PA 5, SA 0;
			// "5,96" gives PA 5, SA 96; "5,10" fails the range check. A leading comma reaches
			// byte.Parse(s) and throws FormatException.
			var commaPos = s.IndexOf(',');
			byte primary;
			byte secondary = 0;
			if (commaPos > 0)
			{
				primary = byte.Parse(s.Substring(0, commaPos));
				secondary = byte.Parse(s.Substring(commaPos + 1));
			}
			else
				primary = byte.Parse(s);
			SetAddr(primary, secondary);
		}

		public GpibAddr(int pa, int sa = 0)
		{
			SetAddr(pa, sa);
		}
		/// <summary>
		/// Allows writing GpibAddr a = 7 for a primary-only address.
		/// </summary>
		public static implicit operator GpibAddr(int pa) => new GpibAddr(pa);

		// convert to gpib.dll address format
		public override string ToString() => $"{PA}{(SA == 0 ? string.Empty : "," + SA.ToString())}";
	}
}
