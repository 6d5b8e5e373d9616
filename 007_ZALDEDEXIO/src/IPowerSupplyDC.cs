/*
 * DC supply that also exposes its output set and trigger control.
 */
namespace ZALDEDEX.IO
{
    public interface IPowerSupplyDC : IPowerSupply
    {
        IDCPwrOutputs Outputs { get; }
        IDCPwrTrigger Trigger { get; }
    }
}
