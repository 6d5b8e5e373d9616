/*
 * Trigger control for a DC supply: initiate, abort, or send a software trigger.
 */
namespace ZALDEDEX.IO
{
    public interface IDCPwrTrigger
    {
        void Abort();
        void Initiate();
        void SendSoftwareTrigger();
    }
}
