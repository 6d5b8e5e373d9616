/*
 * Exposes an output count, a name, and a single Item output.
 */
namespace ZALDEDEX.IO
{
    public interface IDCPwrOutputs
    {

        IDCPwrOutput Item { get; }
        int Count { get; }
        string Name { get; }
    }

}
