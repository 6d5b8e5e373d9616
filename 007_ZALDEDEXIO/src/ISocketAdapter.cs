/*
 * Internal interface that adds an int Listen property to IAdapter.
 */
using ZALDEDEX.IO;

namespace ZALDEDEX.IO
{
    interface ISocketAdapter : IAdapter
    {
        int Listen { get; set; }
    }
}
