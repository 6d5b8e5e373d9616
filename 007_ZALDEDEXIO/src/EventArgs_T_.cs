/*
 * Event arguments carrying one read-only value of any type.
 */
using System;

namespace ZALDEDEX.IO
{
	public class EventArgs<T> : EventArgs
	{
		public T Value { get; }

		public EventArgs(T value)
		{
			Value = value;
		}
	}
}
