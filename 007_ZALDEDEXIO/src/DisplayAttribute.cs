using System;

namespace ZALDEDEX.IO.NI.NI4882
{
	/// <summary>
	/// Name of the driver constant an enum value stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DisplayAttribute : Attribute
	{
		public string Name { get; }

		public DisplayAttribute(string name)
		{
			Name = name;
		}
	}
}
