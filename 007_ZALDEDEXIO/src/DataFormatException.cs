/*
 * IOException subclass that only forwards a message, so handlers that catch IOException also catch
 * it.
 */
namespace ZALDEDEX.IO
{
	public class DataFormatException : IOException
	{
		public DataFormatException(string message) : base(message)
		{
		}
	}
}
