/*
 * Direct text adapter that adds reading a single line.
 */
namespace ZALDEDEX.IO
{
    [IsAdapterTypeInterface(typeof(IO.TEXT))]
    public interface ITEXT : IAdapterDirect<ITEXT>
    {
        string ReadLine();
    }
}
