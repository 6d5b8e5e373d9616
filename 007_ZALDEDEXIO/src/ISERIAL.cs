/*
 * Serial adapter interface: a direct adapter plus System.IO.Ports line settings and ReadExisting
 * for buffered text.
 */
using System.IO.Ports;

namespace ZALDEDEX.IO
{
	[IsAdapterTypeInterface(typeof(IO.SERIAL))]
	public interface ISERIAL : IAdapterDirect<ISERIAL>
	{
		int BaudRate { get; set; }
		Parity Parity { get; set; }
		int DataBits { get; set; }
		StopBits StopBits { get; set; }
		Handshake Handshake { get; set; }
		bool DtrEnable { get; set; }
		string ReadExisting();
	}
}
