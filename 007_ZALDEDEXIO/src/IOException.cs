/*
 * Library IOException deriving from System.IO.IOException, so catching either type works.
 */
using System;

namespace ZALDEDEX.IO
{
	public class IOException : System.IO.IOException
	{
		public IOException(string message) : base(message)
		{
		}

		public IOException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
